/*
 * Slide-down share board with a screenshot. It can be opened and closed by its button or
 * automatically by OnEnable. _numShownLeft counts how many more enables may keep it open or open
 * it.
 */
using UnityEngine;

public class UIShareBoard : MonoBehaviour
{
    public const int NUM_GAMES_SHOWN_HIGH_SCORE = 3;

    static UIShareBoard _instance;

    [SerializeField]
    UILabel _titleText;

    [SerializeField]
    UITexture _screenshotTexture;

    [SerializeField]
    Transform _toggleButtonTF;

    [SerializeField]
    Animation _toggleAnim;

    int _numShownLeft;
    bool _isShown;
    bool _hasScreenshot;

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        SetTitle();
    }

    /// <summary>
    /// If the board is shown, it slides up when no opens are left and otherwise uses one up. If it
    /// is hidden, it opens and uses one only when opens remain and a screenshot exists.
    /// </summary>
    void OnEnable()
    {
        if (_isShown)
        {
            if (_numShownLeft <= 0)
            {
                Toggle();
            }
            else
            {
                _numShownLeft--;
            }
        }
        else
        {
            if (_numShownLeft <= 0)
            {
                return;
            }

            if (!_hasScreenshot)
            {
                return;
            }

            Toggle();
            _numShownLeft--;
        }
    }

    public static void SetToShowWhenActive()
    {
        SetTitle();
    }

    public static void SetTitle()
    {
    }

    public void OnShareClick()
    {
    }

    public void OnToggleClick()
    {
        Toggle();
    }

    /// <summary>
    /// Returns without changing _isShown when the animation's object is inactive, so the state
    /// never runs ahead of the animation.
    /// </summary>
    void Toggle()
    {
        if (!_toggleAnim.gameObject.activeInHierarchy)
        {
            return;
        }

        if (_isShown)
        {
            _toggleButtonTF.localRotation = Quaternion.Euler(Vector3.forward * 90f);
            _toggleAnim.Play("ShareBoardUp");
            // Closing clears the remaining count, so the board won't reopen on later enables.
            _numShownLeft = 0;
        }
        else
        {
            // Opening is refused without a screenshot, and _isShown stays false.
            if (!_hasScreenshot)
            {
                return;
            }

            _toggleButtonTF.localRotation = Quaternion.Euler(Vector3.back * 90f);
            _toggleAnim.Play("ShareBoardDown");
        }

        _isShown = !_isShown;
    }
}
