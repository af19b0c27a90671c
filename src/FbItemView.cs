/*
 * Shows one user row with a name and square picture taken from FacebookGame's cache, plus a
 * collected marker and an action button whose visibility depends on FbItemType.
 */
using UnityEngine;

public class FbItemView:MonoBehaviour {
	
	public UITexture UserTexture;
	public UILabel UserName;
	public UIButton ActionButton;
	public FbItemType FbItemType;
    public GameObject Collected;

	public string UserId { get; set; }

	/// <summary>
	/// Collected is hidden first so a repeated Init resets it. If the user is not cached yet, the
	/// name and picture keep their old values, but the button state is still set. Invited rows read
	/// InvitedUsers[UserId] to show Collected.
	/// </summary>
	public void Init() {
        Collected.SetActive(false);
        if (FacebookGame.Instance.CachedFbUsers.ContainsKey(UserId)) {
			UserName.text = FacebookGame.Instance.CachedFbUsers[UserId].Name;
			if (FacebookGame.Instance.CachedFbUsers[UserId].GetLoadedPicture(FBProfileImageSize.square) != null) {
				UserTexture.mainTexture = FacebookGame.Instance.CachedFbUsers[UserId].GetLoadedPicture(FBProfileImageSize.square);
			} else {
				FacebookGame.Instance.CachedFbUsers[UserId].FetchUserPicture(FBProfileImageSize.square, (obj) =>{
					UserTexture.mainTexture = obj;
				});
			}
		}
            if (FbItemType == FbItemType.Invited)
            {
                if (GlobalController.Instance.PlayerConf.InvitedUsers[UserId].RewardRecieved)
                {
                    Collected.SetActive(true);
                }
                ActionButton.gameObject.SetActive(false);
            }
            else
            {
                ActionButton.gameObject.SetActive(true);
            }
    }
	
	
}
