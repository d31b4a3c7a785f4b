/*
 * Spawns blood-stain prefabs where this object's particle system hits colliders.
 * OnParticleCollision skips objects named "Side" and stops after a set number of callbacks. It
 * then copies the collision events into a reusable buffer and passes each intersection point to
 * CreateStain. CreateStain throttles spawning and tints the stain by depth. OnEnable resets the
 * callback counter, so each enable of the object starts a fresh budget.
 */
using UnityEngine;

public class BloodStain : MonoBehaviour
{
    public Transform bloodstain;

    /// <summary>
    /// PARTICLE SYSTEM
    /// </summary>
    public ParticleSystem part;
    public ParticleCollisionEvent[] collisionEvents;
    int totalBloodStain;
    float nextSplatTime;

    void Start()
    {
        collisionEvents = new ParticleCollisionEvent[16];
    }

    void OnParticleCollision(GameObject other)
    {
        //To prevent side from generating blood
        if (other.gameObject.name == "Side")
            return;

        // The counter counts collision callbacks, not stains: values 0 to 10 pass, so at most 11
        // callbacks per enable can spawn stains, each possibly several.
        if (totalBloodStain > 10)
            return;

        totalBloodStain++;

        int safeLength = part.GetSafeCollisionEventSize();
        // The buffer only grows, to the size the particle system says is needed; it never shrinks.
        if (collisionEvents.Length < safeLength)
            collisionEvents = new ParticleCollisionEvent[safeLength];

        int numCollisionEvents = part.GetCollisionEvents(other, collisionEvents);

        for (int i = 0; i < numCollisionEvents; i++)
        {
            Vector3 pos = collisionEvents[i].intersection;
            CreateStain(pos, other.transform.localRotation);
        }
    }

    void CreateStain(Vector3 pos, Quaternion norm)
    {
        // Control the rate of instantiation.
        if (Time.time > nextSplatTime)
        {
            Transform bloodPool = Instantiate(bloodstain);
            bloodPool.position = pos;

            // Time.time is constant within a frame, so when several events arrive in one callback
            // only the first spawns a stain; later ones see Time.time below nextSplatTime.
            nextSplatTime = Time.time + .01f; //control the spawnrate here

            // The argument is the hit object's local rotation; tinting only applies when that
            // rotation is identity.
            if (norm == Quaternion.identity)
            {
                SpriteRenderer stainRenderer = bloodPool.GetComponent<SpriteRenderer>();

                if (stainRenderer != null)
                {
                    // Stains in front of z = 0 get sorting order 500 and a grey tint; the rest
                    // stay white at half opacity.
                    if (pos.z < 0)
                    {
                        stainRenderer.sortingOrder = 500;
                        stainRenderer.color = new Color(0.7f, 0.7f, 0.7f);
                    }
                    else
                    {
                        stainRenderer.color = new Color(1, 1, 1, 0.5f);
                    }
                }
            }
        }
    }

    void OnEnable()
    {
        totalBloodStain = 0;
    }
}
