/*
 * Runs a draggable food dispenser. Toggle slides it in below the top of the viewport, at the last
 * horizontal spot it was used, or slides it above the screen and deactivates it once the tween
 * ends. Drags move it by per-frame deltas and pin its height once it is pulled low enough. On
 * release it either hides, when the pet's current need is not hunger, or starts a
 * self-rescheduling coroutine that spawns a food prefab about once a second. Init stops that loop,
 * and GotSelected calls Init when food is already being generated.
 */
using UnityEngine;
using System.Collections;

public class FoodTube : InteractableObject
{
    // Constants
    const string PREF_LAST_X_POS = "LastXPos";
    const float MAX_TUBE_Y_POSITION = 7.5f;
    const float MIN_TUBE_Y_POSITION = 7.5f;
    const float MAX_TUBE_X_POSITION = 3.5f;
    const float MIN_TUBE_X_POSITION = -3.5f;
    const int MAX_FOOD_INDEX = 3; // 0 - 3, so 4 total

    [SerializeField]
    GameObject _arrowGO;
    [SerializeField]
    GameObject _foodLightsGO;

    GameObject _myGO;

    readonly Vector3 ORIG_POSITION_OFFSET = new Vector3(0, -1, 0);
    readonly Vector3 SHOW_LOCAL_POSITION = new Vector3(0, 10.5f, 0);

    Vector3 _deltaPos = Vector3.zero;
    Vector3 _touchStartPos = Vector3.zero;

    bool _isGeneratingFood;
    bool _isFoodTubeShown;

    /// <summary>
    /// Static, so the random walk is shared by all instances; Init sets it back to zero.
    /// </summary>
    static int _foodHealthIndex = 0;

    static FoodTube _instance;

    public static int unconsumedFood = 0;

    /// <summary>
    /// Delay between foods: 0.85 s when the stomach level is 4 or more, otherwise 1 s.
    /// </summary>
    float _foodSpawnRate
    {
        get
        {
            if (PetData.stomachLevel >= 4)
            {
                float fsr = 1;
                return fsr - (fsr * 0.15f);
            }

            return 1;
        }
    }

    float _lastXPos
    {
        get
        {
            // Stored as a viewport x; the default 0.5 is the horizontal centre.
            return PlayerPrefs.GetFloat(PREF_LAST_X_POS, 0.5f);
        }
        set
        {
            PlayerPrefs.SetFloat(PREF_LAST_X_POS, value);
        }
    }

    protected override void Essentials()
    {
        base.Essentials();

        _myGO = gameObject;
        unconsumedFood = 0;

        _hidePosition = Camera.main.ViewportToWorldPoint(new Vector3(.5f, 1.17f, 10));
    }

    public override void Init()
    {
        StopAllCoroutines();

        _deltaPos = Vector3.zero;

        _isGeneratingFood = false;
        _isFoodTubeShown = false;

        _foodHealthIndex = 0;
    }

    public override void Reset()
    {
        Toggle(false);
    }

    public override void Toggle(bool show = true)
    {
        // Viewport y = 1 is the top edge; the depth is the negated camera z, so a camera at z =
        // -10 gives depth 10. The offset then drops the point one unit.
        _originalPosition = Camera.main.ViewportToWorldPoint(new Vector3(_lastXPos, 1, -Camera.main.transform.position.z));
        _originalPosition += ORIG_POSITION_OFFSET;

        _hidePosition = Camera.main.ViewportToWorldPoint(new Vector3(.5f, 2, -Camera.main.transform.position.z));

        Vector3 pos = show ? _originalPosition : _hidePosition;

        // Hiding runs Init, which stops the spawn loop and clears the generating flag.
        if (!show)
        {
            Init();
        }
        else
        {
            _myGO.SetActive(true);
        }
        
        _isFoodTubeShown = show;

        _arrowGO.SetActive(show);
        _foodLightsGO.SetActive(false);

        // iTween calls OnReachedTargetPosition by name when the move ends; only then is a hidden
        // tube deactivated.
        iTween.MoveTo(gameObject, iTween.Hash("position", pos, "time", 0.25f, "easeType", "linear", "OnComplete", "OnReachedTargetPosition"));
    }

