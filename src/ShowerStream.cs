/*
 * A water stream with a trigger collider. Toggle shows the emitter and enables the collider, then
 * restarts a loop that runs once a second. Each pass calls HygeneSystem.HygeneCheck(1) while a
 * Player-tagged collider is inside. Turning it off clears the target and runs CompletionCheck. The
 * trigger callbacks set and clear the target.
 */
using UnityEngine;
using System.Collections;

public class ShowerStream : MonoBehaviour 
{
    const float WATER_STREAM_UPDATE = 1;

    public bool debugMode;

    public Collider targetCollider;

    public GameObject showerEmitter;

    public void Init()
    {
        targetCollider = null;
    }

    public void Toggle(bool toggle)
    {
        if (showerEmitter == null)
        {
            Debug.Log(name + " ShowerStream :: "+ "showerEmitter ParticleSystem was not referenced!");
            return;
        }

        showerEmitter.SetActive(toggle);

        GetComponent<Collider>().enabled = toggle;
        
        // Stopping coroutines first keeps a repeated toggle on from running two soak loops.
        StopAllCoroutines();

        if (!toggle)
        {
            targetCollider = null;
            HygeneSystem.instance.CompletionCheck();
        }
        else
        {
            InitStream();
        }
    }

    void InitStream()
    {
        if (debugMode)
        {
            Debug.Log(name + " ShowerStream :: InitStream()");
        }

        StartCoroutine(StreamUpdateCoroutine());
    }

    IEnumerator StreamUpdateCoroutine()
    {
        yield return new WaitForSeconds(WATER_STREAM_UPDATE);

        SoakStreamedObjects();
    }

    void SoakStreamedObjects()
    {
        // Death or game end stops the loop, since nothing reschedules it.
        if (MyPet.ai.CheckState(CurrentState.Dead) || GameManager.gameEnd)
            return;

        if (targetCollider != null)
        {
            HygeneSystem.instance.HygeneCheck(1);
        }

        StartCoroutine(StreamUpdateCoroutine());
    }

    void OnTriggerStay(Collider other)
    {
        if (!other.CompareTag("Player"))
            return;

        // A collider already tracked is not reassigned.
        if (targetCollider == other)
            return;

        targetCollider = other;
    }

    void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Player"))
            return;

        // Only the tracked collider clears the target; another Player leaving does not.
        if (targetCollider == other)
        {
            targetCollider = null;
        }
    }
}
