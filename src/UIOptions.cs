/*
 * Keeps the options panel in step with OptionsManager and sends button presses back to it. While
 * enabled, the panel subscribes to the static OptionsManager events. Each setting event turns on
 * one object of an on/off indicator pair and turns off the other. The options event reaches
 * ToggleUI through Toggle from UIBase. The button handlers never change an indicator themselves,
 * so an indicator only changes when OptionsManager raises its event. The other buttons open
 * leaderboards, achievements, store pages or the review page.
 */
using UnityEngine;

public class UIOptions : UIBase
{
    const string IOS_DOWNLOAD_LINK = "itms://itunes.apple.com/app/idAPP_ID";
    const string ANDROID_DOWNLOAD_LINK = "https://play.google.com/store/apps/details?id=com.example.petgame";

    const bool ENABLE_DOWNLOAD_LINKS = false;

    [SerializeField]
    GameObject _optionsPanel;

    [SerializeField]
    GameObject _optionContentsGO;

    [SerializeField]
    GameObject _linkContentsGO;

    [SerializeField]
    GameObject _audioOnGO;

    [SerializeField]
    GameObject _audioOffGO;

    [SerializeField]
    GameObject _evolutionOnGO;

    [SerializeField]
    GameObject _evolutionOffGO;

    [SerializeField]
    GameObject _mutationOnGO;

    [SerializeField]
    GameObject _mutationOffGO;

    [SerializeField]
    GameObject _lowEnergyOnGO;

    [SerializeField]
    GameObject _lowEnergyOnOff;

    [SerializeField]
    GameObject _videoPoopOnGO;

    [SerializeField]
    GameObject _videoPoopOffGO;

    /// <summary>
    /// Cached transform, filled lazily by ToggleUI so that method doesn't depend on any other setup
    /// having run.
    /// </summary>
    Transform _myTF;

    /// <summary>
    /// Each subscription here has a matching removal in OnDisable. Without it, the static events
    /// would keep calling this component after it is disabled or destroyed.
    /// </summary>
    void OnEnable()
    {
        OptionsManager.OnToggleOptions += Toggle;
        OptionsManager.OnToggleAudio += ToggleAudio;
        OptionsManager.OnToggleEvolutionNotificationLocal += ToggleEvolutionNotificationLocal;
        OptionsManager.OnToggleMutationNotificationLocal += ToggleMutationNotificationLocal;
        OptionsManager.OnToggleEnergyNotificationLocal += ToggleEnergyNotificationLocal;
        OptionsManager.OnToggleVideoPoopNotificationLocal += ToggleVideoPoopNotificationLocal;

        // Every enable resets the panel to its options page with the link page hidden, so it never
        // reopens on the links.
        _optionContentsGO.SetActive(true);
        _linkContentsGO.SetActive(false);
    }

    protected override void ToggleUI(bool shown = true)
    {
        if (_myTF == null)
        {
            _myTF = transform;
        }

        // Hiding both moves the root 1000 units up in local space and deactivates the panel.
        // Showing puts it back at local origin.
        _myTF.localPosition = new Vector3(0, shown ? 0 : 1000, 0);
        _optionsPanel.SetActive(shown);
    }

    /// <summary>
    /// Exactly one of the two indicators is left active. With the default argument the "on"
    /// indicator shows.
    /// </summary>
    void ToggleAudio(bool enable = true)
    {
        if (enable)
        {
            _audioOnGO.SetActive(true);
            _audioOffGO.SetActive(false);
        }
        else
        {
            _audioOnGO.SetActive(false);
            _audioOffGO.SetActive(true);
        }
    }

    void ToggleEvolutionNotificationLocal(bool enable = true)
    {
        if (enable)
        {
            _evolutionOnGO.SetActive(true);
            _evolutionOffGO.SetActive(false);
        }
        else
        {
            _evolutionOnGO.SetActive(false);
            _evolutionOffGO.SetActive(true);
        }
    }

