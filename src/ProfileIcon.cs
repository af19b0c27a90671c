/*
 * Hands this icon's sprite name to the profile editor as the newly previewed icon.
 */
using UnityEngine;

public class ProfileIcon : MonoBehaviour {
	public UISprite profileIco;
	public ProfileEditor profileEditor;

	
	public void UpdateIco()
	{
		profileEditor.UpdateIco(profileIco.spriteName);
	}
}
