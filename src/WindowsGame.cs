/*
 * Only LoginPlayer does any work: it sets PlayerConf.PlayerName from the obscured pref
 * "pp_nickname", or "Guest" when the pref is absent.
 */
using UnityEngine;

public class WindowsGame : MonoBehaviour
{
	private string deviceInfo = string.Empty;
	private void Start()
	{

	}
	private void OnEnable(){
		
	}
	
	
	private void OnDisable(){
		
		
		
	}

	public void RegisterPlayer(){
		
	}
	
	
	public void LoginPlayer(){

        Singleton<GlobalController>.Instance.PlayerConf.PlayerName = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("pp_nickname", "Guest");
	}


}
