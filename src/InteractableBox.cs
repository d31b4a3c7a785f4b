/*
 * A box that hides itself in Awake and hides again half a second after TriggerBox; every hide,
 * including the one in Awake, calls _onDespawnEvent when it is set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class InteractableBox : MonoBehaviour
{
    protected UnityAction _onDespawnEvent;
    [SerializeField]
    protected Vector3 _spawnOffset = new Vector3(10, 6, 0);

    bool _hasPassed;

    protected GameObject _myGO;

    void Awake()
    {
        LoadEssentials();        
    }

    protected virtual void LoadEssentials()
    {
        _myGO = gameObject;
        Toggle(false);
    }

    public virtual void Toggle(bool show = true)
    {
        _myGO.SetActive(show);
        _hasPassed = !show;

        if (!show && _onDespawnEvent != null)
            _onDespawnEvent();
    }

    public virtual void TriggerBox()
    {
        // Unity stops this coroutine if the object is deactivated first.
        StartCoroutine(DespawnCoroutine());
    }

    protected IEnumerator DespawnCoroutine()
    {
        yield return new WaitForSeconds(.5f);

        Toggle(false);
    }
}
