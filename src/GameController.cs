using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Vectrosity;
using DarkTonic.MasterAudio;
using UnityEngine.Advertisements;
using CodeStage.AntiCheat.ObscuredTypes;
using SmartLocalization;
using System.Linq;

/// <summary>
/// Runs a single match from start to finish: it builds the players for the selected level, hands
/// out start castles, watches for the end condition, pays out rewards and achievements, and
/// resolves fights between armies. Other scripts reach it through Instance. The state it holds is
/// only meaningful between StartLocalGame and StopGame.
/// </summary>
public class GameController : Singleton<GameController>
{
    [Header("GameEnv")]
    public GameState GameState;
    /// <summary>
    /// Keeps the GameMonitor loop running. It is set to true just before the coroutine starts, and
    /// set to false either by StopGame or when the monitor itself ends the match.
    /// </summary>
    private bool GameMonitorActive;
    /// <summary>
    /// Time in seconds between two end-of-match checks in GameMonitor, so a defeat is noticed up to
    /// this long after it happens.
    /// </summary>
    public float GameMonitorInterval = 1f;
    /// <summary>
    /// Used as SelectedLevelId at startup, but only when DebugMode is on.
    /// </summary>
    public int DebugLevelId;
    private bool DebugMode;

    public PlayMakerFSM MenuFSM;
    public Camera mainCamera;

    public RtsCamera rtsCamera;

    public Camera linesCamera;
    public float lineWidth = 10f;
    public float lineTextureScale = 15f;

    [Space(5)]
    [Header("Network")]
    public bool IsMasterView = true;


    [Space(5)]
    [Header("HUD")]
    public HUDController HUDController;
    public HudInputController HudInputController;

    [Space(5)]
    [Header("UI")]
    public GameColorPicker[] CastleColors;

    public Material lineMat;
    public Texture lineTex;

    /// <summary>
    /// Filled once in Start from every LevelController under the "Levels" object.
    /// GetLevelController searches it by LevelId.
    /// </summary>
    private List<LevelController> LevelControllers;
    public List<PlayerController> Players;
    /// <summary>
    /// Holds the bonus list of each player, keyed by the same Guid as in Players. InitPlayers adds
    /// entries and StopGame clears them, so a bonus lookup only works while a match is set up.
    /// </summary>
    public Dictionary<Guid, PlayerBonus> PlayersBonus;

    public LevelController SelectedLevel { get; set; }
    public PlayerController RealPlayer { get; set; }
    public ObscuredInt SelectedLevelId { get; set; }
    public PlayerController NeutralPlayer { get; set; }
    public GameObject HudParent { get; set; }

    /// <summary>
    /// Time.time recorded when the match starts. EndGame subtracts it to get TimePlayed.
    /// </summary>
    private float TimeGameStart;

    /// <summary>
    /// Each event starts with an empty delegate, so invoking it with no subscribers does not throw
    /// a NullReferenceException.
    /// </summary>
    public static event Action OnPause = delegate { };
    public static event Action OnResume = delegate { };
    public static event Action OnStop = delegate { };


    private void Start()
    {
        // Looks up the scene objects by name, so renaming "IngameDynamicUI" or "Levels" in the
        // scene breaks these lookups.
        HudParent = GameObject.Find("IngameDynamicUI");
        Players = new List<PlayerController>();
        PlayersBonus = new Dictionary<Guid, PlayerBonus>();
        GameState = GameState.Idle;
        LevelControllers = new List<LevelController>(GameObject.Find("Levels").GetComponentsInChildren<LevelController>());
        // Vectrosity draws its 3D lines through linesCamera from here on.
        VectorLine.SetCamera3D(linesCamera);

        if (DebugMode)
        {
            SelectedLevelId = DebugLevelId;
        }
    }

    public void PauseGame()
    {
        // This guard stops OnPause from firing a second time when PauseGame is called while
        // already paused. ResumeGame has no such guard and always fires OnResume.
        if (GameState != GameState.Paused)
        {
            OnPause();
            GameState = GameState.Paused;
        }
    }

    public void ResumeGame()
    {
        OnResume();
        GameState = GameState.Started;
    }

    public void StopGame()
    {
        OnStop();
        // Stopping by name only works because StartLocalGame starts the coroutine with the string
        // overload "GameMonitor". Clearing the flag also ends the loop if it is still waiting.
        StopCoroutine("GameMonitor");
        GameMonitorActive = false;
        // SelectedLevel must have been set by StartLocalGame; calling this before any match has
        // started would dereference null.
        SelectedLevel.StopGame();
        PlayersBonus.Clear();
        Players.Clear();
        GameState = GameState.Idle;
        // Called after the player and bonus lists are cleared, so assets that only they referenced
        // can be released.
        Resources.UnloadUnusedAssets();
    }


