/*
 * Leaves one blood stain at this object's position on its first physics collision with anything
 * not named "Side", copying that object's local rotation; re-enabling the object allows one more
 * stain.
 */
using UnityEngine;

public class BloodStainRB : MonoBehaviour
{
    public Transform bloodstain;

    bool stained;

    void OnCollisionEnter(Collision other)
    {
        if (!stained)
        {
            //To prevent side from generating blood
            if (other.gameObject.name == "Side")
                return;

           
            Transform bloodPool = Instantiate(bloodstain);
            bloodPool.position = transform.position;
            bloodPool.localRotation = other.transform.localRotation;

            stained = true;
        }
    }

    void OnEnable()
    {
        stained = false;
    }
}
