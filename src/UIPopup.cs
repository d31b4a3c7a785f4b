/*
 * Spawns floating heart and text pop-ups at the pet's position, as children of CoinPoolRoot.root.
 * The static entry points return early when there is no root. They use the scene's UIPopup, if one
 * exists, for its camera when mapping the pet's world position into UI space. When that component
 * exists, hearts are spawned one by one by a coroutine running on it. Without it, at most one
 * heart appears per call.
 */
using UnityEngine;
using System.Collections;

public class UIPopup : MonoBehaviour
{
    /// <summary>
    /// Seconds between hearts. For example, score 3 spawns hearts at about 0, 0.1 and 0.2 seconds.
    /// </summary>
    const float HEART_POPUP_INTERVAL = 0.1f;

    [SerializeField]
    Camera _targetCamera;

    static UIPopup _instance;

    /// <summary>
    /// Searches for a child named "Camera" only when no camera was assigned in the inspector. If
    /// there is no such child, the field stays null and the UI camera fallback is used.
    /// </summary>
    void OnEnable()
    {
        if (_targetCamera != null)
        {
            return;
        }

        Transform camTF = transform.FindChild("Camera");

        if (camTF != null)
        {
            _targetCamera = camTF.GetComponent<Camera>();
        }
    }

    public static void DoHeartPopup(int score = 1)
    {
        if (CoinPoolRoot.root == null)
        {
            return;
        }

        // With no UIPopup there is nothing to run the coroutine on, so a single heart is spawned
        // whatever the score.
        if (instance == null)
        {
            GenerateHeartPopUp();
        }
        else
        {
            instance.StartCoroutine(instance.HeartPopupCoroutine(score));
        }
    }

    IEnumerator HeartPopupCoroutine(int score = 1)
    {
        // A score of zero or less spawns nothing.
        for (int i = 0; i < score; i++)
        {
            GenerateHeartPopUp();
            yield return new WaitForSeconds(HEART_POPUP_INTERVAL);
        }
    }

    static void GenerateHeartPopUp()
    {
        GameObject newHeartGO = NGUITools.AddChild(CoinPoolRoot.root.gameObject, Resources.Load("Text/HeartPopUp") as GameObject);

        // Maps the pet's world position into UI space using the pop-up camera, or the UI camera when
        // there is no UIPopup.
        Vector3 heartWorldPosition = AnimationHelper.WorldToUIPosition(MyPet.tf.position, instance != null ? instance._targetCamera : null);
        newHeartGO.transform.position = heartWorldPosition;
        // Random.Range with int arguments returns a whole-degree tilt from -30 to 29.
        newHeartGO.transform.rotation = Quaternion.Euler(0, 0, Random.Range(-30, 30));
        newHeartGO.transform.localScale = Vector3.one;
    }

    public static void DoTextPopup(string text)
    {
        if (CoinPoolRoot.root == null)
        {
            return;
        }

        GameObject textPopupGO = NGUITools.AddChild(CoinPoolRoot.root.gameObject, Resources.Load("Text/TextUp") as GameObject);

        Vector3 textWorldPosition = AnimationHelper.WorldToUIPosition(MyPet.tf.position, instance != null ? instance._targetCamera : null);
        textPopupGO.transform.position = textWorldPosition;
        textPopupGO.transform.localScale = Vector3.one;

        // The TextUp prefab must contain a UILabel in its children, or this line throws.
        textPopupGO.GetComponentInChildren<UILabel>().text = text;
    }

    public static UIPopup instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UIPopup>();
            }

            return _instance;
        }
    }
}
