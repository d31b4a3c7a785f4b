using UnityEngine;

/// <summary>
/// Base of a lesson step (TutorialGenerateObject, TutorialHighlight, TutorialMoveTo,
/// TutorialShowSwipeArea, TutorialSwipe). A step lives under its TutorialInstance, registers with
/// it in Awake and waits disabled until the instance starts the lesson and enables it. Then:
/// Start runs Init and CheckEssentials (a failed check fails the lesson); each Update starts the
/// step with DoLogic (unless it waits for a start trigger), then runs OnLogicUpdate until
/// hasLogicUpdateDone, then OnLogicDone, which counts the step as done once. A step may also
/// finish itself by calling OnLogicDone. TutorialMoveTo runs its own Update loop instead.
/// Reset runs when the lesson ends.
/// </summary>
public class TutorialAssistant : MonoBehaviour {

	/// <summary>
	/// Triggers that TutorialManager.SendTriggersToCurrentTutorial offers to each step; None never
	/// matches.
	/// </summary>
	public enum Trigger {
		None = 0
	}

	public Trigger startTrigger;
	public Trigger endTrigger;
	public Trigger skipTrigger;

	protected bool isEssentialsOk;
	protected bool isLogicStart;
	protected bool hasLogicUpdateDone;
	protected bool hasLogicDone;

	private TutorialInstance _tutorialInstance;

	void Awake() {

		for ( Transform t = transform ; t != null && _tutorialInstance == null ; t = t.parent ) {
			_tutorialInstance = t.GetComponent<TutorialInstance>();
		}

		if ( _tutorialInstance != null ) {
			_tutorialInstance.RegisterAssistant( this );
			enabled = false;
		}

	}

	void Start() {

		Init();

		isEssentialsOk = CheckEssentials();

		if ( !isEssentialsOk && _tutorialInstance != null ) {
			_tutorialInstance.AssistantFail();
		}

	}

	void Update() {

		if ( !isEssentialsOk || hasLogicDone ) {
			return;
		}

		if ( !isLogicStart ) {

			if ( startTrigger != Trigger.None ) {
				return;
			}

			DoLogic();

			if ( hasLogicDone ) {
				return;
			}

		}

		OnLogicUpdate();

		if ( hasLogicUpdateDone ) {
			OnLogicDone();
		}

	}

	protected virtual void Init() {

	}

	protected virtual bool CheckEssentials() {

		return true;

	}

	protected virtual void DoLogic() {

		isLogicStart = true;

	}

	protected virtual void OnLogicUpdate() {

	}

	protected virtual void OnLogicDone() {

		if ( hasLogicDone ) {
			return;
		}

		hasLogicDone = true;

		if ( _tutorialInstance != null ) {
			_tutorialInstance.ProgressIncreament();
		}

	}

	public virtual void Reset() {

		isLogicStart = false;
		hasLogicUpdateDone = false;
		hasLogicDone = false;

	}

	/// <summary>
	/// A step set to wait for this trigger starts now.
	/// </summary>
	public void ReceiveStartTrigger( Trigger trigger ) {

		if ( trigger != Trigger.None && trigger == startTrigger && isEssentialsOk && !isLogicStart ) {
			DoLogic();
		}

	}

	/// <summary>
	/// A started step set to end on this trigger is done now.
	/// </summary>
	public void ReceiveEndTrigger( Trigger trigger ) {

		if ( trigger != Trigger.None && trigger == endTrigger && isLogicStart ) {
			OnLogicDone();
		}

	}

	/// <summary>
	/// A step set to be skipped on this trigger counts as done without running.
	/// </summary>
	public void ReceiveSkipTrigger( Trigger trigger ) {

		if ( trigger != Trigger.None && trigger == skipTrigger ) {
			OnLogicDone();
		}

	}

}
