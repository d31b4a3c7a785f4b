/*
 * One event card that can be shown face up or face down. FaceUpCard moves the shared image holder
 * under the face-up object and swaps which side is active. It tints the background grey at 0.8
 * when a negative event is shown. SetItem must run before FaceUpCard, which reads itemData.
 * Pressing a face-down card asks UIEvent to reveal the cards.
 */
using UnityEngine;

public class EventCardItemSlot : MonoBehaviour {

	public GameObject faceUpGO;
	public GameObject faceDownGO;
	public Transform imageHolder;

	public GameEventType eventType;

	private UISprite _cardBG;

	public EventItemData itemData { get; private set; }
	// Use this for initialization
	void Awake() {
		_cardBG = GetComponent<UISprite> ();
	}

	public void SetItem (EventItemData item) {

		itemData = item;
		
	}
	
	public void FaceUpCard (bool isSHown = true) {

		imageHolder.parent = faceUpGO.transform;
		imageHolder.localPosition = Vector3.zero;

		faceUpGO.SetActive (isSHown);
		faceDownGO.SetActive (!isSHown);

		if (_cardBG == null) {
			_cardBG = GetComponent<UISprite> ();
		}

		if (isSHown && !itemData.eventAlignment) {
			float darkness = 0.8f;
			_cardBG.color = new Color (darkness, darkness, darkness);
		}else {
			_cardBG.color = Color.white;
		}

	}

	public void EventCardPressed () {
		if (faceDownGO.activeInHierarchy)
			UIEvent.instance.RevealCards (this);
	}
}
