/*
 * Hunger need for the pet, built on NeedSystem. Init shows the food tube, sets the pet Hungry and
 * starts a starvation timer whose length rises with PetData.stomachLevel. Each food fed goes
 * through HungerCheck, which adds the food's size to the satisfaction points and its type to a
 * diet balance. It then kills the pet for imbalance or overfeeding, completes the need on an exact
 * match, or restarts the timer. If the timer runs out, NeedTimerIsUp kills the pet by starvation.
 */
using System.Collections;
using UnityEngine;

public class HungerSystem : NeedSystem
{
    private const int POINTS_PARTIAL = 1;
    private const int POINTS_COMPLETION = 10;

    /// <summary>
    /// Allowed swing of the diet balance either way: 2 from stomach level 2, otherwise 1.
    /// </summary>
    private int maxBalanceDietIndex
    {
        get { return (PetData.stomachLevel >= 2) ? 2 : 1; }
    }

    /// <summary>
    /// Seconds before starvation: 10, or 11 from stomach level 1, or 12.5 from level 3.
    /// </summary>
    private float _starvationTime
    {
        get
        {
            if (PetData.stomachLevel >= 3)
                return 12.5f;
            else if (PetData.stomachLevel >= 1)
                return 11f;

            return 10f;
        }
    }

    private IEnumerator starvationRoutine;
    private int _balanceDietIndex;

    protected override void Essentials()
    {
        title = "HungerSystem";
    }

    public override void Reset()
    {
        base.Reset();

        _balanceDietIndex = 0;
        // StopCoroutine with a string stops only coroutines started under that same name.
        StopCoroutine("StartNeedCoroutine");

        stateType = CurrentState.Hungry;
    }

    public override void Init()
    {
        base.Init();

        if (debugMode)
            Debug.Log("HungerSystem :: amount of food needed " + _requiredSatisfactionPoints);
        FoodTube.instance.Toggle(true);
        MyPet.ai.SetCurrentState(CurrentState.Hungry, false);

        StartNeedTimer(_starvationTime);
    }

    protected override void NeedTimerIsUp()
    {
        MyPet.ai.DoDie(DiagnosisType.Starvation);
    }

    public void HungerCheck(Food food)
    {
        // Feeding a pet that is not Hungry always ends in death by bloating.
        if (!MyPet.ai.CheckState(CurrentState.Hungry))
        {
            MyPet.ai.DoEat(food);
            MyPet.ai.DoDie(DiagnosisType.Bloated);
            return;
        }

        _currentSatisfactionPoints += food.foodSize;
        // Each food adds its foodType's integer value to the balance. With a limit of 1, two foods
        // whose types are each worth 1 reach 2 and end in death by imbalance.
        _balanceDietIndex += (int)food.foodType;

        if (_balanceDietIndex > maxBalanceDietIndex || _balanceDietIndex < -maxBalanceDietIndex)
        {
            MyPet.ai.DoEat(food);
            GameplayUIManager.UpdateStatus("Imbalance Diet");
            MyPet.ai.DoDie(DiagnosisType.ImbalanceDiet);
        }
        else if (_currentSatisfactionPoints == _requiredSatisfactionPoints)
        {
            // Only an exact hit on the required points completes the need. The balance resets and
            // the poop meter gets the full required amount.
            TutorialManager.EndTutorialByType(TutorialType.Hunger);
            MyPet.ai.DoEat(food);
            MyPet.ai.DoSatisfied();
            FoodTube.instance.Toggle(false);
            _balanceDietIndex = 0;
            GameplayUIManager.UpdateStatus("Full");
            GameplayUIManager.HideBubble();
            ScoreManager.AddScore(POINTS_COMPLETION);
            ClutterManager.UpdatePoopMeter(_requiredSatisfactionPoints);
        }
        else if (_currentSatisfactionPoints > _requiredSatisfactionPoints)
        {
            MyPet.ai.DoEat(food);
            MyPet.ai.DoDie(DiagnosisType.Bloated);
        }
        else
        {
            MyPet.ai.DoEat(food);
            ScoreManager.AddScore(POINTS_PARTIAL);
            // A partial feed restarts the starvation timer with its full time.
            StartNeedTimer(_starvationTime);
            ClutterManager.UpdatePoopMeter(POINTS_PARTIAL);
        }
    }

    /// <summary>
    /// Makes the pet poop once per required point, 0.3 seconds apart.
    /// </summary>
    private IEnumerator DoPoopCoroutine()
    {
        for (int i = 0; i < _requiredSatisfactionPoints; i++)
        {
            yield return new WaitForSeconds(0.3f);
            MyPet.ai.DoRandomPoop();
        }
    }

    private static HungerSystem _instance;
    public static HungerSystem instance
    {
        get
        {
            if (_instance == null) { _instance = FindObjectOfType<HungerSystem>(); }

            return _instance;
        }
    }
}
