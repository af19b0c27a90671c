/// <summary>
/// A share dialog's answer: it succeeded when it names the post made.
/// </summary>
public class FBShareLinkResult : FBResult
{
	public string PostId { get; private set; }

	public bool IsSucceeded {
		get { return string.IsNullOrEmpty(Error) && !string.IsNullOrEmpty(PostId); }
	}

	public FBShareLinkResult(string rawResult, string error) : base(rawResult, error)
	{
		PostId = (string)(Json["postId"] ?? Json["id"]);
	}
}
