/*
 * Runs one shared modal message box through static methods. Each method fills the title, message
 * and button labels, stores its callbacks in static fields, then shows the box as Single with no
 * confirm or secondary button, Double with a confirm button, or Tripple with both. The click
 * handlers hide the box first and then call the stored callback, so a callback can open a new box.
 * Callbacks are static and are replaced by later calls, so a box runs the callbacks last stored.
 */
#region using directives

using UnityEngine;

#endregion

public class UIMessageBox : UIBase
{
    [SerializeField]
    private GameObject _simpleMessageBoxGO;

    [SerializeField]
    private UILabel _simpleTitleLabel;

    [SerializeField]
    private UILabel _simpleMessageLabel;

    [SerializeField]
    private GameObject _confirmButtonGO;

    [SerializeField]
    private UILabel _confirmLabel;

    [SerializeField]
    private GameObject _secondaryButtonGO;

    [SerializeField]
    private UILabel _secondaryLabel;

    private Transform _confirmButtonTF;

    private static UIMessageBox _instance;
    


    private static UnityEngine.Events.UnityAction _confirmedEvent = null;
    private static UnityEngine.Events.UnityAction _secondaryConfirmedEvent;
    private static UnityEngine.Events.UnityAction _cancelledEvent;
    private static bool _requiresPause;
    private static int _toggleCounter;

    private enum MessageBoxType
    {
        Single,
        Double,
        Tripple,
    }

