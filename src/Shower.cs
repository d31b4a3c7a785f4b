/*
 * A shower head that slides in near the upper right and flips a ShowerStream on or off on each
 * tap; the stream does the soaking. Essentials zeroes the static waterLevel and calls Init. Init
 * stops coroutines, resets the hygiene system's shower invulnerability and turns the stream off.
 * When the pet's current need is not hygiene, a tap also hides the shower. Hiding deactivates the
 * object after the tween ends.
 */
using UnityEngine;

public class Shower : InteractableObject 
{
    // Prefs
    public ShowerStream showerStream;

    // Const
    const float MAX_TUBE_Y_POSITION = 5.5f;
    const float MIN_TUBE_Y_POSITION = -10;
    const float MAX_TUBE_X_POSITION = 3f;
    const float MIN_TUBE_X_POSITION = -3.5f;



    public static int waterLevel;

    GameObject _myGO;

    static bool _showerOn = false;

    bool _isGeneratingWater;

    private static Shower _instance;

    protected override void Essentials()
    {
        base.Essentials();

        _myGO = gameObject;

        waterLevel = 0;

        Init();

        _hidePosition = Camera.main.ViewportToWorldPoint(new Vector3(1f, 1.2f, 10));
    }

    public override void Init()
    {
        StopAllCoroutines();

        HygeneSystem.instance.ResetShowerInvulnerability();

        if (showerStream != null)
            showerStream.Toggle(false);
    }

    public override void Reset()
    {
        Toggle(false);

        _isGeneratingWater = false;

        Init();
    }

    public override void Toggle(bool show = true)
    {
        if (show)
        {
            _myGO.SetActive(true);
        }

        _showerOn = show;

        // Shown at 60% across and 85% up the viewport, at depth equal to the negated camera z.
        _originalPosition = Camera.main.ViewportToWorldPoint(new Vector3(.6f, .85f, -Camera.main.transform.position.z));

        _hidePosition = Camera.main.ViewportToWorldPoint(new Vector3(.5f, 2, -Camera.main.transform.position.z));

        Vector3 tempPos = show ? _originalPosition : _hidePosition;

        iTween.MoveTo(gameObject, iTween.Hash("position", tempPos, "time", .25f, "easeType", "linear", "OnComplete", "OnReachedTargetPosition"));
    }

    void OnReachedTargetPosition()
    {
        if (!_showerOn)
        {
            _myGO.SetActive(false);
        }
    }

    //Because the "shower" isn't really an interactable object, it'll take the backend as true
    //Check whether the previous isGeneratingWater true or false, if true, deactivate the shower stream, vice versa
    public override void GotSelected(Vector3 touchPos)
    {
        // Reads the flag before it is flipped: false turns the stream on, true turns it off.
        ToggleShowerStream(_isGeneratingWater);

        _isGeneratingWater = !_isGeneratingWater; 

        if (MyPet.ai.currentNeed != HygeneSystem.instance)
        {
            Toggle(false);
        }
    }

    void ToggleShowerStream(bool isSHown = true)
    {
        if (_isGeneratingWater)
        {
            Init();
        }
        else
        {
            Activate();
        }
    }

    public override void Activate()
    {
        if (debugMode)
        {
            Debug.Log(name + " Shower -- Activate ()");
        }

        // A dead pet gets no stream.
        if (MyPet.ai.CheckState(CurrentState.Dead))
            return;

        if (showerStream != null)
            showerStream.Toggle(true);
    }



    public static Shower instance
    {
        get
        {
            // Cached instance
            if (_instance == null)
                _instance = FindObjectOfType<Shower>();

            return _instance;
        }
    }

}
