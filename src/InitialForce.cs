/*
 * Each time it is enabled, zeroes the attached Rigidbody's velocity and applies dir as an impulse;
 * without a Rigidbody it does nothing.
 */
using UnityEngine;
public class InitialForce : MonoBehaviour {
    [SerializeField]
    private Vector3 dir;
    void OnEnable ()
    {
        
        Rigidbody rb = GetComponent<Rigidbody>();
        if(rb != null)
        {
            rb.velocity = Vector3.zero;
            rb.AddForce(dir,ForceMode.Impulse);
        }
        
    }
}
