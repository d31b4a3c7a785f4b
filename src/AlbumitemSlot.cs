/*
 * Shows one album item's texture in a 350 by 350 UITexture slot and keeps the item and its index.
 */
using UnityEngine;

public class AlbumItemSlot : MonoBehaviour
{
    [SerializeField]
    protected UITexture _textureSprite;

    #region properties

    public AlbumItem albumItem { get; protected set; }
    public int index { get; private set; } 

    #endregion

    #region public

    public void Init(AlbumItem aItem, int idex)
    {
        if (_textureSprite == null)
        {
            _textureSprite = GetComponent<UITexture>();
        }

        index = idex;
        this.albumItem = aItem;
        _textureSprite.mainTexture = albumItem.texture;
        _textureSprite.width = 350;
        _textureSprite.height = 350;
        // For pet number 3 and index 7, this gives AlbumSlot3_07.
        name = string.Format("AlbumSlot{0}_{1:D2}", albumItem.petNumber, idex);
    }

    public void ItemPressed()
    {
    }

    #endregion
}
