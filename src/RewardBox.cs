/*
 * A reward box placed ahead of the pet along X that follows the pet's altitude and opens when the
 * pet reaches it. Opening plays an animation, hides the box and sets ApplyTriggerBox as the
 * despawn action. ApplyTriggerBox grants the progress reward and sets the next reward distance.
 */
using UnityEngine;

public class RewardBox : InteractableBox
{
    #region Properties
    [SerializeField] protected Animation _myAnim;
    protected Transform _myTF;
    #endregion

    #region Methods
    protected override void LoadEssentials()
    {
        base.LoadEssentials();
        RewardManager.rewardBox = this;
        _myTF = transform;
    }

	/// <summary>
	/// Set by Toggle, and true only while the box is shown.
	/// </summary>
	public bool hasDropped{ get; private set; }
    /// <summary>
    /// Used to adjust the spawn offsets 
    /// (for example if u want to change the box height)
    /// </summary>
    /// <param name="newOffset">New spawn offset.</param>
    public void UpdateOffset (Vector3 newOffset)
    {
        _spawnOffset = newOffset;
    }

    /// <summary>
    /// Distance along X from the pet, or infinity while the box is hidden. A box at x 50 with the
    /// pet at 45 gives 5.
    /// </summary>
    public float distanceToPet {
        get {
            if (!hasDropped){
                return float.PositiveInfinity;
            }
            
            return _myTF.position.x - MyPet.distance;
        }
    }

    public override void Toggle(bool show = true)
    {
        if (show)
        {
            if (_myTF == null)
            {
                _myTF = transform;
            }

            // An offset of (10, 2, 0) with the pet at distance 100 places the box at (110, 2, 0).
            Vector3 pos = _spawnOffset;
            pos.x += MyPet.distance;
            _myTF.position = pos;
        }

		hasDropped = show;
        base.Toggle(show);
    }

    public override void TriggerBox()
    {
        if (_myAnim == null)
            _myAnim = GetComponent<Animation>();

        //Don't apply anything if the animation is not yet finished
        if (_myAnim != null && _myAnim.isPlaying)
            return;

        if (_myAnim != null)
            _myAnim.Play();

        _onDespawnEvent = ApplyTriggerBox;
		Toggle(false);
    }

    protected virtual void ApplyTriggerBox ()
    {
		RewardManager.SetProgressReward();
		ScoreManager.SetNextRewardDistance();
		// Cleared so the reward is not applied a second time.
		_onDespawnEvent = null;
    }

    void Update()
    {
        Vector3 pos = _myTF.position;
        // Each frame the box covers deltaTime × 20 of the remaining gap, about a third at 60
        // frames per second.
        pos.y = Mathf.Lerp(pos.y, MyPet.altitude, Time.deltaTime * 20);
        _myTF.position = pos;
        
        // The box opens once the pet is within one unit of the box's X.
        if (MyPet.distance >= _myTF.position.x - 1)
        {
            TriggerBox();
        }
    }
    #endregion
}