    public void RestartGame()
    {
        // "AdsSkipped" counts restarts that went by without an ad. For example, with skipAd at 3,
        // the fourth restart shows an ad if one is ready, and the counter goes back to 0 only
        // inside the ad callback.
        int adSkip = ObscuredPrefs.GetInt("AdsSkipped", 0);
        if (adSkip >= GlobalController.skipAd && UnityAdsManager.Instance.IsAdReady(UnityAdsManager.MAIN_ZONE))
        {
            // The restart runs inside the callback whatever the ad result is, so the match only
            // restarts once the ad flow reports back.
            UnityAdsManager.Instance.ShowAd(UnityAdsManager.MAIN_ZONE, (result) =>
            {
                ObscuredPrefs.SetInt("AdsSkipped", 0);
                StopGame();
                StartLocalGame();
            });

        }
        else
        {
            // When no ad is ready, the counter keeps growing past skipAd, so an ad is tried again
            // on every later restart until one can be shown.
            adSkip++;
            ObscuredPrefs.SetInt("AdsSkipped", adSkip);
            StopGame();
            StartLocalGame();
        }
    }

    /// <summary>
    /// Uses the same ad gating as RestartGame, but also moves on to the next level id before
    /// starting.
    /// </summary>
    public void StartNextGame()
    {
        int adSkip = ObscuredPrefs.GetInt("AdsSkipped", 0);
        if (adSkip >= GlobalController.skipAd && UnityAdsManager.Instance.IsAdReady(UnityAdsManager.MAIN_ZONE))
        {
            UnityAdsManager.Instance.ShowAd(UnityAdsManager.MAIN_ZONE, (result) =>
            {
                ObscuredPrefs.SetInt("AdsSkipped", 0);

                // The id only advances while it is below the last index of LevelModels. For
                // example, with 10 models, level 8 goes to 9, and level 9 stays 9, so the last
                // level is replayed.
                if ((int)SelectedLevelId < GlobalController.Instance.DataContainer.LevelModels.Count - 1)
                {
                    SelectedLevelId++;
                }

                StopGame();
                StartLocalGame();
            });

        }
        else
        {
            adSkip++;
            ObscuredPrefs.SetInt("AdsSkipped", adSkip);

            if ((int)SelectedLevelId < GlobalController.Instance.DataContainer.LevelModels.Count - 1)
            {
                SelectedLevelId++;
            }

            StopGame();
            StartLocalGame();
        }
    }

    /// <summary>
    /// Sets up and starts a match for SelectedLevelId. The order matters: players must exist before
    /// start castles are given out, the level is initialised before the HUD reads its castles, and
    /// the state becomes Started before the monitor coroutine runs.
    /// </summary>
    public void StartLocalGame()
    {
        TimeGameStart = Time.time;

        SelectedLevel = GetLevelController(SelectedLevelId);

        if (SelectedLevel != null)
        {
            // The model is assigned to the level before InitPlayers so that the player count, AI
            // settings and castle totals come from this level.
            SelectedLevel.LevelModel = GlobalController.Instance.GetLevelModel(SelectedLevelId);
            InitPlayers(SelectedLevel.LevelModel);

            List<int> StartCastles = SelectedLevel.LevelModel.GetStartCastles();
            // The real player gets a start castle picked at random from the level's start castles;
            // the other players then take what is left in list order.
            int playerCastleIndex = UnityEngine.Random.Range(0, StartCastles.Count);
            int playerCastle = SelectedLevel.LevelModel.GetStartCastles()[playerCastleIndex];

            // Each player needs its own entry in StartCastles, so the level must list at least as
            // many start castles as LevelModel.Players, or StartCastles[0] throws. The real player
            // is always at index 0, so its castle is removed before any AI picks.
            for (int i = 0; i < Players.Count; i++)
            {
                if (Players[i].RealPlayer)
                {
                    Players[i].StartCastle = playerCastle;
                    StartCastles.Remove(playerCastle);
                }
                else
                {
                    Players[i].StartCastle = StartCastles[0];
                    StartCastles.Remove(StartCastles[0]);
                }
            }
            SelectedLevel.Init();
            UpdatePlayerHUD();
            rtsCamera.JumpTo(SelectedLevel.HudPivotPos,true);
            // The camera position is saved to prefs under "LvlSelectCameraPos" so that it can be
            // read back elsewhere.
            ObscuredPrefs.SetVector3("LvlSelectCameraPos", SelectedLevel.HudPivotPos);
            rtsCamera.MinBounds = SelectedLevel.MinBounds;
            rtsCamera.MaxBounds = SelectedLevel.MaxBounds;
            rtsCamera.Rotation = SelectedLevel.cameraRotation;

            // A larger zoom value is passed to the HUD input on tablets than on other devices.
            if (Singleton<GlobalController>.Instance.IsTablet())
                HudInputController.UpdateZoom(SelectedLevel.cameraZoom + (SelectedLevel.cameraZoom / 100 * 25));
            else
                HudInputController.UpdateZoom(SelectedLevel.cameraZoom);

            GameState = GameState.Started;
            MenuFSM.SendEvent("GameFadeIn");
            GameMonitorActive = true;
            // Must be started with the string overload so that StopGame can stop it by the same
            // name.
            StartCoroutine("GameMonitor");

            // On level 0, each of the real player's Str, Regen and Speed values that is below 1.5
            // times its base gets six enchant bonuses of that type added. The first two are capped
            // by the tutorial below.
            if (SelectedLevelId == 0)
            {
                // These values are read before any bonus is added, so all three checks compare the
                // player's stats as they stood at match start.
                float playerAtk = GetPlayerStat(RealPlayer.PlayerId, (int)PlayerStatsType.Str);
                float playerRegen = GetPlayerStat(RealPlayer.PlayerId, (int)PlayerStatsType.Regen);
                float playerSpeed = GetPlayerStat(RealPlayer.PlayerId, (int)PlayerStatsType.Speed);

                if (playerAtk < PlayerStats.baseStrength * 1.5f)
                {
                    CastleBonus bonusAtk = new CastleBonus();
                    bonusAtk.CastleBonusType = CastleBonusType.AttackEnch;
                    // Each AddPlayerBonus call appends one bonus and refreshes the HUD, so this
                    // block refreshes the HUD six times.
                    AddPlayerBonus(RealPlayer.PlayerId, bonusAtk);
                    AddPlayerBonus(RealPlayer.PlayerId, bonusAtk);
                    AddPlayerBonus(RealPlayer.PlayerId, bonusAtk);
                    AddPlayerBonus(RealPlayer.PlayerId, bonusAtk);
                    AddPlayerBonus(RealPlayer.PlayerId, bonusAtk);
                    AddPlayerBonus(RealPlayer.PlayerId, bonusAtk);
                }

                if (playerRegen < PlayerStats.baseHpRegen * 1.5f)
                {
                    CastleBonus bonusRegen = new CastleBonus();
                    bonusRegen.CastleBonusType = CastleBonusType.RegenEnch;
                    AddPlayerBonus(RealPlayer.PlayerId, bonusRegen);
                    AddPlayerBonus(RealPlayer.PlayerId, bonusRegen);
                    AddPlayerBonus(RealPlayer.PlayerId, bonusRegen);
                    AddPlayerBonus(RealPlayer.PlayerId, bonusRegen);
                    AddPlayerBonus(RealPlayer.PlayerId, bonusRegen);
                    AddPlayerBonus(RealPlayer.PlayerId, bonusRegen);
                }

                if (playerSpeed < PlayerStats.baseSpeed * 1.5f)
                {
                    CastleBonus bonusSpeed = new CastleBonus();
                    bonusSpeed.CastleBonusType = CastleBonusType.SpeedEnch;
                    AddPlayerBonus(RealPlayer.PlayerId, bonusSpeed);
                    AddPlayerBonus(RealPlayer.PlayerId, bonusSpeed);
                    AddPlayerBonus(RealPlayer.PlayerId, bonusSpeed);
                    AddPlayerBonus(RealPlayer.PlayerId, bonusSpeed);
                    AddPlayerBonus(RealPlayer.PlayerId, bonusSpeed);
                    AddPlayerBonus(RealPlayer.PlayerId, bonusSpeed);
                }

                Singleton<TutorialManager>.Instance.HandleGameEvents(GameEventType.GameStarted);
            }
        }
        else
        {
            Debug.LogError("No such level:" + SelectedLevelId);
        }
    }


