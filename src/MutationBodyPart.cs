/*
 * Holds the inspector data for one body part prefab: its type, rarity and species, which defaults
 * to Chicken. It plays the prefab's move or idle clip from the start, and does nothing when the
 * clip is missing.
 */
using UnityEngine;

public class MutationBodyPart : MonoBehaviour
{
  public MutationType mutationType;
  public Rarity rarity;

  [SerializeField]
  private string _moveAnimName;
  [SerializeField]
  private string _idleAnimName;

  public MutationSpecies species = MutationSpecies.Chicken;

  private Animation _myAnim;

  private void Awake()
  {
    _myAnim = GetComponent<Animation>();
  }

  public void PlayMove()
  {
    if(_myAnim == null)
    {
      _myAnim = GetComponent<Animation>();
    }

    if(_myAnim.GetClip(_moveAnimName) == null)
    {
      return;
    }

    _myAnim.Play(_moveAnimName);
  }

  public void PlayIdle()
  {
    if(_myAnim == null)
    {
      _myAnim = GetComponent<Animation>();
    }
    if(_myAnim.GetClip(_idleAnimName) == null)
    {
      return;
    }

    _myAnim.Play(_idleAnimName);
  }
}
