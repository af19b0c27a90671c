/*
 * Connects the Android billing plugin to the game. Once billing connects, it loads product
 * details, caches each price label in the static storePrices map and raises OnStoreProductLoaded
 * for each product. New purchases, and purchases already in the inventory at load time, go to
 * NQGameCeneter.CheckSKU without a callback; the server's answer comes back through the OnIapCheck
 * handler. A valid answer leads to Consume, and a finished consume raises OnIapPurchaseSuccess,
 * except for iap_5, which is reported as a success without being consumed. Failures along the way
 * raise OnIapPurchaseFail with either a message or a SKU.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CodeStage.AntiCheat.ObscuredTypes;

public class AndroidStoreManager : MonoBehaviour {
	public static event IapStoreAction OnStoreProductLoaded;
	public static event IapPurchaseAction OnIapPurchaseFail;
	public static event IapPurchaseAction OnIapPurchaseSuccess;
	public static event IapPurchaseAction OnIapPurchaseDeffered;
	public static event IapRestoreAction OnIapPurchaseRestoreSuccess;
	public static event IapRestoreAction OnIapPurchaseRestoreFail;

	/// <summary>
	/// This class only ever sets this to true, and only after a successful product load.
	/// </summary>
	public static bool _isInited = false;

	/// <summary>
	/// When true, a new purchase is checked by the server before it is consumed; when false, it is
	/// consumed straight away.
	/// </summary>
	public ObscuredBool VerifyPurchase = true;

	/// <summary>
	/// Maps each SKU to its display text: the product's Price, a space, then its currency code. It
	/// is static so other scripts can read prices that loaded before they were enabled.
	/// </summary>
	public static Dictionary<string, string> storePrices;


	/// <summary>
	/// The price map is created before the store load starts, so the product callback always finds
	/// it allocated.
	/// </summary>
	void Awake(){
		storePrices = new Dictionary<string, string> ();
		AndroidInAppPurchaseManager.Instance.LoadStore();
	}

	/// <summary>
	/// Each subscription here is removed in OnDisable, so a disabled manager stops getting billing
	/// and check results.
	/// </summary>
	void OnEnable(){
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;

		NQGameCeneter.OnIapCheck += OnIapCheck;

		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
	}

	void OnDisable(){
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
		AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed -= OnProductConsumed;

		NQGameCeneter.OnIapCheck -= OnIapCheck;

		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
	}

	public void DoPurchase(string SKU){
		AndroidInAppPurchaseManager.Instance.Purchase(SKU);
	}

	void Consume(string SKU){
		AndroidInAppPurchaseManager.Instance.Consume(SKU);
	}

	/// <summary>
	/// Sends the Google purchase's signature, SKU and original JSON with Valid false. No callback
	/// is passed; the answer is handled by OnIapCheck, which is subscribed in OnEnable.
	/// </summary>
	void CheckPurchase(GooglePurchaseTemplate purchase){
		QGCIap iap = new QGCIap ();
		iap.Signature = purchase.Signature;
		iap.SKU = purchase.SKU;
		iap.Data = purchase.OriginalJson;
		iap.Valid = false;

		NQGameCeneter.Instance.CheckSKU(iap, null);
	}

	/// <summary>
	/// Product details are requested only after a successful billing setup; on failure, the
	/// response code and message are only logged.
	/// </summary>
	void OnBillingConnected(BillingResult result){
		if (result.isSuccess) {
			AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
		}
		Debug.Log ("AndroidStoreManager: IAP Init:"+result.response.ToString()+" "+result.message);
	}


	void OnRetrieveProductsFinised(BillingResult result) {
		
		// this will contain all products, which user own (non-consumable and subscriptions)
		if(result.isSuccess) {
			_isInited = true;
			

			Debug.Log("AndroidStoreManager Ok: Store contains: " + AndroidInAppPurchaseManager.Instance.Inventory.Products.Count + " products");
			Debug.Log("AndroidStoreManager Ok: Inventory contains: " + AndroidInAppPurchaseManager.Instance.Inventory.Purchases.Count + " products");

			
			// Each label is cached before the event fires, so listeners that read storePrices
			// during the event already see the entry. Dictionary.Add throws on a key it already
			// holds, so this loop expects no entry yet for these SKUs.
			for(int i = 0; i < AndroidInAppPurchaseManager.Instance.Inventory.Products.Count; i++){
				GoogleProductTemplate prod = AndroidInAppPurchaseManager.Instance.Inventory.Products[i];
				
				storePrices.Add(prod.SKU, prod.Price+" " + prod.PriceCurrencyCode);
				if (OnStoreProductLoaded != null) {
					OnStoreProductLoaded(prod.SKU, storePrices[prod.SKU]);
				}
			}
		

			// Purchases already in the inventory at load go through the same check-and-consume
			// path as new ones.
			foreach(GooglePurchaseTemplate purchase in AndroidInAppPurchaseManager.Instance.Inventory.Purchases) {
				QGCIap iap = new QGCIap ();
				iap.Signature = purchase.Signature;
				iap.SKU = purchase.SKU;
				iap.Data = purchase.OriginalJson;
				iap.Valid = false;
				
				NQGameCeneter.Instance.CheckSKU(iap, null);
			}
			
		}
		else {
			Debug.Log("AndroidStoreManager LoadStore Error: " + result.response.ToString() + " " + result.message);
		}
	}
	
	private void OnProductPurchased(BillingResult result) {
		
		// check if purchase successeful
		if(result.isSuccess) {
			Debug.Log("AndroidStoreManager: Product Purchased: " + result.purchase.SKU);
			// Success is reported only after consumption: directly when verification is off, or
			// after a valid server answer reaches OnIapCheck.
			if(VerifyPurchase) {
				CheckPurchase(result.purchase);
			}
			else {
				Consume(result.Purchase.SKU);
			}
		}
		// or not...
		else {
			if (OnIapPurchaseFail != null) {
				OnIapPurchaseFail (result.response.ToString () + " " + result.message);
			}
			Debug.Log("AndroidStoreManager: Product Purchase Failed: " + result.response.ToString() + " " + result.message);
		}
		
	}
	
	/// <summary>
	/// This is the last step of a purchase: a successful consume raises OnIapPurchaseSuccess with
	/// the SKU, and a failed one raises OnIapPurchaseFail with the response code and message.
	/// </summary>
	private void OnProductConsumed(BillingResult result) {
		
		// check if consume android in-app purchase successeful
		if(result.isSuccess) {
			Debug.Log("AndroidStoreManager: Consumed: " + result.purchase.SKU);
			if (OnIapPurchaseSuccess != null) {
				OnIapPurchaseSuccess(result.purchase.SKU);
			}
		}
		// or not...
		else {
			if (OnIapPurchaseFail != null) {
				OnIapPurchaseFail (result.response.ToString () + " " + result.message);
			}
			Debug.Log("AndroidStoreManager: Consume Failed: " +  result.response.ToString() + " " + result.message);
		}
	}


	/// <summary>
	/// A request error, or any exception while decrypting or parsing the answer, gives failure
	/// listeners the same user-facing message.
	/// </summary>
	private void OnIapCheck(QGCIapCheckEvent e) {
		
		if (e.ErrorInfo != null) {
			if (OnIapPurchaseFail != null) {
				OnIapPurchaseFail("Unable to verify purchase. Try to restart application or contact support service.");
			}
			Debug.Log ("AndroidStoreManager: Failed to check IAP:" + e.ErrorInfo.ErrorMessage);
			return;
		} else {

			try{
				// The answer is XOR-decrypted with the check key and parsed as a QGCIap; its Valid
				// flag and SKU decide what happens next.
				string answerStr = QGCUtils.XORdecrypt(e.Answer, "YOUR_IAP_CHECK_KEY");

				QGCIap iapAnswer = JsonConvert.DeserializeObject<QGCIap> (answerStr);

				Debug.Log ("Check Answer:" + answerStr);

				if(iapAnswer.Valid){

					// The listed consumable SKUs go to Consume, and OnProductConsumed raises
					// success later. iap_5 is not consumed and succeeds at once. A valid answer
					// for a SKU not listed here raises no event.
					switch (iapAnswer.SKU) {
						case "iap_1":
							Consume(iapAnswer.SKU);
						break;
						case "iap_2":
							Consume(iapAnswer.SKU);
							break;
						case "iap_3":
							Consume(iapAnswer.SKU);
							break;
						case "iap_4":
							Consume(iapAnswer.SKU);
							break;
						case "iap_5":
							if (OnIapPurchaseSuccess != null) {
								OnIapPurchaseSuccess("iap_5");
							}
							break;
						case "iap_6":
							Consume(iapAnswer.SKU);
							break;
						case "iap_7":
							Consume(iapAnswer.SKU);
							break;
						case "iap_8":
							Consume(iapAnswer.SKU);
								break;
					}


				}else{
					// For an invalid answer, listeners get the SKU rather than an error text.
					if (OnIapPurchaseFail != null) {
						OnIapPurchaseFail(iapAnswer.SKU);
					}
				}
			}catch(Exception ex){
				Debug.Log ("AndroidStoreManager: Error during IAP check:" + ex.Message);

				if (OnIapPurchaseFail != null) {
					OnIapPurchaseFail("Unable to verify purchase. Try to restart application or contact support service.");
				}
			}
				
		}
		


	}

	/// <summary>
	/// IapStoreAction carries a SKU and its price label; IapPurchaseAction carries a SKU or an
	/// error text, depending on the event.
	/// </summary>
	public delegate void IapStoreAction(string iap, string label);
	public delegate void IapPurchaseAction(string iap);
	public delegate void IapRestoreAction();
	
}
