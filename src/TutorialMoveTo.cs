/*
 * Assistant step that shows a destination indicator and finishes once the target's local position
 * comes within 0.15 of destinationLocalPosition. Its own Update drives the flow. Nothing runs
 * until essentials are ok, the logic starts on a mouse press, and the distance is checked every
 * frame until the step is done.
 */
using UnityEngine;

public class TutorialMoveTo : TutorialAssistant {

    public GameObject destinationIndicatorGO;

    public string defaultParentPath;
    public string targetPath;

    [SerializeField]
    public Vector3 destinationLocalPosition;

    [SerializeField]
    public Vector3 destinationLocalRotation;

    private const float ALLOWABLE_OFFSET = 0.15f;

    private Transform _targetTF;
    private Transform _destinationIndicatorTF;
    private Vector3 _playerCurrPos = Vector3.zero;

    protected override void Init() {



    }

    protected override bool CheckEssentials() {

        if ( _targetTF == null || _destinationIndicatorTF == null ) {

            Debug.LogError( "TutorialMoveTo::CheckEssentials() >> Terminate tutorial instance due to incorrect initilazion.");
            return false;

        }

        return true;

    }

    protected override void DoLogic() {
        
        base.DoLogic();        
        _destinationIndicatorTF.gameObject.SetActive( true );

    }

    protected override void OnLogicUpdate() {

        // Compares local positions, so the target and the destination must share a parent space. A
        // distance of 0.1 passes and 0.2 does not.
        if ( Mathf.Abs( Vector3.Distance( _targetTF.localPosition, destinationLocalPosition ) ) <= ALLOWABLE_OFFSET ) {

            hasLogicUpdateDone = true;

        }

    }

    /// <summary>
    /// Only the indicator is destroyed; the target stays where it is.
    /// </summary>
    public override void Reset() {

        if ( _destinationIndicatorTF != null ) {
            
            Destroy( _destinationIndicatorTF.gameObject );

        }

    }

    protected virtual void Update() {

        if ( !isEssentialsOk ) {
            return;
        }

        // Once isLogicStart is set, later presses do not start the logic again.
        if (Input.GetMouseButtonDown(0) && !isLogicStart) {      
            DoLogic();
        }

        if ( hasLogicDone ) {
            return;
        }
        
        OnLogicUpdate();
        
        if ( hasLogicUpdateDone ) {

            OnLogicDone();

        }

    }

}
