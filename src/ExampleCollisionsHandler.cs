/*
 * Holds serialized settings for a bubble-shooter collision handler, plus a pool of Transform lists
 * keyed by int that is emptied whenever the current game is torn down. ExplosionByID pairs an int
 * id with an effect Transform and the Transforms to spawn on explosion and on orphaning.
 */
using System;
using System.Collections.Generic;
using Settworks.Hexagons;
using UnityEngine;

using com.CYNORIX;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;

[System.Serializable]
public class ExplosionByID
{
    public int id;
    public Transform ps;
    public List<Transform> toInstantiateOnExplosion;
    public List<Transform> toInstantiateOnOrphan;
}

/// <summary>
/// Example collisions handler
/// </summary>

[DisallowMultipleComponent]
public class ExampleCollisionsHandler : BShooterCollisionsHandler
{

    public bool UseReplacement = false;
    public BubbleData ReplacementData;
    public bool ignoreFirstMatches = false;
    public bool DestroyLaunchedBall = false;
    public Transform defaultPrefab;
    protected Dictionary<int, List<Transform>> pool = new Dictionary<int, List<Transform>>();

    public override void PrepareForDestroyCurrentGame()
    {
        // The pool is emptied before the base teardown runs, so no pooled Transform from this game
        // is handed out in the next one.
        pool.Clear();
        base.PrepareForDestroyCurrentGame();
    }

    protected void HandleOnStarArrivedToPosition(ParabolToPosition parabolScript)
    {
        // Unsubscribing before Destroy keeps the arrival event from holding a reference to this
        // handler once the object is gone.
        parabolScript.OnArrivedToPosition -= HandleOnStarArrivedToPosition;
        Destroy(parabolScript.gameObject);
    }

}
