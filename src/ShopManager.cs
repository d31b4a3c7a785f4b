/*
 * Runs the shop: a daily set of three syringes, a coin shop, and a two-item combo shop of one-off
 * purchases, each handed to the UI through static events. Init builds all three. The syringe
 * offers and their expiry time are kept in PlayerPrefs, so the same offers return until that time
 * passes; CheckResetSyringeShop, polled every second while the component is enabled, then rebuilds
 * them. ApplyPurchase grants purchases and is also reached from store restore callbacks. ShopItem
 * and its subclasses keep a purchase count and a cost that rises with it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;

public class ShopManager : MonoBehaviour {

	public static event UnityAction<bool> toggleShopEvent;
	public static event UnityAction<bool> newShopSaleEvent;
	public static event UnityAction<ShopType> centerOnShopEvent;
	public static event UnityAction<ScrollDirection> scrollShopEvent;
	public static event UnityAction<List<SyringeShopItem>> setSyringeShopEvent;
	public static event UnityAction<List<ClothingShopItem>> setClothingShopEvent;
	public static event UnityAction<List<ShopItem>> setCoinShopEvent;
	public static event UnityAction<List<ShopItem>> setComboShopEvent;
	public static event UnityAction<ShopItem> updateSyringeCostEvent;

	private const string GAMESAVE_UNLIMITED = "isUnlimited";
	private const string GAMESAVE_SPECIAL = "hasSpecial";
	private const string PREF_SHOP_SYRINGE = "SyringeShopItem";
	private const string PREF_MONSTER_PACK = "MonsterPack";

	private const string PREF_RESET_SYRINGE_SHOP_TIME = "SyrineResetShopTime";
	private const string PREF_SYRINGE_LOCK = "SyringeLock";
	private const string PREF_SYRINGE_BUY_COUNT = "SyringeBuyCount";

	/// <summary>
	/// Moment the current syringe offers expire, stored in PlayerPrefs as the text of
	/// DateTime.ToBinary.
	/// </summary>
	private static DateTime _resetSyringeShopTime;
	/// <summary>
	/// Offered syringes are stored under the negative ids -1 to -3, which also key their buy
	/// counts.
	/// </summary>
	private static List<SyringeShopItem> _syringesForSale = new List<SyringeShopItem>();
	private static List<ClothingShopItem> _clothingsForSale = new List<ClothingShopItem>();

	/// <summary>
	/// Read from the game save on every access rather than cached; the combo shop uses it to lock
	/// its first item.
	/// </summary>
	public static bool isUnlimited {
		get {
			return GameSaveManager.GetBool(GAMESAVE_UNLIMITED, false, true);
		}
		set {
			GameSaveManager.SetBool(GAMESAVE_UNLIMITED, value, true, SyncBehaviour.AutoSync);
		}
	}
	
	public static bool hasSpecial {
		get {
			return GameSaveManager.GetBool(GAMESAVE_SPECIAL, false, true);
		}
		set {
			GameSaveManager.SetBool(GAMESAVE_SPECIAL, value, true, SyncBehaviour.AutoSync);
		}
	}

	/// <summary>
	/// Only the key's presence matters; SetMonsterPack stores 1 and RemoveMonsterPack deletes it.
	/// </summary>
	public static bool monsterPackSet {
		get {
			return PlayerPrefs.HasKey(PREF_MONSTER_PACK);
		}
	}

	private static void SetMonsterPack() {
		PlayerPrefs.SetInt(PREF_MONSTER_PACK, 1);
	}

	public static void ScrollShop(ScrollDirection scrollDir) {
		if(scrollShopEvent != null) {
			scrollShopEvent(scrollDir);
		}
	}

	void Awake() {
		BillingManager.onRestorePurchase += OnRestorePurchase;
	}
	// Unity //
	void OnEnable() {
		TimeManager.everySecondUpdate += CheckResetSyringeShop;
	}
	/// <summary>
	/// Maps the two known restore product ids to purchase types and ignores any other id; restores
	/// are applied without a message box.
	/// </summary>
	private static void OnRestorePurchase(string iapProductId) {
		PurchaseType purchaseType = PurchaseType.None;
		switch(iapProductId) {
		case "com.calririo.brisanix.unlimited":
			purchaseType = PurchaseType.Unlimited;
			break;
		case "com.calririo.brisanix.special":
			purchaseType = PurchaseType.Special;
			break;
		}
		if(purchaseType != PurchaseType.None) {
			ApplyPurchase(purchaseType, false);
		}
	}

	/// <summary>
	/// Coin packs add coins and log the amount. Unlimited and Special set a saved flag and rebuild
	/// the combo shop so that item shows as locked. BoostedSkinner and unlisted types only do their
	/// own work; a default type leaves the message empty, but the box still shows when requested.
	/// </summary>
	public static void ApplyPurchase(PurchaseType purchaseID, bool showMessageBox = true) {
		string message = string.Empty;
		switch (purchaseID) {
		case PurchaseType.Poop1:
			MoneyManager.AddCoins(500, false);
			message = "You've got 500[Poop]";
			GameAnalytics.IAPCoins(500);
			break;
		case PurchaseType.Poop2:
			MoneyManager.AddCoins(3000, false);
			message = "You've got 3000[Poop]";
			GameAnalytics.IAPCoins(3000);
			break;
		case PurchaseType.Poop3:
			MoneyManager.AddCoins(20000, false);
			message = "You've got 20000[Poop]";
			GameAnalytics.IAPCoins(20000);
			break;
		case PurchaseType.Unlimited:
			isUnlimited = true;
			BuyPetManager.SetUnlimitedPet();
			SyringeManager.SetToUnlimitedSlots();
			message = "You've got unlimited syringe slots and unlimited lives!";
			InitComboShop();
			GameAnalytics.IAPUnlimited();
			break;
		case PurchaseType.Special:
			hasSpecial = true;
			SkinnerManager.SetFasterSkinner();
			message = "You've got Double Radiation Poop and Faster Skinner Box!";
			InitComboShop();
			GameAnalytics.IAPSpecial();
			break;
		case PurchaseType.BoostedSkinner:
			SkinnerManager.SetBoosterSkinner();
			message = "Purchase";
			break;
		default:
			break;
		}

		if(showMessageBox) {
			UIMessageBox.SimpleMessageBox(message, "Purchase Successful");
		}
	}

	/// <summary>
	/// Does nothing without a toggleShopEvent subscriber. Showing centers the view on the syringe
	/// shop and clears the sale badge, and only hiding raises toggleShopEvent itself.
	/// </summary>
	public static void ToggleShop(bool show = true) {
		if(toggleShopEvent != null) {
			if(show) {
				CenterOnSyringeShop();
				ToggleNewShopSale(false);
			}
			else {
				toggleShopEvent(show);
			}
		}
	}

	public static void Init() {
		InitSyringeShop();
		InitCoinShop();
		InitComboShop();
	}
	private static void InitSyringeShop() {
		// The next day is the default expiry, replaced by any saved one. An expired time rebuilds
		// the offers and a pending one reloads them, and either way the time is saved again.
		_resetSyringeShopTime = TimeManager.getNextDay;
		if(PlayerPrefs.HasKey(PREF_RESET_SYRINGE_SHOP_TIME)) {
			_resetSyringeShopTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(PREF_RESET_SYRINGE_SHOP_TIME)));
		}
		if((_resetSyringeShopTime - UnbiasedTime.Instance.Now()).TotalSeconds <= 0d) {
			GenerateSyringeForSale();
		}
		else {
			ReadSyringeForSale();
		}
		WriteResetSyringeTime();
		if(setSyringeShopEvent != null) {
			setSyringeShopEvent(_syringesForSale);
		}
	}
	private static void ReadSyringeForSale() {
		// If any of the three saved slots is missing, the whole set is regenerated. A
		// basic-mutation entry is swapped for a random common syringe with the same id, and saved
		// buy counts are restored so prices continue from earlier purchases.
		bool regen = false;
		for(int i = 0; i < 3; i++) {
			int id = (i + 1) * -1;
			Syringe syringe = ReadSyringe(id);
			if(syringe == null) {
				regen = true;
				break;
			}
			if(syringe.mutationID == SyringeManager.basicMutationID) {
				syringe = SyringeManager.GetRandomSyringeByRarity(Rarity.Common, 1);
				syringe.id = id;
			}
			int buyCount = PlayerPrefs.GetInt(PREF_SYRINGE_BUY_COUNT + id, 0);
			_syringesForSale.Add(new SyringeShopItem(syringe, new PurchaseData(syringe.mutationType), buyCount));
		}
		if(regen) {
			GenerateSyringeForSale();
		}
		else {
			ToggleNewShopSale(false);
		}
	}
	private static void GenerateSyringeForSale() {
		_syringesForSale.Clear();
		List<MutationType> types = new List<MutationType>();
		types.Add(MutationType.Head);
		types.Add(MutationType.Leg);
		types.Add(MutationType.Wing);
		types.Add(MutationType.Limb);
		// Picks three distinct types from four by removing each pick from the list; Limb passes
		// rarity 1 and the others pass 5.
		for(int i = 0; i < 3; i++) {
			MutationType type = types[UnityEngine.Random.Range(0, types.Count)];
			types.Remove(type);
			int rarity = type == MutationType.Limb ? 1 : 5; 
			_syringesForSale.Add(new SyringeShopItem(SyringeManager.GetRandomSyringeByType(type, rarity), new PurchaseData(type)));
		}
		// Gives the offers ids -1, -2 and -3, deletes their old buy counts so prices start again
		// at base, and saves each syringe.
		for(int i = 0; i < _syringesForSale.Count; i++) {
			int id = (i + 1) * -1;
			Syringe syringe = _syringesForSale[i].syringe;
			syringe.id = id;
			PlayerPrefs.DeleteKey(PREF_SYRINGE_BUY_COUNT + id);
			WriteSyringe(id, syringe);
		}
		// Shows the new-sale badge and pushes expiry to the next day.
		ToggleNewShopSale(true);
		_resetSyringeShopTime = TimeManager.getNextDay;
		WriteResetSyringeTime();
	}
	public static void BuyLockSyringeSlot() {
		// Unlocking costs a fixed 200 coins. A syringe waiting in overflow is then moved into the
		// freed slot; if coins are short, the message box can open the coin shop.
		Cost cost = new Cost(CurrencyType.Coin, 200f);
		if(MoneyManager.CheckCost(cost)) {
			SyringeManager.UnlockLockSlot();
			MoneyManager.SpendCurrency(cost);
			if(SyringeManager.overflowSyringe != null) {
				SyringeManager.AddOverflowSyringe();
			}
		}
		else {
			UIMessageBox.NotEnoughMoneyMessageBox(cost, CenterOnCoinShop);
		}
	}

	/// <summary>
	/// A full inventory blocks the purchase unless the same syringe is already owned.
	/// </summary>
	public static void BuyCheckSyringe(ShopItem shopItem) {
		SyringeShopItem syringeSlot = (SyringeShopItem)shopItem;
		if(!SyringeManager.hasAvailableSlot && !SyringeManager.OwnedSyringe(syringeSlot.syringe)) {
			UIMessageBox.SimpleMessageBox("You need to unlock a new slot or sell one of your Syringes from your inventory.", "Inventory Full");
			return;
		}
		Cost cost = shopItem.cost;
		if(MoneyManager.CheckCost(cost)) {
			if(syringeSlot == null) {
				return;
			}
			// One-off items lock after a single purchase, while repurchasable ones stay open at a
			// higher cost.
			if(!shopItem.purchaseData.repurchaseAble) {
				shopItem.isLocked = true;
			}
			Syringe syringe = syringeSlot.syringe;
			if(cost.currencyType == CurrencyType.Coin) {
				// Logs the coin balance before spending, together with the rounded price.
				GameAnalytics.BuySyringesEvent(syringe.mutationID, MoneyManager.coins, Mathf.RoundToInt(cost.value));
			}
			MoneyManager.SpendCurrency(cost);
			// The inventory gets a new Syringe built from the offer, and the offer stays in the
			// shop.
			SyringeManager.AddSyringe(new Syringe(syringe));
			syringeSlot.UpdatePurchase();
			// UpdatePurchase raised the count by one and the price with it; saving the count under
			// the syringe's id lets ReadSyringeForSale restore the same price.
			PlayerPrefs.SetInt(PREF_SYRINGE_BUY_COUNT + syringe.id, syringeSlot.purchaseCount);
			if(updateSyringeCostEvent != null) {
				updateSyringeCostEvent(syringeSlot);
			}
		}
		else {
			UIMessageBox.NotEnoughMoneyMessageBox(cost, CenterOnCoinShop);
		}
	}
	
	/// <summary>
	/// Saves the slot's syringe and keeps a lock flag that is set to 0 when sold and deleted
	/// otherwise.
	/// </summary>
	private static void WriteSyringeSlot(UISyringeShopSlot syringeSlot, bool isSold = false) {
		Syringe syringe = syringeSlot.syringe;
		WriteSyringe(syringe.id, syringe);
		string lockKey = PREF_SYRINGE_LOCK + syringe.id;
		if(isSold) {
			PlayerPrefs.SetInt(lockKey, 0);
		}
		else {
			PlayerPrefs.DeleteKey(lockKey);
		}
	}
	
	public static void WriteSyringe(int id, Syringe syringe) {
		string key = PREF_SHOP_SYRINGE + id;
		// Current format is "mutationID|charge"; for example, mutation 12 with charge 3 is stored
		// as "12|3".
		string value = string.Format("{0}|{1}", syringe.mutationID, syringe.charge);
		PlayerPrefs.SetString(key, value);
	}
	
	/// <summary>
	/// Returns null when no entry exists under the id. An entry whose first field is not a number
	/// is read in an older layout, with the mutation id in field 10 and the charge in field 9, and
	/// is then saved again in the current format.
	/// </summary>
	public static Syringe ReadSyringe(int id) {
		string key = PREF_SHOP_SYRINGE + id;
		Syringe syringe = null;//key not exit
		int mutationID = SyringeManager.basicMutationID;
		int charge = 1;
		if(PlayerPrefs.HasKey(key)) {
			string value = PlayerPrefs.GetString(key, string.Empty);
			string[] itemSettings = DatabaseHelper.GetStringArrayBy(value, "|");
			bool fixSyringe = false;
			if(int.TryParse(itemSettings[0], out mutationID)) {
				mutationID = DatabaseHelper.GetInt(itemSettings[0]);
				charge = DatabaseHelper.GetInt(itemSettings[1]);
			}
			else {
				Debug.Log("Syringe couldn't be load. Loading via legacy mode.");
				fixSyringe = true;
				mutationID = DatabaseHelper.GetInt(itemSettings[10]);
				charge = DatabaseHelper.GetInt(itemSettings[9]);
			}

			syringe = new Syringe(MutationDatabase.GetItemById(mutationID), 1f, charge);
			syringe.id = id;
			if(fixSyringe) {
				//Will overwrite old save format
				WriteSyringe(id, syringe);
			}
		}
		return syringe;
	}
	
	/// <summary>
	/// Runs every second through the TimeManager subscription; once the expiry passes,
	/// InitSyringeShop rebuilds the offers and sets a new expiry.
	/// </summary>
	private void CheckResetSyringeShop() {
		if(UnbiasedTime.Instance.Now() >= _resetSyringeShopTime) {
			InitSyringeShop();
		}
	}

	private static void WriteResetSyringeTime() {
		// PlayerPrefs has no long type, so the binary date goes in as text and InitSyringeShop
		// reads it back with Convert.ToInt64.
		PlayerPrefs.SetString(PREF_RESET_SYRINGE_SHOP_TIME, _resetSyringeShopTime.ToBinary().ToString());
	}

	private static void InitCoinShop() {
		List<PurchaseData> purchaseData = PurchaseDatabase.GetDataByShopType(ShopType.Coin);
		List<ShopItem> shopItems = new List<ShopItem>();
		// Each coin item starts at count 0, so it shows its base price.
		for(int i = 0; i < purchaseData.Count; i++) {
			shopItems.Add(new ShopItem(purchaseData[i]));
		}
		if(setCoinShopEvent != null) {
			setCoinShopEvent(shopItems);
		}
	}
	private static void InitComboShop() {
		List<PurchaseData> purchaseData = PurchaseDatabase.GetDataByShopType(ShopType.Combo);
		List<ShopItem> shopItems = new List<ShopItem>();
		// Expects at least two combo entries; entry 0 is locked by isUnlimited and entry 1 by
		// hasSpecial.
		shopItems.Add(new ShopItem(purchaseData[0], 0, isUnlimited));
		shopItems.Add(new ShopItem(purchaseData[1], 0, hasSpecial));
		if(setComboShopEvent != null) {
			setComboShopEvent(shopItems);
		}
	}

	public static void CenterOnSyringeShop() {
		Debug.Log("ShopManager.CenterOnSyringeShop");
		CenterOnShop(ShopType.Syringe);
	}
	public static void CenterOnCoinShop() {
		CenterOnShop(ShopType.Coin);
	}
	/// <summary>
	/// Both the life and skinner entry points center on the combo shop.
	/// </summary>
	public static void CenterOnLifeShop() {
		CenterOnShop(ShopType.Combo);
	}
	public static void CenterSkinnerShop() {
		CenterOnShop(ShopType.Combo);
	}

	private static void CenterOnShop(ShopType shopType) {
		if(centerOnShopEvent != null) {
			centerOnShopEvent(shopType);
		}
	}
	private static void ToggleNewShopSale(bool show = true) {
		if(newShopSaleEvent != null) {
			newShopSaleEvent(show);
		}
	}
	///====================================DEBUG==================
	public static void DebugGenerateSyringeForSale() {
		_resetSyringeShopTime = UnbiasedTime.Instance.Now();
		WriteResetSyringeTime();
		InitSyringeShop();
	}
	/// <summary>
	/// Only moves the expiry five seconds ahead; the per-second check then rebuilds the offers.
	/// </summary>
	public static void DebugGenerateSyringeForSaleIn5Seconds() {
		_resetSyringeShopTime = UnbiasedTime.Instance.Now().AddSeconds(5);
		WriteResetSyringeTime();
	}
	public static void RemoveMonsterPack() {
		PlayerPrefs.DeleteKey(PREF_MONSTER_PACK);
	}

	/// <summary>
	/// Matches the subscription in OnEnable, so a disabled component stops polling the reset time.
	/// </summary>
	void OnDisable() {
		TimeManager.everySecondUpdate -= CheckResetSyringeShop;
	}
}

public class ShopItem {

	

	/// <summary>
	/// Set for one-off items already bought, or when the constructor is told the item is owned.
	/// </summary>
	public bool isLocked;

	public ShopItem() {}
	
	/// <summary>
	/// Sets the data first because UpdatePurchase needs it to price the item; the count then sets
	/// the starting price.
	/// </summary>
	public ShopItem(PurchaseData pData, int pCount = 0, bool locked = false) {
		purchaseData = pData;
		UpdatePurchase(pCount);
		isLocked = locked;
	}

	public PurchaseData purchaseData {
		get; 
		protected set;
	}

	public int purchaseCount {
		get; 
		protected set;
	}

	public Cost cost {
		get; 
		protected set;
	}

	/// <summary>
	/// Adds pCount to the total, 1 by default, and builds the Cost from the data on the first call.
	/// Price is base plus increment times count: base 100, increment 50 and count 2 give 200.
	/// </summary>
	public void UpdatePurchase(int pCount = 1) {
		purchaseCount += pCount;
		if(cost == null) {
			cost = new Cost(purchaseData.cost);
		}
		cost.value = purchaseData.cost.value + purchaseData.incrementCost.value * purchaseCount;
	}
}

public class SyringeShopItem : ShopItem {
	
	/// <summary>
	/// The base parameterless constructor runs first; this one then repeats the base setup and also
	/// stores the syringe.
	/// </summary>
	public SyringeShopItem(Syringe syr, PurchaseData pData, int pCount = 0, bool locked = false) {
		syringe = syr;
		purchaseData = pData;
		UpdatePurchase(pCount);
		isLocked = locked;
	}

	public Syringe syringe {
		get; 
		private set;
	}
}

public class ClothingShopItem : ShopItem {

	/// <summary>
	/// Same setup as SyringeShopItem, storing the clothing data instead of a syringe.
	/// </summary>
	public ClothingShopItem(ClothingItemData clo, PurchaseData pData, int pCount = 0, bool locked = false) {
		clothing = clo;
		purchaseData = pData;
		UpdatePurchase(pCount);
		isLocked = locked;
	}

	public ClothingItemData clothing {
		get; 
		private set;
	}
}
