/*
 * Awake stores this component's GameObject in static go for other code.
 */
using UnityEngine;

public class AbstractionManager : MonoBehaviour {

    public static GameObject go;

    void Awake() {
        go = gameObject;
    }
}
