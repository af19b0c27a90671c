using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One level of the game, a child of "Levels" with its castles as children. It sets the castles up
/// from the level data, runs the players' AI, sends armies and knows the routes between castles.
/// </summary>
public class LevelController : MonoBehaviour
{
    public int LevelId;

    [Header("Camera")]
    public Vector3 HudPivotPos;
    public Vector3 MinBounds;
    public Vector3 MaxBounds;
    public float cameraRotation;
    public float cameraZoom = 40f;

    public LevelModel LevelModel { get; set; }

    /// <summary>
    /// False while the tutorial holds attacks back.
    /// </summary>
    public bool AttackAllowed { get; set; }

    /// <summary>
    /// Armies on the field of this level.
    /// </summary>
    public List<ArmyController> Armies = new List<ArmyController>();

    private List<CastleController> Castles;
    private GameRoutesCache RoutesCache = new GameRoutesCache();

    private bool IsRunning;

    void Awake()
    {
        Castles = new List<CastleController>(GetComponentsInChildren<CastleController>());
    }

    /// <summary>
    /// Sets each castle from LevelModel.Castles by CastleId: the start castle of each player goes
    /// to that player, every other castle to GameController.NeutralPlayer. Each owner gets its
    /// castles counted and their bonuses.
    /// </summary>
    public void Init()
    {
        GameController gc = GameController.Instance;
        AttackAllowed = true;
        IsRunning = true;
        for (int i = 0; i < LevelModel.Castles.Count; i++)
        {
            CastleModel model = LevelModel.Castles[i];
            CastleController castle = GetCastle(model.CastleId);
            if (castle == null)
            {
                Debug.LogError("Level " + LevelId + " has no castle " + model.CastleId);
                continue;
            }

            PlayerController owner = gc.NeutralPlayer;
            for (int j = 0; j < gc.Players.Count; j++)
            {
                if (model.CastleStartType == CastleStartType.Player && gc.Players[j].StartCastle == model.CastleId)
                    owner = gc.Players[j];
            }

            castle.Init(model, owner);
            owner.OwnedCastles++;
            gc.AddPlayerBonuses(owner.PlayerId, castle.CastleBonuses);
        }
    }

    /// <summary>
    /// Runs the players' AI (CustomUpdate acts only while the match is started).
    /// </summary>
    void Update()
    {
        if (!IsRunning)
            return;
        for (int i = 0; i < GameController.Instance.Players.Count; i++)
        {
            GameController.Instance.Players[i].CustomUpdate();
        }
    }

    /// <summary>
    /// Removes armies, selection and castle HUDs, and resets the castles.
    /// </summary>
    public void StopGame()
    {
        IsRunning = false;
        for (int i = Armies.Count - 1; i >= 0; i--)
        {
            Armies[i].ForceDespawn();
        }
        GameController.Instance.HudInputController._CastleSelectionController.Clear();
        for (int i = 0; i < Castles.Count; i++)
        {
            Castles[i].ResetCastle();
        }
    }

    /// <summary>
    /// Sends half of the soldiers of each castle of the player as an army to the target. Refused
    /// while AttackAllowed is false.
    /// </summary>
    public void StartAttack(PlayerController player, CastleController target, List<CastleController> castles)
    {
        if (!AttackAllowed)
            return;

        bool sent = false;
        for (int i = 0; i < castles.Count; i++)
        {
            CastleController castle = castles[i];
            int soldiers = castle.Soldiers / 2;
            if (castle == target || castle.Owner != player || soldiers < 1)
                continue;
            castle.Soldiers -= soldiers;
            ArmyController.Spawn(this, player, target, GetRoute(castle, target), soldiers);
            sent = true;
        }

        if (sent && player.RealPlayer)
            Singleton<TutorialManager>.Instance.HandleGameEvents(GameEventType.AttackStarted);
    }

    public CastleController GetCastle(int CastleId)
    {
        for (int i = 0; i < Castles.Count; i++)
        {
            if (Castles[i].CastleId == CastleId)
                return Castles[i];
        }
        return null;
    }

    /// <summary>
    /// Castles of the match owned by the player.
    /// </summary>
    public List<CastleController> GetCastleControllers(System.Guid PlayerId)
    {
        return Castles.FindAll(c => c.IsInitialized && c.Owner.PlayerId == PlayerId);
    }

    /// <summary>
    /// Castles of the match not owned by the player (neutral and enemy castles).
    /// </summary>
    public List<CastleController> GetNotOwnedCastleControllers(System.Guid PlayerId)
    {
        return Castles.FindAll(c => c.IsInitialized && c.Owner.PlayerId != PlayerId);
    }

    public int GetOwnedCastlesNr(System.Guid PlayerId)
    {
        return GetCastleControllers(PlayerId).Count;
    }

    /// <summary>
    /// Length of the route between two castles.
    /// </summary>
    public float GetCastleDistance(CastleController from, CastleController to)
    {
        return GetRoute(from, to).RouteDistance;
    }

    /// <summary>
    /// The straight route from one castle to another, kept in the routes cache.
    /// </summary>
    public GameRoute GetRoute(CastleController from, CastleController to)
    {
        int key = from.CastleId * 1000 + to.CastleId;
        GameRoute route;
        if (!RoutesCache.GameRoutes.TryGetValue(key, out route))
        {
            route = new GameRoute(new List<Vector3> { from.cTransform.position, to.cTransform.position });
            RoutesCache.GameRoutes[key] = route;
        }
        return route;
    }
}
