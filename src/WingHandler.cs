/*
 * Places wing prefabs on holder transforms picked at random, and each holder is used at most once.
 * It collects the wings' Animation components so that they can all fly or idle together. The
 * flying speed is derived from how many wings there are.
 */
using UnityEngine;
using System.Collections.Generic;

public class WingHandler : MonoBehaviour
{
  public List<Transform> wingHolderTFs = new List<Transform>();

  private const string FLY_ANIM = "WingFly";
  private const string IDLE_ANIM = "WingIdle";

  /// <summary>
  /// Holders not yet used; Init fills it from wingHolderTFs in Awake, and each placed wing takes
  /// one out.
  /// </summary>
  private List<Transform> _availableWingHolderTFs = new List<Transform>();
  private List<Animation> _wingAnims = new List<Animation>();
  
  //accessible variables
  private static WingHandler _instance;
  
  public static float moveSpeed
  {
    get
    {
      float flySpeed = 0f;
      
      // Example: three wings give 50 + 2 × 10 = 70; no wings give 0.
      int count = instance._wingAnims.Count;
      
      if(count > 0)
      {
        flySpeed = 50f;
        flySpeed += (count -1) * 10f;
      }
      
      return flySpeed;
    }
  }
  
  private void Awake()
  {
    Init();
  }

  private void Init()
  {
    if(wingHolderTFs.Count <= 0)
    {
      Debug.Log("LegHandler :: Init() there aren't any rightWingHolder available!");
      return;
    }
    
    _availableWingHolderTFs.AddRange(wingHolderTFs);
  }
  
  public void AddNewWing()
  {
    GameObject wingGO = Instantiate (Resources.Load ("Prefabs/BodyParts/Wing")) as GameObject;

    AddWingToRandomHolder(wingGO.transform);
    
    Animation anim = wingGO.GetComponent<Animation>();
    
    // The wing is counted for speed and animation even when no holder was free and it stayed
    // unparented.
    if(anim != null)
    {
      _wingAnims.Add(anim);
    }
  }

  private void AddWingToRandomHolder(Transform newWing)
  { 
    int count = _availableWingHolderTFs.Count;
    
    if(count <= 0)
    {
      Debug.Log("LegHandler :: AddWingToRandomHolder() there aren't any wingHolder available!");
      return;
    }
    
    int randomIndex = Random.Range(0, count);
    
    Transform tf = _availableWingHolderTFs[randomIndex];
    
    if(tf.name.Contains("LWing"))
    {
      // Holders whose name contains LWing turn the wing 180 degrees about Y to mirror it, and the
      // rotation is set in world space before parenting.
      newWing.eulerAngles = new Vector3(0, 180, 0);
    }
    
    newWing.parent = tf;
    newWing.localPosition = Vector3.zero;
    
    _availableWingHolderTFs.Remove(tf);
  }

  public void PlayFlyAnim()
  {
    if(_wingAnims.Count <= 0)
    {
      Debug.Log("WingHandler :: PlayFlyAnim() there aren't any Wing animaions to play!");
      return;
    }
    
    foreach(Animation anim in _wingAnims)
    {
      anim.Play(FLY_ANIM);
    }
  }

  public void PlayIdleAnim()
  {
    if(_wingAnims.Count <= 0)
    {
      Debug.Log("WingHandler :: PlayIdleAnim() there aren't any Wing animaions to play!");
      return;
    }
    
    foreach(Animation anim in _wingAnims)
    {
      anim.Play(IDLE_ANIM);
    }
  }

  public static WingHandler instance
  {
    get
    {
      if(_instance == null)
        _instance = FindObjectOfType(typeof(WingHandler)) as WingHandler;
      return _instance;
    }
  }
}
