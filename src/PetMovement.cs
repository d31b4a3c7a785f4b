/*
 * Moves the pet through its own physics while the game state is Game. It cycles through idle,
 * walking and flying, each pushing MyPet.rb with impulses and starting leg or wing animations
 * through MutationAnimController. ToggleMove refuses to turn movement on unless allowMove holds,
 * and movement is switched off again whenever the mutation-count event finds that allowMove no
 * longer holds. Each frame, Update also lifts a fallen pet back up, reports altitude and distance
 * to ScoreManager, and keeps rotation and Z fixed.
 */
using UnityEngine;
using UnityEngine.Events;

public class PetMovement : MonoBehaviour
{
    #region Enums
    private enum CurrentAction
    {
        idle,
        flying,
        walking
    }
    #endregion

    #region Static Events
    /// <summary>
    /// Raised on every ToggleMove(bool) call with the resulting isMoving value, even when that
    /// value did not change.
    /// </summary>
    public static event UnityAction<bool> onMoveEvent;
    #endregion

    #region Properties
    public bool isMoving { get; private set; }
    /// <summary>
    /// Needs at least one leg or wing animation and every tutorial completed.
    /// </summary>
    public bool allowMove {
        get {
            return (MutationAnimController.legAnimationCount > 0 || MutationAnimController.wingAnimationCount > 0) 
            	&& TutorialManager.areAllTutorialsCompleted;
        }
    }
    #endregion
    #region Inspector
    /// <summary>
    /// Its active state follows isMoving, so it shows only while the pet moves.
    /// </summary>
    [SerializeField] private GameObject _carrotBaitGO;
    [SerializeField] private float _cameraTargetMoveXPos = 3.5f;
    #endregion

    #region Members
    [SerializeField] private Vector3 _moveDirection;
    private Transform _myTF;
    /// <summary>
    /// The Time.time after which the current action hands over to the next one. It starts at 0, so
    /// the first idle frame switches to walking at once.
    /// </summary>
    private float _nextActionTime;
    /// <summary>
    /// The Time.time at which DoFlying begins its next pause in upward thrust.
    /// </summary>
    private float _nextStopTime;
    [SerializeField] private Vector3 dir;
    CurrentAction _currentAction;
    #endregion

    #region Methods
    private void Start()
    {
        ToggleMove(false);
        _myTF = transform;
        // Overrides any Inspector value; x and y of 0.5 scale the walking and flying forces.
        _moveDirection = new Vector3(0.5f, 0.5f);
    }

    private void OnEnable()
    {
        MutationAnimController.updateMutationCountEvent += CheckAllowedToMove;
    }

    public void Reset()
    {
        StopMoving();
    }

    private void Update()
    {
        if (!StateManager.Compare(State.Game))
            return;

        // An altitude at or below -30 puts the pet back at y = 14.
        CheckIfBelow(-30);

        ScoreManager.UpdateAltitude(MyPet.altitude);
        ScoreManager.CheckDistance();

        //Keeps the pet rotating only around the Z axis.
        Vector3 rot = _myTF.eulerAngles;
        rot.x = .0f;
        rot.y = .0f;
        _myTF.eulerAngles = rot;

        if (isMoving)
        {
            DoMove();
        }

        //Keeps the pet on the Z = 0 plane.
        Vector3 curPos = _myTF.position;
        curPos.z = 0;
        _myTF.position = curPos;
    }

    private void CheckIfBelow(float minimumAltitude)
    {
        if (MyPet.altitude <= minimumAltitude)
        {
            ResetYPosition();
        }
    }

    private void ResetYPosition ( )
    {
        Vector3 curPos = _myTF.position;
        curPos.y = 14;
        _myTF.position = curPos;
    }

    void CheckAllowedToMove()
    {
        if (!allowMove)
        {
            ToggleMove(false);
        }
    }

    public void ToggleMove()
    {
        ToggleMove(!isMoving);
    }

    public void ToggleMove(bool move)
    {
        // A request to move becomes false when allowMove fails; a request to stop always goes
        // through.
        move = move && !allowMove ? false : move;

        isMoving = move;

        if (!isMoving)
        {
            StopMoving();
        }

        if (_carrotBaitGO != null)
            _carrotBaitGO.SetActive(isMoving);

        if (onMoveEvent != null)
            onMoveEvent(isMoving);
    }

    private void StopMoving ()
    {
        _currentAction = CurrentAction.idle;
        MutationAnimController.StopAnim();
    }

    public void DoMove()
    {
        // Above a velocity of 20 nothing runs, so there are no forces and no change of action that
        // frame.
        if (MyPet.velocity > 20)
            return;
        switch (_currentAction)
        {
            case CurrentAction.idle:
                DoIdle();
                break;
            case CurrentAction.flying:
                DoFlying();
                break;
            case CurrentAction.walking:
                DoWalking();
                break;
        }
    }

    private void DoIdle()
    {
        // Idle lasts until _nextActionTime; then walking starts and lasts one second per leg
        // animation, for example two seconds with two.
        if (Time.time > _nextActionTime)
        {
            _currentAction = CurrentAction.walking;
            MutationAnimController.DoLegAnimations();
            _nextActionTime = Time.time + MutationAnimController.legAnimationCount;
        }
    }

    private void DoFlying()
    {
        if (Time.time > _nextActionTime)
        {
            _currentAction = CurrentAction.idle;
            // Flying hands back to idle for one second, and then the cycle of idle, walking and
            // flying repeats.
            _nextActionTime = Time.time + 1f;
            MutationAnimController.StopAnim();
        }
        // Above an upward speed of 10 no force is added, though the change of action above still
        // happens.
        if (MyPet.rb.velocity.y > 10)
            return;
        // With _moveDirection.y at 0.5, this is 0.6 times flySpeed.
        float yForce = _moveDirection.y * MutationAnimController.flySpeed * 1.2f;
        float xForce = 0f;

        if (MutationAnimController.flySpeed > 0 && Time.time > _nextStopTime)
        {
            yForce = 0f;
            // The pause is 1/count seconds: 1 for one wing animation, 0.5 for two; with none it
            // never ends, so a wingless pet gives no flap.
            if (Time.time > _nextStopTime + (1f/MutationAnimController.wingAnimationCount))
            {
                // After the pause, thrust runs for 1.2 seconds before the next pause.
                _nextStopTime = Time.time + 1.2f;
            }
        }

        // Sideways force is added only during thrust: 0.05 times flySpeed, with x at 0.5.
        if (yForce > 0)
        {
            xForce = _moveDirection.x * MutationAnimController.flySpeed * 0.1f;
        }

        dir = new Vector3(xForce,yForce,0);
        // Scaling the impulse by deltaTime keeps the push per second independent of the frame
        // rate.
        MyPet.rb.AddForce(dir * Time.deltaTime, ForceMode.Impulse);
    }
    
    private void DoWalking()
    {
        if (Time.time > _nextActionTime)
        {
            // Walking hands over to flying, which lasts one second per wing animation.
            _currentAction = CurrentAction.flying;
            MutationAnimController.StopAnim();
            MutationAnimController.DoWingAnimations();
            _nextActionTime = Time.time + MutationAnimController.wingAnimationCount;
        }

        // With x at 0.5, this is 7.5 times walkSpeed.
        float xValue = _moveDirection.x * MutationAnimController.walkSpeed * 15;
        dir = new Vector3(xValue, 0, 0);
        MyPet.rb.AddForce(dir * Time.deltaTime, ForceMode.Impulse);
    }

    void OnDisable()
    {
        MutationAnimController.updateMutationCountEvent -= CheckAllowedToMove;
    }
    #endregion
}
