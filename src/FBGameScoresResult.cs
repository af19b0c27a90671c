using System.Collections.Generic;
using Newtonsoft.Json.Linq;

/// <summary>
/// The app's scores (/app/scores) of the player and friends, by user id, in the Graph's order (best first).
/// </summary>
public class FBGameScoresResult : FBResult
{
	public Dictionary<string, int> Scores { get; private set; }

	public FBGameScoresResult(string rawResult, string error) : base(rawResult, error)
	{
		Scores = new Dictionary<string, int>();
		if (!(Json["data"] is JArray))
			return;
		foreach (JToken item in Json["data"]) {
			string userId = (string)item.SelectToken("user.id");
			if (userId != null && !Scores.ContainsKey(userId))
				Scores.Add(userId, (int?)item["score"] ?? 0);
		}
	}
}
