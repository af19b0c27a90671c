using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A castle of a level: holds the garrison, grows it for its owner and answers armies arriving.
/// The level scene places it as a child of its <see cref="LevelController"/>; CastleId is the id
/// of its CastleModel in the level data.
/// </summary>
public class CastleController : MonoBehaviour
{
    public int CastleId;

    public CastleModel CastleModel { get; set; }
    public PlayerController Owner { get; set; }
    public CastleView CastleView { get; set; }
    public Transform cTransform { get; set; }

    private int _Soldiers;
    private float GrowTimer;

    /// <summary>
    /// Soldiers in the castle; setting it refreshes the number on the castle's HUD.
    /// </summary>
    public int Soldiers
    {
        get { return _Soldiers; }
        set
        {
            _Soldiers = value;
            UpdateHUD();
        }
    }

    /// <summary>
    /// Castle bonuses of the model.
    /// </summary>
    public List<CastleBonus> CastleBonuses => CastleModel.CastleBonuses;

    public bool IsInitialized => CastleModel != null;

    void Awake()
    {
        cTransform = GetComponent<Transform>();
        CastleView = GetComponent<CastleView>();
    }

    /// <summary>
    /// Sets the castle up for a match: model, owner, garrison, and the view in the owner's colour.
    /// </summary>
    public void Init(CastleModel Model, PlayerController Owner)
    {
        CastleModel = Model;
        this.Owner = Owner;
        GrowTimer = 0;
        CastleView.Init(GameController.Instance.GetRealColor(Owner), CastleBonuses, GameController.Instance.HudParent);
        Soldiers = Model.Soldiers;
    }

    /// <summary>
    /// Removes the castle HUD and line and forgets the match.
    /// </summary>
    public void ResetCastle()
    {
        if (!IsInitialized)
            return;
        CastleView.DestroyIt();
        CastleModel = null;
        Owner = null;
        _Soldiers = 0;
        GrowTimer = 0;
    }

    /// <summary>
    /// Seconds per new soldier: baseHpTime divided by the owner's regen stat, never below
    /// minHpTime. Regen 1 gives 2.5 s, regen 2 gives 1.25 s, regen 5 is held at 1 s.
    /// </summary>
    public float GetGrowTime()
    {
        float regen = GameController.Instance.GetPlayerStat(Owner.PlayerId, (int)PlayerStatsType.Regen);
        return Mathf.Max(PlayerStats.baseHpTime / regen, PlayerStats.minHpTime);
    }

    /// <summary>
    /// Castles of the players grow one soldier per GetGrowTime up to SoldiersCapacity, and only
    /// while the match runs; neutral castles keep their garrison.
    /// </summary>
    void Update()
    {
        if (!IsInitialized || GameController.Instance.GameState != GameState.Started || Owner == GameController.Instance.NeutralPlayer)
            return;

        if (Soldiers >= CastleModel.SoldiersCapacity)
        {
            GrowTimer = 0;
            return;
        }

        GrowTimer += Time.deltaTime;
        float growTime = GetGrowTime();
        while (GrowTimer >= growTime && Soldiers < CastleModel.SoldiersCapacity)
        {
            GrowTimer -= growTime;
            Soldiers++;
            Owner.PlayerGameStats.UnitsSpawned++;
        }
    }

    /// <summary>
    /// An army reached the castle: an own army joins the garrison, an enemy army besieges it.
    /// </summary>
    public void ArmyArrived(ArmyController army)
    {
        if (army.Owner == Owner)
            Soldiers += army.GetSoldiersNum();
        else
            Siege(army.Owner, army.GetSoldiersNum());
    }

    /// <summary>
    /// The attackers fight the garrison as GameController.BattleSolver weighs two armies: each
    /// side's net is its defence times its soldiers less the other side's attack times its
    /// soldiers. A side with a positive net while the other's is not wins and keeps net / own
    /// defence soldiers (at least 1); the attackers win the castle, otherwise the garrison holds.
    /// Both nets at or below 0 leave the castle empty with its owner; both above 0 is a repelled
    /// attack and the garrison keeps net / defence soldiers.
    /// </summary>
    public void Siege(PlayerController attacker, int attackers)
    {
        GameController gc = GameController.Instance;
        int garrison = Soldiers;
        float attackerDef = gc.GetPlayerStat(attacker.PlayerId, (int)PlayerStatsType.Def);
        float ownerDef = gc.GetPlayerStat(Owner.PlayerId, (int)PlayerStatsType.Def);
        float attackerNet = attackerDef * attackers - gc.GetPlayerStat(Owner.PlayerId, (int)PlayerStatsType.Str) * garrison;
        float ownerNet = ownerDef * garrison - gc.GetPlayerStat(attacker.PlayerId, (int)PlayerStatsType.Str) * attackers;

        if (attackerNet > 0 && ownerNet <= 0)
        {
            int left = Mathf.Clamp(Mathf.RoundToInt(attackerNet / attackerDef), 1, attackers);
            attacker.PlayerGameStats.UnitsKilled += garrison;
            Owner.PlayerGameStats.UnitsKilled += attackers - left;
            Capture(attacker, left);
        }
        else if (attackerNet <= 0 && ownerNet <= 0)
        {
            attacker.PlayerGameStats.UnitsKilled += garrison;
            Owner.PlayerGameStats.UnitsKilled += attackers;
            Soldiers = 0;
        }
        else
        {
            int left = Mathf.Clamp(Mathf.RoundToInt(ownerNet / ownerDef), 1, garrison);
            attacker.PlayerGameStats.UnitsKilled += garrison - left;
            Owner.PlayerGameStats.UnitsKilled += attackers;
            Soldiers = left;
        }
    }

    /// <summary>
    /// The castle changes owner: counters, colour, the castle's bonuses move from the old owner to
    /// the new one.
    /// </summary>
    public void Capture(PlayerController newOwner, int soldiers)
    {
        GameController gc = GameController.Instance;
        PlayerController oldOwner = Owner;
        gc.HudInputController._CastleSelectionController.Deselect(this);

        Owner = newOwner;
        GrowTimer = 0;
        Soldiers = soldiers;
        oldOwner.OwnedCastles--;
        newOwner.OwnedCastles++;
        oldOwner.PlayerGameStats.BasesLost++;
        newOwner.PlayerGameStats.BasesCaptured++;
        CastleView.UpdateColor(gc.GetRealColor(newOwner));

        gc.RemovePlayerBonuses(oldOwner.PlayerId, CastleBonuses);
        gc.AddPlayerBonuses(newOwner.PlayerId, CastleBonuses);

        if (newOwner.RealPlayer)
            Singleton<TutorialManager>.Instance.HandleGameEvents(GameEventType.CastleCaptured);
    }

    private void UpdateHUD()
    {
        if (!IsInitialized)
            return;
        CastleView.CastleHUD.ArmyNr.text = _Soldiers.ToString();
        CastleView.CastleHUD.Capacity.fillAmount = Mathf.Clamp01((float)_Soldiers / CastleModel.SoldiersCapacity);
    }
}
