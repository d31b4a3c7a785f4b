/*
 * Tracks every leg and wing mutation in static lists that all instances share. It keeps running
 * speed totals that the rest of the game reads. AddToList and RemoveFromList must be called in
 * pairs, because a repeated add counts the speed twice. Static calls play the move or idle clip on
 * all tracked parts at once.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

public class MutationAnimController : MonoBehaviour
{
  public string moveAnimName;
  public string idleAnimName;

  [SerializeField]
  private MutationType mutationType;  

  private Animation _myAnim;
  /// <summary>
  /// Sum of the speed of every leg in the list.
  /// </summary>
  public static float walkSpeed = 0f;  
  /// <summary>
  /// Sum of half of each listed wing's speed; it is read only through flySpeed.
  /// </summary>
  private static float _flySpeed = 0f;

  [SerializeField]
  private float speed = 5f;

  private static List<MutationAnimController> legsAnim = new List<MutationAnimController>();
  private static List<MutationAnimController> wingsAnim = new List<MutationAnimController>();

  /// <summary>
  /// Raised after each add or remove, once the lists and totals are updated.
  /// </summary>
  public static event UnityAction updateMutationCountEvent;

  public static float flySpeed
  {
    get
    {
      // Example: two wings of speed 5 make _flySpeed 5, so flySpeed is 125; with no wings it is 0
      // whatever the total.
      if(wingsAnim.Count > 0)
        return 120f + _flySpeed;
      else 
        return 0f;  
    }
  }
    
  public static int legAnimationCount
  {
    get
    {
      return legsAnim.Count;
    }
  }

  public static int wingAnimationCount
  {
    get
    {
      return wingsAnim.Count;
    }
  }

  // Use this for initialization
  void Awake()
  {
    _myAnim = GetComponent<Animation>();
  }

  public void AddToList()
  {
    // Types other than Leg and Wing change no totals, but they still raise the event.
    if(mutationType == MutationType.Leg)
    {
      walkSpeed += speed;
      legsAnim.Add(this);
    }
    else if(mutationType == MutationType.Wing)
    {
      _flySpeed += (speed/2);
      wingsAnim.Add(this);
    }

    if(updateMutationCountEvent != null)
    {
      updateMutationCountEvent();
    }
  }

  public void RemoveFromList()
  {
    if(mutationType == MutationType.Leg)
    {
      walkSpeed -= speed;
      legsAnim.Remove(this);
    }
    else if(mutationType == MutationType.Wing)
    {
      _flySpeed -= (speed/2);
      wingsAnim.Remove(this);
    }

    if(updateMutationCountEvent != null)
    {
      updateMutationCountEvent();
    }
  }

  public static void DoLegAnimations()
  {
    for(int i = 0; i < legsAnim.Count; i++)
    {
      MutationAnimController controller = legsAnim[i];
      if(controller != null)
      {
        controller.PlayMove();
      }
    }
  }

  public static void DoWingAnimations()
  {
    for(int i = 0; i < wingsAnim.Count; i++)
    {
      MutationAnimController controller = wingsAnim[i];
      if(controller != null)
      {
        controller.PlayMove();
      }
    } 
  }

  public static void StopAnim()
  {
    for(int i = 0; i < legsAnim.Count; i++)
    {
      MutationAnimController controller = legsAnim[i];
      
      if(controller != null)
      {
        // Null entries are skipped, covering parts whose objects were destroyed without being
        // removed.
        legsAnim[i].PlayIdle();
      }
    }

    for(int i = 0; i < wingsAnim.Count; i++)
    {
      MutationAnimController controller = wingsAnim[i];
      
      if(controller != null)
      {
        wingsAnim[i].PlayIdle();
      }
    }
  }

  public void PlayMove()
  {
    // Fetched again here in case a call arrives before Awake has cached the component.
    if(_myAnim == null)
    {
      _myAnim = GetComponent<Animation>();
    }

    if(_myAnim.GetClip(moveAnimName) == null)
    {
      return;
    }

    // A random start point keeps several limbs from moving in step.
    _myAnim[moveAnimName].normalizedTime = UnityEngine.Random.value;
    _myAnim.Play(moveAnimName);
  }

  public void PlayIdle()
  {
    if(_myAnim == null)
    {
      _myAnim = GetComponent<Animation>();
    }

    if(_myAnim.GetClip(idleAnimName) == null)
    {
      return;
    }

    _myAnim[idleAnimName].normalizedTime = UnityEngine.Random.value;
    _myAnim.Play(idleAnimName);
  }
}
