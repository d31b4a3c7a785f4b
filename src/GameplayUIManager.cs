/*
 * Static event hub for gameplay UI: each method forwards its call, with any argument, to the
 * matching static event, and does nothing when that event has no subscribers. Callers need no
 * reference to the UI objects, and subscribers attach and detach through the events.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameplayUIManager {

    #region Events and Delegates

    public delegate void ActionDelegate();
    public static event ActionDelegate OnHideBubble;
    public static event ActionDelegate OnUpdateScore;
    public static event ActionDelegate OnUpdateMoney;
    public static event ActionDelegate OnLevelUp;

    public delegate void StatusChangeDelegate(string newStatus);
    public static event StatusChangeDelegate OnStatusChange;

    public static event StatusChangeDelegate OnFreePoopStatus;

    public delegate void EmotionChangeDelegate(CurrentState emotion);
    public static event EmotionChangeDelegate OnEmotionChange;

    public delegate void ToggleDelegate(bool show);
    public static event ToggleDelegate OnToggleLights;

    #endregion

    public static void HideBubble() {
        if(OnHideBubble != null) {
            OnHideBubble();
        }
    }

    public static void UpdateScore() {
        if(OnUpdateScore != null) {
            OnUpdateScore();
        }
    }

    public static void UpdateMoney() {
        if(OnUpdateMoney != null) {
            OnUpdateMoney();
        }
    }

    public static void DoLevelUp() {
        if(OnLevelUp != null) {
            // UpdateStatus is called only when OnLevelUp has subscribers, so with none the
            // EVOLVING! status is not sent either.
            OnLevelUp();
            UpdateStatus("EVOLVING!");
        }
    }

    /// <summary>
    /// Uses its own event, separate from OnStatusChange, so text sent here reaches only
    /// OnFreePoopStatus subscribers.
    /// </summary>
    public static void FreePoopStatus(string newStatus) {
        if(OnFreePoopStatus != null) {
            OnFreePoopStatus(newStatus);
        }
    }

    public static void UpdateStatus(string newStatus) {
        if(OnStatusChange != null) {
            OnStatusChange(newStatus);
        }
    }

    public static void UpdateEmotion(CurrentState emotion) {
        if(OnEmotionChange != null) {
            OnEmotionChange(emotion);
        }
    }

    /// <summary>
    /// Called with no argument, ToggleLight passes true.
    /// </summary>
    public static void ToggleLight(bool show = true) {
        if(OnToggleLights != null) {
            OnToggleLights(show);
        }
    }
}
