using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Newtonsoft.Json.Linq;

/// <summary>
/// The player's pending app requests (/me/apprequests), sorted by action type: none is an invite, "send" a gift
/// received, "askfor" a gift asked, "turn" a turn notification.
/// </summary>
public class FBPendingRequestsResult : FBResult
{
	public List<FBRequest> gameInvites { get; private set; }
	public List<FBRequest> gameGiftsRecieved { get; private set; }
	public List<FBRequest> gameGiftsAsked { get; private set; }
	public List<FBRequest> gameTurnNotification { get; private set; }

	public FBPendingRequestsResult(string rawResult, string error) : base(rawResult, error)
	{
		gameInvites = new List<FBRequest>();
		gameGiftsRecieved = new List<FBRequest>();
		gameGiftsAsked = new List<FBRequest>();
		gameTurnNotification = new List<FBRequest>();
		if (!(Json["data"] is JArray))
			return;

		foreach (JToken item in Json["data"]) {
			switch (((string)item["action_type"] ?? string.Empty).ToLowerInvariant()) {
				case "": gameInvites.Add(new FBRequest(item)); break;
				case "send": gameGiftsRecieved.Add(new FBRequest(item)); break;
				case "askfor": gameGiftsAsked.Add(new FBRequest(item)); break;
				case "turn": gameTurnNotification.Add(new FBRequest(item)); break;
			}
		}
	}
}

/// <summary>
/// One app request sent to the player; deleting it removes it from the pending list.
/// </summary>
public class FBRequest
{
	public string Id { get; private set; }

	public FBRequest(JToken json)
	{
		Id = (string)json["id"];
	}

	public void Delete(Action<FBResult> callback = null)
	{
		FB.API("/" + Id, HttpMethod.DELETE, (IGraphResult result) => {
			FBResult fResult = new FBResult(result.RawResult, result.Error);
			Debug.Log(String.IsNullOrEmpty(fResult.Error) ? "FB: DeleteRequest Ok " + Id : "FB: DeleteRequest Fail:" + fResult.Error);
			if (callback != null)
				callback(fResult);
		});
	}
}
