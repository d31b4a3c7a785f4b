/*
 * Base for objects driven by InGameInputController. Awake calls the overridable Essentials, which
 * caches the transform and records the starting position. The empty virtual methods are hooks for
 * selection, drag, release, activation, showing and resetting.
 */
using UnityEngine;

public class InteractableObject : MonoBehaviour
{
    public bool debugMode;

    protected Transform _myTF;

    protected bool _selectable = true;

    protected Vector3 _originalPosition = Vector3.zero;
    protected Vector3 _hidePosition = Vector3.zero;

    void Awake()
    {
        Essentials();
    }

    protected virtual void Essentials()
    {
        _myTF = transform;
        _originalPosition = _myTF.position;
    }

    public virtual void Toggle(bool show = true)
    { 
    }

    /// <summary>
    /// Subclasses may overwrite _originalPosition in Toggle, so this returns to the latest computed
    /// spot.
    /// </summary>
    public void ResetToPosition()
    {
        _myTF.position = _originalPosition;
    }

    public virtual void Init()
    {
    }

    public virtual void Reset()
    {
    }

    public virtual void GotSelected(Vector3 touchPos)
    {
    }

    public virtual void Drag(Vector3 dragPos)
    {
    }

    public virtual void EndOfDrag()
    {
    }

    public virtual void Activate()
    {
    }

}
