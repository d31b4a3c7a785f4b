/*
 * Shows a pay-or-watch-a-video prompt for coins and reports the player's choice through static
 * events. The static Show methods fill the labels on the single instance set in Awake, lay out the
 * compact or full window, and store the coin amount in a static field. PaidAction later charges
 * that amount, while the video path charges nothing. Listeners subscribe to DoAction,
 * DoActionFromVideo and CancelAction to act on the outcome. Both panels slide in with iTween
 * ignoring time scale, so they still animate while the game is paused.
 */
using UnityEngine;

public class AskForMoney : MonoBehaviour {

	public delegate void ActionList();
	public static event ActionList DoAction;
	public static event ActionList CancelAction;

	/// <summary>
	/// Raised only from the rewarded video callback, apart from DoAction, so listeners can tell a
	/// free reward from a paid one.
	/// </summary>
	public static event ActionList		DoActionFromVideo;

	public UILabel titleText;
	public UILabel reasonForMoney, freeText, moneyText;
	public UISprite displayIcon;

	public Transform buttonTF, bgTF;
	public UISprite bgSprite;
	public GameObject imgGO;

	public GameObject confirmPanel, confirmMaskGO;
	public GameObject selectionPanel, selectionMaskGO;

	// the default position of the two buttons
	private readonly Vector3 BUTTONS_DEFAULT_POS = new Vector3(0, 400, 0);
	private readonly Vector3 BUTTONS_FULL_WINDOW_POS = new Vector3(0, 70, 0);

	// the default pos of the background panel
	private readonly Vector3 BG_DEFAULT_POS = Vector3.zero;
	private readonly Vector3 BG_FULL_WINDOW_POS = new Vector3(0, 50, 0);

	// the default pos of the background sprite
	private readonly Vector3 BG_SPRITE_DEFAULT_POS = new Vector3(0, 344, 0);
	private readonly Vector3 BG_SPRITE_FULL_WINDOW_POS = new Vector3(0, 300, 0);

	/// <summary>
	/// Sizes are sprite width and height, cast to int when applied; the full view raises the height
	/// from 291 to 620 to make room for the image.
	/// </summary>
	private readonly Vector2 BG_SPRITE_DEFAULT_SIZE = new Vector2(392.0f, 291);
	private readonly Vector2 BG_SPRITE_FULL_SIZE = new Vector2(392, 620);

	public static AskForMoney instance;

	void Awake()
	{
		// The static Show methods reach the UI only through this field, so an instance must have
		// run Awake before any of them is called.
		instance = this;
	}

	void OnEnable()
	{
	}

	public static void ShowRevivePanel()
	{
		// Uses the compact layout with no icon; the paid label is shown exactly as given, and
		// PaidAction will charge 2000 coins.
		ShowPanel(UIGameplayHandler.diagnosis, UIGameplayHandler.reason, "Revive\nfor free?", "Revive\n$2k", string.Empty, 2000);
	}

	public static void ShowPanel(string title, string reason, string free, string paid, string icon, int amount)
	{
		instance.ToggleFullView (false);

		instance.titleText.text = title;
		instance.reasonForMoney.text = reason;
		instance.freeText.text = free;
		instance.moneyText.text = paid;
		instance.displayIcon.spriteName = icon;

		instance.selectionPanel.SetActive (true);

		// Kept static so PaidAction, an instance method called later from a button, charges the
		// amount of the last panel shown.
		_amount = amount;
	}

	public static void ShowFullPanel(EventItemData itemData)
	{
		ShowFullPanel( itemData.eventTitle, itemData.description, itemData.watchVideoText,
									 itemData.payCoinsText, itemData.icon, (int)itemData.amount);
	}

