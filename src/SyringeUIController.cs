/*
 * A MonoBehaviour exposing ClearUnclaimedSyringes, a public method with an empty body.
 */
using UnityEngine;

public class SyringeUIController : MonoBehaviour {

    public void ClearUnclaimedSyringes()
    {

    }
}
