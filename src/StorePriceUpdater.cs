using UnityEngine;

public class StorePriceUpdater : MonoBehaviour {
	public UILabel priceLabel;
	public string androidIap = "iap_1";
	public string iosIap = "iap_1";

	void OnDisable(){
		AndroidStoreManager.OnStoreProductLoaded -= OnStoreProductLoaded;
	}

	// The store loads after the rows are shown, so each row also takes its price when it arrives.
	void OnStoreProductLoaded(string iap, string label){
		if (iap == androidIap) {
			priceLabel.text = label;
		}
	}

	/// <summary>
	/// Subscribes before reading the cache, so a price arriving before or after enabling is still
	/// shown.
	/// </summary>
	void OnEnable(){
		AndroidStoreManager.OnStoreProductLoaded += OnStoreProductLoaded;
		// storePrices stays null until an AndroidStoreManager has run Awake.
		if (AndroidStoreManager.storePrices != null) {
			if(AndroidStoreManager.storePrices.ContainsKey(androidIap)){
				priceLabel.text = AndroidStoreManager.storePrices [androidIap];
			}
		}

	}
}