	public static void ShowFullPanel(string title, string reason, string free, string paid, string icon, int amount)
	{
		instance.ToggleFullView(true);

		instance.titleText.text = title;
		instance.reasonForMoney.text = reason;
		instance.freeText.text = free;
		// Unlike ShowPanel, this appends the formatted amount to the paid label, so callers pass
		// only the leading text.
		instance.moneyText.text = paid + " $" + NumberHelper.MorphNumber(amount);
		instance.displayIcon.spriteName = icon;

		instance.selectionPanel.SetActive (true);

		_amount = amount;
	}

	private void ToggleFullView(bool fullView = false)
	{
		instance.imgGO.SetActive( fullView );
	
		if(fullView)
		{
			buttonTF.localPosition = BUTTONS_FULL_WINDOW_POS;
			bgTF.localPosition = BG_FULL_WINDOW_POS;
			bgSprite.transform.localPosition = BG_SPRITE_FULL_WINDOW_POS;
			bgSprite.width = (int)BG_SPRITE_FULL_SIZE.x;
			bgSprite.height = (int)BG_SPRITE_FULL_SIZE.y;
		}
		else
		{
			buttonTF.localPosition = BUTTONS_DEFAULT_POS;
			bgTF.localPosition = BG_DEFAULT_POS;
			bgSprite.transform.localPosition = BG_SPRITE_DEFAULT_POS;
			bgSprite.width = (int)BG_SPRITE_DEFAULT_SIZE.x;
			bgSprite.height = (int)BG_SPRITE_DEFAULT_SIZE.y;
		}

		selectionMaskGO.SetActive(true);
		confirmMaskGO.SetActive(false);
		
		// The panel is snapped above the view first, so every show replays the slide down to y 0
		// over 0.35 seconds.
		selectionPanel.transform.localPosition = new Vector3(0, 750f ,0);
		iTween.MoveTo(selectionPanel, iTween.Hash("y", 0, "isLocal", true, "time", .35f, "ignoretimescale", true));
	}

	public void Cancel()
	{
		CancelAction();
		HideAllPanels();
	}

	private static int _amount;

	public void ShowConfirm()
	{
		confirmPanel.SetActive(true);
		selectionPanel.SetActive(false);
		selectionMaskGO.SetActive(false);
		confirmMaskGO.SetActive(true);
		
		// The confirm panel starts higher, at 850, and slides to 0 the same way while the
		// selection panel is hidden.
		confirmPanel.transform.localPosition = new Vector3(0, 850f ,0);
		iTween.MoveTo(confirmPanel, iTween.Hash("y", 0, "isLocal", true, "time", .35f, "ignoretimescale", true));
	}

	public void HidePanel()
	{
		selectionPanel.SetActive(false);
		HideAllPanels();
	}

	public void HideConfirmPanel()
	{
		confirmPanel.SetActive(false);
		selectionPanel.SetActive(true);
		selectionMaskGO.SetActive(true);
		confirmMaskGO.SetActive(false);
	}

	public void PaidAction()
	{
		Cost cost = new Cost(CurrencyType.Coin, _amount);
		// When coins fall short only a message box appears and the panels stay open, so the player
		// can still watch the video or cancel.
		if(!MoneyManager.CheckCost(cost))
		{
			UIMessageBox.NotEnoughMoneyMessageBox(cost);
			return;
		}
		MoneyManager.SpendCurrency(cost);
		if(DoAction != null)
			DoAction();
		HideAllPanels();
	}

	public void HideAllPanels()
	{
		confirmPanel.SetActive(false);
		selectionPanel.SetActive(false);
		confirmMaskGO.SetActive(false);
		selectionMaskGO.SetActive(false);
	}

	public void WatchVideo()
	{
		// ConfirmVideoPlaying is passed as the callback, so the reward and panel closing happen
		// only when the ads manager invokes it.
		AdsManager.ShowRewardedVideoAd(ConfirmVideoPlaying);
	}

	public void ConfirmVideoPlaying()
	{
		if(DoActionFromVideo != null)
			DoActionFromVideo();
		HideAllPanels();
	}

	void OnDisable()
	{
	}
}
