/*
 * UI panel that tutorial steps move, label and show. Awake caches its transform in a static field,
 * along with the hand and text children and the optional masks, and records its starting parent as
 * the default. GetTutorialPanel reaches the panel through that static field. Callers reparent it,
 * set local transforms and the label, and toggle parts; ResetPanel restores the default parent and
 * a plain state. The toggles change state only when it differs from the current one.
 */
using UnityEngine;

public class TutorialPanel : MonoBehaviour {

    private const string PATH = "Tutorials/TutorialPanel";

    /// <summary>
    /// Static, so the panel that woke most recently overwrites it and serves every later static
    /// lookup.
    /// </summary>
    private static Transform myTransform;
    private Transform handTF;
    private Transform textTF;
    private GameObject maskBGGO;
    private GameObject maskTextureGO;

    private UISprite handSprite;
    private UILabel textLabel;

    /// <summary>
    /// Static and shared; a panel that wakes with no parent keeps the earlier value.
    /// </summary>
    private static GameObject defaultParentGO;

    void Awake() {

        Init();

    }

    /// <summary>
    /// Mask objects are optional and stay null when missing; the hand and text children are
    /// required for their components. The parent the panel starts under is its default parent.
    /// </summary>
    private void Init() {

        myTransform = transform;
        handTF = myTransform.Find("Indicator/Hand");
        textTF = myTransform.Find("Indicator/Text");

        Transform tmpTrans = myTransform.Find( "MaskBG" );
        
        if ( tmpTrans != null ) {
            maskBGGO = tmpTrans.gameObject;
        }

        tmpTrans = myTransform.Find( "MaskTexture" );

        if ( tmpTrans != null ) {
            maskTextureGO = tmpTrans.gameObject;
        }

        if ( myTransform.parent != null ) {
            defaultParentGO = myTransform.parent.gameObject;
        }

        handSprite = handTF.GetComponent<UISprite>();
        textLabel = textTF.GetComponent<UILabel>();
        
    }

    /// <summary>
    /// Returns the component on the static transform, that is, the panel that woke last, or null
    /// before any has woken.
    /// </summary>
    public static TutorialPanel GetTutorialPanel() {
        
        if (myTransform != null) {

            return myTransform.GetComponent<TutorialPanel>();
            
        }

        return null;
	}

    /// <summary>
    /// Finds the new parent with GameObject.Find, then sets local scale to one, rotation to
    /// identity and local position to (1, 1, 1).
    /// </summary>
    public void SetParent( string path ) {

        if ( myTransform == null ) {

            Debug.LogError( "TutorialPanel::SetParent() >> myTransform is null." );

        }

        myTransform.parent = GameObject.Find( path ).transform;

        myTransform.localPosition = Vector3.one;
        myTransform.localScale = Vector3.one;
        myTransform.localRotation = Quaternion.identity;

    }

    /// <summary>
    /// Same local reset as the string overload, applied under the given transform. A null parent
    /// moves the panel to the scene root.
    /// </summary>
    public void SetParent( Transform parentTrans ) {

        if ( myTransform == null ) {

            Debug.LogError( "TutorialPanel::SetParent() >> myTransform is null." );

        }

        if ( parentTrans == null ) {

            Debug.LogError( "TutorialPanel::SetParent() >> parentTrans is null." );

        }

        myTransform.parent = parentTrans;

        myTransform.localPosition = Vector3.one;
        myTransform.localScale = Vector3.one;
        myTransform.localRotation = Quaternion.identity;

    }

