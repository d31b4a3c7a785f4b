/*
 * Runs the main game menu panel and its indicator overlays. The menu shows on StateManager's menu
 * state and hides on game state; Hide only requests the game state, and the hide itself arrives
 * through the OnGameState event. It also slides the upgrade panel in and out and updates the
 * shop-sale and video-reward indicators from manager events and a ten-second timer. Each
 * subscription made in OnEnable is removed in OnDisable.
 */
#region using directives

using System.Collections;
using UnityEngine;

#endregion

public class UIMenu : UIBase
{
    [SerializeField]
    private GameObject _gameMenuPanelGO;

    [SerializeField]
    private GameObject _gameMenuBGGO;

    [SerializeField]
    private GameObject _upgradeMenuPanelGO;

    [SerializeField]
    private GameObject _gameMenuMaskGO;

	[SerializeField]
	private GameObject _syringeIndicatorGO;

	[SerializeField]
	private GameObject _handbookIndicatorGO;

    [SerializeField]
	private GameObject _shopIndicatorGO;

    [SerializeField]
	private GameObject _videoRewardIndicatorGO;

    [SerializeField]
	private UILabel _videoPoopLabel;

    [SerializeField]
    private UIGrid _itemGrid;

    [SerializeField]
    private UIScrollView _scrollView;

    [SerializeField]
    private UISprite _videoPoopBg;

    [SerializeField]
    private UISprite _videoPoopIcon;
    

    private static UIMenu _instance;

    private void OnEnable()
    {
        StateManager.OnGameState += HideUI;
        StateManager.OnMenuState += Show;
        ShopManager.newShopSaleEvent += ToggleShopNewIndicator;
        ClutterManager.videoRewardAvailableEvent += ToggleVideoRewardIndicator;
        ClutterManager.updateVideoPoopEvent += UpdateVideoRewardTimerLabel;
        UpgradeManager.completedUpgradeEvent += HideUpgradeMenu;
        TimeManager.every10SecondUpdate += CheckVideoRewardIfAvailable;
    }

    /// <summary>
    /// Hides the panels directly without changing game state, unlike Hide.
    /// </summary>
    public static void DoHide()
    {
        instance.HideUI();
    }
    

    /// <summary>
    /// Changes state only; the OnGameState event then calls HideUI.
    /// </summary>
    public override void Hide()
    {
        StateManager.Set(State.Game, true);
    }

    private void HideUI()
    {
        Toggle(false);
    }

    /// <summary>
    /// The null checks only log, so panel, background and mask are always toggled together. The
    /// scroll view is reset one frame later by the coroutine.
    /// </summary>
    protected override void ToggleUI(bool shown = true)
    {
        if (_gameMenuPanelGO == null)
        {
            Debug.Log("UIGameMenu :: Toggle - gameMenuPanelGO was not referenced!");
        }

        if (_gameMenuBGGO == null)
        {
            Debug.Log("UIGameMenu :: Toggle - gameMenuBGGO was not referenced!");
        }

        _gameMenuPanelGO.SetActive(shown);
        _gameMenuBGGO.SetActive(shown);
        _gameMenuMaskGO.SetActive(shown);
        StartCoroutine(CenterOnChildCorotuine());
    }

    private IEnumerator CenterOnChildCorotuine()
    {
        yield return null;
        _scrollView.ResetPosition();
    }

    /// <summary>
    /// With an upgrade in progress the boost panel opens instead; otherwise the menu panel hides
    /// and the upgrade panel moves to the local origin, which HideUpgradeMenu undoes by moving it
    /// to x 1000.
    /// </summary>
    public void ShowUpgradeMenu()
    {
        if (UpgradeManager.currentUpgrade!= null)
        {
            UIUpgrade.instance.SetBoostUpgradePanel(UpgradeManager.currentUpgrade);
        }
        else
        {
            _gameMenuPanelGO.SetActive(false);
            _upgradeMenuPanelGO.transform.localPosition = new Vector3(0, 0, 0);
        }
    }

    public void HideUpgradeMenu()
    {
        // The menu panel comes back only while the menu itself is shown.
        _gameMenuPanelGO.SetActive(_gameMenuBGGO.activeSelf);
        _upgradeMenuPanelGO.transform.localPosition = new Vector3(1000, 0, 0);
    }

    public void OnShowSubPanelsClick()
    {
        Toggle(false);
        UISubMenu.Toggle(true);
    }
	
    #region info overlay event listener methods

    private void ToggleShopNewIndicator(bool show = true)
    {
        _shopIndicatorGO.SetActive(show);
    }

    private void ToggleHandbookUpdate(bool show = true)
    {
        _handbookIndicatorGO.SetActive(show);
    }

    /// <summary>
    /// The indicator shows only when asked to and an ad is ready. Requested and ready: white,
    /// "Video Poop", black text, indicator on. Requested but not ready: grey, "Not Available",
    /// orange text, indicator off. Not requested but ready: grey and orange, label left as the last
    /// timer text, indicator off.
    /// </summary>
    private void ToggleVideoRewardIndicator(bool show = true)
    {
        bool isAvailable = AdsManager.isRewardedVideoAvailable;
        
        show = show ? isAvailable : show;

        Color col = show ? Color.white : new Color(0.72f, 0.72f, 0.72f);

        if (show)
        {
            _videoPoopLabel.text = "Video Poop";
        }
        else
        {
            if (!isAvailable)
            {
                _videoPoopLabel.text = "Not Available";
            }
        }

        _videoPoopBg.color = col;
        _videoPoopIcon.color = col;
        _videoPoopLabel.color = show ? Color.black : new Color(231f/255, 119f/255,0f/255);

        _videoRewardIndicatorGO.SetActive(show);
    }

    private void UpdateVideoRewardTimerLabel(string strTime)
    {
        _videoPoopLabel.text = strTime;
    }

    #endregion

    /// <summary>
    /// Every ten seconds while video poop is allowed, the default true argument lets the indicator
    /// follow ad availability.
    /// </summary>
    private void CheckVideoRewardIfAvailable()
    {
        if (ClutterManager.allowVideoPoop)
        {
            ToggleVideoRewardIndicator();
        }
    }

    private void OnDisable()
    {
        StateManager.OnGameState -= HideUI;
        StateManager.OnMenuState -= Show;
        ShopManager.newShopSaleEvent -= ToggleShopNewIndicator;
        ClutterManager.videoRewardAvailableEvent -= ToggleVideoRewardIndicator;
        ClutterManager.updateVideoPoopEvent -= UpdateVideoRewardTimerLabel;
        UpgradeManager.completedUpgradeEvent -= HideUpgradeMenu;
        TimeManager.every10SecondUpdate -= CheckVideoRewardIfAvailable;
    }

    public static UIMenu instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UIMenu>();
            }
            return _instance;
        }
    }
}