    /// <summary>
    /// Called by GameMonitor once the match is decided. It fills the PlayMaker FSM variables shown
    /// on the result screen, pays rewards through GlobalController, saves the statistics, and then
    /// raises the matching FSM or tutorial event.
    /// </summary>
    public void EndGame()
    {
        GameState = GameState.Idle;
        RealPlayer.PlayerGameStats.TimePlayed = Time.time - TimeGameStart;
        RealPlayer.PlayerGameStats.BasesCaptured = SelectedLevel.GetOwnedCastlesNr(RealPlayer.PlayerId);
        MenuFSM.FsmVariables.GetFsmString("GameScore").Value = RealPlayer.PlayerGameStats.Score.ToString();
        MenuFSM.FsmVariables.GetFsmInt("GainedStars").Value = RealPlayer.PlayerGameStats.Stars;
        // The reward strings are emptied first so that nothing from an earlier match is shown if
        // neither branch sets them.
        MenuFSM.FsmVariables.GetFsmString("GainedCredits").Value = string.Empty;
        MenuFSM.FsmVariables.GetFsmString("GainedExp").Value = string.Empty;
        MenuFSM.FsmVariables.GetFsmString("GameScoreText").Value = LanguageManager.Instance.GetTextValue("Game.Score");
        int GainedCredits = 0;
        int GainedGems = 0;
        int GainedExp = 0;
        // Both values are read before any reward is paid. The best score decides the first-win
        // bonus and the high-score text, and the old level is used to detect a level-up.
        int previousScore = GlobalController.Instance.GetLevelBestScore(SelectedLevel.LevelId);
        int oldLevel = GlobalController.Instance.GetPlayerLevel();
        RealPlayer.PlayerGameStats.DailyPlay = 1;
        // A dead real player means defeat. Every other way the monitor ends the match, with fewer
        // than two players left while the real player is alive, counts as a win.
        if (!RealPlayer.IsAlive)
        {
            GainedCredits = SelectedLevel.LevelModel.RewardCreditsLoose;
            GainedGems = SelectedLevel.LevelModel.RewardGemsLoose;
            GainedExp = SelectedLevel.LevelModel.RewardExpLoose;

            MenuFSM.FsmVariables.GetFsmString("GainedCredits").Value = GainedCredits + " <sprite=1>  " + GainedGems + " <sprite=0>";
            MenuFSM.FsmVariables.GetFsmString("GainedExp").Value = "+ " + GainedExp + " XP";
            GlobalController.Instance.GameSource(GainedCredits, GainedGems);
            GlobalController.Instance.PlayerConf.LevelProgress += GainedExp;

            if (DebugMode)
            {
                Debug.Log("-------LevelFailed!--------");
                Debug.Log("Credits:" + GainedCredits + "Gems:" + GainedGems + "Exp:" + GainedExp);
                Debug.Log("Player level:" + GlobalController.Instance.GetPlayerLevel());
                if (GlobalController.Instance.GetPlayerLevel() > oldLevel)
                    Debug.Log("Player LevelUp!");
            }


            // A loss sets GameWins to 0 and DailyLevelNrWin to -99 before the statistics are
            // saved.
            RealPlayer.PlayerGameStats.GameWins = 0;
            RealPlayer.PlayerGameStats.DailyLevelNrWin = -99;
            GlobalController.Instance.SetGameStatistics(RealPlayer.PlayerGameStats);
            MenuFSM.Fsm.Event("ShowGameDefeat");
        }
        else
        {
            GainedCredits = SelectedLevel.LevelModel.RewardCreditsWin;
            GainedExp = SelectedLevel.LevelModel.RewardExpWin;
            GainedGems = SelectedLevel.LevelModel.RewardGemsWin;

            // Level 0 never records a best score, so its previousScore stays 0 whenever it is
            // read.
            if(SelectedLevelId > 0)
            {
                GlobalController.Instance.SetLevelBestScore(SelectedLevel.LevelId, RealPlayer.PlayerGameStats.Score, RealPlayer.PlayerGameStats.Stars);
            }
            

            // A best score of 0 is taken to mean the level has never been won. It adds
            // FirstWinBonus and shows the high-score title, even when the new score is lower.
            if (previousScore == 0)
            {
                GainedCredits += SelectedLevel.LevelModel.FirstWinBonus;
                MenuFSM.FsmVariables.GetFsmString("GameScoreText").Value = LanguageManager.Instance.GetTextValue("Game.HighScore");
            }
            else if (RealPlayer.PlayerGameStats.Score > previousScore)
            {
                MenuFSM.FsmVariables.GetFsmString("GameScoreText").Value = LanguageManager.Instance.GetTextValue("Game.HighScore");
            }

            MenuFSM.FsmVariables.GetFsmString("GainedCredits").Value = GainedCredits + " <sprite=1>  " + GainedGems + " <sprite=0>";
            MenuFSM.FsmVariables.GetFsmString("GainedExp").Value = "+ " + GainedExp.ToString() + " XP";

            // Winning level 0 marks the tutorial as done and writes fixed placeholder values into
            // the stats before they are saved by SetGameStatistics.
            if (SelectedLevelId == 0)
            {
                GlobalController.Instance.PlayerConf.GamePlayStatistics.Tutorial = 1;

                RealPlayer.PlayerGameStats.GameWins = 0;
                RealPlayer.PlayerGameStats.LastTimePlayed = 99999f;
                RealPlayer.PlayerGameStats.BasesLost = 99;
                RealPlayer.PlayerGameStats.LastCastlesLost = 99;
                RealPlayer.PlayerGameStats.BasesCaptured = 0;
                RealPlayer.PlayerGameStats.CapturedAll = false;
                RealPlayer.PlayerGameStats.AccumulatedWins = 0;
                RealPlayer.PlayerGameStats.UnitsKilled = 0;
                RealPlayer.PlayerGameStats.UnitsSpawned = 0;
                RealPlayer.PlayerGameStats.DailyLevelNrWin = 0;
            }
            // Achievements are calculated on every win, but they are only shown and paid out below
            // when the level id is above 0.
            var CompletedAchievements = SocialController.Instance.CalculateAchievements();

            if (SelectedLevelId > 0)
            {
                MenuFSM.FsmVariables.GetFsmInt("GainedAchs").Value = CompletedAchievements.Count;
                Debug.Log("Achs:" + CompletedAchievements.Count);
                int i = 0;
                int achIndex = 1;
                // FSM variables are numbered from 1 ("Ach1Name", "Ach2Name", and so on). The
                // strings for each achievement show running totals that already include the level
                // reward and all earlier achievements. For example, a 100-credit win with
                // achievements worth 50 and 20 shows 150 and then 170.
                while (i < CompletedAchievements.Count)
                {
                    MenuFSM.FsmVariables.GetFsmString("Ach" + achIndex + "Img").Value = CompletedAchievements[i].Id.ToString();
                    MenuFSM.FsmVariables.GetFsmString("Ach" + achIndex + "Name").Value = CompletedAchievements[i].Name;
                    GainedCredits += CompletedAchievements[i].RewardCredits;
                    GainedGems += CompletedAchievements[i].RewardGems;
                    GainedExp += CompletedAchievements[i].RewardExp;

                    MenuFSM.FsmVariables.GetFsmString("Ach" + achIndex + "Credits").Value = GainedCredits + " <sprite=1>  " + GainedGems + " <sprite=0>";
                    MenuFSM.FsmVariables.GetFsmString("Ach" + achIndex + "Exp").Value = "+ " + GainedExp.ToString() + " XP";
                    i++;
                    achIndex++;
                }


                RealPlayer.PlayerGameStats.GameWins = 1;
                RealPlayer.PlayerGameStats.DailyLevelNrWin = SelectedLevelId;
            }

            // The statistics are saved before the rewards are paid, so the saved values are the
            // ones set above.
            GlobalController.Instance.SetGameStatistics(RealPlayer.PlayerGameStats);

            GlobalController.Instance.GameSource(GainedCredits, GainedGems);
            GlobalController.Instance.PlayerConf.LevelProgress += GainedExp;

            if (DebugMode)
            {
                Debug.Log("-------LevelWin!--------");
                Debug.Log("Credits:" + GainedCredits + "Gems:" + GainedGems + "Exp:" + GainedExp);
                Debug.Log("Player level:" + GlobalController.Instance.GetPlayerLevel());
            }

            // Comparing the player level before and after LevelProgress has grown tells whether
            // this match caused a level-up.
            if (GlobalController.Instance.GetPlayerLevel() > oldLevel)
            {
                MenuFSM.FsmVariables.GetFsmBool("LvlUp").Value = true;
                MenuFSM.FsmVariables.GetFsmString("NewLvl").Value = GlobalController.Instance.GetPlayerLevel().ToString();
            }
            else
                MenuFSM.FsmVariables.GetFsmBool("LvlUp").Value = false;



            // The tutorial receives the end event in place of the win screen on level 0, so the
            // FSM's "ShowGameWin" is only raised for later levels.
            if (GameController.Instance.SelectedLevelId == 0)
                Singleton<TutorialManager>.Instance.HandleGameEvents(GameEventType.GameEnded);
            else
                MenuFSM.Fsm.Event("ShowGameWin");

            if (GameController.Instance.SelectedLevelId > 0)
            {
                // A total score of 0 is never submitted.
                if (GlobalController.Instance.GetTotalScore() > 0)
                {
                    SocialController.Instance.SubmitScore(GlobalController.Instance.GetTotalScore());
                }
            }
        }
        if (DebugMode)
        {
            Debug.Log("--------------------------------------");
            Debug.Log(RealPlayer.PlayerGameStats.ToString());
            Debug.Log("--------------------------------------");
        }
        // Runs after both the win path and the loss path.
        SocialController.Instance.TriggerCalculateMissions();
    }

