/*
 * Deals and reveals event cards. SetEventCards returns every card to the holder, face down, then
 * moves the first card that matches each event item's type into the grid. RevealCards, called with
 * the player's pick, turns the dealt cards face up, lifts the chosen card, and after a one-second
 * iTween timer calls SetEvent, which passes that card's data to GameEventManager. Toggle slides
 * the panel in from above.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * @brief this class is responsible for showing event UI in di gameplays
 */
public class UIEvent: MonoBehaviour {

	#region VARIABLE
	
	public GameObject eventGO;
	
	public GameObject prefabEventCard;
	
	public GameObject eventMaskGO;

	public Transform cardHolderTF;
	
	public UILabel eventTitle;

	public UIGrid eventGrid;

	EventCardItemSlot selectedCard;
	
	public List<EventCardItemSlot> eventCards = new List<EventCardItemSlot>();

	/// <summary>
	/// The cards dealt into the grid by the last SetEventCards call; RevealCards only flips these.
	/// </summary>
	List<EventCardItemSlot> selectedEventCards = new List<EventCardItemSlot>();

	#endregion
	
	/// <summary>
	/// Only valid after RevealCards has set selectedCard; before that it dereferences null.
	/// </summary>
	public static Transform imageHolder {
		get {
			return instance.selectedCard.imageHolder;
		}
	}

	//=============================================================
	// SINGLETON 
	//=============================================================
	
	private static UIEvent _instance;
	
	/// <summary>
	/// Lazily found with FindObjectOfType and cached; null when no UIEvent is in the scene.
	/// </summary>
	public static UIEvent instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<UIEvent>();
			}
			return _instance;
		}
	}
	
	#region PUBLIC FUNCTIONALITY

	public void SetEventCards(List<EventItemData> eventItems){
		ReturnAllCards();

		FaceDownCards();

		selectedEventCards.Clear();
		
		foreach (EventItemData eventItemTemp in eventItems) {
			// Only the first card whose type matches is used for each item; the break stops the
			// search there.
			foreach(EventCardItemSlot cardTemp in eventCards){
				if(eventItemTemp.eventType == cardTemp.eventType){
					cardTemp.SetItem(eventItemTemp);

					cardTemp.transform.parent = eventGrid.transform;

					cardTemp.FaceUpCard(false);
					selectedEventCards.Add(cardTemp);
					break;
				}
			}
		}

		// Dealt cards were reparented under the grid, so one reposition lays them all out.
		eventGrid.Reposition();
	}

	void FaceDownCards(){
		foreach(EventCardItemSlot cardTemp in eventCards){
			cardTemp.FaceUpCard(false);
		}
	}

	public void RevealCards(EventCardItemSlot selectedItem){
		selectedCard = selectedItem;

		foreach(EventCardItemSlot cardTemp in selectedEventCards){
			// When the pick isn't a Jackpot, each dealt Jackpot card swaps places with the current
			// selection and becomes the selection, so the player always lands on a Jackpot if one
			// was dealt.
			if(cardTemp.itemData.eventType == GameEventType.Jackpot && selectedItem.itemData.eventType != GameEventType.Jackpot){
				SwapSelectedEventCard(selectedCard, cardTemp);
				selectedCard = cardTemp;
			}

			cardTemp.FaceUpCard(true);
		}

		// ignoretimescale lets both tweens run while Time.timeScale is 0.
		iTween.MoveTo(selectedCard.gameObject, iTween.Hash(
			"y", 20,
			"isLocal", true,
			"time", .5f,
			"easeType", "easeOutElastic",
			"ignoretimescale", true));

		
		// A 0-to-1 tween over one second used as a timer; its oncomplete message calls SetEvent on
		// this object after the cards are revealed.
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0, 
			"to", 1, 
			"time", 1,
			"onupdate", "dummy",
			"ignoretimescale", true,
			"oncomplete", "SetEvent"));
	}

	void SwapSelectedEventCard(EventCardItemSlot selectedEvent, EventCardItemSlot otherEvent){
		Transform selectedEventTransform = selectedEvent.transform;

		Transform otherEventTransform = otherEvent.transform;

		Vector3 selectedEventLocalPosition = selectedEventTransform.localPosition;

		Vector3 otherEventLocalPosition = otherEventTransform.localPosition;

		// Only local positions are swapped; the parents and grid order stay as they were.
		selectedEventTransform.localPosition = otherEventLocalPosition;

		otherEventTransform.localPosition = selectedEventLocalPosition;
	}

	public void SetEvent() {
		GameEventManager.SetEvent(selectedCard.itemData);
	}

    public void ReturnAllCards(){
        foreach (EventCardItemSlot cardTemp in eventCards) {
            Transform cardTransform = cardTemp.transform;

            // Cards go back under the holder at its origin, so cards not dealt next time stay out
            // of the grid.
            cardTransform.parent = cardHolderTF;
            cardTransform.localPosition = Vector3.zero;

            cardTemp.FaceUpCard(false);
        }
    }
	
	public void Toggle(bool isShown = true) {
		
		eventMaskGO.SetActive(isShown);
		
		eventGO.SetActive(isShown);
		
		if(isShown){
			// Shows start 500 units above and tween down to the origin in a quarter second, while
			// hides just snap back to the origin.
			eventGO.transform.localPosition = new Vector3(0, 500, 0);
			
			iTween.MoveTo(eventGO, iTween.Hash(
				"y", 0,
				"isLocal", true,
				"time", .25f,
				"ignoretimescale", true));
		}else{
			eventGO.transform.localPosition = Vector3.zero;
		}
	}
	
	#endregion
}
