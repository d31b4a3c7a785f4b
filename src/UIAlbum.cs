/*
 * Shows album pictures as a centred, scrollable grid. AlbumManager events add, remove, toggle and
 * scroll slots. _albumSlots holds the slots in the order they were added, and that order drives
 * the "n/total" label and scroll wrapping. When UICenterOnChild centres a slot, SetSelectedPicture
 * reports it to AlbumManager as the selected slot. ResetGrid runs on enable and on each toggle: it
 * sets arrow and label visibility from the slot count, then recentres on the last or first slot
 * once the grid has repositioned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIAlbum : UIBase {
    [SerializeField] protected GameObject _panelGO;
    [SerializeField] protected bool _debugMode;

    [SerializeField] protected UIGrid _itemGrid;
    [SerializeField] protected GameObject _prefabSlot;

    [SerializeField] protected GameObject _rightArrowGO;
    [SerializeField] protected GameObject _leftArrowGO;
    [SerializeField] protected UILabel _pictureCountLabel;

    protected UICenterOnChild _centerOnChild;
    [SerializeField] protected bool _centerOnLast = true;

    protected List<AlbumItemSlot> _albumSlots = new List<AlbumItemSlot>();

    protected void Awake() {
        // _centerOnChild is read in OnEnable and OnDisable, so the grid must carry a
        // UICenterOnChild component.
        _centerOnChild = _itemGrid.GetComponent<UICenterOnChild>();
    }

    protected virtual void OnEnable() {
        AlbumManager.OnSetAlbum += AddItems;
        AlbumManager.OnAddToAlbum += AddItem;
        AlbumManager.OnToggleAlbum += Toggle;
        AlbumManager.OnDestroySlot += DestroySlot;
        AlbumManager.OnScrollAlbum += ScrollAlbum;
        AlbumManager.OnDeleteAlbumItem += DestroySlot;
        _centerOnChild.onCenter += SetSelectedPicture;
        ResetGrid();
    }

    protected virtual void SetSelectedPicture(GameObject _centeredGO) {
        var albumSlot = _centeredGO.GetComponent<AlbumItemSlot>();
        if (albumSlot != null) {
            AlbumManager.SetSelectedSlot(albumSlot);
        }

        // If the centred object is not in the list, IndexOf returns -1 and the label reads
        // "0/total".
        UpdatePictureLabelCount(_albumSlots.IndexOf(albumSlot) + 1);
    }

    /// <summary>
    /// Steps from the centred slot's place in the list and wraps at both ends: right from the last goes
    /// to the first, left from the first goes to the last.
    /// </summary>
    protected virtual void ScrollAlbum(ScrollDirection scrollDir) {
        if (_centerOnChild.centeredObject == null || _albumSlots.Count <= 0) { return; }

        var albumSlot = _centerOnChild.centeredObject.GetComponent<AlbumItemSlot>();
        if (albumSlot == null) { return; }

        // A centred slot missing from the list gives -1. Moving right then lands on 0, and moving
        // left wraps to the last slot. For example, with 3 slots at index 2, moving right gives 3,
        // which wraps to 0 and shows "1/3".
        int newIndex = _albumSlots.IndexOf(albumSlot);
        if (scrollDir == ScrollDirection.Right) {
            newIndex++;
        }
        else if (scrollDir == ScrollDirection.Left) {
            newIndex--;
        }

        if (newIndex >= _albumSlots.Count) {
            newIndex = 0;
        }
        else if (newIndex < 0) {
            newIndex = _albumSlots.Count - 1;
        }

        albumSlot = _albumSlots[newIndex].GetComponent<AlbumItemSlot>();
        if (albumSlot == null) { return; }

        _centerOnChild.CenterOn(albumSlot.transform);

        UpdatePictureLabelCount(newIndex + 1);
    }

    protected override void ToggleUI(bool shown = true) {
        _panelGO.SetActive(shown);
        // The panel is hidden, and the album is also moved far off-screen. The album's own
        // GameObject stays active, so its event subscriptions remain bound while it is hidden.
        transform.localPosition = shown ? Vector3.zero : new Vector3(1000f, -2000f, 0f);

        ResetGrid();
    }

    protected void AddItems(List<AlbumItem> albumItems) {
        for (int i = 0; i < albumItems.Count; i++) {
            AddItem(albumItems[i]);
        }
    }

    protected void AddItem(AlbumItem albumItem) {
        GameObject slotObj = NGUITools.AddChild(_itemGrid.gameObject, _prefabSlot);
        var albumSlot = slotObj.GetComponent<AlbumItemSlot>();

        if (albumSlot != null) {
            // The index passed to Init is the count before the slot is added, which is the slot's
            // own position in the list. If the prefab has no AlbumItemSlot, null is still added to
            // the list.
            albumSlot.Init(albumItem, _albumSlots.Count);
        }

        _albumSlots.Add(albumSlot);

        if (_debugMode) {
            Debug.Log(string.Format("Adding To Album {0}", albumItem.ToString()));
        }
    }

    protected void UpdatePictureLabelCount(int index) {
        _pictureCountLabel.text = string.Format(
            "{0}/{1}", index, _albumSlots.Count);
    }

    protected virtual void ResetGrid() {
        // ResetGrid cannot start coroutines on an inactive object, so it does nothing then.
        if (!gameObject.activeInHierarchy) { return; }

        // The arrows need at least 2 slots. The counter label needs at least 1.
        if (_albumSlots.Count <= 1) {
            _rightArrowGO.SetActive(false);
            _leftArrowGO.SetActive(false);
            if (_albumSlots.Count < 1) {
                _pictureCountLabel.gameObject.SetActive(false);
            }
            else {
                _pictureCountLabel.gameObject.SetActive(true);
            }
        }
        else {
            _rightArrowGO.SetActive(true);
            _leftArrowGO.SetActive(true);
            _pictureCountLabel.gameObject.SetActive(true);
        }

        if (_centerOnLast) {
            StartCoroutine(CenterOnLatestCoroutine());
        }
        else {
            StartCoroutine(CenterOnFirstCoroutine());
        }
    }

    protected IEnumerator CenterOnLatestCoroutine() {
        // The first wait lets newly added children exist before repositionNow is set. The second
        // wait lets the grid lay them out before CenterOn reads their positions.
        yield return new WaitForEndOfFrame();
        _itemGrid.repositionNow = true;
        yield return new WaitForEndOfFrame();
        // With no slots, the coroutine stops here rather than indexing an empty list.
        if (_albumSlots.Count <= 0) { yield break; }
        int lastIndex = _albumSlots.Count - 1;
        _centerOnChild.CenterOn(_albumSlots[lastIndex].transform);
        UpdatePictureLabelCount(lastIndex + 1);
    }

    protected IEnumerator CenterOnFirstCoroutine() {
        yield return new WaitForEndOfFrame();
        _itemGrid.repositionNow = true;
        yield return new WaitForEndOfFrame();
        if (_albumSlots.Count <= 0) { yield break; }
        int firstIndex = 0;
        _centerOnChild.CenterOn(_albumSlots[firstIndex].transform);
        UpdatePictureLabelCount(firstIndex + 1);
    }

    private void DestroySlot(AlbumItem albumItem) {
        for (int i = 0; i < _albumSlots.Count; i++) {
            var currSlot = _albumSlots[i];
            // Only the first slot holding this exact item is removed. The loop returns straight
            // after Remove, so it never goes on over the changed list. This path does not call
            // AlbumManager.DeleteItem and does not update the arrows.
            if (albumItem != currSlot.albumItem) { continue; }
            _albumSlots.Remove(currSlot);
            Destroy(currSlot.gameObject);
            return;
        }
    }

    /// <summary>
    /// This single-argument overload always clears the item's stored data as well.
    /// </summary>
    private void DestroySlot(AlbumItemSlot albumSlot) { DestroySlot(albumSlot, true); }

    private void DestroySlot(AlbumItemSlot albumSlot, bool clearData = true) {
        if (albumSlot == null) { return; }
        _albumSlots.Remove(albumSlot);
        if (clearData) {
            // When clearData is set, the item is deleted from AlbumManager's data as well as from
            // the grid.
            AlbumManager.DeleteItem(albumSlot.albumItem);
        }

        Destroy(albumSlot.gameObject);
        // After the removal, the arrows are hidden if one slot or none is left.
        if (_albumSlots.Count <= 1) {
            _rightArrowGO.SetActive(false);
            _leftArrowGO.SetActive(false);
        }
    }

    protected virtual void OnDisable() {
        AlbumManager.OnSetAlbum -= AddItems;
        AlbumManager.OnAddToAlbum -= AddItem;
        AlbumManager.OnToggleAlbum -= Toggle;
        AlbumManager.OnDestroySlot -= DestroySlot;
        AlbumManager.OnScrollAlbum -= ScrollAlbum;
        AlbumManager.OnDeleteAlbumItem -= DestroySlot;
        _centerOnChild.onCenter -= SetSelectedPicture;
    }
}