    /// <summary>
    /// Reparents under the parent that Init recorded.
    /// </summary>
    public void SetParentToDefault() {

        if ( myTransform == null ) {

            Debug.LogError( "TutorialPanel::SetParent() >> myTransform is null." );

        }

        if ( defaultParentGO == null ) {

            Debug.LogError( "TutorialPanel::SetParent() >> defaultParentGO is null." );

        }

        myTransform.parent = defaultParentGO.transform;

        myTransform.localPosition = Vector3.one;
        myTransform.localScale = Vector3.one;
        myTransform.localRotation = Quaternion.identity;

    }

    
    /// <summary>
    /// Panel, hand and text are each set only if their transform exists, and a missing one is
    /// logged without stopping the rest. Rotations are Euler degrees; (0, 0, 90) turns a part a
    /// quarter turn about z. Only the hand gets a scale.
    /// </summary>
    public void SetTransform( Vector3 panelLocalPos, Vector3 handLocalPos, Vector3 textLocalPos, Vector3 panelLocalRot, Vector3 handLocalRot, Vector3 textLocalRot, Vector3 handLocalScale ) { 

        if ( myTransform != null ) {

            myTransform.localPosition = panelLocalPos;
            myTransform.localRotation = Quaternion.Euler( panelLocalRot );

        } else {

            Debug.LogError( "TutorialPanel::SetTransform() >> myTransform is null." );

        }

        if ( handTF != null ) {

            handTF.localPosition = handLocalPos;
            handTF.localRotation = Quaternion.Euler( handLocalRot );
            handTF.localScale = handLocalScale;

        } else {

            Debug.LogError( "TutorialPanel::SetTransform() >> handTF is null." );

        }

        if ( textTF != null ) {

            textTF.localPosition = textLocalPos;
            textTF.localRotation = Quaternion.Euler( textLocalRot );

        } else {

            Debug.LogError( "TutorialPanel::SetTransform() >> textTF is null." );

        }

    }

    public void SetTextLabel( string text ) {

        if ( textLabel != null ) {
            textLabel.text = text;
        } else {

            Debug.LogError( "TutorialPanel::SetTransform() >> textLabel is null." );

        }

    }

    /// <summary>
    /// Also applies the colour, and only when the label exists.
    /// </summary>
    public void SetTextLabel( string text, Color color ) {

        if ( textLabel != null ) {
            textLabel.text = text;
            textLabel.color = color;
        } else {

            Debug.LogError( "TutorialPanel::SetTransform() >> textLabel is null." );

        }

    }

    public void ToggleHandSprite( bool isEnable ) {

        if ( handSprite == null ) {

            Debug.LogError( "TutorialPanel::SetTransform() >> textLabel is null." );
            return;

        }

        if ( handSprite.enabled != isEnable ) {

            handSprite.enabled = isEnable;

        }

    }

    public void ToggleMaskBGGO( bool isShown ) {

        if ( maskBGGO == null || maskBGGO.activeSelf == isShown) {
            return;
        }

        maskBGGO.SetActive( isShown );

    }

    /// <summary>
    /// The defaults give a zero local position and a zero clip offset. Position and offset are
    /// applied only when visibility actually changes, so a repeat call with the same isShown leaves
    /// them as they were. The mask object needs a UIPanel.
    /// </summary>
    public void ToggleMaskTextureGO( bool isShown, Vector3 localPos = new Vector3(), Vector2 offset = new Vector2() ) {

        if ( maskTextureGO == null || maskTextureGO.activeSelf == isShown ) {
            return;
        }

        maskTextureGO.SetActive( isShown );

        maskTextureGO.transform.localPosition = localPos;

        UIPanel panel = maskTextureGO.GetComponent<UIPanel>();

        panel.clipOffset = offset;

    }

    /// <summary>
    /// Reparents first, then shows the hand, hides both masks and clears the text; the panel's own
    /// visibility is left unchanged.
    /// </summary>
    public void ResetPanel() {

        SetParentToDefault();
        ToggleHandSprite( true );

        ToggleMaskBGGO( false );

        ToggleMaskTextureGO( false );


        SetTextLabel( string.Empty );

    }


    /// <summary>
    /// Activates or deactivates the panel's own GameObject, and logs instead when no panel has
    /// woken.
    /// </summary>
    public void TogglePanel( bool isActivated ) {

        if ( myTransform == null ) {

            Debug.LogError( "TutorialPanel::TogglePanel() >> Tutorial panel hasn't been created." );
            return;

        }

        if ( myTransform.gameObject.activeSelf != isActivated ) {

            myTransform.gameObject.SetActive( isActivated );

        }

    }

}
