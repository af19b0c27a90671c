/*
 * Bundles serialized references to one achievement entry's icon, labels and lock-state objects,
 * with no behaviour.
 */
using UnityEngine;

public class AchievementItemView : MonoBehaviour
{
	public UISprite AchIco;

	public UILabel AchName;

	public UILabel AchLockName;

	public UILabel AchDesc;

	public GameObject ActiveGo;

	public GameObject LockedGo;
}
