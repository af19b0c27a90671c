using System;
using System.Text;
using TMPro;
using UnityEngine;

/// <summary>
/// Score server area of the scene: NQGame (NQGame and its NQGameCeneter client, pointed at GAME_SERVER or at the
/// score server stand-in started on a free 127.0.0.1 port) and Leaderboards (LBViewController with its five grids and
/// the LBViewItem row prefab).
/// </summary>
public partial class SceneBuilder
{
    public const string GameKey = "castles";
    public const string LeaderboardId = "castles.best_scores";
    public const string MLeaderboardId = "castles.multiplayer_scores";

    /// <summary>The score server stand-in of the scene built last (null when GAME_SERVER names a server).</summary>
    public static global::ScoreServer.ScoreServerHost ScoreServerStandIn;

    partial void BuildServer()
    {
        if (ScoreServerStandIn != null)
        {
            ScoreServerStandIn.Stop();
            ScoreServerStandIn = null;
        }
        string url = Environment.GetEnvironmentVariable("GAME_SERVER");
        if (string.IsNullOrEmpty(url))
        {
            ScoreServerStandIn = new global::ScoreServer.ScoreServerHost();
            url = ScoreServerStandIn.Start();
        }
        GameObject go = Root("NQGame");
        go.AddComponent<NQGameCeneter>();
        NQGame game = go.AddComponent<NQGame>();
        game.BaseUrl = url.TrimEnd('/');
        game.GameKey = GameKey;
        game.LEADEBOARD_ID = LeaderboardId;
        game.MLEADEBOARD_ID = MLeaderboardId;
        go.AddComponent<ScoreServerAccount>();

        GameObject lb = Root("Leaderboards");
        LBViewController view = lb.AddComponent<LBViewController>();
        view.AndroidGrid = Obj<UIGrid>("Android", lb.transform);
        view.IOSGrid = Obj<UIGrid>("Ios", lb.transform);
        view.FBGrid = Obj<UIGrid>("Facebook", lb.transform);
        view.GlobalGrid = Obj<UIGrid>("Global", lb.transform);
        view.MPGrid = Obj<UIGrid>("Multiplayer", lb.transform);
        view.ScoresHint = Obj<TextMeshPro>("Hint", lb.transform);
        LBViewItem row = new GameObject("LBItem").AddComponent<LBViewItem>();
        row.UserTexture = Obj<UITexture>("Picture", row.transform);
        row.UserName = Label("Name", row.transform);
        row.UserScore = Label("Score", row.transform);
        row.PlatformIco = Sprite("Platform", row.transform);
        view.LBItemPrefab = Prefab(row).gameObject;
    }

    partial void ScreenServer(StringBuilder sb)
    {
        NQGame game = UnityEngine.Object.FindObjectOfType<NQGame>();
        if (game != null)
        {
            NQGameCeneter qgc = UnityEngine.Object.FindObjectOfType<NQGameCeneter>();
            sb.AppendLine("-- score server " + game.BaseUrl + ": " + (game.IsAuthed && qgc != null && qgc.Player != null
                ? "logged in as " + qgc.Player.PlayerDisplayName + " (" + qgc.Player.PlayerUsername + ")" : "not logged in")
                + ", global scores " + game.GameScores.Count + ", multiplayer scores " + game.GameMScores.Count);
        }
        LBViewController view = UnityEngine.Object.FindObjectOfType<LBViewController>();
        if (view == null || !UIWindow.IsShown(DialogController.LEADERBOARDS_DLG))
        {
            return;
        }
        sb.AppendLine("-- leaderboards: " + view.ScoresHint.text);
        foreach (UIGrid grid in new[] { view.AndroidGrid, view.IOSGrid, view.FBGrid, view.GlobalGrid, view.MPGrid })
        {
            int rank = 0;
            foreach (LBViewItem item in grid.GetComponentsInChildren<LBViewItem>())
            {
                sb.AppendLine("  " + grid.name + " " + ++rank + ". " + item.UserName.text + " " + item.UserScore.text + " ["
                    + item.PlatformIco.spriteName + "]" + (item.UserTexture.mainTexture != null ? " (picture)" : ""));
            }
        }
    }
}

/// <summary>
/// Host helper on NQGame: `send NQGame LoginAs NAME PASSWORD` logs in to the score server with a name and password
/// as the platform logins do (NQGame prefixes the platform), registering the player when the login fails; it also
/// configures the game's achievements on the score server stand-in, as its admin portal would.
/// </summary>
public class ScoreServerAccount : MonoBehaviour
{
    void Start()
    {
        if (SceneBuilder.ScoreServerStandIn != null)
        {
            foreach (GameAchievement a in GlobalController.Instance.GameAchievements)
            {
                SceneBuilder.ScoreServerStandIn.DefineAchievement(a.Id.ToString(), a.ActivationAmmount);
            }
        }
    }

    public void LoginAs(string nameAndPassword)
    {
        string[] parts = nameAndPassword.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length < 2)
        {
            Debug.Log("usage: send NQGame LoginAs NAME PASSWORD");
            return;
        }
        string name = parts[0], password = parts[1], user = QGCUtils.GetSystem() + name;
        NQGameCeneter.Instance.Login(user, password, (login) =>
        {
            if (login.QGCLoginEvent.ErrorInfo == null)
            {
                return;
            }
            QGCPlayerSend player = new QGCPlayerSend();
            player.PlayerUsername = user;
            player.PlayerPassword = password;
            player.PlayerDisplayName = name;
            NQGameCeneter.Instance.Register(player, (reg) =>
            {
                if (reg.QGCRegisterEvent.ErrorInfo != null)
                {
                    Debug.Log("ScoreServerAccount: register failed: " + reg.QGCRegisterEvent.ErrorInfo.ErrorMessage);
                    return;
                }
                NQGame.Instance.Login(name, password);
            });
        });
    }
}
