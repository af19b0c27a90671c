/*
 * Shows one leaderboard row from UserData, which must be assigned before Init runs, as
 * LBViewController does.
 */
using UnityEngine;

public class LBViewItem : MonoBehaviour
{
	public LBData UserData{
		get;
		set;
	}
    public UITexture UserTexture;
	public UILabel UserName;
	public UILabel UserScore;
	public UISprite PlatformIco;

	public void Init ()
	{

		// A null texture keeps whatever the prefab's UITexture already shows.
		if (UserData.UserTexture != null) {
			UserTexture.mainTexture = UserData.UserTexture;
		}
		
		UserName.text = UserData.UserName;

		UserScore.text = UserData.UserScore;

        if (string.IsNullOrEmpty(UserData.UserPlatform))
        {
            PlatformIco.spriteName = string.Empty;
        }
        else
        {
            // Matching is exact and case-sensitive. "MAC" and "IPHONE" share the iOS icon, while
            // "android" or any unlisted tag falls through to GlobalIcon.
            switch (UserData.UserPlatform)
            {
                case "MAC":
                    PlatformIco.spriteName = "IosIcon";
                    break;
                case "IPHONE":
                    PlatformIco.spriteName = "IosIcon";
                    break;
                case "ANDROID":
                    PlatformIco.spriteName = "AndroidIcon";
                    break;
                case "WEBGL_FB":
                    PlatformIco.spriteName = "FacebookIco";
                    break;
                default:
                    PlatformIco.spriteName = "GlobalIcon";
                    break;
            }
        }
	}
}
