using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

/// <summary>
/// The request dialog's answer: the request id and its recipients. Each recipient's request object is
/// RequestId + "_" + recipient id.
/// </summary>
public class FBAppRequestResult : FBResult
{
	public string RequestId { get; private set; }
	public List<string> To { get; private set; }

	public FBAppRequestResult(string rawResult, string error) : base(rawResult, error)
	{
		RequestId = (string)Json["request"];
		JToken to = Json["to"];
		// Some platforms give the recipients as one comma separated string.
		To = to is JArray ? to.Select(t => (string)t).ToList()
			: ((string)to ?? string.Empty).Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
	}
}
