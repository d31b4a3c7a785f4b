/*
 * Shows the handbook as a scrollable album built on UIAlbum, listening to HandBookManager events
 * only while enabled. Opening pauses the pet, stops time scale, moves the panel into view and
 * resets the grid; closing restores time and moves the panel off to x -2000. Whenever a slot is
 * centered while the handbook is open, its content is marked viewed, and the "new" label reflects
 * whether it was unread before that visit. On reset the album centers on the oldest unread item if
 * there is one, otherwise on the last or first slot.
 */
#region using directives

using System.Collections;
using UnityEngine;

#endregion

public class UIHandbook : UIAlbum
{
    [SerializeField]
    private GameObject _newLabel;

    [SerializeField]
    private UILabel _descriptionLabel;

    private static readonly Vector3 HIDE_POS = new Vector3(-2000, 0, 0);
    private bool isOpen;
    
    

    private Transform _myTF;
    private bool _allowSelectedPictureUpdate;

    protected override void OnEnable()
    {
        HandBookManager.OnToggleHandbook += Toggle;
        HandBookManager.OnAddHandbookContent += AddItem;
        HandBookManager.OnScrollHandbook += ScrollAlbum;

        _centerOnChild.onCenter += SetSelectedPicture;
    }
    
    /// <summary>
    /// Slots without UIHandbookSlot hide the "new" label and stop here. The viewed flag is read
    /// before marking, so an item reads as new on the first visit only; the counter and description
    /// update whether or not the handbook is open.
    /// </summary>
    protected override void SetSelectedPicture(GameObject _centeredGO)
    {
        UIHandbookSlot handbookSlot = _centeredGO.GetComponent<UIHandbookSlot>();

        if (handbookSlot == null)
        {
            _newLabel.SetActive(false);
            return;
        }

        bool _hasViewed = HandBookManager.HasViewedContent(handbookSlot.handbookData.contentType);


        if (isOpen)
        {
            // if the handbook is open then we need to mark it as read
            _allowSelectedPictureUpdate = false;

            if (!_hasViewed)
            {
                HandBookManager.UpdateViewedHandbookContent(handbookSlot.handbookData.contentType);
            }
            else
            {
                _newLabel.SetActive(false);
            }

            // We dont want the new label to display when there's only 1 item in the handbook (as the visitor is unlikely to scroll in this case)
            if (_albumSlots.Count > 1)
            {
                // Shows "new" only when the item was unread before this visit.
                _newLabel.SetActive(!_hasViewed);
            }
            else
            {
                _newLabel.SetActive(false);
            }
        }

        // IndexOf is zero-based and the counter is one-based, so the third slot shows 3.
        UpdatePictureLabelCount(_albumSlots.IndexOf(handbookSlot) + 1);

        // update description
        if (_descriptionLabel == null)
        {
            return;
        }

        _descriptionLabel.text = handbookSlot.handbookData.description;
    }

    public void OnHideHandbookClick()
    {
        HandBookManager.ToggleHandbook(false);
    }

    /// <summary>
    /// The scroll request goes through HandBookManager and comes back via OnScrollHandbook to
    /// ScrollAlbum.
    /// </summary>
    public void RightArrowPressed()
    {
        _allowSelectedPictureUpdate = true;
        HandBookManager.ScrollHandbook(ScrollDirection.Right);
    }

    public void LeftArrowPressed()
    {
        _allowSelectedPictureUpdate = true;
        HandBookManager.ScrollHandbook(ScrollDirection.Left);
    }

    /// <summary>
    /// Pet movement is switched off on both show and hide; time scale stops only while open.
    /// </summary>
    protected override void ToggleUI(bool show = true)
    {
        isOpen = show;
        _panelGO.SetActive(show);
        MyPet.ai.TogglePausePet(show);
        MyPet.petMovement.ToggleMove(false);
        
        if (show)
        {
            TimeManager.StopTimeScale();
            ResetGrid();
        }
        else
        {
            TimeManager.NormalTimeScale();
        }

        if (_myTF == null)
        {
            _myTF = transform;
        }

        _myTF.localPosition = show ? Vector3.zero : HIDE_POS;
        _allowSelectedPictureUpdate = true;
        _itemGrid.repositionNow = true;
    }

    protected override void ResetGrid()
    {
        // Returns early when inactive because Unity cannot start coroutines on an inactive
        // GameObject.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // No slots hides the arrows and the counter; one slot hides the arrows but keeps the
        // counter; two or more show all three.
        if (_albumSlots.Count <= 1)
        {
            _rightArrowGO.SetActive(false);
            _leftArrowGO.SetActive(false);

            if (_albumSlots.Count < 1)
            {
                _pictureCountLabel.gameObject.SetActive(false);
            }
            else
            {
                _pictureCountLabel.gameObject.SetActive(true);
            }
        }
        else
        {
            _rightArrowGO.SetActive(true);
            _leftArrowGO.SetActive(true);
            _pictureCountLabel.gameObject.SetActive(true);
        }
		
		if (HandBookManager.getOldestUnreadItem!= null)
		{
            StartCoroutine(CenterOnOldestUnread());
		}
		else
		{
			if (_centerOnLast)
			{
				StartCoroutine(CenterOnLatestCoroutine());
			}
			else
			{
				StartCoroutine(CenterOnFirstCoroutine());
			}
		}
    }

    /// <summary>
    /// Defaults to the last slot when no slot holds the oldest unread item, then waits one frame
    /// before centering. With five slots and the unread item in the second, the counter shows 2;
    /// with no match, 5.
    /// </summary>
    private IEnumerator CenterOnOldestUnread()
    {
        if (_albumSlots.Count <= 0) yield break;
        int tgtIndex = _albumSlots.Count - 1;
        
        var centerOnTf = _albumSlots[tgtIndex].transform;
        
		var oldestUnreadItem = HandBookManager.getOldestUnreadItem;

		foreach (var albumSlot in _albumSlots)
		{
			if (albumSlot.albumItem == oldestUnreadItem)
			{
				centerOnTf = albumSlot.transform;
				tgtIndex = _albumSlots.IndexOf(albumSlot);
				break;
			}
		}

        yield return null;
        
        _centerOnChild.CenterOn(centerOnTf);

        UpdatePictureLabelCount(tgtIndex+1);
    }

    /// <summary>
    /// Mirrors every subscription made in OnEnable.
    /// </summary>
    protected override void OnDisable()
    {
        HandBookManager.OnToggleHandbook -= Toggle;
        HandBookManager.OnAddHandbookContent -= AddItem;
        HandBookManager.OnScrollHandbook -= ScrollAlbum;

        _centerOnChild.onCenter -= SetSelectedPicture;
    }

}
