/*
 * Assistant step that lays out a swipe indicator with an arrow, a hand and text, then finishes
 * once the player drags far enough in roughly the desired direction. DoLogic finds the three
 * children under the indicator and applies the configured local transforms to each one found.
 * OnLogicUpdate follows one mouse press at a time and sets hasLogicUpdateDone when a drag
 * qualifies. CheckEssentials fails while there is no indicator transform, and Reset destroys the
 * indicator.
 */
using UnityEngine;

public class TutorialSwipe : TutorialAssistant {

    public GameObject tutorialSwipeIndicatorPrefab;

    public string defaultParentTFName;

    [SerializeField]
    public Vector3 indicatorLocation;

    [SerializeField]
    public Vector3 arrowLocation;

    [SerializeField]
    public Vector3 handLocation;

    [SerializeField]
    public Vector3 textLocation;

    [SerializeField]
    public Vector3 indicatorRotation;

    [SerializeField]
    public Vector3 arrowRotation;

    [SerializeField]
    public Vector3 handRotation;

    [SerializeField]
    public Vector3 textRotation;

    [HideInInspector]
    public GameObject tmpIndicatorGO;

    /// <summary>
    /// Degrees from screen right, measured without sign. With 45, drags up-right and down-right
    /// both count.
    /// </summary>
    public float desiredSwipeAngle =  45f;
    /// <summary>
    /// Screen pixels in a straight line from the press point, because distances are measured on
    /// Input.mousePosition.
    /// </summary>
    public float swipeDistance = 100f;

    private Transform _arrowTF;
    private Transform _handTF;
    private Transform _textTF;
    private Transform _indicatorTF;

    private bool _hasTouched;
    private bool _hasStartSwipe;
    private bool _hasTutorialFinished;

    private Vector3 _startSwipePos;
    private Vector3 _currentSwipePos;

    protected override void Init() {

        if ( tutorialSwipeIndicatorPrefab != null ) {


        }

    }

    protected override void DoLogic() {

        base.DoLogic();

        // Children are looked up only when an indicator exists, so with no indicator the parts
        // stay unset and are skipped.
        if ( _indicatorTF != null ) {

            _arrowTF = _indicatorTF.Find( "Arrow" );
            _handTF = _indicatorTF.Find( "Hand" );
            _textTF = _indicatorTF.Find( "Text" );

            // Each part's scale is set to one, whatever the prefab had.
            _indicatorTF.localScale = Vector3.one;
            _indicatorTF.localPosition = indicatorLocation;
            _indicatorTF.localRotation = Quaternion.Euler( indicatorRotation );

        }

        if ( _arrowTF != null ) {

            _arrowTF.localScale = Vector3.one;
            _arrowTF.localPosition = arrowLocation;
            _arrowTF.localRotation = Quaternion.Euler( arrowRotation );

        }

        if ( _handTF != null ) {

            _handTF.localScale = Vector3.one;
            _handTF.localPosition = handLocation;
            _handTF.localRotation = Quaternion.Euler( handRotation );

        }

        if ( _textTF != null) {

            _textTF.localScale = Vector3.one;
            _textTF.localPosition = textLocation;
            _textTF.localRotation = Quaternion.Euler( textRotation );

        }

    }

    protected override bool CheckEssentials() {

        if ( _indicatorTF == null ) {

            Debug.LogError( "TutorialSwipe::CheckEssentials() >> Terminate tutorial instance due to incorrect initilazion.");
            return false;

        }

        return true;

    }

    /// <summary>
    /// A swipe starts at the press position and counts only after the pointer has moved while held;
    /// a release starts the next press afresh.
    /// </summary>
    protected override void OnLogicUpdate() {

        if ( !Input.GetMouseButton( 0 ) ) {

            _hasTouched = false;
            _hasStartSwipe = false;

        }

        if ( Input.GetMouseButton( 0 ) && !_hasTouched ) {

            _startSwipePos = Input.mousePosition;
            _currentSwipePos = Input.mousePosition;

            _hasTouched = true;

        }

        // Skipped on the press frame itself, where the current position still equals the start
        // point.
        if ( Input.GetMouseButton( 0 ) && _hasTouched && Input.mousePosition != _startSwipePos ) {

            _hasStartSwipe = true;
            _currentSwipePos = Input.mousePosition;

        }

        if ( Input.GetMouseButton( 0 ) && _hasStartSwipe ) {
                                                           
        	// Measured from the press point to the current position, not along the path the
        	// pointer took.
        	float dist =  Vector3.Distance( Input.mousePosition, _startSwipePos );
            Vector3 normalizedVec3 = Vector3.Normalize( Input.mousePosition - _startSwipePos );

            // Deviation from desiredSwipeAngle. A drag straight up gives 90 - 45 = 45 and fails. A
            // drag 20 degrees above right gives 25 and passes. With 45, the accepted range lies
            // between 10 and 80 degrees.
            float angle = Mathf.Abs( Vector3.Angle( Vector3.right, normalizedVec3 ) - desiredSwipeAngle ) ;

            // Both conditions must hold in the same frame. With the defaults, a 120-pixel drag at
            // 60 degrees (deviation 15) finishes the step.
            if ( dist >= swipeDistance && angle < 35f ) {

                _hasTutorialFinished = true;
                hasLogicUpdateDone = true;

            }

        }

    }

    public override void Reset() {

        if ( _indicatorTF != null ) {

            Destroy( _indicatorTF.gameObject );

        }

    }

}
