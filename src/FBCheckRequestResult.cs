/// <summary>
/// Answer of a request lookup (/{request-id}_{user-id}): the request is alive while the Graph still has it; once the
/// recipient took it, the lookup fails.
/// </summary>
public class FBCheckRequestResult : FBResult
{
	public bool IsAlive { get; set; }
	/// <summary>
	/// The recipient the check was made for.
	/// </summary>
	public string UserId { get; private set; }

	public FBCheckRequestResult(string rawResult, string error, string userId) : base(rawResult, error)
	{
		UserId = userId;
		IsAlive = string.IsNullOrEmpty(Error) && Json["id"] != null;
	}
}
