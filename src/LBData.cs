/*
 * Holds one leaderboard row for LBViewItem: texture, name, platform tag, and a score already
 * turned into text.
 */
using UnityEngine;

public class LBData 
{

	public Texture2D UserTexture {
        get;
        set;
    }

    public string UserName {
        get;
        set;
    }

    public string UserScore {
        get;
        set;
    }

    public string UserPlatform {
        get;
        set;
    }

    public void PictureLoaded (Texture2D texture) {
        UserTexture = texture;
    }

}
