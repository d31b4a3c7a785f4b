/*
 * Wraps the Prime31 IAP plugin in static methods backed by one scene instance. Awake stores that
 * instance, initialises IAP with the Android licence key and subscribes to the Google billing
 * events. When billing is reported as supported, product data for the serialized ids is requested
 * and cached in a static list, which the price, title and currency lookups scan. Purchase passes
 * each request through an availability check and a two-second throttle before starting a
 * consumable purchase. Ids of restored purchases from an inventory query go to onRestorePurchase.
 * The static handlers read _instance, so Awake must run before any of them fire.
 */
using UnityEngine;
using Prime31;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Manager for the billing process (In-App purchase).
/// </summary>
public class BillingManager : MonoBehaviour {

    /// <summary>
    /// Minimum gap, in seconds of unscaled time, between two accepted transactions.
    /// </summary>
    private const float MIN_TRANSACTION_INTERVAL = 2f;

    [SerializeField]
    private string[] _productIds;

    [SerializeField]
    private bool _debugMode;

    /// <summary>
    /// Assigned in Awake; every static method reads serialized settings through it.
    /// </summary>
    static BillingManager _instance;

    [SerializeField]
    private string _licenceKeyAndroid = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

    /// <summary>
    /// Becomes true only after a product data reply with at least one product.
    /// </summary>
    public static bool isAvailable = false;

    static List<IAPProduct> productsList = new List<IAPProduct>();

    private static System.Action<List<IAPProduct>> productsListHandler;

    void Awake() {
        _instance = this;
        IAP.init(_licenceKeyAndroid);

        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
        GoogleIABManager.billingSupportedEvent += BillingSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceededEvent;
    }

    void Start() {
    }

    static void BillingSupportedEvent() {
        if (_instance._debugMode) {
            Debug.Log("BillingManager:BillingSupportedEvent()");
        }
        RequestProductData();
    }

    static void QueryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) {
        if (_instance._debugMode) {
            Debug.Log(string.Format("BillingManager:QueryInventorySucceededEvent - purchases.Count:{0}",
                purchases.Count));
            Utils.logObject(purchases);
        }

        // Only the first purchase in the list is forwarded, because of the break; an empty list
        // forwards nothing.
        if (onRestorePurchase != null) {
            foreach (GooglePurchase purchase in purchases) {
                onRestorePurchase(purchase.productId);
                break;
            }
        }
    }

    static void RequestProductData() {
        // The same id array is passed as both id arguments.
        IAP.requestProductData(_instance._productIds, _instance._productIds, (outProductsList) => {
            if (_instance._debugMode) {
                Debug.Log("BillingManager:RequestProductData - outProductsList.Count:" + outProductsList.Count);
                Utils.logObject(outProductsList);
            }
            productsList = outProductsList;

            // An empty reply leaves isAvailable false, so CheckCanBuy rejects every purchase.
            isAvailable = outProductsList != null && outProductsList.Count > 0;
        });
    }

    /// <summary>
    /// Builds the currency code, a dollar sign, then the price; "USD" and 0.99 give "USD$0.99".
    /// Unknown ids are logged and return an empty string.
    /// </summary>
    public static string GetProductPriceString(string productId) {
        foreach (IAPProduct item in productsList)
            if (item.productId == productId)
                return item.currencyCode + "$" + item.price;

        Debug.Log(string.Format("BillingManager:GetProductPriceString - Product ID not found: {0}", productId));
        return string.Empty;
    }

    public static string GetProductTitle(string productId) {
        foreach (IAPProduct item in productsList)
            if (item.productId == productId)
                return item.title;

        Debug.Log(string.Format("BillingManager:GetProductTitle - Product ID not found: {0}", productId));
        return string.Empty;
    }

    public static string GetProductCurrencyCode(string productId) {
        foreach (IAPProduct item in productsList)
            if (item.productId == productId)
                return item.currencyCode;

        Debug.Log(string.Format("BillingManager:GetProductCurrencyCode - Product ID not found: {0}", productId));
        return string.Empty;
    }

    private static bool CheckCanBuy() {
        if (!isAvailable) {
            Debug.Log("BillingManager:CheckCanBuy - Billing not availale, cancel transaction.");
            return false;
        }

        // Reading this property also stamps the time when the gap has passed, so an accepted check
        // starts a new window.
        if (isWithinMinTransactionInterval) {
            Debug.Log("BillingManager:CheckCanBuy - Transaction requests are too close in between! " +
                "This can be caused by double clicking a buy button, or hack.");
            return false;
        }

        return true;
    }

    public static void Purchase(string productId, UnityEngine.Events.UnityAction onSucceed, UnityEngine.Events.UnityAction onFailed = null) {
        if (_instance._debugMode) {
            Debug.Log(string.Format("BillingManager:Purchase({0},{1},{2})", productId, onSucceed, onFailed));
        }

        if (!CheckCanBuy()) {
            if (onFailed != null)
                onFailed();
            return;
        }

        Handheld.StartActivityIndicator();

        IAP.purchaseConsumableProduct(productId, (bool didSucceed, string error) => {
            if (_instance._debugMode) {
                Debug.Log(string.Format("BillingManager:Purchase - productId={0}, didSucceed={1}", productId, didSucceed));
            }

            if (didSucceed) {
                onSucceed();
            } else {
                Debug.Log("BillingManager:Purchase - Error: " + error);

                if (onFailed != null)
                    onFailed();
            }
        });

        Handheld.StopActivityIndicator();
    }

    static float lastTransactionTime = 0f;
    static bool isWithinMinTransactionInterval {
        get {
            // With lastTransactionTime at 10, a call at 11.5 gives 1.5 < 2 and is refused, leaving
            // the stamp at 10. A call at 12.1 passes and moves the stamp to 12.1. Unscaled time
            // ignores Time.timeScale.
            bool result = Time.unscaledTime - lastTransactionTime < MIN_TRANSACTION_INTERVAL;
            if (!result) {
                lastTransactionTime = Time.unscaledTime;
            }
            return result;
        }
    }

    /// <summary>
    /// Raised by QueryInventorySucceededEvent with the first restored product id.
    /// </summary>
    public static event UnityEngine.Events.UnityAction<string> onRestorePurchase;
    public static event UnityEngine.Events.UnityAction onProductDataRequested;
}
