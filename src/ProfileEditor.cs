/*
 * Edits the player's profile. Start shows the stored name and icon, and UpdateIco changes only the
 * previewed icon. Save writes currValue's text and the previewed icon to PlayerConf, then persists
 * them with SaveState.
 */
using UnityEngine;

public class ProfileEditor : MonoBehaviour {

	public UIInput inputField;
	public UILabel currValue;
	public UISprite currIco;
	
	void Start(){

		inputField.value = GlobalController.Instance.PlayerConf.PlayerName;
		currIco.spriteName = GlobalController.Instance.PlayerConf.PlayerIco;
	}
	
	public void Save()
	{
		
		GlobalController.Instance.PlayerConf.PlayerName = currValue.text;
		GlobalController.Instance.PlayerConf.PlayerIco = currIco.spriteName;
		
		GlobalController.Instance.SaveState ();
		
	}
	
	/// <summary>
	/// Nothing reaches PlayerConf until Save, so an icon picked here is kept only if Save is
	/// called.
	/// </summary>
	public void UpdateIco(string spriteName)
	{
		currIco.spriteName = spriteName;
	}
}
