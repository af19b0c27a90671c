/*
 * Gives the menu header read-only player values as display strings and numbers. Every getter
 * returns a placeholder ("Guest", "1", "0" or 0) outside play mode or when no PlayerConf is
 * loaded, so GlobalController.Instance is read only while playing. Credits and score are shortened
 * by FormatNumber, gems are shown in full, and PlayerScoreStrNf shows the score with group
 * separators.
 */
using UnityEngine;

public class MenuHeader : MonoBehaviour {
	public string PlayerName{
		
		get{ 
			
			if (Application.isPlaying) {

				if (GlobalController.Instance.PlayerConf != null) {
						
					return GlobalController.Instance.PlayerConf.PlayerName;
				
				} else {
					return "Guest";
				}

			} else {
				return "Guest";
			}
		}
	}

	public string PlayerIco{
		
		get{ 
			
			if (Application.isPlaying) {
				
				if (GlobalController.Instance.PlayerConf != null) {
					
					return GlobalController.Instance.PlayerConf.PlayerIco;
					
				} else {
					return "1";
				}
				
			} else {
				return "1";
			}
		}
	}


	public string PlayerCreditsStr{
		
		get{ 
			
			if (Application.isPlaying) {
				
				if (GlobalController.Instance.PlayerConf != null) {
					if(GlobalController.Instance.PlayerCredits == 0)
					{
						return "0";
					} else {
						// Zero is returned directly; any other credit value is converted to double
						// so FormatNumber can scale it.
						return FormatNumber(System.Convert.ToDouble(GlobalController.Instance.PlayerCredits));
					}
				} else {
					return "0";
				}
				
			} else {
				return "0";
			}
		}
	}
	public string PlayerGemsStr{
		
		get{ 
			
			if (Application.isPlaying) {
				
				if (GlobalController.Instance.PlayerConf != null) {
					if(GlobalController.Instance.PlayerGems == 0)
					{
						return "0";
					} else {
						return GlobalController.Instance.PlayerGems.ToString();
					}
				} else {
					return "0";
				}
				
			} else {
				return "0";
			}
		}
	}
	public string PlayerScoreStr{
		
		get{ 
			
			if (Application.isPlaying) {
				
				if (GlobalController.Instance.PlayerConf != null) {
					if(GlobalController.Instance.PlayerConf.GetPlayerScore() == 0)
					{
						return "0";
					} else {
						return FormatNumber(System.Convert.ToDouble(GlobalController.Instance.PlayerConf.GetPlayerScore()));
					}
				} else {
					return "0";
				}
				
			} else {
				return "0";
			}
		}
	}

	public string PlayerScoreStrNf{
		
		get{ 
			
			if (Application.isPlaying) {
				
				if (GlobalController.Instance.PlayerConf != null) {
					if(GlobalController.Instance.PlayerConf.GetPlayerScore() == 0)
					{
						return "0";
					} else {
						// "N0" prints the full number with group separators and no decimals; for
						// example, 1234567 becomes 1,234,567 in a culture that uses commas.
						return GlobalController.Instance.PlayerConf.GetPlayerScore().ToString("N0");
					}
				} else {
					return "0";
				}
				
			} else {
				return "0";
			}
		}
	}

	public string PlayerLevel{
		
		get{ 
		
			if (Application.isPlaying) {
				
				if (GlobalController.Instance.PlayerConf != null) {
					return GlobalController.Instance.GetPlayerLevel().ToString ();
				} else {
					return "1";
				}
				
			} else {
				return "1";
			}
		}
	}

	public float LevelProgress{
		
		get{ 
			
			if (Application.isPlaying) {
				
				if (GlobalController.Instance.PlayerConf != null) {
					return GlobalController.Instance.GetPlayerLevelProgress();
				} else {
					return 0f;
				}
				
			} else {
				return 0f;
			}
		}
	}

	/// <summary>
	/// Finds the largest power of 1000 that is not above the value, trying 1000^5 down to 1000^1,
	/// and prints one decimal with the matching suffix. For 1,234,567, the checks for 1000^5,
	/// 1000^4 and 1000^3 fail, 1000^2 matches, and the result is "1.2 m". Values below 1000,
	/// including negatives, fall through to a whole number such as "999".
	/// </summary>
	private string FormatNumber(double value)
	{
		
		string[] suffix =  { " k", " m", " b", " t", " q" };
		for (int i = suffix.Length; i > 0; i--) {
			double unit = System.Math.Pow(1000, i);
			if (value >= unit) 
			{
				// --i turns the loop exponent into the zero-based suffix index, so exponent 1 maps
				// to " k".
				return (value / unit).ToString("#,##0.0") + suffix[--i];
			}
		}
		return value.ToString("#,##0");
	}



	/// <summary>
	/// Application.Quit has no effect inside the editor.
	/// </summary>
	public void Quit()
	{
		Application.Quit ();
	}
}
