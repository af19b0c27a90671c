/// <summary>
/// The payment dialog's answer; a payment that did not go through carries its error.
/// </summary>
public class FBPurchaseResult : FBResult
{
	public FBPurchaseResult(string rawResult, string error) : base(rawResult, error)
	{
	}
}
