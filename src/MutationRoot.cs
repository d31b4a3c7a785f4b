/*
 * Marks the scene transform that mutations are parented under and plays a short mutation particle
 * effect. Awake sets the static root and registers this component with MyPet. A read of root
 * before Awake finds the object by a scene search instead.
 */
using UnityEngine;
using System.Collections;

public class MutationRoot : MonoBehaviour
{
    [SerializeField]
    private GameObject _mutationParticleGO;

    private static Transform _root;

    public static Transform root
    {
        get 
        {
            if (_root == null)
            {              
                _root = FindObjectOfType<MutationRoot> ().transform;
            }
            return _root; 
        }
    }

    // Mutation Particle
    public void PlayMutationParticle()
    {
        if (_mutationParticleGO != null)
        {
            Debug.Log("Should be playing the mutation partcile");
            _mutationParticleGO.SetActive(true);
            // The particle object is shown for one second after the last play and then hidden again.
            StopAllCoroutines();
            StartCoroutine(MutationParticleDisableCoroutine());
        }
    }

    IEnumerator MutationParticleDisableCoroutine()
    {
        yield return new WaitForSeconds(1f);
        // Checked again because the object may have been destroyed during the wait.
        if (_mutationParticleGO != null)
        {
           _mutationParticleGO.SetActive(false);
        }
    }

    void Awake()
    {
        _root = transform;
        MyPet.mutationRoot = this;
    }
}
