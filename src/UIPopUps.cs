/*
 * Gives access to the scene's UIPopUps. Awake records its GameObject in myGO, and instance finds
 * the component on first use and caches it.
 */
using UnityEngine;

public class UIPopUps : MonoBehaviour
{
    static UIPopUps _instance;

    public static GameObject myGO { get; private set; }

    void Awake()
    {
        myGO = gameObject;
    }

    public static UIPopUps instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UIPopUps>();
            }

            return _instance;
        }
    }
}
