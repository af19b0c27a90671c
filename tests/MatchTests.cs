/*
 * Match facts start a level the way a player does, by tapping a map marker, then advance simulated
 * time with FrameDriver and inspect the controllers reached through Gc. Several facts turn the AI
 * off or pause the game first, so only the step under test changes soldiers or owners. Others call
 * Siege, Capture, BattleSolver, StartAttack or setAsAI directly to set up exact positions. Two
 * facts check pure rules: the star table and the end-of-game rewards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The match through the host's scene builder, then its rules.
/// </summary>
public class MatchTests : SceneTest
{
    /// <summary>Starts the game and a level from its map marker.</summary>
    private static LevelController StartLevel(int id)
    {
        Start();
        // A level above 1 is locked until the one before it has a best score, so a minimal result
        // (score 10, one star) is recorded first.
        if (id > 1)
            GlobalController.Instance.SetLevelBestScore(id - 1, 10, 1);
        Send("Map/Level" + id, "LevelClick");
        // One frame at 30 fps is stepped after the tap; MapTapStartsLevel expects the match to be
        // Started after the same single step.
        FrameDriver.Step(1f / 30f);
        return Gc.SelectedLevel;
    }

    /// <summary>
    /// The real player's first castle; in level 1 it is their only castle at the start.
    /// </summary>
    private static CastleController Own(LevelController level) => level.GetCastleControllers(Gc.RealPlayer.PlayerId)[0];

    /// <summary>
    /// The second entry in Players is the computer opponent in these facts.
    /// </summary>
    private static PlayerController Ai => Gc.Players[1];

    private static LevelHUD Marker(int id) => GameObject.Find("Map/Level" + id).GetComponent<LevelHUD>();

    /// <summary>Runs frames until the match is over or the time is up.</summary>
    private static void RunUntilEnd(float seconds, Action each = null)
    {
        // Each pass advances one second, and the loop stops once the state is back to Idle or the
        // budget runs out. With 600, at most 600 seconds are simulated. The callback runs before
        // each second's frames.
        for (float t = 0; t < seconds && Gc.GameState != GameState.Idle; t += 1f)
        {
            each?.Invoke();
            FrameDriver.Run(1f);
        }
    }

    [Fact]
    public void MapTapStartsLevel()
    {
        Start();
        // Marker 0 is the tutorial and shows "T" instead of a number; level 3 is still locked, so
        // tapping it leaves the game Idle.
        Assert.Equal("T", Marker(0).LevelNr.text);
        Assert.Equal("3", Marker(3).LevelNr.text);
        Assert.True(Marker(3).LockedGrp.activeSelf);
        Assert.False(Marker(1).LockedGrp.activeSelf);
        Send("Map/Level3", "LevelClick");
        Assert.Equal(GameState.Idle, Gc.GameState);

        Send("Map/Level1", "LevelClick");
        FrameDriver.Step(1f / 30f);
        LevelController level = Gc.SelectedLevel;
        Assert.Equal(GameState.Started, Gc.GameState);
        Assert.Equal(1, level.LevelId);
        // The map must be hidden or gone once the match runs.
        Assert.False(GameObject.Find("Map") != null && GameObject.Find("Map").activeSelf);
        // Level 1 starts with one castle for each side, four neutral castles and 10 soldiers at
        // home, so the HUD shows 1/6.
        Assert.Equal(1, level.GetOwnedCastlesNr(Gc.RealPlayer.PlayerId));
        Assert.Equal(1, level.GetOwnedCastlesNr(Ai.PlayerId));
        Assert.Equal(4, level.GetOwnedCastlesNr(Gc.NeutralPlayer.PlayerId));
        Assert.Equal("10", Own(level).CastleView.CastleHUD.ArmyNr.text);
        Assert.Equal("1/6", Gc.HUDController.CastlesNr.text);
    }

    [Fact]
    public void MatchWonWithTaps()
    {
        LevelController level = StartLevel(1);
        Ai.IsAiActive = false;
        // A tap on an enemy castle with nothing selected does nothing.
        Send("HudInput", "CastleTap", level.GetCastleControllers(Ai.PlayerId)[0].CastleId);
        Assert.Empty(level.Armies);
        int credits = GlobalController.Instance.PlayerCredits;
        // Every 4 seconds: select every own castle and tap the weakest castle of another owner.
        int second = 0;
        RunUntilEnd(600, () =>
        {
            // Acts at seconds 0, 4, 8 and so on, which leaves time for the armies to arrive
            // between rounds.
            if (second++ % 4 != 0) return;
            var own = level.GetCastleControllers(Gc.RealPlayer.PlayerId);
            // Neutral castles count as targets too, because any castle the player does not own is
            // a candidate.
            var target = level.GetNotOwnedCastleControllers(Gc.RealPlayer.PlayerId).OrderBy(c => c.Soldiers).FirstOrDefault();
            if (target == null) return;
            // Tapping the own castles selects them as senders; the last tap on the target launches
            // the attack.
            foreach (var c in own) Send("HudInput", "CastleTap", c.CastleId);
            Send("HudInput", "CastleTap", target.CastleId);
        });
        Assert.Equal(GameState.Idle, Gc.GameState);
        Assert.True(Gc.RealPlayer.IsAlive);
        Assert.False(Ai.IsAlive);
        Assert.True(Gc.MenuFSM.FsmVariables.GetFsmInt("GainedStars").Value > 0);
        // At least 200 credits, because achievements may add more on top of the win payment.
        Assert.True(GlobalController.Instance.PlayerCredits >= credits + 200);
        Assert.True(GlobalController.Instance.PlayerConf.IsLevelUnlocked(2));
    }

    [Fact]
    public void MatchLost()
    {
        LevelController level = StartLevel(1);
        CastleController aiCastle = level.GetCastleControllers(Ai.PlayerId)[0];
        // The AI gets a 300-soldier lead and is reactivated with setAsAI, so the human loses
        // without any input.
        aiCastle.Soldiers = 300;
        Ai.setAsAI(100f, 2f);
        int credits = GlobalController.Instance.PlayerCredits;
        RunUntilEnd(600);
        Assert.Equal(GameState.Idle, Gc.GameState);
        Assert.False(Gc.RealPlayer.IsAlive);
        // A loss pays 20 credits and 0 of the second reward, and adds RewardExpLoose experience to
        // a profile that started at 0.
        Assert.Equal("20 <sprite=1>  0 <sprite=0>", Gc.MenuFSM.FsmVariables.GetFsmString("GainedCredits").Value);
        Assert.Equal(credits + 20, GlobalController.Instance.PlayerCredits);
        Assert.Equal(level.LevelModel.RewardExpLoose, (int)Conf.LevelProgress);
        Assert.False(GlobalController.Instance.PlayerConf.IsLevelUnlocked(2));
    }

    [Fact]
    public void PauseResumeStopRestartNext()
    {
        LevelController level = StartLevel(1);
        CastleController own = Own(level);
        // While paused, ten seconds bring no growth; after resuming, five seconds must add
        // soldiers.
        Send("Game", "PauseGame");
        Assert.Equal(GameState.Paused, Gc.GameState);
        int soldiers = own.Soldiers;
        FrameDriver.Run(10f);
        Assert.Equal(soldiers, own.Soldiers);
        Send("Game", "ResumeGame");
        FrameDriver.Run(5f);
        Assert.True(own.Soldiers > soldiers);

        // Restart resets the level, so the own castle is back to its 10 starting soldiers.
        Send("Game", "RestartGame");
        Assert.Equal(GameState.Started, Gc.GameState);
        Assert.Equal(10, Own(level).Soldiers);

        // Stopping returns to the map and empties the level of neutral castles.
        Send("Game", "StopGame");
        Assert.Equal(GameState.Idle, Gc.GameState);
        Assert.True(GameObject.Find("Map").activeSelf);
        Assert.Empty(level.GetCastleControllers(Gc.NeutralPlayer.PlayerId));

        // Next level from the result screen of a won match.
        WinLevel(1);
        Assert.Equal(GameState.Idle, Gc.GameState);
        // StartNextGame on the win screen opens level 2 with three players and one bonus entry per
        // player; level 2 has no neutral castle.
        Send("Game", "StartNextGame");
        Assert.Equal(2, Gc.SelectedLevel.LevelId);
        Assert.Equal(GameState.Started, Gc.GameState);
        Assert.Equal(3, Gc.Players.Count);
        Assert.Equal(Gc.Players.Count, Gc.PlayersBonus.Count);
        Assert.Equal(0, level.GetOwnedCastlesNr(Gc.NeutralPlayer.PlayerId));
    }

    [Fact]
    public void TutorialGatesAttacksAtStep6()
    {
        LevelController level = StartLevel(0);
        PlayMakerFSM fsm = GameObject.Find("Tutorial").GetComponent<PlayMakerFSM>();
        // The tutorial starts with the AI off and a +60% attack bonus.
        Assert.False(Ai.IsAiActive);
        Assert.Equal("+60%", Gc.HUDController.AttackBonus.text);
        CastleController own = Own(level);
        CastleController neutral = level.GetCastleControllers(Gc.NeutralPlayer.PlayerId)[0];
        // A neutral castle is handed to the player before the step is set to 6, so there are two
        // own castles to work with.
        neutral.Capture(Gc.RealPlayer, 5);
        fsm.FsmVariables.GetFsmInt("TutorialStep").Value = 6;

        // At step 6, selecting only the home castle does not allow an attack, and tapping the
        // enemy launches nothing.
        Send("HudInput", "CastleTap", own.CastleId);
        Assert.False(level.AttackAllowed);
        CastleController enemy = level.GetCastleControllers(Ai.PlayerId)[0];
        Send("HudInput", "CastleTap", enemy.CastleId);
        Assert.Empty(level.Armies);

        // With the captured castle also selected, attacks are allowed, and one army leaves from
        // each of the two selected castles.
        Send("HudInput", "CastleTap", neutral.CastleId);
        Assert.True(level.AttackAllowed);
        Send("HudInput", "CastleTap", enemy.CastleId);
        Assert.Equal(2, level.Armies.Count);
    }

    [Fact]
    public void CastleGrowsByRegenUpToCapacity()
    {
        LevelController level = StartLevel(1);
        Ai.IsAiActive = false;
        CastleController own = Own(level);
        // Grow time is baseHpTime divided by the regen stat, but never below minHpTime.
        float regen = Gc.GetPlayerStat(Gc.RealPlayer.PlayerId, (int)PlayerStatsType.Regen);
        Assert.Equal(Mathf.Max(PlayerStats.baseHpTime / regen, PlayerStats.minHpTime), own.GetGrowTime(), 3);
        int before = own.Soldiers;
        // Four grow periods plus a 0.05 s margin must add exactly four soldiers.
        FrameDriver.Run(own.GetGrowTime() * 4 + 0.05f);
        Assert.Equal(before + 4, own.Soldiers);

        // Forty RegenEnch bonuses push regen so high that grow time is held at minHpTime.
        for (int i = 0; i < 40; i++)
            Gc.AddPlayerBonus(Gc.RealPlayer.PlayerId, new CastleBonus { CastleBonusType = CastleBonusType.RegenEnch });
        Assert.Equal(PlayerStats.minHpTime, own.GetGrowTime(), 3);

        // After a minute the own castle stops at capacity, while the neutral castle stays at its
        // starting soldiers and does not grow.
        FrameDriver.Run(60f);
        Assert.Equal(own.CastleModel.SoldiersCapacity, own.Soldiers);
        CastleController neutral = level.GetCastleControllers(Gc.NeutralPlayer.PlayerId)[0];
        Assert.Equal(neutral.CastleModel.Soldiers, neutral.Soldiers);
    }

    [Fact]
    public void SiegeWonAndLostAndCaptureMovesBonuses()
    {
        LevelController level = StartLevel(1);
        PlayerController human = Gc.RealPlayer;
        CastleController target = level.GetCastle(2); // neutral, Attack bonus, 5 soldiers
        // Worked sieges: 4 attackers against 5 defenders leaves neutral with 1. Then 9 against 1
        // captures the castle with 9 - 1 = 8. Eight AI soldiers against 8 leaves the human owner
        // with 0, and 3 against 0 hands the castle to the AI.
        target.Siege(human, 4);
        Assert.Equal(Gc.NeutralPlayer, target.Owner);
        Assert.Equal(1, target.Soldiers);

        target.Siege(human, 9);
        Assert.Equal(human, target.Owner);
        Assert.Equal(8, target.Soldiers);
        Assert.Equal(2, human.OwnedCastles);
        Assert.Equal(1, (int)human.PlayerGameStats.BasesCaptured);
        Assert.Equal(1, (int)Gc.NeutralPlayer.PlayerGameStats.BasesLost);
        // Taking the castle moves its bonus to the new owner, and the HUD shows the +5% and 2/6
        // right away.
        Assert.Contains(target.CastleModel.CastleBonuses[0], Gc.PlayersBonus[human.PlayerId].CastleBonuses);
        Assert.Equal("+5%", Gc.HUDController.AttackBonus.text);
        Assert.Equal("2/6", Gc.HUDController.CastlesNr.text);

        target.Siege(Ai, 8);
        Assert.Equal(human, target.Owner);
        Assert.Equal(0, target.Soldiers);
        target.Siege(Ai, 3);
        Assert.Equal(Ai, target.Owner);
        Assert.DoesNotContain(target.CastleModel.CastleBonuses[0], Gc.PlayersBonus[human.PlayerId].CastleBonuses);
        Assert.Contains(target.CastleModel.CastleBonuses[0], Gc.PlayersBonus[Ai.PlayerId].CastleBonuses);
        Assert.Equal(1, (int)human.PlayerGameStats.BasesLost);
    }

    [Fact]
    public void BattleSolverOutcomes()
    {
        LevelController level = StartLevel(1);
        // The game is paused so that only BattleSolver changes armies. The AI's stats are cloned
        // from the human's, so both sides fight with equal stats.
        Gc.PauseGame();
        PlayerController human = Gc.RealPlayer;
        Ai.PlayerStats = human.PlayerStats.Clone();
        CastleController a = Own(level), b = level.GetCastleControllers(Ai.PlayerId)[0];
        Func<PlayerController, CastleController, CastleController, int, ArmyController> spawn =
            (p, from, to, n) => ArmyController.Spawn(level, p, to, level.GetRoute(from, to), n);
        float aiStr = Gc.GetPlayerStat(Ai.PlayerId, (int)PlayerStatsType.Str), aiDef = Gc.GetPlayerStat(Ai.PlayerId, (int)PlayerStatsType.Def);
        float hStr = Gc.GetPlayerStat(human.PlayerId, (int)PlayerStatsType.Str), hDef = Gc.GetPlayerStat(human.PlayerId, (int)PlayerStatsType.Def);

        // Equal armies defeat each other.
        ArmyController x = spawn(human, a, b, 10), y = spawn(Ai, b, a, 10);
        // Ten soldiers against ten kills both armies, and the human's spawned-army count drops
        // back to 0.
        Gc.BattleSolver(x, y);
        Assert.False(x.IsAlive);
        Assert.False(y.IsAlive);
        Assert.Equal(0, human.SpawnedArmies);

        // The bigger army wins and keeps net / own defence soldiers.
        x = spawn(human, a, b, 20);
        y = spawn(Ai, b, a, 5);
        Gc.BattleSolver(x, y);
        Assert.False(y.IsAlive);
        // The winner keeps (own defence times own soldiers minus the enemy's strength times
        // theirs) divided by own defence, rounded. If Def and Str were both 1, 20 against 5 would
        // leave 15.
        Assert.Equal(Mathf.RoundToInt((hDef * 20 - aiStr * 5) / hDef), x.GetSoldiersNum());
        Assert.False(x.Leader.SoldierCollision);

        // The survivor from the previous round is removed before the reverse case.
        x.ForceDespawn();
        x = spawn(human, a, b, 5);
        y = spawn(Ai, b, a, 20);
        Gc.BattleSolver(x, y);
        Assert.False(x.IsAlive);
        Assert.Equal(Mathf.RoundToInt((aiDef * 20 - hStr * 5) / aiDef), y.GetSoldiersNum());
    }

    [Fact]
    public void ArmiesMarchAndClash()
    {
        LevelController level = StartLevel(1);
        Ai.IsAiActive = false;
        CastleController own = Own(level), enemy = level.GetCastleControllers(Ai.PlayerId)[0];
        // Each side attacks the other's castle, and marching for the distance divided by the AI's
        // Speed stat brings the armies to their clash.
        level.StartAttack(Gc.RealPlayer, enemy, new List<CastleController> { own });
        level.StartAttack(Ai, own, new List<CastleController> { enemy });
        Assert.Equal(2, level.Armies.Count);
        Assert.Equal(1, Gc.RealPlayer.SpawnedArmies);
        FrameDriver.Run(level.GetCastleDistance(own, enemy) / Gc.GetPlayerStat(Ai.PlayerId, (int)PlayerStatsType.Speed));
        // At most one army is left after the clash, and the human is credited with kills.
        Assert.True(level.Armies.Count < 2);
        Assert.True((int)Gc.RealPlayer.PlayerGameStats.UnitsKilled > 0);
    }

    [Fact]
    public void AiAttacksNearestAffordableAndDefends()
    {
        LevelController level = StartLevel(1);
        CastleController home = level.GetCastleControllers(Ai.PlayerId)[0];
        // With 200 soldiers and setAsAI(1000f, 0.5f), the AI attacks within 0.6 s, aims at the
        // nearest castle it does not own and sends half: 100.
        home.Soldiers = 200;
        Ai.setAsAI(1000f, 0.5f);
        FrameDriver.Run(0.6f);
        var army = Assert.Single(level.Armies);
        Assert.Equal(Ai, army.Owner);
        float nearest = level.GetNotOwnedCastleControllers(Ai.PlayerId).Min(c => level.GetCastleDistance(home, c));
        Assert.Equal(nearest, level.GetCastleDistance(home, army.Target));
        Assert.Equal(100, army.GetSoldiersNum());

        // Defence: the weakest castle at exactly its capacity sends half to the strongest.
        level.StopGame();
        // A fresh StartLevel gives a clean level. The AI then holds castle 5 with 30 soldiers and
        // home at 30, and a single 15-soldier army is expected.
        level = StartLevel(1);
        home = level.GetCastleControllers(Ai.PlayerId)[0];
        CastleController second = level.GetCastle(5);
        second.Capture(Ai, 30);
        home.Soldiers = 30;
        Ai.setAsAI(0.5f, 1000f);
        FrameDriver.Run(0.6f);
        army = Assert.Single(level.Armies);
        Assert.Equal(15, army.GetSoldiersNum());

        // Two weak targets in one attack: each is taken on by a castle of its own.
        level.StopGame();
        level = StartLevel(1);
        level.GetCastle(5).Capture(Ai, 10);
        level.GetCastleControllers(Ai.PlayerId)[0].Soldiers = 10;
        // Every castle the AI does not own is set to 1 soldier, and the AI must send two armies,
        // each starting from a different castle.
        foreach (CastleController c in level.GetNotOwnedCastleControllers(Ai.PlayerId)) c.Soldiers = 1;
        Ai.setAsAI(1000f, 0.5f);
        FrameDriver.Run(0.6f);
        Assert.Equal(2, level.Armies.Count);
        Assert.Equal(2, level.Armies.Select(a => a.Route.Route[0]).Distinct().Count());
    }

    [Fact]
    public void StarsFallWithTheShareOfBasesLost()
    {
        // With 10 bases at the start: 0 to 3 lost gives 3 stars, 4 to 5 gives 2, 6 to 8 gives 1
        // and 9 to 10 gives 0.
        GameStatistics gs = new GameStatistics { BasesAtGameStart = 10 };
        string stars = "";
        for (int lost = 0; lost <= 10; lost++)
        {
            gs.BasesLost = lost;
            stars += (int)gs.Stars;
        }
        Assert.Equal("33332211100", stars);
    }

    [Fact]
    public void MonitorEndsWhenOnePlayerIsLeft()
    {
        LevelController level = StartLevel(2);
        Gc.PauseGame();
        // Level 2 has three players. Handing the third player's castles to neutral eliminates that
        // player, but the match goes on because two players remain.
        foreach (var c in level.GetCastleControllers(Gc.Players[2].PlayerId)) c.Capture(Gc.NeutralPlayer, 1);
        Gc.ResumeGame();
        // The 1.1 s runs give the end-of-match check a chance to notice the change.
        FrameDriver.Run(1.1f);
        Assert.False(Gc.Players[2].IsAlive);
        Assert.Equal(GameState.Started, Gc.GameState);
        // Taking the AI's last castles leaves only the human, so the match ends and the game
        // returns to Idle.
        foreach (var c in level.GetCastleControllers(Ai.PlayerId)) c.Capture(Gc.RealPlayer, 1);
        FrameDriver.Run(1.1f);
        Assert.Equal(GameState.Idle, Gc.GameState);
        Assert.True(Gc.RealPlayer.IsAlive);
    }

    [Fact]
    public void EndGameRewards()
    {
        Start();
        GlobalController g = GlobalController.Instance;
        WinLevel(1);
        LevelController level = Gc.SelectedLevel;
        // First win: win credits plus the first-win bonus (achievements may add more), best score and stars kept.
        Assert.Equal("200 <sprite=1>  1 <sprite=0>", Gc.MenuFSM.FsmVariables.GetFsmString("GainedCredits").Value);
        Assert.True(g.PlayerCredits >= 200);
        Assert.True(g.GetLevelBestScore(1) > 0);
        Assert.Equal(Gc.MenuFSM.FsmVariables.GetFsmInt("GainedStars").Value, g.PlayerConf.GetGainedStars(1));

        Send("Game", "RestartGame");
        // Giving the AI's castle to the player ends the restarted match after the next check.
        level.GetCastleControllers(Ai.PlayerId)[0].Capture(Gc.RealPlayer, 1);
        FrameDriver.Run(1.1f);
        Assert.Equal("100 <sprite=1>  1 <sprite=0>", Gc.MenuFSM.FsmVariables.GetFsmString("GainedCredits").Value);

        // Two wins are counted, and experience grows by at least RewardExpWin for each of them.
        Assert.Equal(2, (int)g.PlayerConf.GamePlayStatistics.GameWins);
        Assert.True(g.PlayerConf.LevelProgress >= 2 * level.LevelModel.RewardExpWin);

        // Back on the map, the won level shows its stars and the next one is open.
        Send("Game", "StopGame");
        // The map marker shows the first star for any win and the second star only when more than
        // one star was gained.
        Assert.True(Marker(1).Star1.activeSelf);
        Assert.Equal(g.PlayerConf.GetGainedStars(1) > 1, Marker(1).Star2.activeSelf);
        Assert.False(Marker(2).LockedGrp.activeSelf);
    }
}
