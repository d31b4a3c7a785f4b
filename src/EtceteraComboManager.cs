/*
 * Static helpers wrap EtceteraAndroid calls for review prompts and toasts, localizing the prompt
 * title and message on each call. A lazily created component exists so that a delayed review
 * prompt can run as a coroutine.
 */
using UnityEngine;
using System.Collections;
using Prime31;

public class EtceteraComboManager : MonoBehaviour
{
    const string STORE_STUDIO_URL = "itms://itunes.apple.com/developer/example-studio/id000000000";
    const string ASK_REVIEW_TITLE = "Loving Brian?";
    const string ASK_REVIEW_MSG = "Let us know what you like about the game.";
    const int LAUNCHES_UNTIL_PROMPT = 10;
    const int HOURS_UNTIL_FIRST_PROMP = 24;
    const int HOURS_BETWEEN_PROMPTS = 72;

    static EtceteraComboManager _instance;

    /// <summary>
    /// Unity treats a destroyed component as false, so a new host object is created on first use or
    /// after the old one is gone. DontDestroyOnLoad keeps it across scene loads so a pending wait
    /// is not cut off.
    /// </summary>
    static EtceteraComboManager instance
    {
        get
        {
            if (!_instance)
            {
                var go = new GameObject("EtceteraComboManager");
                _instance = go.AddComponent<EtceteraComboManager>();
                DontDestroyOnLoad(go);
            }

            return _instance;
        }
    }

    public static void ScheduleAskForReview()
    {
        // Both strings are localized here, when the prompt is scheduled, not later when it
        // appears.
        EtceteraAndroid.askForReview(LAUNCHES_UNTIL_PROMPT, HOURS_UNTIL_FIRST_PROMP, HOURS_BETWEEN_PROMPTS, LocalizeHelper.Localize(ASK_REVIEW_TITLE), LocalizeHelper.Localize(ASK_REVIEW_MSG), false);
    }

    public static void WaitAndAskForReview(float seconds)
    {
        instance.StartCoroutine(instance.WaitAndAskForReviewCoroutine(seconds));
    }

    /// <summary>
    /// A zero or negative delay still waits one frame before asking.
    /// </summary>
    IEnumerator WaitAndAskForReviewCoroutine(float seconds) 
    {
        yield return new WaitForSeconds(seconds);
        AskForReview();
    }

    public static void AskForReview()
    {
        EtceteraAndroid.askForReviewNow(LocalizeHelper.Localize(ASK_REVIEW_TITLE), LocalizeHelper.Localize(ASK_REVIEW_MSG), false);
    }

    public static void ShowReviewpage()
    {
        EtceteraAndroid.openReviewPageInPlayStore(false);
    }

    public static void ShowToast(string text, bool useShortDuration = true)
    {
        EtceteraAndroid.showToast(text, useShortDuration);
    }
}
