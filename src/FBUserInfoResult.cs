/// <summary>
/// A user object answer (/me or /{user-id} with fields). FBUser is never null: on error it has an empty id.
/// </summary>
public class FBUserInfoResult : FBResult
{
	public FBUser FBUser { get; private set; }

	public FBUserInfoResult(string rawResult, string error) : base(rawResult, error)
	{
		FBUser = new FBUser(string.IsNullOrEmpty(Error) ? Json : null);
	}
}