    /// <summary>
    /// Returns the first controller with a matching LevelId, or null. StartLocalGame logs an error
    /// and starts nothing on null.
    /// </summary>
    private LevelController GetLevelController(int LevelId)
    {
        for (int i = 0; i < LevelControllers.Count; i++)
        {
            if (LevelControllers[i].LevelId == LevelId)
            {
                return LevelControllers[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Rebuilds the player list for a level. Player 0 is always the real player with the stats from
    /// PlayerConf; every later index is an AI with randomised stats. NeutralPlayer is created fresh
    /// but is not added to Players or PlayersBonus.
    /// </summary>
    private void InitPlayers(LevelModel LevelModel)
    {
        NeutralPlayer = new PlayerController();
        NeutralPlayer.PlayerStats = new PlayerStats();
        NeutralPlayer.PlayerGameStats = new GameStatistics();
        if (DebugMode)
            Debug.Log("Neutral: PlayerStats:" + NeutralPlayer.PlayerStats.ToString());
        Players.Clear();

        List<int> PlayerColors = new List<int>();
        for (int i = 0; i < LevelModel.Players; i++)
        {
            PlayerController newPlayer = new PlayerController();

            // Every player records the level's castle total as its base count at match start.
            newPlayer.PlayerGameStats.BasesAtGameStart = LevelModel.TotalCastles();

            if (i == 0)
            {
                newPlayer.PlayerType = PlayerType.Player;
                newPlayer.PlayerId = Guid.NewGuid();

                newPlayer.PlayerStats = GlobalController.Instance.PlayerConf.GetPlayerStats();
                RealPlayer = newPlayer;
                PlayerColors.Add(newPlayer.PlayerStats.Color);
                Players.Add(newPlayer);
                // Dictionary.Add throws on a duplicate key. The ids are new Guids, but the
                // dictionary itself is only emptied in StopGame, not here.
                PlayersBonus.Add(newPlayer.PlayerId, new PlayerBonus());

                if (DebugMode)
                    Debug.Log("RP GUID:" + newPlayer.PlayerId + " PlayerStats:" + newPlayer.PlayerStats.ToString());
            }
            else
            {
                newPlayer.PlayerType = PlayerType.Ai;
                newPlayer.PlayerId = Guid.NewGuid();

                newPlayer.PlayerStats = new PlayerStats();
                newPlayer.PlayerStats.RandomizeStats(LevelModel.AiDifficulty);
                newPlayer.setAsAI(LevelModel.AiDefTime, LevelModel.AiAttackTime);
                Players.Add(newPlayer);
                PlayersBonus.Add(newPlayer.PlayerId, new PlayerBonus());
                // Rerolls the AI colour until it differs from every colour already taken,
                // including the real player's.
                while (PlayerColors.Contains(newPlayer.PlayerStats.Color))
                {
                    newPlayer.PlayerStats.RandomColor();
                }
                PlayerColors.Add(newPlayer.PlayerStats.Color);

                // On level 0 the AI players exist and own castles but do not act.
                if (LevelModel.LevelId == 0)
                    newPlayer.IsAiActive = false;

                if (DebugMode)
                    Debug.Log("AI GUID:" + newPlayer.PlayerId + " PlayerStats:" + newPlayer.PlayerStats.ToString());
            }

        }
    }

    /// <summary>
    /// Every GameMonitorInterval seconds, it marks players with no armies and no castles as dead.
    /// The match ends when fewer than two players are left alive or the real player is dead. For
    /// example, with three players and one wiped out, two remain and play goes on.
    /// </summary>
    private IEnumerator GameMonitor()
    {
        while (GameMonitorActive)
        {
            yield return new WaitForSeconds(GameMonitorInterval);
            // The count restarts from the full list on each pass, so players who are already dead
            // are counted off again each time.
            int activePlayers = Players.Count;
            for (int i = 0; i < Players.Count; i++)
            {
                if (Players[i].SpawnedArmies == 0 && Players[i].OwnedCastles == 0)
                {
                    Players[i].IsAlive = false;
                    activePlayers--;
                }
            }

            if (activePlayers < 2 || !RealPlayer.IsAlive)
            {
                EndGame();
                // The flag is cleared after EndGame, so the loop exits at the next check rather
                // than calling EndGame twice.
                GameMonitorActive = false;
            }
        }
    }

    /// <summary>
    /// An unknown id gets a new default PlayerStats rather than null, so callers such as
    /// GetPlayerStat always have a value to read.
    /// </summary>
    public PlayerStats GetPlayerStats(Guid PlayerId)
    {
        for (int i = 0; i < Players.Count; i++)
        {
            if (Players[i].PlayerId == PlayerId)
            {
                return Players[i].PlayerStats;
            }
        }
        return new PlayerStats();
    }

    /// <summary>
    /// Matches the player by id and uses that player's colour. An unknown player falls back to the
    /// Gray entry, and black is used if Gray is not configured either.
    /// </summary>
    public Color GetRealColor(PlayerController Player)
    {
        for (int i = 0; i < Players.Count; i++)
        {
            if (Players[i].PlayerId == Player.PlayerId)
            {
                return GetRealColor(Players[i].GetColor());
            }
        }
        for (int i = 0; i < CastleColors.Length; i++)
        {
            if (CastleColors[i].ColorType == GameColor.Gray)
            {
                return CastleColors[i].RealColor;
            }
        }
        return Color.black;
    }

    /// <summary>
    /// An unknown player or colour falls back to the first CastleColors entry, so the array must
    /// not be empty.
    /// </summary>
    public Material GetSoldierMat(PlayerController Player)
    {
        for (int i = 0; i < Players.Count; i++)
        {
            if (Players[i].PlayerId == Player.PlayerId)
            {
                return GetSoldierMat(Players[i].GetColor());
            }
        }
        return CastleColors[0].SoldierMat;
    }

    public Color GetRealColor(GameColor _CastleColor)
    {
        for (int i = 0; i < CastleColors.Length; i++)
        {
            if (CastleColors[i].ColorType == _CastleColor)
            {
                return CastleColors[i].RealColor;
            }
        }
        for (int i = 0; i < CastleColors.Length; i++)
        {
            if (CastleColors[i].ColorType == GameColor.Gray)
            {
                return CastleColors[i].RealColor;
            }
        }

        return Color.black;
    }

    public Material GetSoldierMat(GameColor _CastleColor)
    {
        for (int i = 0; i < CastleColors.Length; i++)
        {
            if (CastleColors[i].ColorType == _CastleColor)
            {
                return CastleColors[i].SoldierMat;
            }
        }
        return CastleColors[0].SoldierMat;
    }

    /// <summary>
    /// Adds the bonus to the list of the matching player. An id with no entry is ignored. Only the
    /// real player's changes refresh the HUD, and RealPlayer must already be set.
    /// </summary>
    public void AddPlayerBonus(Guid PlayerId, CastleBonus Bonus)
    {
        foreach (var kvp in PlayersBonus)
        {
            if (kvp.Key == PlayerId)
            {
                kvp.Value.AddBonus(Bonus);
                break;
            }
        }
        if (RealPlayer.PlayerId == PlayerId)
            UpdatePlayerHUD();
    }

    public void AddPlayerBonuses(Guid PlayerId, List<CastleBonus> Bonuses)
    {
        foreach (var kvp in PlayersBonus)
        {
            if (kvp.Key == PlayerId)
            {
                for (int i = 0; i < Bonuses.Count; i++)
                {
                    kvp.Value.AddBonus(Bonuses[i]);
                }
                break;
            }
        }
        if (RealPlayer.PlayerId == PlayerId)
            UpdatePlayerHUD();
    }

    /// <summary>
    /// Empties the bonus lists but keeps the player entries, so AddPlayerBonus still finds them
    /// afterwards.
    /// </summary>
    public void ClearPlayerBonuses()
    {
        foreach (var kvp in PlayersBonus)
        {
            kvp.Value.CastleBonuses.Clear();
        }
    }

    /// <summary>
    /// Each bonus is removed through PlayerBonus.RemoveBonus. As with adding, an id with no entry
    /// is ignored.
    /// </summary>
    public void RemovePlayerBonuses(Guid PlayerId, List<CastleBonus> Bonuses)
    {
        foreach (var kvp in PlayersBonus)
        {

            if (kvp.Key == PlayerId)
            {
                for (int i = 0; i < Bonuses.Count; i++)
                {
                    kvp.Value.RemoveBonus(Bonuses[i]);
                }
                break;
            }
        }
        if (RealPlayer.PlayerId == PlayerId)
            UpdatePlayerHUD();
    }

    public void UpdatePlayerHUD()
    {
        // The indexer throws KeyNotFoundException if the real player has no bonus entry, so this
        // only works after InitPlayers and before StopGame.
        HUDController.UpdateHUD(SelectedLevel.GetOwnedCastlesNr(RealPlayer.PlayerId), SelectedLevel.LevelModel.Castles.Count, PlayersBonus[RealPlayer.PlayerId]);
    }

    /// <summary>
    /// Returns base × (1 + bonus total + the player's own stat). For example, with baseStrength 10,
    /// bonuses 0.2 and Strength 0.3, the result is 10 × 1.5 = 15. Morale is then lowered by 1. A
    /// StatType outside 0–4 returns 0.
    /// </summary>
    public float GetPlayerStat(Guid playerId, int StatType)
    {
        float returnValue = 0;
        float bonusValue = 0;
        

        // A player with no bonus entry still gets a value here, built from the stat alone.
        if (PlayersBonus.ContainsKey(playerId))
        {
            bonusValue += PlayersBonus[playerId].GetBonusValue(StatType);
        }

        switch (StatType)
        {


            case 0://Strength
                bonusValue += (float)GetPlayerStats(playerId).Strength;
                returnValue = PlayerStats.baseStrength + (PlayerStats.baseStrength * bonusValue);
                break;
            case 1://Defense
                bonusValue += (float)GetPlayerStats(playerId).Defense;
                returnValue = PlayerStats.baseDefense + (PlayerStats.baseDefense * bonusValue);
                break;
            case 2://Hp Regen.
                bonusValue += (float)GetPlayerStats(playerId).HpRegen;
                returnValue = PlayerStats.baseHpRegen + (PlayerStats.baseHpRegen * bonusValue);
                break;
            case 3://Speed
                bonusValue += (float)GetPlayerStats(playerId).Speed;
                returnValue = PlayerStats.baseSpeed + (PlayerStats.baseSpeed * bonusValue);
                break;
            case 4://Morale
                bonusValue += (float)GetPlayerStats(playerId).Morale;
                returnValue = PlayerStats.baseMorale + (PlayerStats.baseMorale * bonusValue);
                returnValue--;
                break;
        }

        return returnValue;
    }

    /// <summary>
    /// Uses the same formula as GetPlayerStat, applied to the first player whose StartCastle equals
    /// castleId. It returns 0 when no player started on that castle.
    /// </summary>
    public float GetPlayerStatByStartCastle(int castleId, int StatType)
    {
        float returnValue = 0;
        float bonusValue = 0;

        for (int i = 0; i < Players.Count; i++)
        {
            if (Players[i].StartCastle == castleId)
            {

                if (PlayersBonus.ContainsKey(Players[i].PlayerId))
                {
                    bonusValue += PlayersBonus[Players[i].PlayerId].GetBonusValue(StatType);
                }

                switch (StatType)
                {


                    case 0://Strength
                        bonusValue += (float)GetPlayerStats(Players[i].PlayerId).Strength;
                        returnValue = PlayerStats.baseStrength + (PlayerStats.baseStrength * bonusValue);
                        break;
                    case 1://Defense
                        bonusValue += (float)GetPlayerStats(Players[i].PlayerId).Defense;
                        returnValue = PlayerStats.baseDefense + (PlayerStats.baseDefense * bonusValue);
                        break;
                    case 2://Hp Regen.
                        bonusValue += (float)GetPlayerStats(Players[i].PlayerId).HpRegen;
                        returnValue = PlayerStats.baseHpRegen + (PlayerStats.baseHpRegen * bonusValue);
                        break;
                    case 3://Speed
                        bonusValue += (float)GetPlayerStats(Players[i].PlayerId).Speed;
                        returnValue = PlayerStats.baseSpeed + (PlayerStats.baseSpeed * bonusValue);
                        break;
                    case 4://Morale
                        bonusValue += (float)GetPlayerStats(Players[i].PlayerId).Morale;
                        returnValue = PlayerStats.baseMorale + (PlayerStats.baseMorale * bonusValue);
                        returnValue--;
                        break;
                }

                return returnValue;
            }
        }

        return returnValue;
    }

    /// <summary>
    /// Compares each army's defence total with the other's attack total, where each total is the
    /// per-unit stat times the soldier count. For example, 10 soldiers with Str 2 and Def 1 against
    /// 4 with the same stats give nets of 10−8=2 and 4−20=−16. The second army is wiped out and the
    /// first keeps round(2/1)=2 soldiers, losing 8. When both nets are positive, no branch runs and
    /// both armies stay whole.
    /// </summary>
    public void BattleSolver(ArmyController fromArmy, ArmyController toArmy)
    {
        // A pooled "BattleInfo" marker is placed at the attacking leader's position and handed
        // back to the pool after 2 seconds.
        var battleInfoTransform = PathologicalGames.PoolManager.Pools["HUD"].Spawn("BattleInfo", Vector3.zero, Quaternion.identity);
        battleInfoTransform.GetComponent<BattleInfo>().Init(fromArmy.Leader.cTransform.position);
        PathologicalGames.PoolManager.Pools["HUD"].Despawn(battleInfoTransform, 2f);

        // Amount of Units x Attack Power
        float fromArmy_MilitaryStrength = GameController.Instance.GetPlayerStat(fromArmy.Owner.PlayerId, (int)PlayerStatsType.Str) * fromArmy.GetSoldiersNum();

        // Amount of Units x Attack Power
        float toArmy_MilitaryStrength = GameController.Instance.GetPlayerStat(toArmy.Owner.PlayerId, (int)PlayerStatsType.Str) * toArmy.GetSoldiersNum();

        // Amount of Units x Defense
        float fromArmy_DefEffectiveness = GameController.Instance.GetPlayerStat(fromArmy.Owner.PlayerId, (int)PlayerStatsType.Def) * fromArmy.GetSoldiersNum();

        // Amount of Units x Defense
        float toArmy_DefEffectiveness = GameController.Instance.GetPlayerStat(toArmy.Owner.PlayerId, (int)PlayerStatsType.Def) * toArmy.GetSoldiersNum();

        //player defense(armyA) - Military strength of enemy(armyB)
        float fromArmyNet = fromArmy_DefEffectiveness - toArmy_MilitaryStrength;

        //enemy defense(armyB) - Military strength of player(armyA)
        float toArmyNet = toArmy_DefEffectiveness - fromArmy_MilitaryStrength;

        // Both armies defeat each other
        if (fromArmyNet <= 0 && toArmyNet <= 0)
        {
            // When both nets are at or below zero, both armies are removed and each owner is
            // credited with the whole opposing army.
            fromArmy.Owner.PlayerGameStats.UnitsKilled += toArmy.GetSoldiersNum();
            toArmy.Owner.PlayerGameStats.UnitsKilled += fromArmy.GetSoldiersNum();
            fromArmy.ForceDespawn();
            toArmy.ForceDespawn();
        }
        // Player loses
        else if (fromArmyNet <= 0)
        {
            // Survivors are the leftover net defence divided by the per-unit defence, so each
            // survivor stands for one unit's worth of surplus defence.
            int survivors = Mathf.RoundToInt(toArmyNet / GameController.Instance.GetPlayerStat(toArmy.Owner.PlayerId, (int)PlayerStatsType.Def));
            // Clamping to at least 1 means the winning side always keeps a soldier, even when the
            // surplus rounds to 0.
            survivors = Mathf.Clamp(survivors, 1, 999999);

            // In the losing army's owner stats, the winner's soldier count minus the survivors is
            // added as kills, and the winner's owner gets the loser's full count.
            fromArmy.Owner.PlayerGameStats.UnitsKilled += toArmy.GetSoldiersNum() - survivors;
            toArmy.Owner.PlayerGameStats.UnitsKilled += fromArmy.GetSoldiersNum();
            fromArmy.ForceDespawn();
            toArmy.DespawnSoldiers(toArmy.GetSoldiersNum() - survivors);
            // Collision is switched off on the winner's leader once the fight has been resolved.
            toArmy.Leader.SoldierCollision = false;
        }
        // Enemy loses
        else if (toArmyNet <= 0)
        {
            int survivors = Mathf.RoundToInt(fromArmyNet / GameController.Instance.GetPlayerStat(fromArmy.Owner.PlayerId, (int)PlayerStatsType.Def));
            survivors = Mathf.Clamp(survivors, 1, 999999);

            toArmy.Owner.PlayerGameStats.UnitsKilled += fromArmy.GetSoldiersNum() - survivors;
            fromArmy.Owner.PlayerGameStats.UnitsKilled += toArmy.GetSoldiersNum();
            toArmy.ForceDespawn();
            // Keeps the survivors by despawning the rest of the winning army's soldiers; the loser
            // was already removed whole.
            fromArmy.DespawnSoldiers(fromArmy.GetSoldiersNum() - survivors);
            fromArmy.Leader.SoldierCollision = false;
        }


        // The battle sound plays only when the real player owns one of the two armies, whatever
        // the outcome.
        if (fromArmy.Owner.PlayerId == RealPlayer.PlayerId || toArmy.Owner.PlayerId == RealPlayer.PlayerId)
        {
            MasterAudio.PlaySound("Battle");
        }
    }
}
