/// <summary>
/// A share dialog's answer: it succeeded when it names the post made.
/// </summary>
public class FBShareLinkResult : FBResult
{
	public bool IsSucceeded { get; private set; }

	public FBShareLinkResult(string rawResult, string error) : base(rawResult, error)
	{
		IsSucceeded = string.IsNullOrEmpty(Error) && !string.IsNullOrEmpty((string)(Json["postId"] ?? Json["id"]));
	}
}
