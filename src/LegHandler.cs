/*
 * Attaches leg objects to the pet at preset holder transforms and plays walk or idle animations on
 * them. Init copies legHolderTFs into a pool of free holders. AddNewLeg loads the Leg prefab from
 * Resources, parents it to a random free holder, removes that holder from the pool and records the
 * leg's Animation. moveSpeed is derived from how many leg animations have been recorded.
 */
using System.Collections.Generic;
using UnityEngine;

public class LegHandler : MonoBehaviour
{
    private const string WALK_ANIM = "legMovement";
    private const string IDLE_ANIM = "LegIdle";

    /// <summary>
    /// Predetermined position of legs
    /// </summary>
    public List<Transform> legHolderTFs = new List<Transform>();
    /// <summary>
    /// Holders not yet used; the pool shrinks by one for each placed leg.
    /// </summary>
    private List<Transform> _availableLegHolderTFs = new List<Transform>();
    /// <summary>
    /// Legs whose prefab has an Animation. moveSpeed counts these, not the placed legs.
    /// </summary>
    private List<Animation> _legAnims = new List<Animation>();

    private static LegHandler _instance;
    public static LegHandler instance
    {
        get
        {
            if (_instance == null) { _instance = FindObjectOfType<LegHandler>(); }

            return _instance;
        }
    }

    /// <summary>
    /// 15 per leg: no legs gives 0, one gives 15, and three give 45.
    /// </summary>
    public static float moveSpeed
    {
        get
        {
            float speed = 0;

            // Reached through instance, so a LegHandler must exist in the scene.
            int legAmounts = instance._legAnims.Count;
            if (legAmounts > 0)
            {
                speed = 15;
                Debug.Log("LegHandler :: Atleast 1 leg set initialspeed to " + speed);
                speed += ((legAmounts - 1) * 15);
            }

            return speed;
        }
    }

    private void Awake()
    {
        Init();
    }
    private void Init()
    {
        // With no holders the pool stays empty, and every later leg is left unparented.
        if (legHolderTFs.Count <= 0)
        {
            Debug.Log("LegHandler :: AddLegToRandomPosition() there aren't any legHolder available!");
            return;
        }

        _availableLegHolderTFs.AddRange(legHolderTFs);
    }

    public void AddNewLeg()
    {
        GameObject newLeg = (GameObject)Instantiate(Resources.Load("Prefabs/BodyParts/Leg"));

        AddLegToRandomHolder(newLeg.transform);
        Animation legAnim = newLeg.GetComponent<Animation>();
        // A leg counts toward speed even when no free holder was left to parent it.
        if (legAnim != null) { _legAnims.Add(legAnim); }
    }

    private void AddLegToRandomHolder(Transform newLeg)
    {
        int tfCount = _availableLegHolderTFs.Count;
        if (tfCount <= 0)
        {
            Debug.Log("LegHandler :: AddLegToRandomPosition() there aren't any legHolder available!");
            return;
        }

        // The integer Random.Range excludes its upper bound, so the index is always valid.
        int randomIndex = Random.Range(0, tfCount);
        Transform holderTF = _availableLegHolderTFs[randomIndex];

        // A zero local position puts the leg at the holder's origin.
        newLeg.parent = holderTF;
        newLeg.localPosition = Vector3.zero;

        _availableLegHolderTFs.Remove(holderTF);
    }

    public void PlayWalkAnim()
    {
        if (_legAnims.Count <= 0) { Debug.Log("LegHandler :: PlayWalkAnim() there aren't any Leg animaions to play!"); return; }

        foreach (Animation leg in _legAnims)
        {
            leg.Play(WALK_ANIM);
        }
    }

    public void PlayIdleAnim()
    {
        if (_legAnims.Count <= 0) { Debug.Log("LegHandler :: PlayIdleAnim() there aren't any Leg animaions to play!"); return; }

        foreach (Animation leg in _legAnims)
        {
            leg.Play(IDLE_ANIM);
        }
    }
}
