/*
 * Connects the store UI to the platform purchase managers and turns completed purchases and ad
 * rewards into currency grants and reward dialogs. Purchase maps a button id to a product id and
 * hands it to the Android manager, or starts a restore through the iOS manager. Results come back
 * through events subscribed in OnEnable and routed to the success, fail and deferred handlers.
 * Each handler writes title, message and sprite into the DialogController singleton before showing
 * a window, so those fields are set first. NQFacebook purchases are consumed, then granted through
 * the same success path.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using SmartLocalization;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

public class StoreProxy : Singleton<StoreProxy>
{
	public AndroidStoreManager AndroidStoreManager;
	public IosStoreManager IosStoreManager;
	public UIGrid StoreGrid;
	/// <summary>
	/// Disable-ads offer kept in the store grid until ads are disabled.
	/// </summary>
	public GameObject DisableAddGO;

	ObscuredInt PurchaseId;
	private string msgString;
	/// <summary>
	/// Scratch copy of the persisted purchase counter, reloaded from ObscuredPrefs before each
	/// increment.
	/// </summary>
	private int totalPurchases;
	private static Dictionary<string, int> md;

	private void Start()
	{
		UpdateStoreObjects();
	}

	private void OnEnable()
	{
		// Subscriptions are paired with removals in OnDisable. A disabled proxy then gets no
		// callbacks, and re-enabling does not add a second handler.
		AndroidStoreManager.OnIapPurchaseSuccess += OnIapPurchaseSuccess;
		AndroidStoreManager.OnIapPurchaseFail += OnIapPurchaseFail;
		AndroidStoreManager.OnIapPurchaseDeffered += OnIapPurchaseDeffered;
		IosStoreManager.OnIapPurchaseDeffered += OnIapPurchaseDeffered;
		NQFacebook.OnGetPurchases += OnGetFbPurchases;
    }

	private void OnDisable()
	{
		AndroidStoreManager.OnIapPurchaseSuccess -= OnIapPurchaseSuccess;
		AndroidStoreManager.OnIapPurchaseFail -= OnIapPurchaseFail;
		AndroidStoreManager.OnIapPurchaseDeffered -= OnIapPurchaseDeffered;
		IosStoreManager.OnIapPurchaseDeffered -= OnIapPurchaseDeffered;
		NQFacebook.OnGetPurchases -= OnGetFbPurchases;
    }

	public void UpdateStoreObjects()
	{
		// Once ads are disabled the disable-ads offer is hidden, and nothing here shows it again.
		// Reposition closes the gap it leaves in the grid.
		if (Singleton<GlobalController>.Instance.PlayerConf.DisableAd)
		{
			DisableAddGO.SetActive(false);
		}
		StoreGrid.Reposition();
	}

	public void RestorePurchases()
	{
		IosStoreManager.RestorePurchases();
	}

	public void Purchase(int PurchaseId)
	{
		// The parameter shadows the field, so the this qualifier is needed to store the requested
		// id.
		this.PurchaseId = PurchaseId;
		// Ids 1 to 8 become product ids "iap_1" to "iap_8", and 9 restores purchases through the
		// iOS manager. Any other id does nothing.
		switch (PurchaseId)
		{
			case 1:
				AndroidStoreManager.DoPurchase("iap_1");
				break;
			case 2:
				AndroidStoreManager.DoPurchase("iap_2");
				break;
			case 3:
				AndroidStoreManager.DoPurchase("iap_3");
				break;
			case 4:
				AndroidStoreManager.DoPurchase("iap_4");
				break;
			case 5:
				AndroidStoreManager.DoPurchase("iap_5");
				break;
			case 6:
				AndroidStoreManager.DoPurchase("iap_6");
				break;
			case 7:
				AndroidStoreManager.DoPurchase("iap_7");
				break;
			case 8:
				AndroidStoreManager.DoPurchase("iap_8");
				break;
			case 9:
				RestorePurchases();
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Builds the shortfall message from whichever amounts are positive: credits use sprite 1 and
	/// gems use sprite 0. For difCredits 200 and difGems 0 the message is the Store.YouNeed text,
	/// then " 200  &lt;sprite=1&gt;  ", then the Store.ForUpgrade text. If neither amount is
	/// positive, only the Store.YouNeed text remains.
	/// </summary>
	public static void ShowInsufficientFunds(int difCredits, int difGems)
	{
		var msgString = LanguageManager.Instance.GetTextValue("Store.YouNeed");

		if (difCredits > 0 && difGems > 0)
		{
			msgString += " " + difCredits + "  <sprite=1>  ";
			msgString += LanguageManager.Instance.GetTextValue("Store.And");
			msgString += " " + difGems + "  <sprite=0>  ";
			msgString += LanguageManager.Instance.GetTextValue("Store.ForUpgrade");
		}
		else if (difCredits > 0)
		{
			msgString += " " + difCredits + "  <sprite=1>  ";
			msgString += LanguageManager.Instance.GetTextValue("Store.ForUpgrade");
		}
		else if (difGems > 0)
		{
			msgString += " " + difGems + "  <sprite=0>  ";
			msgString += LanguageManager.Instance.GetTextValue("Store.ForUpgrade");
		}

		Singleton<DialogController>.Instance.NofundsMsg = msgString;
		// The buy button offers the first gems pack when gems are short, else the first gold pack.
		Singleton<DialogController>.Instance.IapCall = difGems > 0 ? 6 : 1;
		UIWindow.GetWindow(DialogController.NO_FUNDS_DLG).Show();
	}

	/// <summary>
	/// Buys the pack that ShowInsufficientFunds stored in DialogController.IapCall.
	/// </summary>
	public void NofundsPurchase()
	{
		Purchase(Singleton<DialogController>.Instance.IapCall);
	}

	/// <summary>
	/// Grants a free credit reward chosen by letter and shows it in the purchase dialog: a 100, b
	/// 500, c 3000, d 15000, e 75000. The fortune window is hidden first, so an unknown letter
	/// closes it without granting anything.
	/// </summary>
	public void AdBonus(string type)
	{
		var msgString = string.Empty;
		UIWindow.GetWindow(DialogController.FORTUNE_DLG).HideAlternative();
		switch (type)
		{
			case "a":			
				// The first GameSource argument is the credit amount, matching the gold sprite
				// shown. Gem packs pass their amount as the second argument instead.
				Singleton<GlobalController>.Instance.GameSource(100, 0);
				Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourReward");
				msgString = 100 + "  <color=white><sprite=1></color>";
				Singleton<DialogController>.Instance.RewardMsg = msgString;
				Singleton<DialogController>.Instance.RewardSprite = "GoldIco";
				UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show();
				break;
			case "b":			
				Singleton<GlobalController>.Instance.GameSource(500, 0);
				Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourReward");
				msgString = 500 + "  <color=white><sprite=1></color>";
				Singleton<DialogController>.Instance.RewardMsg = msgString;
				Singleton<DialogController>.Instance.RewardSprite = "GoldIco";
				UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show();
				break;
			case "c":			
				Singleton<GlobalController>.Instance.GameSource(3000, 0);
				Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourReward");
				msgString = 3000 + "  <color=white><sprite=1></color>";
				Singleton<DialogController>.Instance.RewardMsg = msgString;
				Singleton<DialogController>.Instance.RewardSprite = "GoldIco";
				UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show();
				break;
			case "d":			
				Singleton<GlobalController>.Instance.GameSource(15000, 0);
				Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourReward");
				msgString = 15000 + "  <color=white><sprite=1></color>";
				Singleton<DialogController>.Instance.RewardMsg = msgString;
				Singleton<DialogController>.Instance.RewardSprite = "GoldIco";
				UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show();
				break;
			case "e":			
				Singleton<GlobalController>.Instance.GameSource(75000, 0);
				Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourReward");
				msgString = 75000 + "  <color=white><sprite=1></color>";
				Singleton<DialogController>.Instance.RewardMsg = msgString;
				Singleton<DialogController>.Instance.RewardSprite = "GoldIco";
				UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show();
				break;
			default:
				break;
		}
	}

	void OnIapPurchaseFail(string iap)
	{
		// A failed disable-ads purchase clears the saved flag and saves state before the failure
		// dialog is shown.
		if (iap == "iap_5")
		{
			Singleton<GlobalController>.Instance.PlayerConf.DisableAd = false;
			Singleton<GlobalController>.Instance.SaveState();
		}

		// The failure message is the localized fail text, a newline, the localized code label, and
		// then the raw product id.
		Singleton<DialogController>.Instance.DialogTitle = LanguageManager.Instance.GetTextValue("Menu.GameStore");
		Singleton<DialogController>.Instance.DialogMessage = LanguageManager.Instance.GetTextValue("Menu.PurchaseFail");
		Singleton<DialogController>.Instance.DialogMessage += "\n";
		Singleton<DialogController>.Instance.DialogMessage += LanguageManager.Instance.GetTextValue("Menu.PurchaseFailCode");
		Singleton<DialogController>.Instance.DialogMessage += iap;
		UIWindow.GetWindow(DialogController.GENERAL_DLG).Show();
	}

	/// <summary>
	/// Deferred purchases from either platform manager only show a notice; nothing is granted here.
	/// </summary>
	void OnIapPurchaseDeffered(string iap)
	{
		Singleton<DialogController>.Instance.DialogTitle = LanguageManager.Instance.GetTextValue("Menu.GameStore");

		Singleton<DialogController>.Instance.DialogMessage = LanguageManager.Instance.GetTextValue("Menu.PurchaseDeffered");

		UIWindow.GetWindow(DialogController.GENERAL_DLG).Show();
	}

	void OnGetFbPurchases(FBPurchasesResult result)
	{
		// Only purchases with no error message are consumed. A product is granted only after the
		// consume callback confirms it, so the grant arrives later through OnIapPurchaseSuccess.
		for (var i = 0; i < result.Purchases.Count; i++)
		{
			if (string.IsNullOrEmpty(result.Purchases[i].ErrorMessage))
			{
				result.Purchases[i].Consume((FBConsumeResult consumeObj) =>
				{
					if (consumeObj.IsConsumed)
					{
					OnIapPurchaseSuccess(consumeObj.ProductId);
					}
				});
			}
		}
	}

	/// <summary>
	/// Each product is matched by both its bare id and a prefixed id, so the reward is the same
	/// whichever form is reported. Every branch grants the reward, fills and shows the reward
	/// dialog, increments the persisted TotalPurchases counter and logs a transaction. Unknown ids
	/// do nothing.
	/// </summary>
	void OnIapPurchaseSuccess(string iap)
	{
		switch (iap)
		{
			case "warlands.iap_1":
			case "iap_1":
				// Gold packs give 10000, 30000, 90000 and 270000 credits; gem packs give 500, 1500
				// and 5000 gems.
				Singleton<GlobalController>.Instance.GameSource(10000, 0);
				Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourPurchase");
				msgString = "10,000 ";
				msgString += LanguageManager.Instance.GetTextValue("Menu.Credits");
				Singleton<DialogController>.Instance.RewardMsg = msgString;
				Singleton<DialogController>.Instance.RewardSprite = "GoldIco";
				UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show();
				// The counter is read from ObscuredPrefs each time, so the count survives sessions
				// and the field never serves as its source.
				totalPurchases = ObscuredPrefs.GetInt("TotalPurchases");
				totalPurchases++;
				ObscuredPrefs.SetInt("TotalPurchases", totalPurchases);
				// Transaction names and USD prices are fixed in code for each branch, not read
				// from the store.
				Analytics.Transaction("Small Gold Pack", 0.99M, "USD");
				break;

			case "warlands.iap_2":
			case "iap_2":
				Singleton<GlobalController>.Instance.GameSource(30000, 0);
				Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourPurchase");
				msgString = "30,000 ";
				msgString += LanguageManager.Instance.GetTextValue("Menu.Credits");
				Singleton<DialogController>.Instance.RewardMsg = msgString;
				Singleton<DialogController>.Instance.RewardSprite = "GoldIco";
				UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show();
				totalPurchases = ObscuredPrefs.GetInt("TotalPurchases");
				totalPurchases++;
				ObscuredPrefs.SetInt("TotalPurchases", totalPurchases);
				Analytics.Transaction("Medium Gold Pack", 1.99M, "USD");
				break;

            case "warlands.iap_3":
            case "iap_3":
                Singleton<GlobalController>.Instance.GameSource(90000, 0);
				Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourPurchase");
				msgString = "90,000 ";
				msgString += LanguageManager.Instance.GetTextValue("Menu.Credits");
				Singleton<DialogController>.Instance.RewardMsg = msgString;
				Singleton<DialogController>.Instance.RewardSprite = "GoldIco";
				UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show();
				totalPurchases = ObscuredPrefs.GetInt("TotalPurchases");
				totalPurchases++;
				ObscuredPrefs.SetInt("TotalPurchases", totalPurchases);
				Analytics.Transaction("Big Gold Pack", 2.99M, "USD");
				break;

			case "warlands.iap_4":
			case "iap_4":
				Singleton<GlobalController>.Instance.GameSource(270000, 0);
				Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourPurchase");
				msgString = "270,000 ";
				msgString += LanguageManager.Instance.GetTextValue("Menu.Credits");
				Singleton<DialogController>.Instance.RewardMsg = msgString;
				Singleton<DialogController>.Instance.RewardSprite = "GoldIco";
				UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show();
				totalPurchases = ObscuredPrefs.GetInt("TotalPurchases");
				totalPurchases++;
				ObscuredPrefs.SetInt("TotalPurchases", totalPurchases);
				Analytics.Transaction("Mega Gold Pack", 3.99M, "USD");
				break;

			case "warlands.iap_5":
			case "iap_5":
                // The disable-ads grant runs only once. If the flag is already set, a repeated
                // success shows no dialog and is not counted or logged.
                if (!Singleton<GlobalController>.Instance.PlayerConf.DisableAd)
				{
					Singleton<GlobalController>.Instance.PlayerConf.DisableAd = true;
					// Saved before the dialog so the setting persists. From then on, IsAdReady in
					// UnityAdsManager refuses every zone except the fortune zone.
					Singleton<GlobalController>.Instance.SaveState();
					Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourPurchase");
					msgString = LanguageManager.Instance.GetTextValue("Store.DisableAds");
					Singleton<DialogController>.Instance.RewardMsg = msgString;
					Singleton<DialogController>.Instance.RewardSprite = "disable_ads";
					UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show();
					// Hides the disable-ads offer now that the flag is set.
					UpdateStoreObjects();
					totalPurchases = ObscuredPrefs.GetInt("TotalPurchases");
					totalPurchases++;
					ObscuredPrefs.SetInt("TotalPurchases", totalPurchases);
					Analytics.Transaction("Disable Ads", 0.99M, "USD");
				}
				break;

			case "warlands.iap_6":
			case "iap_6":
				// Gem packs pass their amount as the second GameSource argument and use the
				// diamond sprite.
				Singleton<GlobalController>.Instance.GameSource(0, 500);
				Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourPurchase");
				msgString = 500 + " ";
				msgString += LanguageManager.Instance.GetTextValue("Menu.Gems");
				Singleton<DialogController>.Instance.RewardMsg = msgString;
				Singleton<DialogController>.Instance.RewardSprite = "diamond";
				UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show();
				totalPurchases = ObscuredPrefs.GetInt("TotalPurchases");
				totalPurchases++;
				ObscuredPrefs.SetInt("TotalPurchases", totalPurchases);
				Analytics.Transaction("Small Gems Pack", 0.99M, "USD");
				break;

			case "warlands.iap_7":
			case "iap_7":
				Singleton<GlobalController>.Instance.GameSource(0, 1500);
				Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourPurchase");
				msgString = 1500 + " ";
				msgString += LanguageManager.Instance.GetTextValue("Menu.Gems");
				Singleton<DialogController>.Instance.RewardMsg = msgString;
				Singleton<DialogController>.Instance.RewardSprite = "diamond";
				UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show();
				totalPurchases = ObscuredPrefs.GetInt("TotalPurchases");
				totalPurchases++;
				ObscuredPrefs.SetInt("TotalPurchases", totalPurchases);
				Analytics.Transaction("Medium Gems Pack", 1.99M, "USD");
				break;

			case "warlands.iap_8":
			case "iap_8":
				Singleton<GlobalController>.Instance.GameSource(0, 5000);
				Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourPurchase");
				msgString = 5000 + " ";
				msgString += LanguageManager.Instance.GetTextValue("Menu.Gems");
				Singleton<DialogController>.Instance.RewardMsg = msgString;
				Singleton<DialogController>.Instance.RewardSprite = "diamond";
				UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show();
				totalPurchases = ObscuredPrefs.GetInt("TotalPurchases");
				totalPurchases++;
				ObscuredPrefs.SetInt("TotalPurchases", totalPurchases);
				Analytics.Transaction("Big Gems Pack", 2.99M, "USD");
				break;
		}
	}
}
