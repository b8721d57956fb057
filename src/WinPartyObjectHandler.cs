using UnityEngine;

/// <summary>
/// An object of the win party (the party prefab or a firework). IntroBubblesEffects keeps
/// spawning them and never removes them, so each one removes itself once it has played for
/// lifeTime seconds.
/// </summary>
public class WinPartyObjectHandler : MonoBehaviour
{
    public float lifeTime = 3f;

    void Start()
    {
        Destroy(gameObject, lifeTime);
    }
}
