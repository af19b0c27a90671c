/*
 * Groups the objects of one character upgrade so that a single call shows or hides all of them
 * together.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class UpgradeCharacterNode{
	public GameObject[] UpgradeObjects;

	public void SetActive(bool state)
	{
		// Every array entry must be assigned, because each one is toggled in turn.
		for(int i = 0; i < UpgradeObjects.Length; i++)
		{
			UpgradeObjects[i].SetActive(state);
		}
	}
}
