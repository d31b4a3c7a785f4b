/*
 * Handles share screen buttons. Closing deletes the selected image file unless Save was pressed
 * since the last close, and then the save flag resets.
 */
using UnityEngine;

public class ShareController : MonoBehaviour 
{

    private bool _allowSave = false;

    public void CloseSharePressed()
    {
        ShareManager.ToggleShare(false);

        if (!_allowSave)
        {
            FileHelper.DeleteFile(ShareManager.selectedImageFilePath);
        }

        _allowSave = false;
    }

    public void ShareButtonPressed()
    {
        ShareManager.Show();
    }

    public void SaveButtonPressed()
    {
        AlbumManager.AddToAlbum(ShareManager.selectedImageFilePath);
        _allowSave = true;
    }
}
