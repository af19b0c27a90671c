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
	}
	
	void OnDisable(){
	}
	
	public void DoPurchase(string productId){
	}

	public void RestorePurchases(){
	}

	public delegate void IapStoreAction(string iap, string label);
	public delegate void IapPurchaseAction(string iap);
	public delegate void IapRestoreAction();
}
