/*
 * Holds the first-appear distance and the width that Landsgenerator reads. Without a bridge object
 * it does nothing more. With one, it hides the bridge on each enable and shows it when
 * StateManager raises OnReviveState.
 */
using UnityEngine;

public class ObstacleLand : MonoBehaviour {

    [SerializeField]
    private GameObject _bridgeGO;

    public float firstAppearDist = 100f;

	public float width = 100f;

    private void OnEnable()
    {

        if(_bridgeGO == null)
        {
            return;
        }

        ToggleBridge(false);
        StateManager.OnReviveState += EnableBridge;
    }

    private void EnableBridge()
    {
        ToggleBridge();
    }

    private void ToggleBridge(bool show = true)
    {

        if (_bridgeGO == null)
        {
            return;
        }

        _bridgeGO.SetActive(show);
        
    }

    private void OnDisable()
    {
        if (_bridgeGO == null)
        {
            return;
        }

        // Unsubscribes only when a bridge exists, matching OnEnable, which subscribes only in that
        // case.
        StateManager.OnReviveState -= EnableBridge;
    }

}
