/*
 * Caches the pet's components in static fields on Awake so other classes can reach the AI,
 * animation, movement, clothing, transform and rigidbody without holding references. The position
 * and velocity properties expose the x and y coordinates and the horizontal speed. Killer-tagged
 * contacts either cost a mutation or kill the pet, and other contacts fire any InteractableBox
 * found on the collider.
 */
using UnityEngine;

public class MyPet : MonoBehaviour
{
  public static PetAI ai;
  public static PetAnimationController animController;
  public static PetMovement petMovement;
  public static ClothingHandler clothing;
  public static bool isInvulnerable {get; private set;}
  public static MutationRoot mutationRoot;
  public static Transform tf;
  public static Rigidbody rb;

  public static bool inNeed
  {
    get
    {
      return ai.currentNeed != null;
    }
  }

  public static float distance
  {
    get
    {
      return tf.position.x;
    }
  }

  public static float velocity
  {
    get
    {
      return rb.velocity.x;
    }
  }

  public static float altitude
  {
    get
    {
      return tf.position.y;
    }
  }

  /// <summary>
  /// Every static accessor depends on this having run, because before it the cached fields are null
  /// and reading them throws.
  /// </summary>
  private void Awake()
  {
    ai = GetComponentInChildren<PetAI>();
    animController = GetComponentInChildren<PetAnimationController>();
    petMovement = GetComponent<PetMovement>();
    tf = transform;
    rb = GetComponent<Rigidbody>();
    clothing = GetComponent<ClothingHandler>();
  }

  void OnTriggerEnter(Collider otherCollider)
  {
    if (ai.currentState == CurrentState.Dead)
    {
      return;
    }
    switch (otherCollider.tag)
    {
      case "Killer":
        CollideWithKiller();
        Killer killer = otherCollider.GetComponent<Killer>();
        if (killer != null)
        {
          // The killer despawns whether the hit was absorbed or fatal.
          killer.DeSpawn();
        }
        break;

      default:
        InteractableBox box = otherCollider.GetComponent<InteractableBox>();
        if (box != null)
        {
          box.TriggerBox();
        }
        break;
    }
  }

  /// <summary>
  /// A held mutation or mutation seed absorbs the hit by removing the newest mutation and knocking
  /// the pet up and to the right with an impulse of (60, 60, 0); with neither, the pet dies of
  /// concussion.
  /// </summary>
  public static void CollideWithKiller()
  {
    if (MutationManager.mutationSeedCount > 0 || MutationManager.mutationCount > 0)
    {
      MutationManager.RemoveLastMutation();
      rb.AddForce((new Vector3(0.5f, 0.5f, 0)) * 120, ForceMode.Impulse);
    }
    else
    {
      ai.DoDie(DiagnosisType.Concussion);
    }
  }

  void Update()
  {
    // The X key simulates a killer hit.
    if (Input.GetKeyUp(KeyCode.X))
    {
      CollideWithKiller();
    }
    else if ( Input.GetKeyUp(KeyCode.J) && ai.currentNeed == null && TutorialManager.areAllTutorialsCompleted)
    {
      // The J key applies the same knock-up impulse, but only while no need is active and every
      // tutorial is done.
      rb.AddForce((new Vector3(0.5f, 0.5f, 0)) * 120, ForceMode.Impulse);
    }
  }
}
