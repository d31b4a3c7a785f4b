/*
 * Plays an Animation when a collider tagged Player enters this object's trigger.
 */
using UnityEngine;

public class AnimationTrigger : MonoBehaviour
{
	public Animation anim;
	
	protected virtual void Start()
	{
		// The assigned reference wins, and the sibling Animation is only a fallback.
		if (anim == null)
		{
			anim = GetComponent<Animation>();
		}
		
		if (anim == null)
		{
			Debug.LogError("Animation not found for AnimationTrigger");
			Destroy(this);
		}
	}
	
    protected virtual void OnTriggerEnter(Collider other)
    {
		if (other.CompareTag("Player"))
		{
			anim.Play ();
		}
    }

}