    void ToggleMutationNotificationLocal(bool enable = true)
    {
        if (enable)
        {
            _mutationOnGO.SetActive(true);
            _mutationOffGO.SetActive(false);
        }
        else
        {
            _mutationOnGO.SetActive(false);
            _mutationOffGO.SetActive(true);
        }
    }

    /// <summary>
    /// _lowEnergyOnOff is used here as the "off" indicator of the low-energy pair.
    /// </summary>
    void ToggleEnergyNotificationLocal(bool enable = true)
    {
        if (enable)
        {
            _lowEnergyOnGO.SetActive(true);
            _lowEnergyOnOff.SetActive(false);
        }
        else
        {
            _lowEnergyOnGO.SetActive(false);
            _lowEnergyOnOff.SetActive(true);
        }
    }

    void ToggleVideoPoopNotificationLocal(bool enable = true)
    {
        if (enable)
        {
            _videoPoopOnGO.SetActive(true);
            _videoPoopOffGO.SetActive(false);
        }
        else
        {
            _videoPoopOnGO.SetActive(false);
            _videoPoopOffGO.SetActive(true);
        }
    }

    /// <summary>
    /// Only asks OptionsManager to flip the setting. The icon changes when OptionsManager raises
    /// OnToggleAudio back to ToggleAudio.
    /// </summary>
    public void AudioButtonPressed()
    {
        OptionsManager.ToggleAudio();
    }

    public void EvolutionNotificationLocalButtonPressed()
    {
        OptionsManager.ToggleEvolutionNotification();
    }

    public void MutationNotificationLocalButtonPressed()
    {
        OptionsManager.ToggleMutationNotification();
    }

    public void EnergyNotificationLocalButtonPressed()
    {
        OptionsManager.ToggleEnergyNotification();
    }

    public void VideoPoopNotificationLocalButtonPressed()
    {
        OptionsManager.ToggleVideoPoopNotification();
    }

    /// <summary>
    /// No indicator in this class is bound to this general notification toggle, so the press
    /// changes nothing shown here directly.
    /// </summary>
    public void NotificationButtonPressed()
    {
        OptionsManager.ToggleNotification();
    }

    /// <summary>
    /// Passes false explicitly, so Close always hides the panel rather than flipping its state.
    /// </summary>
    public void CloseButtonPressed()
    {
        OptionsManager.ToggleOptions(false);
    }

    public void OnLeaderboardsClick()
    {
        // Opens the Distance leaderboard with the all-time scope.
        GameCenterPlayGamesManager.ShowLeaderboard(LeaderboardName.Distance, UnityEngine.SocialPlatforms.TimeScope.AllTime);
    }

    public void OnAchievementsClick()
    {
        GameCenterPlayGamesManager.ShowAchievements();
    }

    /// <summary>
    /// Application.OpenURL hands the constant store address to the platform to open.
    /// </summary>
    public void OnIOSLinkClick()
    {
        Application.OpenURL(IOS_DOWNLOAD_LINK);
    }

    public void OnAndroidLinkClick()
    {
        Application.OpenURL(ANDROID_DOWNLOAD_LINK);
    }

    public void OnRateUsClick()
    {
        EtceteraComboManager.ShowReviewpage();
    }

    /// <summary>
    /// Must mirror the subscriptions in OnEnable one for one.
    /// </summary>
    void OnDisable()
    {
        OptionsManager.OnToggleOptions -= Toggle;
        OptionsManager.OnToggleAudio -= ToggleAudio;
        OptionsManager.OnToggleEvolutionNotificationLocal -= ToggleEvolutionNotificationLocal;
        OptionsManager.OnToggleMutationNotificationLocal -= ToggleMutationNotificationLocal;
        OptionsManager.OnToggleEnergyNotificationLocal -= ToggleEnergyNotificationLocal;
        OptionsManager.OnToggleVideoPoopNotificationLocal -= ToggleVideoPoopNotificationLocal;
    }

}
