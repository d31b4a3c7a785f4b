/*
 * Places the poop-boost and move buttons and keeps the poop bar filled. The buttons are shown or
 * hidden by moving their transforms to y 0 or down off their rest position. Events from
 * ClutterManager, MutationAnimController and TutorialManager are bound in OnEnable and released in
 * OnDisable. Update also re-applies visibility every frame from GameManager.isCriticalProcess, so
 * anything set by an event holds only until the next frame.
 */
using UnityEngine;

public class UIActiveButtons : MonoBehaviour {
    [SerializeField] private Transform _poopButtonTf;
    [SerializeField] private Transform _moveButtonTf;

    [SerializeField] private UILabel _poopBoostLabel;
    [SerializeField] private UISprite _barSprite;

    private void OnEnable() {
        ClutterManager.updatePoopBarEvent += UpdatePoopBar;
        MutationAnimController.updateMutationCountEvent += ToggleMoveButton;
        TutorialManager.onTutorialCompleteEvent += HungerTutorialCompleted;
        ToggleActiveButtons(TutorialManager.IsTutorialComplete(TutorialType.Hunger));
    }

    private void HungerTutorialCompleted(TutorialType tutorialType) {
        if (tutorialType != TutorialType.Hunger) { return; }

        ToggleActiveButtons();
    }

    private void UpdatePoopBar(int current, int maxAmount) {
        if (_barSprite == null) { return; }

        // The fill is current over max, clamped to 0..1. For example, 3 of 4 gives 0.75, and 6 of
        // 4 gives 1.5, which is clamped to 1. The label still shows the raw "6/4".
        float fillAmount = (float)current / maxAmount;
        fillAmount = Mathf.Clamp(fillAmount, 0f, 1f);

        _barSprite.fillAmount = fillAmount;

        if (_poopBoostLabel == null) { return; }
        _poopBoostLabel.text = string.Format("{0}/{1}", current, maxAmount);
    }

    private void ToggleActiveButtons(bool show = true) {
        // Until every tutorial is complete, both buttons stay hidden whatever the caller asks for.
        show = TutorialManager.areAllTutorialsCompleted ? show : false;

        _poopButtonTf.localPosition = new Vector3(0f, show ? 0 : -152, 0f);
        ToggleMoveButton(show);
    }

    /// <summary>
    /// This overload takes no arguments and asks to show the button, so the final choice rests on
    /// the animation counts.
    /// </summary>
    private void ToggleMoveButton() { ToggleMoveButton(true); }

    private void ToggleMoveButton(bool show = true) {
        if (show) {
            // Showing is only allowed when the pet has at least one leg or wing animation, meaning
            // it has a way to move.
            show = (MutationAnimController.legAnimationCount > 0 
                || MutationAnimController.wingAnimationCount > 0);
        }

        _moveButtonTf.localPosition = new Vector3(0f, show ? 0 : -170, 0f);
    }

    public void OnPoopBoostClick() {
        ClutterManager.DoPoopBoost();
    }

    public void OnMoveClick() {
        MyPet.petMovement.ToggleMove();
    }

    private void OnDisable() {
        ClutterManager.updatePoopBarEvent -= UpdatePoopBar;
        MutationAnimController.updateMutationCountEvent -= ToggleMoveButton;
        TutorialManager.onTutorialCompleteEvent -= HungerTutorialCompleted;
    }

    // Update is called once per frame

    void Update() {

        // Runs every frame. Buttons are hidden while a critical process runs and shown otherwise,
        // subject to the tutorial and animation checks further down.
        ToggleActiveButtons(!GameManager.isCriticalProcess);
    }
}
