/*
 * Sets up the bottom bar. It shows or hides the menu buttons by moving them, shows the Skinner
 * button once that feature is unlocked, and shows the handbook button and guide. It also enables
 * or disables the syringe button and swaps its eye sprites. Manager events drive each of these.
 * Update also re-applies the menu visibility every frame from GameManager.isCriticalProcess.
 */
using UnityEngine;

public class UIBottom : MonoBehaviour {
    [SerializeField] private GameObject _handBookButtonGO;
    [SerializeField] private Transform _menuButtonTF;
    [SerializeField] private GameObject _skinnerButtonGO;
    [SerializeField] private GameObject _syringeButtonGO;

    [SerializeField] private GameObject _handBookGuideGO;
    [SerializeField] private GameObject _eyeOpenGO;
    [SerializeField] private GameObject _eyeSquintGO;

    private void OnEnable() {
        HandBookManager.OnToggleHandbookButton += ToggleHandBookButton; 
        SyringeManager.onToggleEnableSyringeButtonEvent += ToggleEnableSyringeButton;
        TutorialManager.onTutorialCompleteEvent += CheckEnableButtons;
        SkinnerManager.OnUnlockSkinnerBox += CheckUnlockSkinner;
        // Called with TutorialType.None because the tutorial type is ignored. This sets the
        // starting state before any event arrives.
        CheckEnableButtons(TutorialType.None);
        CheckUnlockSkinner();
    }

    private void CheckEnableButtons(TutorialType tType) {
        // Any tutorial completing triggers a recheck. The buttons are shown only once every
        // tutorial is done.
        bool show = TutorialManager.areAllTutorialsCompleted;
        ToggleBottomButtons(show);
    }

    private void ToggleBottomButtons(bool show) {
        show = TutorialManager.areAllTutorialsCompleted ? show : false;

        // Hiding moves the menu down 110 units instead of deactivating it.
        _menuButtonTF.localPosition = new Vector3(0f, show ? 0 : -110, 0f);
    }

    private void CheckUnlockSkinner() {
        _skinnerButtonGO.SetActive(SkinnerManager.isSkinnerUnlocked);
    }

    private void ToggleHandBookButton(bool show = true) {
        _handBookButtonGO.SetActive(show);
        // The guide appears only next to a visible handbook button, and only while tutorials are
        // incomplete.
        _handBookGuideGO.SetActive(show && !TutorialManager.areAllTutorialsCompleted);
    }

    private void ToggleEnableSyringeButton(bool enable = true) {
        // Only the UIButton component is disabled, so the button stays visible but stops
        // responding. The open and squinting eye sprites swap to match.
        _syringeButtonGO.GetComponent<UIButton>().enabled = enable;
        _eyeOpenGO.SetActive(enable);
        _eyeSquintGO.SetActive(!enable);
    }

    private void OnDisable() {
        HandBookManager.OnToggleHandbookButton -= ToggleHandBookButton;
        SyringeManager.onToggleEnableSyringeButtonEvent -= ToggleEnableSyringeButton;
        TutorialManager.onTutorialCompleteEvent -= CheckEnableButtons;
        SkinnerManager.OnUnlockSkinnerBox -= CheckUnlockSkinner;
    }

    // Update is called once per frame
    void Update() {
        // Runs every frame. It overrides any state set by the tutorial event, and hides the menu
        // during a critical process.
        ToggleBottomButtons(!GameManager.isCriticalProcess);
    }
}
