/*
 * A light switch that slides between a spot near the left edge and a hidden point above the
 * screen; each tap flips the light. Essentials turns the light on at startup. Toggle recomputes
 * both targets in camera-local space and tweens local x and y, deactivating the switch after a
 * hide finishes. ToggleLight applies the state to the renderer, the gameplay UI and the sleep
 * system, and stores it in the static lightOn.
 */
using UnityEngine;

public class LightSource : InteractableObject
{
    public SpriteRenderer lightRenderer;

    GameObject _myGO;

    public static bool lightOn
    {
        get;
        private set;
    }

    bool _isLightSwitchShown;


    private static LightSource _instance;

    protected override void Essentials()
    {
        base.Essentials();

        _myGO = gameObject;

        ToggleLight(true);

        _hidePosition = Camera.main.ViewportToWorldPoint(new Vector3(-1f, 1.15f, 10));
    }

    public override void Reset()
    {
        Toggle(false);
        ToggleLight(true);
    }

    /// <summary>
    /// The base method is not virtual, so this one hides it and runs only through a LightSource
    /// reference.
    /// </summary>
    public void ResetToPosition()
    {
        _myTF.position = _originalPosition;
    }

    public override void Toggle(bool show = true)
    {
        if (show)
        {
            _myGO.SetActive(true);
        }

        _isLightSwitchShown = show;

        _originalPosition = Camera.main.ViewportToWorldPoint(new Vector3(.05f, .6f, -Camera.main.transform.position.z));
        // Converted into the camera transform's local space because the tween below moves local x
        // and y; z is left as it is.
        _originalPosition = Camera.main.transform.InverseTransformPoint(_originalPosition);

        _hidePosition = Camera.main.ViewportToWorldPoint(new Vector3(.3f, 2.25f, -Camera.main.transform.position.z));
        _hidePosition = Camera.main.transform.InverseTransformPoint(_hidePosition);

        Vector3 pos = show ? _originalPosition : _hidePosition;

        iTween.MoveTo(gameObject, iTween.Hash("isLocal", true, "x", pos.x, "y", pos.y, "time", .25f, "easeType", "linear", "OnComplete", "OnReachedTargetPosition"));
    }

    void OnReachedTargetPosition()
    {
        if (!_isLightSwitchShown)
        {
            _myGO.SetActive(false);
        }
    }

    public override void GotSelected(Vector3 touchPos)
    {
        // ToggleLight writes lightOn again after applying the state.
        lightOn = !lightOn;

        ToggleLight(lightOn);
    }

    void ToggleLight(bool isOn = true)
    {
        if (lightRenderer == null)
        {
            Debug.Log(name + " LightSource :: ToggleLight -- lightRenderer was not referenced!");
            return;
        }

        lightRenderer.enabled = isOn;
        lightOn = isOn;

        GameplayUIManager.ToggleLight(isOn);

        // The sleep system is told about each light change when one exists.
        if (SleepSystem.instance != null)
            SleepSystem.instance.SleepCheck(isOn);
    }
    

    public static LightSource instance
    {
        get
        {
            // Cached instance
            if (_instance == null)
                _instance = FindObjectOfType<LightSource>();

            return _instance;
        }
    }
}
