/*
 * Skinner box button. It shows SkinnerManager's counter and unlocks when a lock event passes
 * false. A click while unlocked drops a box through SkinnerBox and relocks, so each unlock allows
 * one drop. When SkinnerManager.boostedSkinner is set, every lock event tries to drop at once.
 */
using UnityEngine;

public class UISkinner : MonoBehaviour
{
    public UILabel timerLabel;
    public static bool opened = true;
    public static float lastBoxTime = -999;

    private float remainTime;
    private Animation anim;
    private bool boxed = false;
    private float boxTime = 10.0f;

    bool _isLocked = true;

    void Awake()
    {
        anim = GetComponent<Animation>();
    }

    void OnEnable()
    {
        SkinnerManager.OnCounterUpdate += UpdateSkinnerTimer;
        SkinnerManager.OnToggleSkinnerLock += ToggleSkinnerLock;
    }

    /// <summary>
    /// Replaces the label text with the raw counter, so it overwrites "OPEN".
    /// </summary>
    void UpdateSkinnerTimer(int counter = 0)
    {
        timerLabel.text = counter.ToString();
    }

    public void OnClick()
    {
        DoBox();
    }

    /// <summary>
    /// Does nothing while locked. Otherwise it clears the label, drops the box, stops the animation
    /// and relocks.
    /// </summary>
    public void DoBox()
    {
        if (_isLocked)
        {
            return;
        }

        timerLabel.text = string.Empty;
        SkinnerBox.DropBox();
        anim.Stop();
        _isLocked = true;
    }

    void ToggleSkinnerLock(bool locked = true)
    {
        _isLocked = locked;

        if (!_isLocked)
        {
            timerLabel.text = "OPEN";
        }

        // Runs after the lock state is stored. A boosted event that locks therefore reaches DoBox,
        // which returns without dropping.
        if (SkinnerManager.boostedSkinner)
        {
            DoBox();
        }
    }

    void OnDisable()
    {
        SkinnerManager.OnCounterUpdate -= UpdateSkinnerTimer;
        SkinnerManager.OnToggleSkinnerLock -= ToggleSkinnerLock;
    }
}
