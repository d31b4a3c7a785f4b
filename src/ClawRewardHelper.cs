using UnityEngine;

[ExecuteInEditMode]
public class ClawRewardHelper : MonoBehaviour
{
    public ClawRewardHelper()
    {
    }

    /// <summary>
    /// Because of ExecuteInEditMode, this also runs in the editor.
    /// </summary>
    private void OnEnable()
    {
        ReadFlyerDatabase();
    }

    private void ReadFlyerDatabase()
    {
    }

}
