// Stand-in for Stan's Assets' iOS StoreKit billing (IOSInAppPurchaseManager, IOSStoreKitResult,
// IOSStoreKitRestoreResult, InAppPurchaseState), written from this project's callers. It sells the same eight packs as
// the Android store; no payment can be made here, so a purchase answers failed (unpaid). Only a test may set
// AndroidInAppPurchaseManager.PaidForTests to make it answer paid; a restore lists the paid non-consumable packs.
using System;
using System.Collections.Generic;
using SA.Common.Models;

public enum InAppPurchaseState { Purchased, Restored, Deferred, Failed }

public class IOSStoreKitResult : Result
{
    public string ProductIdentifier { get; private set; }
    public InAppPurchaseState State { get; private set; }
    public string Receipt { get; private set; }

    public IOSStoreKitResult(string productId, InAppPurchaseState state, string receipt, Error error = null) : base(error)
    {
        ProductIdentifier = productId;
        State = state;
        Receipt = receipt;
    }
}

public class IOSStoreKitRestoreResult : Result
{
    public IOSStoreKitRestoreResult(Error error = null) : base(error) { }
}

public class IOSInAppPurchaseManager : SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>
{
    public static event Action<IOSStoreKitResult> OnTransactionComplete = delegate { };
    public static event Action<IOSStoreKitRestoreResult> OnRestoreComplete = delegate { };

    // iap_5 (disable ads) is the one non-consumable pack: the only one a restore gives back.
    private readonly List<string> ownedNonConsumables = new List<string>();

    public void BuyProduct(string productId)
    {
        Later(() =>
        {
            if (!AndroidInAppPurchaseManager.Catalogue.ContainsKey(productId))
            {
                OnTransactionComplete(new IOSStoreKitResult(productId, InAppPurchaseState.Failed, null, new Error(0, "Unknown product " + productId)));
            }
            else if (!AndroidInAppPurchaseManager.PaidForTests)
            {
                OnTransactionComplete(new IOSStoreKitResult(productId, InAppPurchaseState.Failed, null, new Error(2, "Payment not made: " + productId)));
            }
            else
            {
                if (productId == "iap_5" && !ownedNonConsumables.Contains(productId))
                {
                    ownedNonConsumables.Add(productId);
                }
                OnTransactionComplete(new IOSStoreKitResult(productId, InAppPurchaseState.Purchased, Convert.ToBase64String(Guid.NewGuid().ToByteArray())));
            }
        });
    }

    public void RestorePurchases()
    {
        Later(() =>
        {
            foreach (string productId in ownedNonConsumables)
            {
                OnTransactionComplete(new IOSStoreKitResult(productId, InAppPurchaseState.Restored, Convert.ToBase64String(Guid.NewGuid().ToByteArray())));
            }
            UnityEngine.Debug.Log("IOSInAppPurchaseManager: restore finished, " + ownedNonConsumables.Count + " purchases restored");
            OnRestoreComplete(new IOSStoreKitRestoreResult());
        });
    }
}
