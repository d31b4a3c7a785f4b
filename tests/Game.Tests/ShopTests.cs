/*
 * Checks the shop through the game menu: moving between its pages, buying syringes with coins,
 * price rises and the daily restock, and in-app purchases answered by a stubbed store. The tests
 * set test lists on IAP (products, owned ids, a paid answer) before opening the shop, so these
 * must be in place before the shop reads them. Private statics that an in-process Boot leaves in
 * place are reset by reflection. Centred reads which shop page the centring scroll view settled
 * on.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Reflection;
using Prime31;
using UnityEngine;
using Xunit;

public class ShopTests
{
	/// <summary>
	/// Tapping the menu button and then the shop button, in that order, opens the shop from the
	/// game screen.
	/// </summary>
	const string Menu = "click UIBottom OnGameMenuButtonClick", Shop = "click UIMenu OnShopButtonClick";

	// The 2 s guard between purchases reads a static that survives an in-process Boot, while the clock starts anew.
	static void NewBillingSession() { typeof(BillingManager).GetField("lastTransactionTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -10f); }

	/// <summary>
	/// The name of the page the shop's centring scroll view has settled on, used as the current
	/// page.
	/// </summary>
	static string Centred() { return Object.FindObjectOfType<UIShopManager>().GetComponentInChildren<UICenterOnChild>().centeredObject.name; }

	[Fact]
	public void ShopOpensScrollsAndClosesAndThePetResumes()
	{
		GameHarness.Boot();
		GameHarness.Act("wait 3", Menu, Shop, "wait 1");
		Assert.True(GameHarness.Shown("_shopPanelGO"));
		// The shop opens on the syringe page; one step right and two left end on the combo page,
		// so the combo page lies to the left of the syringe page.
		Assert.Equal("SyringeShop", Centred());
		GameHarness.Act("click UIShopManager RightArrowPressed", "click UIShopManager LeftArrowPressed", "click UIShopManager LeftArrowPressed");
		Assert.Equal("ComboShop", Centred());
		// The coin counter opens the coin page of the shop already open.
		GameHarness.Act("click UITop OnCoinsClick", "wait 1");
		Assert.Equal("CoinShop", Centred());
		GameHarness.Act("click UIShopManager HideShopButtonPressed", "click UIMenu OnBackToGameButtonClick");
		Assert.False(GameHarness.Shown("_shopPanelGO"));
		// Only log lines written after this point are searched, so a need shown before the shop
		// opened does not count.
		int from = Player.LogLines.Count;
		GameHarness.Act("wait 90");
		// A new need appearing within 90 s shows that the pet's routine started again once the
		// shop was closed.
		Assert.Contains(Player.LogLines.Skip(from), l => new[] { "Bored", "Dirty", "Tired", "HUNGRY" }.Any(n => l.EndsWith("_statsLabel: " + n)));
	}

	[Fact]
	public void BuyingASyringeSpendsCoinsRaisesItsPriceAndIsKeptWithTheStock()
	{
		string data = GameHarness.Boot();
		GameHarness.Act("wait 3");
		MoneyManager.AddCoins(1000);
		GameHarness.Act(Menu, Shop);
		string name = GameHarness.Label("SyringeShopSlot0/_productNameLabel");
		int price = int.Parse(GameHarness.Label("SyringeShopSlot0/_costValue"));
		GameHarness.Act("click SyringeShopSlot0 Pressed");
		// Exactly the shown price is taken from the 1000 coins added.
		Assert.Equal((1000 - price).ToString(), GameHarness.Label("_coinValueLabel"));
		// The owned counter equals the amount label with its first character removed, so one
		// purchase adds the whole amount shown on the slot.
		Assert.Equal(GameHarness.Label("SyringeShopSlot0/_amountLabel").Substring(1), GameHarness.Label("SyringeShopSlot0/_ownedCounterLabel"));
		int raised = int.Parse(GameHarness.Label("SyringeShopSlot0/_costValue"));
		Assert.True(raised > price);
		Assert.True(GameHarness.Shown("SyringeShopSlot0/_lockGO"));
		// The slot is locked after the purchase, so a second press must leave the coin count
		// unchanged.
		GameHarness.Act("click SyringeShopSlot0 Pressed");
		Assert.Equal((1000 - price).ToString(), GameHarness.Label("_coinValueLabel"));

		// A second program run on the same folder shows the same product with the raised price, so
		// stock and price are saved.
		string second = GameHarness.RunProgram(data, "wait 3\n" + Menu + "\n" + Shop + "\nquit\n");
		Assert.Contains("SyringeShopSlot0/_productNameLabel: " + name, second);
		Assert.Contains("SyringeShopSlot0/_costValue: " + raised, second);
	}

	[Fact]
	public void NotEnoughCoinsLeadsToTheCoinShop()
	{
		GameHarness.Boot();
		// The player has no coins at this point, so the purchase fails and nothing is added to the
		// owned count.
		GameHarness.Act("wait 3", Menu, Shop, "click SyringeShopSlot1 Pressed");
		Assert.Equal("Not enough Coin", GameHarness.Label("_simpleTitleLabel"));
		Assert.Equal("0", GameHarness.Label("SyringeShopSlot1/_ownedCounterLabel"));
		// Confirming the message takes the player to the coin page rather than just closing the
		// box.
		GameHarness.Act("click UIMessageBox OnOkClick", "wait 1");
		Assert.False(GameHarness.Shown("_simpleMessageBoxGO"));
		Assert.Equal("CoinShop", Centred());
	}

	[Fact]
	public void TheDailyRestockRaisesTheBadgeAndResetsPrices()
	{
		GameHarness.Boot();
		GameHarness.Act("wait 3");
		MoneyManager.AddCoins(1000);
		GameHarness.Act(Menu, Shop, "click SyringeShopSlot2 Pressed", "click UIShopManager HideShopButtonPressed", "click UIMenu OnBackToGameButtonClick");
		Transform badge = Object.FindObjectOfType<UIMenu>().transform.Find("_gameMenuPanelGO/_shopIndicatorGO");
		Assert.False(badge.gameObject.activeSelf);
		// After the purchase the price is not one of the base prices, and the shop badge stays
		// hidden.
		Assert.DoesNotContain(GameHarness.Label("SyringeShopSlot2/_costValue"), new[] { "25", "150", "250" });
		// Moving the clock on one day (86400 s) triggers the restock, which shows the badge and
		// brings the price back to a base value.
		Player.AdvanceClock(86400);
		GameHarness.Act("wait 2");
		Assert.True(badge.gameObject.activeSelf);
		Assert.Contains(GameHarness.Label("SyringeShopSlot2/_costValue"), new[] { "25", "150", "250" });
	}

	[Fact]
	public void AnUnpaidPurchaseGrantsNothingAndPricesComeFromTheStore()
	{
		GameHarness.Boot();
		NewBillingSession();
		// The stubbed store knows only this product and answers purchases as unpaid.
		IAP.TestProducts = new List<IAPProduct> { new IAPProduct { productId = "com.calririo.brisanix.poop1", price = "0.99", currencyCode = "EUR" } };
		GameHarness.Act("wait 3", Menu, Shop, "click CoinShopSlot0 Pressed", "wait 1");
		// A store price is shown as the currency code, a dollar sign and the price; a slot the
		// store does not list keeps its built-in US$ price.
		Assert.Equal("EUR$0.99", GameHarness.Label("CoinShopSlot0/_costValue"));
		Assert.Equal("US$4.99", GameHarness.Label("CoinShopSlot1/_costValue"));
		Assert.Contains("[IAP] purchase com.calririo.brisanix.poop1: Item Unavailable", GameHarness.Log);
		// The failed purchase grants no coins, and no success message appears.
		Assert.Equal("0", GameHarness.Label("_coinValueLabel"));
		Assert.DoesNotContain("Purchase Successful", GameHarness.Log);
	}

	[Fact]
	public void APaidPurchaseGrantsItsProductAndRestoreReappliesIt()
	{
		GameHarness.Boot();
		NewBillingSession();
		// Every purchase is answered as paid, and the store lists all five products so each slot
		// can be bought.
		IAP.TestAnswersPaid = true;
		IAP.TestProducts = new List<IAPProduct>();
		foreach (string p in new[] { "poop1", "poop2", "poop3", "unlimited", "special" })
			IAP.TestProducts.Add(new IAPProduct { productId = "com.calririo.brisanix." + p, price = "1", currencyCode = "USD" });
		GameHarness.Act("wait 3", Menu, Shop, "click CoinShopSlot2 Pressed");
		// The third coin slot grants 20000 coins.
		Assert.Equal("20000", GameHarness.Label("_coinValueLabel"));
		Assert.Equal("Purchase Successful", GameHarness.Label("_simpleTitleLabel"));
		// Escape closes the success box, and the 3 s wait keeps the next purchase clear of the 2 s
		// guard.
		GameHarness.Act("key Escape", "wait 3", "click ComboShopSlot1 Pressed");
		Assert.Equal("You've got Double Radiation Poop and Faster Skinner Box!", GameHarness.Label("_simpleMessageLabel"));
		Assert.True(GameHarness.Shown("ComboShopSlot1/_lockGO"));
		GameHarness.Act("key Escape", "wait 3", "click ComboShopSlot0 Pressed");
		Assert.Equal("You've got unlimited syringe slots and unlimited lives!", GameHarness.Label("_simpleMessageLabel"));
		Assert.True(GameHarness.Shown("ComboShopSlot0/_lockGO"));

		// A new install whose store reports the unlimited pack gets it back without a message.
		GameHarness.Boot();
		IAP.TestOwnedProductIds = new List<string> { "com.calririo.brisanix.unlimited" };
		IAP.TestProducts = new List<IAPProduct> { new IAPProduct { productId = "com.calririo.brisanix.unlimited", price = "1", currencyCode = "USD" } };
		GameHarness.Act("wait 3", Menu, Shop);
		Assert.True(GameHarness.Shown("ComboShopSlot0/_lockGO"));
		Assert.False(GameHarness.Shown("ComboShopSlot1/_lockGO"));
		// Restored products are granted without showing any message box.
		Assert.Null(GameHarness.Label("_simpleTitleLabel"));
	}

	[Fact]
	public void TheSkinnerBoxFillsAndItsPopUpShowsThePrizeJustWon()
	{
		GameHarness.Boot();
		GameHarness.Act("wait 1");
		// The first reward unlocks it (the run's job); the prize after the unlock is a limb syringe.
		SkinnerManager.UnlockSkinner();
		GameHarness.Act("wait 44");
		Assert.NotEqual("OPEN", GameHarness.Label("_skinnerButtonGO/timerLabel"));
		GameHarness.Act("wait 2");
		Assert.Equal("OPEN", GameHarness.Label("_skinnerButtonGO/timerLabel"));
		GameHarness.Act("click _skinnerButtonGO OnClick", "wait 1", "press SkinnerBox", "release", "wait 1");
		// The open box shows the syringe it holds.
		Assert.True(GameHarness.Shown("SkinnerBox/_syringeGO"));
		Assert.True(GameHarness.Shown("UISkinnerSyringePopUp/_syringeItemGO"));
		string prize = GameHarness.Label("UISkinnerSyringePopUp/_syringeItemGO/_nameLabel");
		// The prize in the pop-up also appears as a name label under the syringe inventory, so it
		// was added there.
		Assert.Contains(Player.LogLines, l => l.Contains("UISyringe/") && l.EndsWith("_nameLabel: " + prize));
		GameHarness.Act("wait 2");
		Assert.False(GameHarness.Shown("UISkinnerSyringePopUp/_syringeItemGO"));
		// Once the pop-up hides, the box starts filling again and about 40 to 44 s remain.
		Assert.InRange(int.Parse(GameHarness.Label("_skinnerButtonGO/timerLabel")), 40, 44);
	}
}
