/*
 * Works in the editor only. In edit mode it re-anchors the widget to its root transform on Awake
 * and on every Update. In play mode, Awake destroys the component.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UIWidget))]
public class UIAnchorResetter : MonoBehaviour {
    private UIWidget _uiWidget;
    private UIWidget uiWidget {
        get {
            // The widget is looked up once and cached. RequireComponent makes sure one is present.
            if (_uiWidget == null) {
                _uiWidget = GetComponent<UIWidget>();
            }
            return _uiWidget;
        }
    }

    void Update() {
        SetAnchor();
    }

    // Use this for initialization
    void Awake() {
        if (Application.isPlaying) {
            Destroy(this);
        } else {
            SetAnchor();
        }
    }

    void SetAnchor() {
        uiWidget.SetAnchor(uiWidget.root.transform);
    }
}
