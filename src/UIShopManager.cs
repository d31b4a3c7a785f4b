/*
 * Shop screen whose UIShop pages sit in a centre-on-child scroller. While enabled, it listens to
 * ShopManager events: the toggle shows or hides the screen, the set events fill the syringe, coin
 * and combo shops, and the centre event opens the shop on a type. The arrow buttons step through
 * _shops and wrap around at the ends. The static instance is found lazily and cached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIShopManager : UIBase
{
    /// <summary>
    /// Holds the value last passed to ToggleUI.
    /// </summary>
    public static bool shopOn { get; private set; }

    [SerializeField]
    GameObject _shopPanelGO;

    [SerializeField]
    List<UIShop> _shops = new List<UIShop>();

    [SerializeField]
    UICenterOnChild _centerOnChild;

    [SerializeField]
    UISyringeShop _syringeShop;

    [SerializeField]
    UIShop _coinShop;

    [SerializeField]
    UIShop _comboShop;

    [SerializeField]
    GameObject _rightArrowGO;

    [SerializeField]
    GameObject _leftArrowGO;

    [SerializeField]
    GameObject _restorePurchaseButtonGO;

    Transform _myTF;
    static UIShopManager _instance;

    static readonly Vector3 HIDE_POS = new Vector3(0, -1000, 0);

    void Awake()
    {
        _myTF = transform;

        // The restore-purchase button is destroyed on wake, so it never appears.
        Destroy(_restorePurchaseButtonGO);
    }

    void OnEnable()
    {
        ShopManager.toggleShopEvent += Toggle;
        ShopManager.setSyringeShopEvent += InitSyringeShop;
        ShopManager.setCoinShopEvent += InitCoinShop;
        ShopManager.setComboShopEvent += InitComboShop;
        ShopManager.centerOnShopEvent += CenterOnShopType;
        ShopManager.updateSyringeCostEvent += UpdateSyringeCost;
    }

    /// <summary>
    /// Showing pauses the pet and puts the screen at local origin. Hiding unpauses it and moves the
    /// screen to HIDE_POS.
    /// </summary>
    protected override void ToggleUI(bool shown = true)
    {
        MyPet.ai.TogglePausePet(shown);

        _shopPanelGO.SetActive(shown);

        if (_myTF == null)
        {
            _myTF = transform;
        }

        shopOn = shown;
        _myTF.localPosition = shown ? Vector3.zero : HIDE_POS;
    }

    public void HideShopButtonPressed()
    {
        ShopManager.ToggleShop(false);
    }

    void InitSyringeShop(List<SyringeShopItem> syringeDatas)
    {
        _syringeShop.SetShopItems(syringeDatas);
    }

    void InitCoinShop(List<ShopItem> shopItems)
    {
        _coinShop.SetShopItems(shopItems);
    }

    void InitComboShop(List<ShopItem> shopItems)
    {
        _comboShop.SetShopItems(shopItems);
    }

    void UpdateSyringeCost(ShopItem shopItem)
    {
        _syringeShop.UpdateShopItem(shopItem);
    }

    public void RightArrowPressed()
    {
        ScrollShop(ScrollDirection.Right);
    }

    public void LeftArrowPressed()
    {
        ScrollShop(ScrollDirection.Left);
    }

    public void OnRestorePurchasClick()
    {
    }

    /// <summary>
    /// Trace with 3 shops: centred index 2 plus Right gives 3, which wraps to 0; index 0 plus Left
    /// gives -1, which wraps to 2. A centred object missing from _shops gives IndexOf -1, so Right
    /// lands on 0 and Left gives -2, which wraps to the last shop.
    /// </summary>
    void ScrollShop(ScrollDirection scrollDir)
    {
        if (_centerOnChild.centeredObject == null)
        {
            return;
        }

        if (_shops.Count <= 0)
        {
            return;
        }

        UIShop currShopInCenter = _centerOnChild.centeredObject.GetComponent<UIShop>();

        if (currShopInCenter == null)
        {
            return;
        }

        int index = _shops.IndexOf(currShopInCenter);

        if (scrollDir == ScrollDirection.Right)
        {
            index++;
        }
        else if (scrollDir == ScrollDirection.Left)
        {
            index--;
        }

        if (index >= _shops.Count)
        {
            index = 0;
        }
        else if (index < 0)
        {
            index = _shops.Count - 1;
        }

        CenterOn(_shops[index].transform);
    }

    /// <summary>
    /// Opens the shop whatever toggleShop is (once: a shop already open is not paused again), then
    /// centres on the first shop of the requested type; no match leaves the centring as it was.
    /// </summary>
    public void CenterOnShopType(ShopType targetShop) { CenterOnShopType(targetShop, true); }

    public void CenterOnShopType(ShopType targetShop = ShopType.Coin, bool toggleShop = true)
    {
        // Goes through the static instance, and toggles only when the panel is inactive, so a shop
        // that is already open is not toggled again.
        if (!_shopPanelGO.activeSelf)
            instance.Toggle(true);

        foreach (UIShop shop in _shops)
        {
            if (shop.shopType != targetShop)
            {
                continue;
            }

            // Only the first shop of the matching type is used.
            StartCoroutine(CenterOnShopCoroutine(shop.transform));
            break;
        }
    }

    /// <summary>
    /// Waits until the end of the frame so the centring runs after the panel activation done
    /// earlier in the same frame.
    /// </summary>
    IEnumerator CenterOnShopCoroutine(Transform targetTf)
    {
        yield return new WaitForEndOfFrame();
        CenterOn(targetTf);
    }

    /// <summary>
    /// Static; it always drives the instance's scroller, whichever object calls it. A null target
    /// is ignored.
    /// </summary>
    static void CenterOn(Transform targetTF)
    {
        if (targetTF == null)
        {
            return;
        }

        instance._centerOnChild.CenterOn(targetTF);
    }

    /// <summary>
    /// Must mirror the subscriptions in OnEnable one for one.
    /// </summary>
    void OnDisable()
    {
        ShopManager.toggleShopEvent -= Toggle;
        ShopManager.setSyringeShopEvent -= InitSyringeShop;
        ShopManager.setCoinShopEvent -= InitCoinShop;
        ShopManager.setComboShopEvent -= InitComboShop;
        ShopManager.centerOnShopEvent -= CenterOnShopType;
        ShopManager.updateSyringeCostEvent -= UpdateSyringeCost;
    }

    public static UIShopManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UIShopManager>();
            }

            return _instance;
        }
    }
}
