// Stand-in for Prime31's IAP wrapper over GoogleIAB (IAP, IAPProduct, GoogleIABManager, GooglePurchase, GoogleSkuInfo), plain: a store with no configured products that answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31 {
	public class IAPProduct {
		public string productId;
		public string title;
		public string price;
		public string currencyCode;
	}

	public class GooglePurchase {
		public string productId { get; private set; }
		internal GooglePurchase(string productId) { this.productId = productId; }
	}

	public class GoogleSkuInfo { }

	public static class IAP {
		// Set only by tests: purchases succeed.
		public static bool TestAnswersPaid;
		// Set only by tests: product ids the player owns (reported by the inventory query, i.e. restore).
		public static List<string> TestOwnedProductIds = new List<string>();
		// Set only by tests: products the store has configured (none otherwise).
		public static List<IAPProduct> TestProducts = new List<IAPProduct>();

		// Set only by tests: back to an empty store with no listeners.
		public static void ResetForTests() {
			TestAnswersPaid = false;
			TestOwnedProductIds = new List<string>();
			TestProducts = new List<IAPProduct>();
			GoogleIABManager.Clear();
		}

		public static void init(string androidPublicKey) { GoogleIABManager.Connect(); }

		// Queries the Google inventory for the skus: raises queryInventorySucceededEvent, then hands on the known products.
		public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler) {
			List<string> asked = new List<string>(androidSkus ?? new string[0]);
			List<IAPProduct> products = new List<IAPProduct>();
			List<GoogleSkuInfo> skus = new List<GoogleSkuInfo>();
			foreach (IAPProduct p in TestProducts) {
				if (asked.Contains(p.productId)) {
					products.Add(p);
					skus.Add(new GoogleSkuInfo());
				}
			}
			List<GooglePurchase> purchases = new List<GooglePurchase>();
			foreach (string id in TestOwnedProductIds) { purchases.Add(new GooglePurchase(id)); }
			GoogleIABManager.RaiseQueryInventory(purchases, skus);
			if (completionHandler != null) { completionHandler(products); }
		}

		public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler) {
			string error = null;
			if (!GoogleIABManager.IsBillingSupported) { error = "Billing is not set up"; }
			else if (!TestAnswersPaid) { error = "Item Unavailable: " + productId; }
			Player.Log("[IAP] purchase " + productId + (error == null ? ": paid" : ": " + error));
			if (completionHandler != null) { completionHandler(error == null, error); }
		}
	}

	// Receives the billing service's answers; the connection comes up on the frame after init, as on a device.
	public class GoogleIABManager : MonoBehaviour {
		public static event Action billingSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		static GoogleIABManager _instance;
		bool _connecting;
		bool _supported;
		internal static bool IsBillingSupported { get { return _instance != null && _instance._supported; } }

		internal static void Connect() {
			if (_instance == null) {
				GameObject go = new GameObject("GoogleIABManager");
				_instance = go.AddComponent<GoogleIABManager>();
				DontDestroyOnLoad(go);
			}
			_instance._connecting = true;
		}

		void Update() {
			if (!_connecting) { return; }
			_connecting = false;
			_supported = true;
			if (billingSupportedEvent != null) { billingSupportedEvent(); }
		}

		internal static void RaiseQueryInventory(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) {
			if (queryInventorySucceededEvent != null) { queryInventorySucceededEvent(purchases, skus); }
		}

		internal static void Clear() {
			billingSupportedEvent = null;
			queryInventorySucceededEvent = null;
		}
	}
}
