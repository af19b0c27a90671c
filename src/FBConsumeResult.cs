/// <summary>
/// Answer of consuming a purchase: IsConsumed when the Graph took it off the list.
/// </summary>
public class FBConsumeResult : FBResult
{
	public string ProductId { get; private set; }
	public bool IsConsumed { get; private set; }

	public FBConsumeResult(string rawResult, string error, string productId) : base(rawResult, error)
	{
		ProductId = productId;
		IsConsumed = string.IsNullOrEmpty(Error) && (Json.Value<bool?>("success") ?? false);
	}
}
