/// <summary>
/// The payment dialog's answer: the payment id and its status ("completed" once paid).
/// </summary>
public class FBPurchaseResult : FBResult
{
	public string PaymentId { get; private set; }
	public string Status { get; private set; }

	public FBPurchaseResult(string rawResult, string error) : base(rawResult, error)
	{
		PaymentId = (string)Json["payment_id"];
		Status = (string)Json["status"];
	}
}
