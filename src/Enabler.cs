/*
 * Activates every listed GameObject each time this component is enabled.
 */
using UnityEngine;
public class Enabler : MonoBehaviour {
    [SerializeField]
    private GameObject[] objs;

    void OnEnable ()
    {
        for (int i = 0; i < objs.Length; i++)
        {
            objs[i].SetActive(true);       
        }
    }

}
