/*
 * Runs the base animation trigger only while MutationManager is not loading. Each enable starts
 * the trigger off until OnFinishLoading fires, and OnStartLoading switches it off again.
 */
using UnityEngine;

public class FanTrigger : AnimationTrigger {

    private bool _isEnabled = false;

    void OnEnable () {

        DisableTrigger();

        MutationManager.OnStartLoading += DisableTrigger;
        MutationManager.OnFinishLoading += EnableTrigger; 
    }

    void EnableTrigger () {
        _isEnabled = true;
    }

    void DisableTrigger () {
        _isEnabled = false;
    }

    protected override void OnTriggerEnter(Collider other)
    {
        if (_isEnabled) {
			base.OnTriggerEnter (other);
        }
    }

    private void OnDisable()
    {
        MutationManager.OnStartLoading -= DisableTrigger;
        MutationManager.OnFinishLoading -= EnableTrigger; 
    }
}