    void OnReachedTargetPosition()
    {
        if (!_isFoodTubeShown)
        {
            _myGO.SetActive(false);
        }
    }

    public void StagingPostion()
    {
        _myTF.localPosition = Camera.main.ViewportToWorldPoint(new Vector3(.5f, 1, 10));
    }

    public override void GotSelected(Vector3 touchPos)
    {
        if (_isGeneratingFood)
            Init();

        _touchStartPos = touchPos;
    }

    public override void Drag(Vector3 touchPos)
    {
        _deltaPos = touchPos - _touchStartPos;

        Vector3 newPos = _myTF.position + _deltaPos;

        // When the moved local y would be at or below 10.5, y is pinned one unit below
        // _originalPosition and the lights turn on; otherwise the drag moves freely.
        if ((_myTF.localPosition + _deltaPos).y <= SHOW_LOCAL_POSITION.y)
        {
            newPos.y = _originalPosition.y + ORIG_POSITION_OFFSET.y;

            _foodLightsGO.SetActive(true);
        }

        _myTF.position = newPos;

        // Storing the latest point makes each delta relative to the previous frame, not to the
        // press.
        _touchStartPos = touchPos;
    }

    public override void EndOfDrag()
    {
        if(MyPet.ai.currentNeed != HungerSystem.instance)
        {
            Toggle(false);
            return;
        }

        // Only a release at the pinned height starts feeding, and only then is the viewport x
        // saved for the next Toggle.
        if (_myTF.localPosition.y <= SHOW_LOCAL_POSITION.y)
        {
            Activate();

            _lastXPos = Camera.main.WorldToViewportPoint(_myTF.position).x;
        }
    }

    public override void Activate()
    {
        if (debugMode)
        {
            Debug.Log(name + " FoodTube -- Activate ()");
        }

        // Prevents a second spawn loop from running beside the first.
        if (_isGeneratingFood)
        {
            return;
        }

        _foodLightsGO.SetActive(true);
        _arrowGO.SetActive(false);

        _isGeneratingFood = true;

        StartCoroutine(GenerateFoodCoroutine(.25f));
    }

    IEnumerator GenerateFoodCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        GenerateFood();
    }

    void GenerateFood()
    {
        // Returning before the reschedule below ends the loop for good.
        if (MyPet.ai.CheckState(CurrentState.Dead))
            return;

        // While paused no food spawns, but the loop keeps rescheduling.
        if (!MyPet.ai.isPetPaused)
        {
            //Value: 1 - 4, Probability of 50% to add a food Health
            int foodTypeIndex = UnityEngine.Random.Range(1, 5);

            if (foodTypeIndex <= 2)
            {
                _foodHealthIndex--;
            }
            else
            {
                _foodHealthIndex++;
            }

            // Example: index 1 or 2 lowers the walk and 3 or 4 raises it. Once the walk passes ±3,
            // type 1 becomes 3 and every other type wraps to 1 (2→4→1, 3→5→1, 4→6→1) until the
            // walk comes back in range.
            if (Mathf.Abs(_foodHealthIndex) > MAX_FOOD_INDEX)
            {
                foodTypeIndex += 2;

                if (foodTypeIndex >= 4)
                    foodTypeIndex = 1;
            }

            // Loads one of Prefabs/Foods/Food1 to Food4 and places it at the tube; unconsumedFood
            // counts spawns and is zeroed in Essentials.
            GameObject foodGO = Instantiate(Resources.Load("Prefabs/Foods/Food" + foodTypeIndex)) as GameObject;
            foodGO.transform.position = _myTF.position;

            unconsumedFood++;
        }

        StartCoroutine(GenerateFoodCoroutine(_foodSpawnRate));
    }

    //Singleton 
    public static FoodTube instance
    {
        get
        {
            // Cached instance
            if (_instance == null)
                _instance = FindObjectOfType<FoodTube>();

            return _instance;
        }
    }
}
