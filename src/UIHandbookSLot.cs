/*
 * Album slot that stores HandbookData as its album item, shows its texture pixel-perfect and
 * returns it by cast.
 */
#region using directives

using UnityEngine;

#endregion

public class UIHandbookSlot : AlbumItemSlot
{
    public HandbookData handbookData
    {
        get { return (HandbookData)albumItem; }
    }

    public void Init(HandbookData hData)
    {
        albumItem = hData;
        _textureSprite.mainTexture = hData.texture;
        _textureSprite.MakePixelPerfect();
    }
}
