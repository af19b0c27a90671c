using System;
using UnityEngine;

/// <summary>
/// A player's score on one leaderboard, with what a leaderboard row shows of the player.
/// </summary>
public class QGCPlayerScore
{
	public QGCPlayerScore ()
	{
	}

	public string LeaderboardId { get; set; }
	public int PlayerScore { get; set; }
	public string PlayerDisplayName { get; set; }
	public string PlayerPlatform { get; set; }
	/// <summary>
	/// Picture as a base64 PNG.
	/// </summary>
	public string PlayerPicture { get; set; }

	/// <summary>
	/// The player's picture as a texture.
	/// </summary>
	/// <returns>The texture, or null when there is no picture or it cannot be read.</returns>
	public Texture2D DecodedPicture ()
	{
		if (String.IsNullOrEmpty (PlayerPicture)) {
			return null;
		}
		try {
			Texture2D tex = new Texture2D (2, 2);
			return tex.LoadImage (Convert.FromBase64String (PlayerPicture)) ? tex : null;
		} catch (FormatException) {
			return null;
		}
	}
}
