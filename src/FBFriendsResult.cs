using System.Collections.Generic;
using Newtonsoft.Json.Linq;

/// <summary>
/// Friends by user id, from a friends edge (/me/friends) or a friends field of the user object
/// (/me?fields=friends... or invitable_friends...).
/// </summary>
public class FBFriendsResult : FBResult
{
	public Dictionary<string, FBUser> Users { get; private set; }

	public FBFriendsResult(string rawResult, string error) : base(rawResult, error)
	{
		Users = new Dictionary<string, FBUser>();
		JToken list = Json["data"] ?? Json.SelectToken("friends.data") ?? Json.SelectToken("invitable_friends.data");
		if (list is JArray) {
			foreach (JToken item in list) {
				FBUser user = new FBUser(item);
				if (user.Id.Length > 0)
					Users[user.Id] = user;
			}
		}
	}
}
