/*
 * Tracks when the pet gets hungry. On enable it sets a random deadline 1 to 2 seconds ahead, and
 * each fixed step switches a Normal pet to Hungry with the hungry standby animation once that
 * deadline passes.
 */
using UnityEngine;
public class Hungry : MonoBehaviour
{

    /// <summary>
    /// Awake assigns this, so it points at the most recently awakened component.
    /// </summary>
    public static Hungry instance;
    public GameObject foodTube;
    public float foodTimer;
    public float eatAmount;
    private float _nextHungerTime;

    void Awake()
    {
        instance = this;
    }


    void OnEnable()
    {
        setFeedTime();
    }



    void FixedUpdate()
    {
        if(Time.time>= foodTimer && MyPet.ai.CheckState(CurrentState.Normal))
        {
            MyPet.ai.SetCurrentState(CurrentState.Hungry, false);
            MyPet.ai.petAnimController.SetAnimState(PetAnimationNames.STANDBY_HUNGRY);
        }
    }

    public void setFeedTime()
    {
        _nextHungerTime = Random.Range(1f,2f);
        foodTimer = Time.time + _nextHungerTime;
    }

    public void setEatAmount()
    {
        // Reuses the last random delay instead of drawing a new one.
        foodTimer = Time.time + _nextHungerTime;
        // For example, a 1.5 s delay adds 0.5 to eatAmount.
        eatAmount+= _nextHungerTime/3f;
    }
}
