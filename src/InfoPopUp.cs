/*
 * Shows or hides the info panel. ToggleInfo flips the static shown flag through the lazily found
 * singleton. ToggleUI shows the skinner section only while RewardManager.isFirstReward is false
 * and the movement section only while pet movement is allowed. It stops the time scale while open,
 * restores it on close, and raises onPopUpEvent with the inverse of the shown flag.
 */
using UnityEngine;
using UnityEngine.Events;

public class InfoPopUp : UIBase
{
    // Prefs
    [SerializeField]
    GameObject _infoGO;
    [SerializeField]
    GameObject _skinnerInfoGO;
    [SerializeField]
    GameObject _movementInfoGO;

    public static UnityAction<bool> onPopUpEvent;

    static InfoPopUp _instance;

    static bool _isShown = false;

    // Info open / close
    public static void ToggleInfo()
    {
        instance.ToggleUI(!_isShown);
    }

    protected override void ToggleUI(bool shown = true)
    {
        _isShown = shown;

        _infoGO.SetActive(shown);
        _skinnerInfoGO.SetActive(!RewardManager.isFirstReward);
        _movementInfoGO.SetActive(MyPet.petMovement.allowMove);

        if (_isShown)
            TimeManager.StopTimeScale();
        else
            TimeManager.NormalTimeScale();

        if (onPopUpEvent != null)
            onPopUpEvent(!_isShown);
    }

    // On toggle click, open or close the info
    public void OnToggleClick()
    {
        ToggleInfo();
    }

    // ---------------------- Singleton Stuff -------------------\\

    //Singleton 
    public static InfoPopUp instance
    {
        get
        {
            // Cached instance
            if (_instance == null)
                _instance = FindObjectOfType<InfoPopUp>();
            return _instance;
        }
    }
}
