using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Base of the test classes: each test starts the game through the host's scene builder on a device of its own (a
/// fresh preferences file, which survives a restart) with the default settings unless it sets one, and must end
/// without an error reported by the frames.
/// </summary>
public abstract class SceneTest : IDisposable
{
    static readonly string[] Settings = { "GAME_PLATFORM", "GAME_GOOGLE_FAIL", "GAME_TWITTER_REFUSE", "GAME_FB_CANCEL", "GAME_FB_USER", "GAME_AD_RESULT", "GAME_RATE_ANSWER" };
    readonly string prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".txt");

    protected static GameController Gc => GameController.Instance;
    protected static GlobalController Global => GlobalController.Instance;
    protected static PlayerConf Conf => GlobalController.Instance.PlayerConf;

    protected SceneTest()
    {
        foreach (string s in Settings) Environment.SetEnvironmentVariable(s, null);
        Environment.SetEnvironmentVariable("GAME_PREFS", prefs);
        AndroidInAppPurchaseManager.PaidForTests = false;
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_PREFS", null);
        File.Delete(prefs);
        Assert.Empty(FrameDriver.Errors);
    }

    /// <summary>Starts (or restarts) the game and runs its first frames.</summary>
    protected static SceneBuilder Start(float seconds = 0.5f)
    {
        SceneBuilder scene = SceneBuilder.Build();
        FrameDriver.Run(seconds);
        return scene;
    }

    /// <summary>What a button does: a message to a scene object; then one frame.</summary>
    protected static void Send(string obj, string method, object arg = null)
    {
        GameObject go = GameObject.Find(obj);
        if (arg == null) go.SendMessage(method); else go.SendMessage(method, arg);
        FrameDriver.Step(1f / 30f);
    }

    /// <summary>Taps a level's map marker and wins its match by taking the AI's castle.</summary>
    protected static void WinLevel(int id)
    {
        Send("Map/Level" + id, "LevelClick");
        Gc.SelectedLevel.GetCastleControllers(Gc.Players[1].PlayerId)[0].Capture(Gc.RealPlayer, 1);
        FrameDriver.Run(1.1f);
    }
}
