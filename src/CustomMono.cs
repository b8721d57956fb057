/*
 * A base MonoBehaviour that caches its Transform in Awake and exposes read-only active and ready
 * flags. Both start true, and only subclasses can change them.
 */
using UnityEngine;

public class CustomMono : MonoBehaviour
{
    protected Transform _transform;

    protected bool _active = true;

    protected bool _ready = true;
    public bool IsActive
    {
        get { return _active; }
    }

    public bool IsReady
    {
        get { return _ready; }
    }

    protected virtual void Awake()
    {
        _transform = transform;
    }
}
