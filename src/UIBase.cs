/*
 * Base for screens that can be shown and hidden. A static list tracks them as a stack of shown
 * UIs, and HideCurrentUI uses it to handle back presses: it hides the topmost UI, or asks for a
 * second press to quit when nothing is shown.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class UIBase : MonoBehaviour {
    [SerializeField] private bool _allowBackPressed = true;

    private static List<UIBase> shownUIs = new List<UIBase>();
    /// <summary>
    /// Starting at -2 means a press at time 0 is 2 seconds apart, not under 2, so the first press
    /// only shows the toast.
    /// </summary>
    private static float lastQuitGamePressedTime = -2f;

    public virtual void Show() {
        Toggle(true);
    }

    public virtual void Hide() {
        Toggle(false);
    }

    protected virtual void Toggle(bool shown = true) {
        ToggleUI(shown);
        SetCurrentShownUI(shown);
    }

    protected virtual void ToggleUI(bool shown = true) {
        gameObject.SetActive(shown);
    }

    protected virtual void SetCurrentShownUI(bool shown = true) {
        int countShown = shownUIs.Count;

        if (shown) {
            // A UI is pushed only if it is not already on top. Showing the same UI twice in a row
            // does not stack it twice.
            if (countShown == 0 || shownUIs[countShown - 1] != this) { shownUIs.Add(this); }
        }
        else {
            // A UI is popped only if it is on top. A hidden UI lower in the list stays in it.
            if (countShown > 0 && shownUIs[countShown - 1] == this) { shownUIs.RemoveAt(countShown - 1); }
        }
    }

    public static void HideCurrentUI() {
        if (shownUIs.Count == 0) {
            // A second press within 2 seconds of the last press quits. Every press with nothing
            // shown resets the timer.
            if (Time.unscaledTime - lastQuitGamePressedTime < 2f) {
                Application.Quit();
            }
            else {
                EtceteraComboManager.ShowToast("Press again to quit.", true);
            }
            lastQuitGamePressedTime = Time.unscaledTime;
        }
        else {
            var currentUI = shownUIs[shownUIs.Count - 1];
            // A top UI with _allowBackPressed off blocks the back press and stays on top.
            if (!currentUI._allowBackPressed) { return; }
            currentUI.Hide();
        }
    }
}
