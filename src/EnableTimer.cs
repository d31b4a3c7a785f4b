/*
 * Turns a target object on a set number of seconds after this component is enabled. Each enable
 * stops any pending wait and starts a fresh one. Reset cancels the wait and turns the target off
 * again.
 */
using UnityEngine;
using System.Collections;

public class EnableTimer : MonoBehaviour {

    [SerializeField]
    private GameObject _targetGO;

    [SerializeField]
    private float _enableTimer = 5;

    private void OnEnable()
    {

        if(_targetGO == null)
        {
            return;
        }

        StopAllCoroutines();
        StartCoroutine(EnableTimerCoroutine()); 
      
    }

    IEnumerator EnableTimerCoroutine()
    {

        yield return new WaitForSeconds(_enableTimer);

        if (!_targetGO.activeSelf)
        {
            _targetGO.SetActive(true);
        }

    }

    public void Reset()
    {
        StopAllCoroutines();
        _targetGO.SetActive(false);
    }

}