    /// <summary>
    /// Registers this component so static calls reach it without a scene search.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        _toggleCounter = 0;
    }

    /// <summary>
    /// Clears only the cancel callback; the Single layout hides the confirm and secondary buttons.
    /// </summary>
    public static void SimpleMessageBox(string content, string title)
    {
        instance._simpleTitleLabel.text = title;
        instance._simpleMessageLabel.text = content;
        _cancelledEvent = null;
        instance.ToggleMessageBox(true, MessageBoxType.Single);
    }

    public static void NotificationMessageBox(string bodyText, UnityEngine.Events.UnityAction confirmCallBack = null)
    {
        DoMessageBox("Reminder", bodyText, confirmCallBack);
    }
    
    public static void NotEnoughMoneyMessageBox(Cost cost, UnityEngine.Events.UnityAction confirmCallBack = null, UnityEngine.Events.UnityAction cancelCallBack = null)
    {
        // The title uses the currency enum's name, e.g. "Not enough Coin".
        instance._simpleTitleLabel.text = "Not enough " + cost.currencyType;

        if (cost.currencyType == CurrencyType.Coin)
        {
            int difference = Mathf.Abs(MoneyManager.coins - (int)cost.value);
            instance._simpleMessageLabel.text = LocalizeHelper.Localize("Buy more [Poop] ?");
        }
        else
        {
            instance._simpleMessageLabel.text = LocalizeHelper.Localize("You need {0}", cost.ToUIString());
        }
        
        // Without a confirm callback, OK takes the player to the coin shop.
        if (confirmCallBack == null)
        {
            confirmCallBack = ShopManager.CenterOnCoinShop;
        }
        instance._confirmLabel.text = LocalizeHelper.Localize("OK");
        _confirmedEvent = confirmCallBack;
        _cancelledEvent = cancelCallBack;
        instance.ToggleMessageBox(true, MessageBoxType.Double);
    }

    public static void ConfirmPurchaseMessageBox(string content, Cost cost, UnityEngine.Events.UnityAction confirmCallBack = null, UnityEngine.Events.UnityAction cancelCallBack = null)
    {
        instance._simpleTitleLabel.text = LocalizeHelper.Localize("Confirmation");

        // Builds text such as "Finish Mutation for" followed by the cost's UI string and a
        // question mark.
        instance._simpleMessageLabel.text = LocalizeHelper.Localize("{0} for {1}?", content, cost.ToUIString());
        instance._confirmLabel.text = LocalizeHelper.Localize("OK");
        _confirmedEvent = confirmCallBack;
        _cancelledEvent = cancelCallBack;
        instance.ToggleMessageBox(true, MessageBoxType.Double);
    }

    /// <summary>
    /// This overload takes custom labels for both the confirm and the secondary button and always
    /// uses the three-button layout.
    /// </summary>
    public static void DoMessageBox(string title, string content, UnityEngine.Events.UnityAction confirmCallBack, string confirmText, UnityEngine.Events.UnityAction secondaryCallBack, string secondaryText, UnityEngine.Events.UnityAction cancelCallBack = null)
    {
        instance._simpleTitleLabel.text = title;
        instance._simpleMessageLabel.text = content;
        instance._confirmLabel.text = confirmText;
        instance._secondaryLabel.text = secondaryText;
        _confirmedEvent = confirmCallBack;
        _cancelledEvent = cancelCallBack;
        _secondaryConfirmedEvent = secondaryCallBack;
        instance.ToggleMessageBox(true, MessageBoxType.Tripple);
    }
    
    /// <summary>
    /// Chooses Tripple only when a secondary callback is given; the secondary label is not set
    /// here, so it keeps the last text assigned to it.
    /// </summary>
    public static void DoMessageBox(string title, string content, UnityEngine.Events.UnityAction confirmCallBack = null, UnityEngine.Events.UnityAction cancelCallBack = null, UnityEngine.Events.UnityAction secondaryCallBack = null)
    {
        instance._simpleTitleLabel.text = title;
        instance._simpleMessageLabel.text = content;
        instance._confirmLabel.text = LocalizeHelper.Localize("OK");
        _confirmedEvent = confirmCallBack;
        _cancelledEvent = cancelCallBack;
        _secondaryConfirmedEvent = secondaryCallBack;

        if (secondaryCallBack!= null)
        {
            instance.ToggleMessageBox(true, MessageBoxType.Tripple);
        }
        else
        {
            instance.ToggleMessageBox(true, MessageBoxType.Double); 
        }
        
    }

    /// <summary>
    /// Calls from UIBase always use the two-button layout.
    /// </summary>
    protected override void ToggleUI(bool shown = true)
    {
        ToggleMessageBox(shown, MessageBoxType.Double);
    }

    /// <summary>
    /// Showing freezes game time and pauses the pet; hiding restores both, so each open must end
    /// through one of the click handlers. A message shown over a shown box pauses no more.
    /// </summary>
    private void ToggleMessageBox(bool shown = true, MessageBoxType mType = MessageBoxType.Double)
    {
        bool shownAgain = shown && _simpleMessageBoxGO.activeSelf;
        SetCurrentShownUI(shown);
        if (!shownAgain) MyPet.ai.TogglePausePet(shown);
        _simpleMessageBoxGO.SetActive(shown);
        _confirmButtonGO.SetActive(mType == MessageBoxType.Double || mType == MessageBoxType.Tripple);
        _secondaryButtonGO.SetActive(mType == MessageBoxType.Tripple);

        if (_confirmButtonTF == null)
        {
            _confirmButtonTF = _confirmButtonGO.transform;
        }

        Vector3 confirmPos = _confirmButtonTF.localPosition;
        // The confirm button sits at x 100 beside the secondary button in the three-button layout
        // and at x 0 otherwise; y and z are kept. Layout is applied before the early return, so a
        // repeated show still updates the buttons.
        _confirmButtonTF.localPosition = new Vector3((mType == MessageBoxType.Tripple) ? 100 : 0, confirmPos.y, confirmPos.z);

        if (shownAgain) return;
        if (shown)
        {
            TimeManager.StopTimeScale();
        }
        else
        {
            TimeManager.NormalTimeScale();
        }
    }



    /// <summary>
    /// Hiding first restores time and unpauses the pet, so a callback that opens another box starts
    /// a fresh pause rather than being treated as a repeat.
    /// </summary>
    public void OnCancelClick()
    {
        ToggleMessageBox(false);
        if (_cancelledEvent != null)
        {
            _cancelledEvent();
        }
    }

    public void OnSecondaryConfirmClick()
    {
        ToggleMessageBox(false);
        if (_secondaryConfirmedEvent!= null)
        {
            _secondaryConfirmedEvent();
        }
    }

    public void OnOkClick()
    {
        ToggleMessageBox(false);
        if (_confirmedEvent!= null)
        {
            _confirmedEvent();
        }
    }

    /// <summary>
    /// Awake normally sets _instance; otherwise the first UIMessageBox found by FindObjectOfType is
    /// cached.
    /// </summary>
    private static UIMessageBox instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<UIMessageBox>();
            }
            return _instance;
        }
    }
}
