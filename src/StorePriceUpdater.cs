using UnityEngine;

public class StorePriceUpdater : MonoBehaviour {
	public UILabel priceLabel;
	public string androidIap = "iap_1";
	public string iosIap = "iap_1";

	void OnEnable(){
		if (AndroidStoreManager.storePrices != null) {
			if(AndroidStoreManager.storePrices.ContainsKey(androidIap)){
				priceLabel.text = AndroidStoreManager.storePrices [androidIap];
			}
		}

	}
}
