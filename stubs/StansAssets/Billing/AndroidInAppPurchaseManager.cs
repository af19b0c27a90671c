// Stand-in for Stan's Assets' Google Play billing (AndroidInAppPurchaseManager, BillingResult, GoogleProductTemplate,
// GooglePurchaseTemplate, the inventory), written from this project's callers. The store holds the game's eight packs
// iap_1 to iap_8; no payment can be made here, so a purchase answers unpaid (a failure). Only a test may set
// PaidForTests to make it answer paid; nothing else sets it.
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Imitates Google Play billing without any store: setup always succeeds, products come from the
/// fixed local catalogue priced in USD, and a purchase answers USER_CANCELED unless a test sets
/// PaidForTests, whereas Google Play gives the prices and currency set in the Play Console and
/// opens its payment screen.
/// </summary>
public class GoogleProductTemplate
{
    public string SKU;
    public float Price;
    public string PriceCurrencyCode;
}

public class GooglePurchaseTemplate
{
    public string SKU;
    public string OriginalJson;
    public string Signature;
}

public class GoogleInventory
{
    public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
    public List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();
}

public class BillingResult
{
    public const int OK = 0, USER_CANCELED = 1, ITEM_UNAVAILABLE = 4, ITEM_ALREADY_OWNED = 7, ITEM_NOT_OWNED = 8;

    public int response;
    public string message;
    public GooglePurchaseTemplate purchase;

    public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
    {
        this.response = response;
        this.message = message;
        this.purchase = purchase;
    }

    public bool isSuccess { get { return response == OK; } }
    public GooglePurchaseTemplate Purchase { get { return purchase; } }
}

public class AndroidInAppPurchaseManager : SA.Common.Pattern.Singleton<AndroidInAppPurchaseManager>
{
    public static event Action<BillingResult> ActionBillingSetupFinished = delegate { };
    public static event Action<BillingResult> ActionRetrieveProducsFinished = delegate { };
    public static event Action<BillingResult> ActionProductPurchased = delegate { };
    public static event Action<BillingResult> ActionProductConsumed = delegate { };

    /// <summary>Set by a test only: purchases answer paid. The store answers unpaid otherwise.</summary>
    public static bool PaidForTests { get; set; }

    // The packs of the game's store console and their prices in USD.
    internal static readonly Dictionary<string, float> Catalogue = new Dictionary<string, float>
    {
        { "iap_1", 0.99f }, { "iap_2", 1.99f }, { "iap_3", 2.99f }, { "iap_4", 3.99f },
        { "iap_5", 0.99f }, { "iap_6", 0.99f }, { "iap_7", 1.99f }, { "iap_8", 2.99f }
    };

    private bool connected;
    private int orders;

    public GoogleInventory Inventory { get; private set; } = new GoogleInventory();

    public void LoadStore()
    {
        Later(() =>
        {
            connected = true;
            ActionBillingSetupFinished(new BillingResult(BillingResult.OK, "Setup successful."));
        });
    }

    public void RetrieveProducDetails()
    {
        Later(() =>
        {
            if (!connected)
            {
                ActionRetrieveProducsFinished(new BillingResult(3, "Billing service unavailable"));
                return;
            }
            Inventory.Products.Clear();
            foreach (KeyValuePair<string, float> pack in Catalogue)
            {
                Inventory.Products.Add(new GoogleProductTemplate { SKU = pack.Key, Price = pack.Value, PriceCurrencyCode = "USD" });
            }
            ActionRetrieveProducsFinished(new BillingResult(BillingResult.OK, "Inventory refresh done."));
        });
    }

    public void Purchase(string SKU)
    {
        Later(() =>
        {
            if (!connected || !Catalogue.ContainsKey(SKU))
            {
                ActionProductPurchased(new BillingResult(BillingResult.ITEM_UNAVAILABLE, "Item unavailable: " + SKU));
            }
            else if (Inventory.Purchases.Any(p => p.SKU == SKU))
            {
                ActionProductPurchased(new BillingResult(BillingResult.ITEM_ALREADY_OWNED, "Item already owned: " + SKU));
            }
            else if (!PaidForTests)
            {
                ActionProductPurchased(new BillingResult(BillingResult.USER_CANCELED, "Payment not made: " + SKU));
            }
            else
            {
                orders++;
                // The signature stays empty here, unlike Google Play, which signs OriginalJson
                // with the app's key.
                GooglePurchaseTemplate p = new GooglePurchaseTemplate { SKU = SKU, Signature = "" };
                p.OriginalJson = "{\"orderId\":\"GPA.test-" + orders + "\",\"productId\":\"" + SKU + "\",\"purchaseToken\":\"" + Guid.NewGuid().ToString("N") + "\"}";
                Inventory.Purchases.Add(p);
                ActionProductPurchased(new BillingResult(BillingResult.OK, "Purchase successful.", p));
            }
        });
    }

    public void Consume(string SKU)
    {
        Later(() =>
        {
            GooglePurchaseTemplate p = Inventory.Purchases.FirstOrDefault(x => x.SKU == SKU);
            if (p == null)
            {
                ActionProductConsumed(new BillingResult(BillingResult.ITEM_NOT_OWNED, "Item not owned: " + SKU));
                return;
            }
            Inventory.Purchases.Remove(p);
            ActionProductConsumed(new BillingResult(BillingResult.OK, "Successful consume.", p));
        });
    }
}
