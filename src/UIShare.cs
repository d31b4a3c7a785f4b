/*
 * Share preview panel. ShareManager's quick-share event loads a PNG from a file path into the
 * texture and opens the panel. The toggle event shows or hides it. While shown, the pet is paused.
 */
using UnityEngine;

public class UIShare : UIBase
{
    [SerializeField]
    UITexture _screenShot;

    [SerializeField]
    GameObject _sharePanelGO;

    void OnEnable()
    {
        ShareManager.onToggleShareEvent += Toggle;
        ShareManager.onQuickShareEvent += SetScreenShot;
    }

    protected override void ToggleUI(bool shown = true)
    {
        _sharePanelGO.SetActive(shown);
        // When hidden, the panel is both deactivated and moved well off screen.
        transform.localPosition = shown ? Vector3.zero : new Vector3(-1000, -3000, 0);

        MyPet.ai.TogglePausePet(shown);
    }

    void SetScreenShot(string filePath)
    {
        _screenShot.mainTexture = FileHelper.LoadPNG(filePath);
        Toggle(true);
    }

    void OnDisable()
    {
        ShareManager.onToggleShareEvent -= Toggle;
        ShareManager.onQuickShareEvent -= SetScreenShot;
    }
}
