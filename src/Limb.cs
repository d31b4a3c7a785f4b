/*
 * Attaches mutation body parts to a limb and removes them again, each with a blood-fountain burst.
 * AddBodyPart turns a picked item into a timed seed and places it where the syringe injected. When
 * the limb already holds five parts, the oldest grown mutation is swapped out, or else the oldest
 * seed. The static InstantiateMutation finds the owning Limb by resolving the mutation's parent
 * path under MutationRoot.root. It then records the part in that limb's lists, registers it with
 * MutationManager, spawns the prefab and sets its sorting order, pose and the camera zoom.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Limb : MonoBehaviour
{
  /// <summary>
  /// Cap on grown mutations plus pending seeds combined on one limb; AddBodyPart replaces a part
  /// once this total is reached.
  /// </summary>
  private const int MAX_MUTATION_PER_LIMB = 5;
  
  private const float PAIR_MUTATION_CHANCE = 0.8f;
  
  private const string BLOOD_FOUNTAIN_PATH = "Prefabs/BodyParts/BloodFountainLimb";
  private const string MUTATION_SEED_PATH = "Prefabs/BodyParts/MutationSeed";
  
  /// <summary>
  /// Grown mutations on this limb, oldest first, so index 0 is the one AddBodyPart replaces.
  /// </summary>
  private List<Mutation> _mutations = new List<Mutation>();
  /// <summary>
  /// Seeds still growing on this limb; they count toward the same cap as grown mutations.
  /// </summary>
  private List<MutationSeedData> _mutationSeedDatas = new List<MutationSeedData>();

  private void Awake()
  {
    MutationManager.AddLimb(this);
  }

  public void AddBodyPart(MutationItem mutationItem)
  {
    if(MutationManager.mutatable)
    {
      // The current global mutation count becomes the new id, and the parent path is built from
      // this limb's transform relative to MutationRoot.root.
      Mutation  newMutation = new Mutation(mutationItem.mutationName, transform, MutationManager.mutationCount, Vector3.zero, Vector3.zero);

      if(SyringeMechanic.instance != null)
      {
        // The injection point is used both as local position and as the direction for the
        // rotation; for example an injection at (1, 1) gives atan2 of 45 degrees, so the part
        // points outward along the Z rotation.
        Vector3 dir = SyringeMechanic.instance.injectionPos;
        float angle = Mathf.Atan2(dir.y, dir.x) *  Mathf.Rad2Deg;
        Quaternion rot = Quaternion.AngleAxis(angle, Vector3.forward);

        newMutation.rotation = rot.eulerAngles;

        newMutation.position = SyringeMechanic.instance.injectionPos;
      }
      
      // The finish time is the unbiased clock plus the item's spawn time in seconds, so the seed's
      // growth is tied to that clock.
      DateTime timeTillMutationFinish = UnbiasedTime.Instance.Now().AddSeconds(mutationItem.spawnTime);
      
      MutationSeedData  mutationSeedData = new MutationSeedData(newMutation, timeTillMutationFinish, MUTATION_SEED_PATH);
      
      // Example: 3 grown mutations and 2 seeds give 5, which is not below the cap, so the oldest
      // grown mutation is replaced.
      int count = _mutations.Count + _mutationSeedDatas.Count;

      if(count < MAX_MUTATION_PER_LIMB)
      {
        Attach(mutationSeedData);
      }
      else 
      {
        if(_mutations.Count > 0)
        {
          Replace(mutationSeedData, _mutations[0]);
        }
        else if(_mutationSeedDatas.Count > 0)
        {
          Replace(mutationSeedData, _mutationSeedDatas[0]);
        }
        else
        {
          Debug.Log(string.Format("Limb.AddBodyPart -- Something went wrong while adding the mutationSeed {0} wexisint_mutation.Count is zero and _mutationSeedDatas is also zero. This shouldn't happen in any scenario.", mutationSeedData));
        }
      }
      
      UIPopup.DoTextPopup(newMutation.mutationType + " Mutation!");
    }
    else
    {
      UIPopup.DoTextPopup("Mutation Maxed\nfor this level!");
    }
    
    // The pet plays its mutate animation whether or not a mutation was allowed.
    MyPet.animController.SetActionState(ActionState.Mutate);
  }
  
  private void Attach(MutationSeedData mutationSeedData)
  {
    InstantiateMutation(mutationSeedData);
  }
  
  /// <summary>
  /// The new seed is spawned before the old part is detached, so the limb never shows an empty slot
  /// in between.
  /// </summary>
  private void Replace(MutationSeedData replacerSeed, Mutation replacee)
  {
    InstantiateMutation(replacerSeed);
    DetachMutation(replacee);    
  }
  
  private void Replace(MutationSeedData replacerSeed, MutationSeedData replaceeSeed)
  {
    InstantiateMutation(replacerSeed);
    DetachMutation(replaceeSeed);
  }

  public void DetachMutation(Mutation mutation)
  {
    _mutations.Remove(mutation);
    MutationManager.RemoveMutation(mutation);
    StartCoroutine(ExplodeCoroutine(mutation.tf.gameObject));
  }

  /// <summary>
  /// The seed component is looked up before the manager entry is removed, while MutationManager can
  /// still map the data to its object.
  /// </summary>
  public void DetachMutation(MutationSeedData mutationSeedData)
  {
    MutationSeed seedScript = MutationManager.GetMutationSeed(mutationSeedData);
    _mutationSeedDatas.Remove(mutationSeedData);
    MutationManager.RemoveMutationSeed(mutationSeedData);
    StartCoroutine(ExplodeCoroutine(seedScript.gameObject));
  }

  /// <summary>
  /// Unregisters the part and any mutations or seeds on limbs nested under it, including a Limb on
  /// the object itself. It then leaves a blood fountain at the parent's origin, turned like the
  /// part. The part is unparented and given a Rigidbody, pushed with an explosion force at its own
  /// position, and destroyed after 1.5 seconds.
  /// </summary>
  private IEnumerator ExplodeCoroutine(GameObject go)
  {
    var animController = go.GetComponent<MutationAnimController>();

    if(animController != null)
    {
      // Takes leg or wing speed back out of the shared animation totals before the object goes
      // away.
      animController.RemoveFromList();
    }

    var blood = Instantiate(Resources.Load(BLOOD_FOUNTAIN_PATH)) as GameObject;

    var t = blood.transform;

    Limb[] limbs = go.GetComponentsInChildren<Limb>();

    foreach(Limb limb in limbs)
    {
      foreach(Mutation mutation in limb._mutations)
      {
        MutationManager.RemoveMutation(mutation);
      }

      foreach(MutationSeedData mutationSeedData in limb._mutationSeedDatas)
      {
        MutationManager.RemoveMutationSeed(mutationSeedData);
      }
    }
    
    t.parent = go.transform.parent;
    
    if(t.parent == null)
    {
      // A part with no parent falls back to the mutation root so the fountain still has a place in
      // the hierarchy.
      t.parent = MutationRoot.root;
    }
    
    t.rotation = go.transform.rotation;
    t.localPosition = Vector3.zero;

    go.transform.parent = null;
    
    Rigidbody rb = go.GetComponent<Rigidbody>();
    if(rb == null)
    {
      rb = go.AddComponent<Rigidbody>();
    }

    rb.AddExplosionForce(100f, go.transform.position, 30f);

    yield return new WaitForSeconds(1.5f);

    Destroy(go);
  }

  public bool IsAttached(Mutation mutation)
  {
    // For a plain Mutation the cast gives null, so only the grown list decides the result.
    MutationSeedData msd = mutation as MutationSeedData;

    return _mutations.Contains(mutation) || _mutationSeedDatas.Contains(msd);
  }

  /// <summary>
  /// Static so saved mutations can be restored without a Limb reference: the owning limb is found
  /// from the mutation's parent path, and the root is used when the path does not resolve.
  /// </summary>
  public static void InstantiateMutation(Mutation mutation)
  {
    MutationSeedData mutationSeedData = mutation as MutationSeedData;
    
    Transform parentTF = MutationRoot.root.Find(mutation.parentPath);
    if(parentTF == null)
    {
      parentTF = MutationRoot.root;
    }
    
    Limb limb = parentTF.GetComponent<Limb>();
    
    GameObject go = null;
    Transform tf = null;
    
    if(mutationSeedData != null)
    {
      // Seeds go into the limb's seed list and into MutationManager only when the prefab carries a
      // MutationSeed component; Init hands it the data first.
      limb.AddMutationSeeDataToList(mutationSeedData);

      go = Instantiate(Resources.Load(mutationSeedData.prefabSeedLocation)) as GameObject;
      tf = go.transform;
      
      MutationSeed mutationSeed = go.GetComponent<MutationSeed>();
      if(mutationSeed != null)
      {
        mutationSeed.Init(mutationSeedData);
        MutationManager.AddMutationSeed(mutationSeed);
      }

      SpriteRenderer spr = parentTF.parent.GetComponentInChildren<SpriteRenderer>();
      // Example: a parent sprite at order 60 gives 61; one at order 10 gives 11, which is raised
      // to the floor of 52; with no sprite the order is 52.
      int order = spr == null? 52 : spr.sortingOrder + 1;
      order = order < 52 ? 52 : order;
      tf.GetComponentInChildren<SpriteRenderer>().sortingOrder = order;
    }
    else
    { 
      limb.AddMutationToList(mutation);

      go = Instantiate(Resources.Load(mutation.prefabLocation)) as GameObject;
      tf = go.transform;

      MutationManager.AddMutation(mutation);
      MutationAnimController animController = go.GetComponent<MutationAnimController>();
      if(animController != null)
      {
        animController.AddToList();
      }

      // Among grown mutations only the Limb type gets its sorting order raised above the parent
      // sprite.
      if(mutation.mutationType == MutationType.Limb)
      {
        SpriteRenderer spr = parentTF.parent.GetComponentInChildren<SpriteRenderer>();
        int order = spr == null? 52 : spr.sortingOrder + 1;
        order = order < 52 ? 52 : order;
        tf.GetComponentInChildren<SpriteRenderer>().sortingOrder = order;
      }
    }

    // The object name is the mutation name joined with its id, so two parts with the same name
    // keep different names.
    go.name = mutation.mutationName + mutation.id;
    mutation.tf = tf;

    tf.SetParent(parentTF);
    tf.localPosition = mutation.position;
    tf.localRotation = Quaternion.Euler(mutation.rotation);
    tf.localScale = Vector3.one;
    
    // A Z angle of 135 lies between 90 and 270, so the part's Y scale is flipped to -1 and it is
    // not drawn upside down.
    float floatRot =  tf.eulerAngles.z % 360;
    if(floatRot > 90 && floatRot < 270)
    {
      tf.localScale = new Vector3(1f, -1f, 1f);
    }

    if(CameraZoom.instance != null)
    {
      // Zoom grows by one step per four mutations with whole-number division; 7 mutations give 9 +
      // 1 = 10.
      CameraZoom.instance.ChangeZoom(9 + MutationManager.mutationCount / 4);
    }
  }

  /// <summary>
  /// Removes a seed from its owning limb's list, found by path; nothing happens when the resolved
  /// transform has no Limb.
  /// </summary>
  public static void RemoveMutationSeedToDataList(MutationSeedData mutationSeedData)
  {
    Transform parentTF = MutationRoot.root.Find(mutationSeedData.parentPath);
    if(parentTF == null)
    {
      parentTF = MutationRoot.root;
    }
    
    Limb limb = parentTF.GetComponent<Limb>();

    if(limb != null)
    {
      limb._mutationSeedDatas.Remove(mutationSeedData);
    }
  }

  /// <summary>
  /// Skips duplicates, so restoring the same data twice does not count twice toward the cap.
  /// </summary>
  public void AddMutationSeeDataToList(MutationSeedData mutationSeedData)
  {
    if(!_mutationSeedDatas.Contains(mutationSeedData))
    {
      _mutationSeedDatas.Add(mutationSeedData);
    }
  }

  public void AddMutationToList(Mutation mutation)
  {
    if(!_mutations.Contains(mutation))
    {
      _mutations.Add(mutation);
    }
  }
}
