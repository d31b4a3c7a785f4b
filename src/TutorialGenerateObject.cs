/*
 * Assistant step that places an object at a configured local position and rotation, then reports
 * its logic done at once or after a delay. CheckEssentials fails while no object transform has
 * been captured. Reset destroys that object only when doDestroyAtEnd is set.
 */
using UnityEngine;
using System.Collections;

public class TutorialGenerateObject : TutorialAssistant {

    public string objPath;
    public GameObject objPrefab;
    public string defaultParentPath;
    public float duration;

    [SerializeField]
    public Vector3 objLocalLocation;

    [SerializeField]
    public Vector3 objLocalRotation;

    public bool doDestroyAtEnd = true;

    private Transform _objTransform;

    protected override void Init() {

        GameObject obj = null;

        if ( obj != null ) {
            _objTransform = obj.transform;
            _objTransform.localPosition = objLocalLocation;
            _objTransform.localRotation = Quaternion.Euler( objLocalRotation );
        }

    }

    protected override void DoLogic() {

        base.DoLogic();

        // Only exactly 0 finishes in this call. A duration of 0.5, for example, waits half a
        // second in the coroutine before OnLogicDone.
        if ( duration == 0 ) {

            OnLogicDone();

        }
        else {

            StartCoroutine( DoLogicDoneCoroutine() );

        }

    }

    protected override bool CheckEssentials() {

        if ( _objTransform == null ) {

            Debug.LogError( "TutorialGenerateObject:CheckEssentials - Terminate tutorial instance due to incorrect initilazion.");
            return false;

        }

        return true;

    }

    IEnumerator DoLogicDoneCoroutine() {

        yield return new WaitForSeconds( duration );

        OnLogicDone();

    }

    public override void Reset() {

        if ( _objTransform == null ) {
            return;
        }

        if ( doDestroyAtEnd ) {
            
            Destroy( _objTransform.gameObject );

        }

    }

}
