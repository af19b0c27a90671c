/*
 * Tests of the score server client. Boot starts with the Google login failing, so each test
 * registers or logs in its own players through NQGameCeneter. Call turns the client's callback
 * style into a plain return by stepping frames until the answer arrives. The tests then read the
 * one filled event inside each QGCActionData. One test instead lets the Google login run and
 * follows a won match to the leaderboard window's grids. Others check NQGame's authed state and
 * its two score lists after its login.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A platform login on the score server and the grids; the score server client (NQGameCeneter, NQGame) against the stand-in.</summary>
public class ServerTests : SceneTest
{
    static NQGameCeneter Qgc => NQGameCeneter.Instance;

    /// <summary>Starts without the Google login, so that each test logs in to the score server by itself.</summary>
    static void Boot()
    {
        // The variable is set before Start, so the start makes no Google sign-in and the client
        // has no player until the test registers one.
        Environment.SetEnvironmentVariable("GAME_GOOGLE_FAIL", "1");
        Start();
    }

    /// <summary>Runs one client call and the frames its answer needs; returns what its callback got.</summary>
    static QGCActionData Call(Action<Action<QGCActionData>> call)
    {
        // got stays null until the callback fires. At most ten steps of 1/30 s are run, about a
        // third of a second. NotNull fails the test if no answer came by then.
        QGCActionData got = null;
        call(a => got = a);
        for (int i = 0; i < 10 && got == null; i++) FrameDriver.Step(1f / 30f);
        Assert.NotNull(got);
        return got;
    }

    static void Register(string name, int score = -1)
    {
        // Each name is registered with the ANDROID prefix and the password "pw", which the later
        // NQGame logins reuse. A null ErrorInfo means the server accepted it. A score is sent only
        // when one is given, since -1 marks none.
        Assert.Null(Call(cb => Qgc.Register("ANDROID" + name, "pw", name, cb)).QGCRegisterEvent.ErrorInfo);
        if (score >= 0) Assert.Null(Call(cb => Qgc.SubmitScore(score, SceneBuilder.LeaderboardId, cb)).QGCGetPlayerScoreEvent.ErrorInfo);
    }

    [Fact]
    public void AGoogleLoginRegistersOnTheScoreServerAndAWonMatchIsListedOnTheGlobalAndAndroidGrids()
    {
        // Unlike the other tests, this one calls Start directly so the Google login runs. The
        // server username is the Google player id with the ANDROID prefix.
        Start(1f);
        Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.State);
        Assert.True(NQGame.Instance.IsAuthed);
        GooglePlayerTemplate player = GooglePlayManager.Instance.player;
        Assert.Equal("ANDROID" + player.playerId, Qgc.Player.PlayerUsername);

        // Winning level 1 and half a second more of frames let the match score be sent before the
        // leaderboard window opens.
        WinLevel(1);
        FrameDriver.Run(0.5f);
        string total = Global.GetTotalScore().ToString();
        Send("Dialogs", "ShowWindow", DialogController.LEADERBOARDS_DLG);
        foreach (string grid in new[] { "Global", "Android" })
        {
            // Each grid must hold exactly one row, this player's. Name, score and icon are joined
            // into one string so a single assert checks all three. The icon name is the grid name
            // plus "Icon".
            LBViewItem row = Assert.Single(GameObject.Find("Leaderboards/" + grid).GetComponentsInChildren<LBViewItem>());
            Assert.Equal(player.name + " " + total + " " + grid + "Icon", row.UserName.text + " " + row.UserScore.text + " " + row.PlatformIco.spriteName);
        }
    }

    [Fact]
    public void AFirstLoginFailsThenTheRegisteredPlayerLogsInAndAWrongPasswordFails()
    {
        Boot();
        // Logging in before registering gives 401 and leaves the client logged out. After
        // Register, the display name is the bare name and the platform is the ANDROID prefix.
        // Registering the same username again with another password returns an error.
        QGCLoginEvent first = Call(cb => Qgc.Login("ANDROIDcid", "pw", cb)).QGCLoginEvent;
        Assert.Equal("401 Unauthorized", first.ErrorInfo.ErrorMessage);
        Assert.False(Qgc.IsLoggedIn());
        Register("cid");
        Assert.Equal("cid", Qgc.Player.PlayerDisplayName);
        Assert.Equal("ANDROID", Qgc.Player.PlayerPlatform);
        Assert.NotNull(Call(cb => Qgc.Register("ANDROIDcid", "other", "cid2", cb)).QGCRegisterEvent.ErrorInfo);

        // NQGame.Login takes the name without the prefix. The right password sets IsAuthed, and a
        // wrong one clears it again.
        NQGame.Instance.Login("cid", "pw");
        FrameDriver.Run(0.2f);
        Assert.True(NQGame.Instance.IsAuthed);
        NQGame.Instance.Login("cid", "nope");
        FrameDriver.Run(0.2f);
        Assert.False(NQGame.Instance.IsAuthed);
    }

    [Fact]
    public void ANegativeScoreIsRefusedByTheClient()
    {
        Boot();
        Register("dan");
        bool answered = false;
        // The callback never runs for a negative score and the board stays empty, so the client
        // drops the value.
        Qgc.SubmitScore(-5, SceneBuilder.LeaderboardId, a => answered = true);
        FrameDriver.Run(0.2f);
        Assert.False(answered);
        Assert.Empty(Call(cb => Qgc.GetAllScores(SceneBuilder.LeaderboardId, cb)).QGCGetAllScoresEvent.PlayerScores);
    }

    [Fact]
    public void EveryCallFailingOverHttpGivesItsEventWithErrorInfo()
    {
        Boot();
        Register("eve");
        // Appending a path segment to BaseUrl sends every following call to an address the server
        // answers with 404.
        Qgc.BaseUrl += "/gone";
        Action<Action<QGCActionData>>[] calls =
        {
            cb => Qgc.Login("ANDROIDeve", "pw", cb), cb => Qgc.Register("ANDROIDx", "pw", "x", cb),
            cb => Qgc.UpdatePlayer("pw", "eve", "", "", "", "", "", "", cb), cb => Qgc.GetPlayerProfile(cb),
            cb => Qgc.UpdatePlayerProfile("{}", cb), cb => Qgc.SubmitScore(1, cb), cb => Qgc.GetPlayerScore(cb),
            cb => Qgc.GetAllScores(cb), cb => Qgc.GetAllAchievements(cb), cb => Qgc.GetAchievement("1", cb),
            cb => Qgc.UnlockAchievement("1", cb), cb => Qgc.SubmitAchievement("1", 1, cb),
            cb => Qgc.CheckSKU(new QGCIap(), cb),
        };
        foreach (var call in calls)
        {
            QGCActionData a = Call(call);
            // Each QGCActionData is read by reflection. Exactly one of its properties must be
            // non-null, the event of that call, and its ErrorInfo must carry the 404 message. This
            // shows each call reports its failure through its own event.
            object evt = typeof(QGCActionData).GetProperties().Select(p => p.GetValue(a)).Single(v => v != null);
            QGCErrorInfo error = (QGCErrorInfo)evt.GetType().GetProperty("ErrorInfo").GetValue(evt);
            Assert.Equal("404 Not Found", error.ErrorMessage);
        }
    }

    [Fact]
    public void AchievementsAndTheProfileAreKeptPerPlayer()
    {
        Boot();
        Register("hal");
        GameAchievement ach = GlobalController.Instance.GameAchievements[0];
        string code = ach.Id.ToString();
        // Submitting one less than the activation amount leaves the achievement locked, and one
        // more unlocks it, so submits add up.
        QGCAchievementProgress p = Call(cb => Qgc.SubmitAchievement(code, ach.ActivationAmmount - 1, cb)).QGCAchievementSubmitEvent.AchievementProgress;
        Assert.False(p.AchievementUnlocked);
        Assert.True(Call(cb => Qgc.SubmitAchievement(code, 1, cb)).QGCAchievementSubmitEvent.AchievementProgress.AchievementUnlocked);
        Assert.True(Call(cb => Qgc.GetAchievement(code, cb)).QGCGetPlayerAchievementEvent.Achievement.AchievementUnlocked);
        // The server lists every achievement of the game, with only the one unlocked.
        var all = Call(cb => Qgc.GetAllAchievements(cb)).QGCGetAllAchievementsEvent.Achievements;
        Assert.Equal(GlobalController.Instance.GameAchievements.Count, all.Count);
        Assert.Single(all, a => a.AchievementUnlocked);
        // A fresh player has no profile, so reading it gives an error until UpdatePlayerProfile
        // stores the JSON. The JSON then comes back unchanged.
        Assert.NotNull(Call(cb => Qgc.GetPlayerProfile(cb)).QGCGetPlayerProfileEvent.ErrorInfo);
        Call(cb => Qgc.UpdatePlayerProfile("{\"lvl\":3}", cb));
        Assert.Equal("{\"lvl\":3}", Call(cb => Qgc.GetPlayerProfile(cb)).QGCGetPlayerProfileEvent.PlayerProfile.Profile);

        // Registering a second player makes it the client's current player. Its profile read fails
        // with 404, so profiles are kept per player. UpdatePlayer renames the current player.
        Register("ivy");
        Assert.Null(Call(cb => Qgc.UnlockAchievement(code, cb)).QGCAchievementUnlockedEvent.ErrorInfo);
        Assert.Equal("Ivy", Call(cb => Qgc.UpdatePlayer("pw2", "Ivy", "", "", "", "", "", "", cb)).QGCUpdatePlayerEvent.Player.PlayerDisplayName);
        Assert.Equal("404 Not Found", Call(cb => Qgc.GetPlayerProfile(cb)).QGCGetPlayerProfileEvent.ErrorInfo.ErrorMessage);
    }

    [Fact]
    public void ScorePagesAreListedBestFirst()
    {
        Boot();
        // Five players each submit one score. p4, registered last with 20, then submits 1 and the
        // answer still carries 20, so a lower score does not replace a higher one.
        int[] scores = { 30, 50, 10, 40, 20 };
        for (int i = 0; i < scores.Length; i++) Register("p" + i, scores[i]);
        Assert.Equal(20, Call(cb => Qgc.SubmitScore(1, cb)).QGCGetPlayerScoreEvent.PlayerScore.PlayerScore);
        // Pages of two are read by index from 0. Best first, the scores 50, 40, 30, 20, 10 give
        // p1,p3 then p0,p4 then p2, and page 3 is empty. Each entry is the name followed by the
        // score, so p150 is p1 with 50.
        Func<int, string> page = n => string.Join(",", Call(cb => Qgc.GetAllScores(SceneBuilder.LeaderboardId, n, 2, cb))
            .QGCGetAllScoresEvent.PlayerScores.Select(s => s.PlayerDisplayName + s.PlayerScore));
        Assert.Equal("p150,p340", page(0));
        Assert.Equal("p030,p420", page(1));
        Assert.Equal("p210", page(2));
        Assert.Equal("", page(3));
    }

    [Fact]
    public void TheGlobalAndMultiplayerBoardsAreKeptApart()
    {
        Boot();
        Register("fay", 300);
        Register("gus", 100);
        // gus, registered last, is the current player, so his 700 goes to the multiplayer board.
        // NQGame's login then fills GameScores from the global board and GameMScores from the
        // multiplayer board, and gus's global score stays 100.
        Assert.Null(Call(cb => Qgc.SubmitScore(700, SceneBuilder.MLeaderboardId, cb)).QGCGetPlayerScoreEvent.ErrorInfo);
        NQGame.Instance.Login("gus", "pw");
        FrameDriver.Run(0.2f);
        Assert.Equal(new[] { "fay 300", "gus 100" }, NQGame.Instance.GameScores.Select(d => d.UserName + " " + d.UserScore));
        Assert.Equal(new[] { "gus 700" }, NQGame.Instance.GameMScores.Select(d => d.UserName + " " + d.UserScore));
        Assert.Equal(100, Call(cb => Qgc.GetPlayerScore(SceneBuilder.LeaderboardId, cb)).QGCGetPlayerScoreEvent.PlayerScore.PlayerScore);
    }
}
