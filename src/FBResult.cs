using System;
using Newtonsoft.Json.Linq;

/// <summary>
/// Answer of one NQFacebook call, from the SDK's raw text and its error. Subclasses read their data from the raw JSON.
/// </summary>
public class FBResult
{
	/// <summary>
	/// The SDK's error; when it gave none, the message of an error object in the JSON, or "Cancelled" when the
	/// player closed the dialog, so listeners tell success from failure and cancel by this alone.
	/// </summary>
	public string Error { get; set; }

	/// <summary>
	/// The raw text as a JSON object; empty when the text is not one (no answer, or an image).
	/// </summary>
	protected JObject Json { get; private set; }

	public FBResult(string rawResult, string error)
	{
		Error = error;
		try {
			Json = JObject.Parse(rawResult);
		} catch (Exception) {
			Json = new JObject();
		}

		if (String.IsNullOrEmpty(Error) && Json["error"] != null) {
			Error = Json["error"] is JObject ? (string)Json["error"]["message"] : (string)Json["error"];
		}
		if (String.IsNullOrEmpty(Error) && (Json.Value<bool?>("cancelled") ?? false)) {
			Error = "Cancelled";
		}
	}
}
