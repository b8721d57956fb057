/*
 * Concrete, non-generic UnityEvent subclasses, one for each argument signature the game raises.
 * Giving each signature its own Serializable type lets Unity store these as fields and show them
 * in the Inspector. None of them adds members: only the type matters.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using Settworks.Hexagons;


/// <summary>
/// NOTE: All BS Events has BS character to identify and sort them easily.
/// </summary>
namespace ElmeNex.BubbleShooter
{
    [System.Serializable]
    public class BSBulletEvent : UnityEvent<BubbleBullet>
    {
    }

    [System.Serializable]
    public class BSBubbleEvent : UnityEvent<Bubble>
    {
    }

    /// <summary>
    /// Passes a bubble seen through the IBubble interface together with a collider base, so
    /// listeners do not depend on the concrete bubble class.
    /// </summary>
    [System.Serializable]
    public class BSCollisionDataEvent : UnityEvent<IBubble,BShooterColliderBase>
    {
    }

    [System.Serializable]
    public class BSShooterEvent : UnityEvent<NewShooter>
    {
    }

    /// <summary>
    /// Passes both the shooter and the bullet it fired, so listeners do not have to look either of
    /// them up.
    /// </summary>
    [System.Serializable]
    public class BSShootBulletEvent : UnityEvent<NewShooter,BubbleBullet>
    {
    }

    [System.Serializable]
    public class BSGameConditionDataEvent : UnityEvent<GameConditionData>
    {

    }

    /// <summary>
    /// Passes a HexGrid with an int argument.
    /// </summary>
    [System.Serializable]
    public class BSHexGridEvent : UnityEvent<HexGrid,int>
    {
    }

    [System.Serializable]
    public class BSColliderBaseEvent : UnityEvent<BShooterColliderBase>
    {
    }

    [System.Serializable]
    public class BSShooterColliderEvent : UnityEvent<NewShooter, BShooterColliderBase>
    {
    }

    /// <summary>
    /// Written in the empty-body form; it behaves the same as the multi-line declarations.
    /// </summary>
    [System.Serializable]
    public class BSHexCoordEvent : UnityEvent<BSHexCoord> {}

    [System.Serializable]
    public class BSPositionEvent : UnityEvent<Vector2>
    {

    }

    [System.Serializable]
    public class BSBoolEvent : UnityEvent<bool>
    {

    }

    [System.Serializable]
    public class BSBoolIntEvent : UnityEvent<bool,int>{}

    /// <summary>
    /// The RaycastHit2D argument carries the contact point, normal and distance of the hit along
    /// with the shooter and collider.
    /// </summary>
    [System.Serializable]
    public class BSBulletImpactEvent : UnityEvent<NewShooter, BShooterColliderBase, RaycastHit2D>{}

    [System.Serializable]
    public class BSFocusDataEvent : UnityEvent<FocusData>{}

    [System.Serializable]
    public class BSFocusDataTurnEvent : UnityEvent<FocusData, TurnData>{}


    [System.Serializable]
    public class BSFocusDataBubbleEvent : UnityEvent<FocusData, Bubble>{}

    /// <summary>
    /// Listeners receive the same List instance, so a change one listener makes is visible to the
    /// listeners after it.
    /// </summary>
    [System.Serializable]
    public class RetrieveFriendsDataForLevelEvent : UnityEvent<List<FriendScoreData>>{}

    [System.Serializable]
    public class ImageDownloadedEvent : UnityEvent<Texture2D> { }
    
    [System.Serializable]
    public class BSListIntEvent : UnityEvent<List<int>>{}

    [System.Serializable]
    public class BSStringEvent : UnityEvent<string>{}

    [System.Serializable]
    public class BSIntEvent : UnityEvent<int>{}

}
