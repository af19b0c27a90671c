using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Newtonsoft.Json.Linq;

/// <summary>
/// A Facebook user read from a Graph user object. Pictures are fetched per size through the Graph picture edge and
/// kept once loaded.
/// </summary>
public class FBUser
{
	public string Id { get; private set; }
	public string Name { get; private set; }
	public string FirstName { get; private set; }
	public string LastName { get; private set; }
	/// <summary>
	/// Only the logged in user's own object carries it (email permission); null otherwise.
	/// </summary>
	public string Email { get; private set; }

	Dictionary<FBProfileImageSize, Texture2D> pictures = new Dictionary<FBProfileImageSize, Texture2D>();

	/// <summary>
	/// A missing object gives a user with an empty id, so a failed lookup still carries a user.
	/// </summary>
	public FBUser(JToken json)
	{
		Id = (json is JObject ? (string)json["id"] : null) ?? String.Empty;
		if (json is JObject) {
			Name = (string)json["name"];
			FirstName = (string)json["first_name"];
			LastName = (string)json["last_name"];
			Email = (string)json["email"];
		}
	}

	public Texture2D GetLoadedPicture(FBProfileImageSize size)
	{
		Texture2D texture;
		return pictures.TryGetValue(size, out texture) ? texture : null;
	}

	/// <summary>
	/// Loads the picture of this size once; the callback gets the texture, or null when the fetch failed.
	/// </summary>
	public void FetchUserPicture(FBProfileImageSize size, Action<Texture2D> callback)
	{
		if (GetLoadedPicture(size) != null) {
			if (callback != null)
				callback(GetLoadedPicture(size));
			return;
		}
		FB.API("/" + Id + "/picture?type=" + size, HttpMethod.GET, (IGraphResult result) => {
			if (String.IsNullOrEmpty(result.Error) && result.Texture != null) {
				pictures[size] = result.Texture;
			} else {
				Debug.Log("FB: FetchUserPicture Fail:" + result.Error);
			}
			if (callback != null)
				callback(GetLoadedPicture(size));
		});
	}

	/// <summary>
	/// The loaded picture as base64 PNG, or null while it is not loaded.
	/// </summary>
	public string GetEncodedImage(FBProfileImageSize size)
	{
		Texture2D texture = GetLoadedPicture(size);
		return texture == null ? null : Convert.ToBase64String(texture.EncodeToPNG());
	}
}
