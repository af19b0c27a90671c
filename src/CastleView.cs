/*
 * Manages a castle's on-screen extras: a pooled CastleHUD showing its color and bonuses, a
 * selection glow, and a Vectrosity line drawn from the castle toward a point. Init must run before
 * the other methods, because it creates the line and spawns the HUD that all of them use.
 * DestroyIt returns the HUD to the "HUD" pool and destroys the line. UpdateColor keeps the line
 * and the HUD overlay the same color.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using CodeStage.AntiCheat.ObscuredTypes;
using Vectrosity;

public class CastleView : MonoBehaviour {

	public CastleHUD CastleHUD { get; set; }

	public Color _CastleColor;
	Vector3 SelectionOffset = new Vector3 (0, 4.0f, 0);

	public Transform cTransform { get; set; }
	private List<CastleBonus> _CastleBonuses;

	private Transform HudSelect;

	private VectorLine directionLine;

	private List<Vector3> linePoints;

	private BoxCollider selectionColl;

	private Transform CastleHUDt;

	void Awake()
	{
		cTransform = GetComponent<Transform>();

		selectionColl = GetComponent<BoxCollider> ();
		// Sets the box that selection hits on to 30 x 10 x 30 units, whatever size the prefab had.
		selectionColl.size = new Vector3 (30f,10f, 30f);
	}


	public void Init(Color CastleColor,List<CastleBonus> CastleBonuses, GameObject HudParent)
	{
		_CastleColor = CastleColor;
		_CastleBonuses = CastleBonuses;

		// Both points start at the castle position, so the line has zero length until UpdateLine
		// moves the second point.
		linePoints = new List<Vector3>();
		linePoints.Add(new Vector3(cTransform.position.x,cTransform.position.y,cTransform.position.z));
		linePoints.Add(new Vector3(cTransform.position.x,cTransform.position.y,cTransform.position.z));

		directionLine = new VectorLine("CLine", linePoints, GameController.Instance.lineTex, GameController.Instance.lineWidth, LineType.Continuous, Joins.Weld);
		directionLine.material = GameController.Instance.lineMat;
		directionLine.textureScale = GameController.Instance.lineTextureScale;
		directionLine.continuousTexture = true;
		directionLine.color = _CastleColor;
		directionLine.active = false;
		directionLine.layer = 11;

		CastleHUDt = PoolManager.Pools ["HUD"].Spawn ("CastleHUD", Vector3.zero, Quaternion.identity);

		CastleHUD = CastleHUDt.GetComponent<CastleHUD> ();

		CastleHUD.Init (cTransform);
		CastleHUD.ColorOverlay.color = _CastleColor;

		// A HUD bonus node is switched on if its type matches any of the castle's bonuses; nodes
		// are only switched on here, never off.
		for(int i = 0; i < _CastleBonuses.Count; i++)
		{
			for(int j = 0; j < CastleHUD.CastleBonusNodes.Length; j++)
			{
				if(_CastleBonuses[i].CastleBonusType == CastleHUD.CastleBonusNodes[j].CastleBonusType)
				{
					CastleHUD.CastleBonusNodes [j].BonusNode.SetActive (true);
				}
			}
		}

		// The grids are repositioned after the nodes are activated, so the layout includes the
		// newly shown nodes.
		CastleHUD.LGrid.Reposition ();
		CastleHUD.RGrid.Reposition ();

		CastleHUD.SelectionGlow.SetActive (false);


	}

	public void Reset()
	{
		CastleHUD.Init (cTransform);
	}

	public void UpdateColor(Color CastleColor)
	{
		_CastleColor = CastleColor;
		directionLine.color = _CastleColor;
		CastleHUD.ColorOverlay.color = _CastleColor;


	}

	/// <summary>
	/// Requires Init to have run, since both the HUD and the line are created there.
	/// </summary>
	public void DestroyIt()
	{
		PoolManager.Pools ["HUD"].Despawn (CastleHUDt);

		VectorLine.Destroy(ref directionLine);
	}

	public void ShowHudSelection()
	{
		CastleHUD.SelectionGlow.SetActive (true);
	}

	public void HideHudSelection()
	{
		CastleHUD.SelectionGlow.SetActive (false);
		directionLine.active = false;
	}

	public void HideLine()
	{
		directionLine.active = false;
	}

	/// <summary>
	/// Keeps the line level by moving the end point to the castle's height, then shows and redraws
	/// it. For example, a target at (5, 0, 9) for a castle at y 2 becomes (5, 2, 9).
	/// </summary>
	public void UpdateLine(Vector3 pos)
	{
		pos = new Vector3 (pos.x, cTransform.position.y, pos.z);
		directionLine.points3[1] = pos;
		if(!directionLine.active)
		{
			directionLine.active = true;
		}
		directionLine.Draw3D();
	}
}
