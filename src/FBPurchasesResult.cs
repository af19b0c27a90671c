using System;
using System.Collections.Generic;
using Facebook.Unity;
using Newtonsoft.Json.Linq;

/// <summary>
/// The player's purchases not consumed yet (/app/purchases).
/// </summary>
public class FBPurchasesResult : FBResult
{
	public List<FBPurchase> Purchases { get; private set; }

	public FBPurchasesResult(string rawResult, string error) : base(rawResult, error)
	{
		Purchases = new List<FBPurchase>();
		if (Json["data"] is JArray) {
			foreach (JToken item in Json["data"])
				Purchases.Add(new FBPurchase(item));
		}
	}
}

/// <summary>
/// One purchase; consuming it takes it off the list, after which its product is granted.
/// </summary>
public class FBPurchase
{
	public string ProductId { get; private set; }
	/// <summary>
	/// Set when the payment did not go through; such a purchase is not consumed.
	/// </summary>
	public string ErrorMessage { get; private set; }

	string purchaseToken;

	public FBPurchase(JToken json)
	{
		ProductId = (string)json["product_id"];
		purchaseToken = (string)json["purchase_token"];
		ErrorMessage = (string)json["error_message"];
	}

	public void Consume(Action<FBConsumeResult> callback)
	{
		FB.API("/" + purchaseToken + "/consume", HttpMethod.POST, (IGraphResult result) => {
			if (callback != null)
				callback(new FBConsumeResult(result.RawResult, result.Error, ProductId));
		});
	}
}
