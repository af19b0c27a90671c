/*
 * Defines the named team colors, and a serializable entry that pairs each name with its actual
 * Color and soldier material for setup in the inspector.
 */
using UnityEngine;

#region Game Colors

public enum GameColor{
	Gray,
	RoyalBlue,
	Red,
	Orange,
	Yellow,
	Crimson,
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
