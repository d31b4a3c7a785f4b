using UnityEngine;

public class BloodController : MonoBehaviour
{
    public Transform bloodExplosionTF;

    /// <summary>
    /// The effect is hidden on every enable, so it only shows after Explode.
    /// </summary>
    void OnEnable()
    {
        ResetBloodExplosion();
    }

    public void Explode()
    {
        if (bloodExplosionTF == null)
        {
            Debug.LogError("No Blood Effects found");
            return;
        }

        Vector3 bloodBasicPosition = transform.position;

        //Hack: Due to a tansparency issue with the blood having its initial position, lift the y effect up.
        if (bloodBasicPosition.y < -1)
        {
            // Only y changes. For example, (2, -3, 0) becomes (2, 0, 0), while y = -0.5 is kept.
            bloodBasicPosition.y = 0;
        }

        bloodExplosionTF.position = bloodBasicPosition;
        // SetActive(true) does nothing on an already active object, so ResetBloodExplosion has to
        // run between two explosions.
        bloodExplosionTF.gameObject.SetActive(true);
    }

    public void ResetBloodExplosion()
    {
        if (bloodExplosionTF == null)
        {
            Debug.LogError("No Blood Effects found");
            return;
        }

        bloodExplosionTF.gameObject.SetActive(false);
    }
}
