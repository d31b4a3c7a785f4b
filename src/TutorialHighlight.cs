/*
 * Assistant step that drives the shared TutorialPanel. Init hides the panel. DoLogic positions the
 * panel, hand and text, sets the label, shows the panel and sets the hand sprite's visibility. It
 * then reports done at once when hidePanelAfter is 0, or hides the panel after that many seconds
 * and reports done then. Reset sends the panel back to its default parent and plain state and
 * hides it.
 */
using UnityEngine;
using System.Collections;

public class TutorialHighlight : TutorialAssistant {

    [SerializeField]
    public Vector3 panelLocation;

    [SerializeField]
    public Vector3 handLocation;

    [SerializeField]
    public Vector3 textLocation;

    [SerializeField]
    public Vector3 panelRotation;

    [SerializeField]
    public Vector3 handRotation;

    [SerializeField]
    public Vector3 textRotation;

    [SerializeField]
    public Vector3 handScale;

    public string text;

    public float hidePanelAfter;
    
    public bool isHandEnable = true;

    private TutorialPanel _tp;

    protected override void Init() {

        // GetTutorialPanel returns null until some TutorialPanel has run its Awake.
        _tp = TutorialPanel.GetTutorialPanel();

        if ( _tp == null ) {

            Debug.LogError( "TutorialHighlight::Init() >> Can't get TutorialPanel instance." );

        }

        _tp.TogglePanel( false );

    }

    protected override void DoLogic() {

        base.DoLogic();

        _tp.SetTransform( panelLocation, handLocation, textLocation, panelRotation, handRotation, textRotation, handScale);

        _tp.SetTextLabel( text );

        _tp.TogglePanel( true );

        _tp.ToggleHandSprite( isHandEnable );

        if ( hidePanelAfter == 0 ) {
            OnLogicDone();


        }else {

            StartCoroutine( HideIndicatorCoroutine() );

        }

    }

    protected override bool CheckEssentials() {

        if ( _tp == null ) {

            Debug.LogError( "TutorialHighlight::CheckEssentials() >> Terminate tutorial instance due to incorrect initilazion.");
            return false;

        }

        return true;

    }

    public override void Reset() {

        if ( _tp == null ) {
            return;
        }

        // ResetPanel leaves the panel's visibility alone, so hiding it is done here.
        _tp.ResetPanel();
        _tp.TogglePanel( false );

    }

    IEnumerator HideIndicatorCoroutine() {

        yield return new WaitForSeconds( hidePanelAfter );

        _tp.TogglePanel( false );

        OnLogicDone();

    }

}
