/*
 * Spawns nightmare balls at the left or right screen edge and sends them toward the pet. Init
 * starts a coroutine chain: each spawn schedules the next after a random 3 to 5 second wait, and
 * Reset stops the chain.
 */
using UnityEngine;
using System.Collections;

public class NightmareSpawner : MonoBehaviour
{

    private const float MAX_SPAWN_TIME = 5f;
    private const float MIN_SPAWN_TIME = 3f;

    // Reference to prefab
    public GameObject prefabNightmareGO;

    private static NightmareSpawner _instance;

    // This is called when the game starts
    public void Init()
    {
        StartCoroutine(SpawnNightmareCoroutine());
    }

    IEnumerator SpawnNightmareCoroutine()
    {
		float randTime = Random.Range(MIN_SPAWN_TIME, MAX_SPAWN_TIME);
		yield return new WaitForSeconds(randTime);
        SpawnNightmare();
    }

    void SpawnNightmare()
    {      
        // Int Range excludes 2, so x is 0 or 1, the left or right viewport edge, at a random
        // height.
        int xViewPort = Random.Range(0, 2);
        float yViewPort = Random.value;
        Vector3 viewPortPos = Camera.main.transform.position;
        viewPortPos = new Vector3(xViewPort, yViewPort, viewPortPos.z); 

        Vector3 newPos = Camera.main.ViewportToWorldPoint(viewPortPos);
        newPos.z = 0;
        GameObject nightmareGO = (GameObject)Instantiate(Resources.Load("Prefabs/Nightmare/Ball"), newPos, Quaternion.identity);

        Vector3 velocity = MyPet.ai.getPosition - newPos;
        // Normalized, so each ball starts at one world unit per second toward the pet's position
        // at spawn time.
        nightmareGO.GetComponent<Rigidbody>().velocity = velocity.normalized;

        StartCoroutine(SpawnNightmareCoroutine());
    }

    public void Reset()
    {
        StopAllCoroutines();
    }

    public static NightmareSpawner instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<NightmareSpawner>();
            }
            return _instance;
        }
    }
}
