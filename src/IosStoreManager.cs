/*
 * Passes iOS StoreKit transactions to the game through static events that mirror the Android store
 * manager. Purchased and restored transactions are sent with their receipt to
 * NQGameCeneter.CheckSKU, and success is raised only when the decrypted answer is valid and names
 * the same product. Deferred transactions raise OnIapPurchaseDeffered, and any other state raises
 * OnIapPurchaseFail. Restore completion reports only success or failure.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class IosStoreManager : MonoBehaviour {
	public static event IapStoreAction OnStoreProductLoaded;
	public static event IapPurchaseAction OnIapPurchaseFail;
	public static event IapPurchaseAction OnIapPurchaseSuccess;
	public static event IapPurchaseAction OnIapPurchaseDeffered;
	public static event IapRestoreAction OnIapPurchaseRestoreSuccess;
	public static event IapRestoreAction OnIapPurchaseRestoreFail;
	
	void Start(){
	}

	void OnEnable(){
		IOSInAppPurchaseManager.OnTransactionComplete += OnTransactionComplete;
		IOSInAppPurchaseManager.OnRestoreComplete += OnRestoreComplete;
	}
	
	void OnDisable(){
		IOSInAppPurchaseManager.OnTransactionComplete -= OnTransactionComplete;
		IOSInAppPurchaseManager.OnRestoreComplete -= OnRestoreComplete;
	}
	
	public void DoPurchase(string productId){
		IOSInAppPurchaseManager.Instance.BuyProduct(productId);
	}

	public void RestorePurchases(){
		IOSInAppPurchaseManager.Instance.RestorePurchases();
	}

	void OnTransactionComplete(IOSStoreKitResult result){
		Debug.Log("IosStoreManager: " + result.ProductIdentifier + " " + result.State + (result.HasError ? " " + result.Error.Message : ""));
		switch (result.State) {
			case InAppPurchaseState.Purchased:
			case InAppPurchaseState.Restored:
				// As on Android, the score server checks the receipt before the pack is granted.
				QGCIap iap = new QGCIap { SKU = result.ProductIdentifier, Data = result.Receipt, Valid = false };
				// Here the check result arrives through the callback. A request error leaves
				// answer null, which counts as a failure.
				NQGameCeneter.Instance.CheckSKU(iap, (act) => {
					QGCIapCheckEvent e = act.QGCIapCheckEvent;
					QGCIap answer = e.ErrorInfo != null ? null : Newtonsoft.Json.JsonConvert.DeserializeObject<QGCIap>(QGCUtils.XORdecrypt(e.Answer, "YOUR_IAP_CHECK_KEY"));
					// Comparing the SKUs means an answer that is valid for a different product is
					// treated as a failure.
					if (answer != null && answer.Valid && answer.SKU == iap.SKU) {
						if (OnIapPurchaseSuccess != null) OnIapPurchaseSuccess(iap.SKU);
					} else if (OnIapPurchaseFail != null) {
						OnIapPurchaseFail(iap.SKU);
					}
				});
				break;
			case InAppPurchaseState.Deferred:
				if (OnIapPurchaseDeffered != null) OnIapPurchaseDeffered(result.ProductIdentifier);
				break;
			default:
				// The failure text joins the product id, the error code and the error message.
				if (OnIapPurchaseFail != null) OnIapPurchaseFail(result.ProductIdentifier + " " + result.Error.Code + " " + result.Error.Message);
				break;
		}
	}

	/// <summary>
	/// This reports only overall success or failure; each restored product arrives through
	/// OnTransactionComplete in the Restored state.
	/// </summary>
	void OnRestoreComplete(IOSStoreKitRestoreResult result){
		if (result.IsSucceeded) {
			if (OnIapPurchaseRestoreSuccess != null) OnIapPurchaseRestoreSuccess();
		} else if (OnIapPurchaseRestoreFail != null) {
			OnIapPurchaseRestoreFail();
		}
	}

	public delegate void IapStoreAction(string iap, string label);
	public delegate void IapPurchaseAction(string iap);
	public delegate void IapRestoreAction();
}
