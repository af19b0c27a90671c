using UnityEngine;

#region Game Colors

public enum GameColor{
	Red,
	Orange,
	Yellow,
	Lime,
	Green,
	Teal,
	Aqua,
	Blue,
	Navy,
	Purple,
	Pink,
	Magenta

}

[System.Serializable]
public class GameColorPicker {

	public GameColor ColorType;
	public Color RealColor;
	public Material SoldierMat;

}
#endregion
