/*
 * Builds the match side of the scene. The Game root gets its controller, menu state machine,
 * cameras, line assets and one colour picker per GameColor, plus an inactive match HUD. A HUD
 * spawn pool holds two prefabs. Each LevelCastles row becomes a level object, offset along x, with
 * its castles and a marker under Map. The menu FSM's level-start event and the static
 * GameController.OnStop event swap the map and the HUD. ScreenMatch prints the running match from
 * the real player's castle lists, and the map markers while the map is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PathologicalGames;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The match's part of the scene: Game (GameController, MenuFSM, cameras, match HUD), HudInput, the level map,
/// the level scenes with their castles, the HUD pool, IngameDynamicUI and the Tutorial.
/// </summary>
public partial class SceneBuilder
{
    /// <summary>
    /// Castle positions (x, z) of each level scene, by level id and castle id; ids match Levels.xml.
    /// </summary>
    public static readonly float[][] LevelCastles =
    {
        new float[] { 0, 0, 80, 0, 20, 30, 20, -30, 55, 25 },
        new float[] { 0, 0, 100, 0, 30, 30, 30, -30, 70, 30, 50, 0 },
        new float[] { 0, 0, 100, 0, 50, 90, 30, 25, 70, 25, 50, 55, 50, 30 },
        new float[] { 0, 0, 100, 0, 100, 100, 0, 100, 50, 15, 85, 50, 50, 85, 15, 50, 50, 50 },
        new float[] { 0, 0, 100, 0, 100, 100, 0, 100, 50, 110, 30, 50, 70, 50, 50, 25, 50, 65 },
    };

    /// <summary>Each level scene lies this far from the previous one (x).</summary>
    public const float LevelSpacing = 1000f;

    /// <summary>
    /// Kept so ScreenMatch can reach the controller without a scene search; it stays null until
    /// BuildMatch runs.
    /// </summary>
    public GameController Game;
    public GameObject Map;
    /// <summary>
    /// The handler is static because GameController.OnStop is static. A later Build removes the
    /// previous scene's handler before adding its own, so handlers holding an old map and
    /// controller do not pile up.
    /// </summary>
    private static Action mapOnStop;

    partial void BuildMatch()
    {
        // Cameras: the match camera (moved by RtsCamera), the lines camera and the UI camera.
        GameObject game = Root("Game");
        Game = game.AddComponent<GameController>();
        Game.MenuFSM = game.AddComponent<PlayMakerFSM>();
        Game.mainCamera = Obj<Camera>("MainCamera", game.transform);
        Game.rtsCamera = Game.mainCamera.gameObject.AddComponent<RtsCamera>();
        Game.linesCamera = Obj<Camera>("LinesCamera", game.transform);
        Game.lineMat = new Material(Shader.Find("Unlit/Texture"));
        Game.lineTex = new Texture2D(4, 4);
        // There is one picker per GameColor in enum order. Gray is fixed mid-grey; every other
        // colour comes from its index. For example, index 1 gives (37%16, 53%16, 71%16)/15 = (5,
        // 5, 7)/15. Each picker gets its own Standard material named Soldier plus the colour.
        Game.CastleColors = ((GameColor[])Enum.GetValues(typeof(GameColor))).Select((c, i) => new GameColorPicker
        {
            ColorType = c,
            RealColor = c == GameColor.Gray ? new Color(0.5f, 0.5f, 0.5f) : new Color((i * 37 % 16) / 15f, (i * 53 % 16) / 15f, (i * 71 % 16) / 15f),
            SoldierMat = new Material(Shader.Find("Standard")) { name = "Soldier" + c },
        }).ToArray();

        HUDController hud = Obj<HUDController>("MatchHUD", game.transform);
        hud.CastlesNr = Label("Castles", hud.transform);
        hud.AttackBonus = Label("Attack", hud.transform);
        hud.DefenceBonus = Label("Defence", hud.transform);
        hud.RegenBonus = Label("Regen", hud.transform);
        hud.SpeedBonus = Label("Speed", hud.transform);
        // The match HUD starts inactive. Only the HideLevelSelectMenu handler below turns it on,
        // and the OnStop handler turns it off.
        hud.gameObject.SetActive(false);
        Game.HUDController = hud;

        Game.HudInputController = Root("HudInput").AddComponent<HudInputController>();
        // IngameDynamicUI is an empty root with no components.
        Root("IngameDynamicUI");

        // The HUD pool with the castle HUD and battle marker prefabs.
        GameObject pool = Root("HUD");
        SpawnPool spawnPool = pool.AddComponent<SpawnPool>();
        spawnPool.poolName = "HUD";
        spawnPool.AddPrefab(CastleHudPrefab().gameObject);
        BattleInfo battleInfo = PrefabRoot("BattleInfo").AddComponent<BattleInfo>();
        battleInfo.Ico = Sprite("Ico", battleInfo.transform, "Battle");
        spawnPool.AddPrefab(Prefab(battleInfo).gameObject);

        // The level scenes and the map markers of the levels.
        GameObject levels = Root("Levels");
        Map = Root("Map");
        // The LevelCastles row index is the level id, and each level sits LevelSpacing further
        // along x. For example, level 2 has its origin at (2000, 0, 0), its HUD pivot at (2050, 0,
        // 40), and bounds from (1980, 0, -40) to (2120, 0, 120).
        for (int id = 0; id < LevelCastles.Length; id++)
        {
            LevelController level = Obj<LevelController>("Level" + id, levels.transform);
            Vector3 origin = new Vector3(id * LevelSpacing, 0f, 0f);
            level.transform.position = origin;
            level.LevelId = id;
            level.HudPivotPos = origin + new Vector3(50f, 0f, 40f);
            level.MinBounds = origin + new Vector3(-20f, 0f, -40f);
            level.MaxBounds = origin + new Vector3(120f, 0f, 120f);
            level.cameraRotation = 0f;
            level.cameraZoom = 80f;
            float[] xz = LevelCastles[id];
            // A row holds x, z pairs, so castle c reads entries 2c and 2c+1, offset by the level
            // origin. Level 0's ten numbers give five castles, with Castle2 at (20, 0, 30). An odd
            // count would leave its last number unused.
            for (int c = 0; c < xz.Length / 2; c++)
            {
                GameObject castle = Obj("Castle" + c, level.transform);
                castle.transform.position = origin + new Vector3(xz[2 * c], 0f, xz[2 * c + 1]);
                castle.AddComponent<BoxCollider>();
                castle.AddComponent<CastleView>();
                // The Levels root is still inactive here, so CastleId is set before Unity runs the
                // controller's Awake on activation.
                castle.AddComponent<CastleController>().CastleId = c;
            }

            // The marker shares the level's name but lives under Map. Both of its cameras point at
            // the main camera.
            LevelHUD marker = Obj<LevelHUD>("Level" + id, Map.transform);
            marker.LevelId = id;
            marker.Target = level.transform;
            marker.gameCamera = Game.mainCamera;
            marker.uiCamera = Game.mainCamera;
            marker.imgContainer = Obj("Img", marker.transform);
            marker.LevelNr = Obj<TMPro.TextMeshPro>("Nr", marker.imgContainer.transform);
            marker.LockedGrp = Obj("Locked", marker.imgContainer.transform);
            marker.UnLockedGrp = Obj("Unlocked", marker.imgContainer.transform);
            marker.Star1 = Obj("Star1", marker.UnLockedGrp.transform);
            marker.Star2 = Obj("Star2", marker.UnLockedGrp.transform);
            marker.Star3 = Obj("Star3", marker.UnLockedGrp.transform);
        }

        // The tutorial with its state machine (added first: TutorialManager takes it on Awake).
        GameObject tutorial = Root("Tutorial");
        tutorial.AddComponent<PlayMakerFSM>();
        tutorial.AddComponent<TutorialManager>();

        // MenuFSM: the level select menu hides and the match starts once LevelClick has set the level.
        GameController gc = Game;
        GameObject map = Map;
        // When the menu FSM reaches HideLevelSelectMenu, the map hides and the match HUD shows.
        // The local game is then started through a zero-delay LeanTween call rather than inside
        // the FSM handler itself.
        gc.MenuFSM.Join("HideLevelSelectMenu", () =>
        {
            map.SetActive(false);
            hud.gameObject.SetActive(true);
            LeanTween.delayedCall(0f, () => gc.StartLocalGame());
        });
        // Quitting a match brings the map back (a restart starts the match again at once).
        if (mapOnStop != null)
            GameController.OnStop -= mapOnStop;
        // The GameState check runs after the zero-delay call, not at the OnStop call, so a game
        // that has already left Idle keeps the map hidden. Unity's null comparison also skips a
        // map or controller destroyed since the handler was added.
        mapOnStop = () => LeanTween.delayedCall(0f, () =>
        {
            if (map != null && gc != null && gc.GameState == GameState.Idle)
            {
                hud.gameObject.SetActive(false);
                map.SetActive(true);
            }
        });
        GameController.OnStop += mapOnStop;
    }

    /// <summary>An inactive object to fill and turn into a prefab (its Awake runs in the copies only).</summary>
    private static GameObject PrefabRoot(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>The castle HUD prefab: soldier number, colour, capacity, selection glow, one node per bonus type.</summary>
    private static CastleHUD CastleHudPrefab()
    {
        CastleHUD h = PrefabRoot("CastleHUD").AddComponent<CastleHUD>();
        h.imgContainer = Obj("Img", h.transform);
        Transform img = h.imgContainer.transform;
        h.ArmyNr = Obj<TMPro.TextMeshPro>("ArmyNr", img);
        h.ColorOverlay = Sprite("Color", img, "CastleColor");
        h.Capacity = Sprite("Capacity", img, "Capacity");
        h.SelectionGlow = Obj("Selection", img);
        h.LGrid = Obj<UIGrid>("LGrid", img);
        h.RGrid = Obj<UIGrid>("RGrid", img);
        // There is one node per CastleBonusType in enum order, named after its type. Even indexes
        // go to LGrid and odd ones to RGrid, so with four types the first and third sit left and
        // the second and fourth sit right.
        h.CastleBonusNodes = ((CastleBonusType[])Enum.GetValues(typeof(CastleBonusType))).Select((t, i) => new CastleBonusNode
        {
            CastleBonusType = t,
            BonusNode = Obj(t.ToString(), i % 2 == 0 ? h.LGrid.transform : h.RGrid.transform),
        }).ToArray();
        return Prefab(h);
    }

    /// <summary>The player's name on the screen: You, AI1.., or Neutral.</summary>
    public static string OwnerName(PlayerController p)
    {
        GameController gc = GameController.Instance;
        // A null owner prints "-", and the neutral check comes before RealPlayer. AI numbers are
        // the player's index in gc.Players, so every earlier entry of that list counts; an AI at
        // index 2 prints AI2.
        if (p == null)
            return "-";
        if (p == gc.NeutralPlayer)
            return "Neutral";
        if (p.RealPlayer)
            return "You";
        return "AI" + gc.Players.IndexOf(p);
    }

    partial void ScreenMatch(StringBuilder sb)
    {
        GameController gc = Game;
        if (gc == null)
            return;
        LevelController level = gc.SelectedLevel;
        // The match section appears only with a selected level that has its model and at least one
        // castle, owned or not by the real player.
        if (level != null && level.LevelModel != null && level.GetCastleControllers(gc.RealPlayer.PlayerId).Count + level.GetNotOwnedCastleControllers(gc.RealPlayer.PlayerId).Count > 0)
        {
            sb.AppendLine("-- match: level " + level.LevelId + ", " + gc.GameState);
            HUDController hud = gc.HUDController;
            sb.AppendLine("  HUD: castles " + hud.CastlesNr.text + ", attack " + hud.AttackBonus.text + ", defence " + hud.DefenceBonus.text
                + ", regen " + hud.RegenBonus.text + ", speed " + hud.SpeedBonus.text);
            foreach (PlayerController p in gc.Players)
            {
                sb.AppendLine("  " + OwnerName(p) + ": " + p.GetColor() + (p.IsAlive ? "" : " (out)") + ", castles " + p.OwnedCastles + ", armies " + p.SpawnedArmies);
            }
            // Owned and not-owned castles are merged and ordered by CastleId, so castles print in
            // id order whoever owns them.
            List<CastleController> castles = level.GetCastleControllers(gc.RealPlayer.PlayerId).Concat(level.GetNotOwnedCastleControllers(gc.RealPlayer.PlayerId)).OrderBy(c => c.CastleId).ToList();
            foreach (CastleController c in castles)
            {
                string bonuses = string.Join(" ", c.CastleBonuses.Select(b => b.CastleBonusType.ToString()));
                bool selected = gc.HudInputController._CastleSelectionController.IsSelected(c);
                // The soldier number is the castle HUD's text, not a model value, shown over the
                // model's capacity, e.g. "Castle1: AI1 12/30 bonus TYPE [selected]".
                sb.AppendLine("  Castle" + c.CastleId + ": " + OwnerName(c.Owner) + " " + c.CastleView.CastleHUD.ArmyNr.text + "/" + c.CastleModel.SoldiersCapacity
                    + (bonuses.Length > 0 ? " bonus " + bonuses : "") + (selected ? " [selected]" : ""));
            }
            foreach (ArmyController a in level.Armies)
            {
                // Both distances are rounded to whole units, e.g. "(37/120)".
                sb.AppendLine("  army: " + OwnerName(a.Owner) + " " + a.GetSoldiersNum() + " -> Castle" + a.Target.CastleId + " (" + Mathf.RoundToInt(a.Travelled) + "/" + Mathf.RoundToInt(a.Route.RouteDistance) + ")");
            }
            // FindObjectsOfType returns active objects only, so inactive markers are not counted.
            // With none active, the line is omitted.
            int battles = Object.FindObjectsOfType<BattleInfo>().Length;
            if (battles > 0)
                sb.AppendLine("  battle markers: " + battles);
        }
        // activeInHierarchy is used, so the map section prints only while Map and all its parents
        // are active.
        if (Map != null && Map.activeInHierarchy)
        {
            sb.AppendLine("-- map");
            foreach (LevelHUD m in Map.GetComponentsInChildren<LevelHUD>())
            {
                // Stars are the number of active star objects, from 0 to 3. A marker whose Locked
                // group is active prints "locked" instead of stars.
                int stars = (m.Star1.activeSelf ? 1 : 0) + (m.Star2.activeSelf ? 1 : 0) + (m.Star3.activeSelf ? 1 : 0);
                sb.AppendLine("  Map/" + m.name + ": " + m.LevelNr.text + (m.LockedGrp.activeSelf ? " locked" : " stars " + stars));
            }
        }
    }
}
