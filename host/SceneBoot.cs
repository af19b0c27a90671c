using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Boot area of the scene: Global (GlobalController), Dialogs (DialogController and one UIWindow per dialog id),
/// Header (MenuHeader, ProfileHeader), Profile (ProfileEditor with its input and the Icon&lt;n&gt; ProfileIcons).
/// </summary>
public partial class SceneBuilder
{
    /// <summary>The dialog ids of DialogController, one window each.</summary>
    public static readonly string[] DialogIds =
    {
        DialogController.ACHIEVEMENTS_DLG, DialogController.BONUSES_DLG, DialogController.NO_FUNDS_DLG,
        DialogController.FORTUNE_DLG, DialogController.PURCHASE_EXECUTED_DLG, DialogController.GENERAL_DLG,
        DialogController.LEADERBOARDS_DLG
    };

    /// <summary>Profile icons of the editor: sprites "1" to "30" (a new profile has "29").</summary>
    public const int ProfileIcons = 30;

    partial void BuildBoot()
    {
        Root("Global").AddComponent<GlobalController>();

        GameObject dialogs = Root("Dialogs");
        dialogs.AddComponent<DialogController>();
        foreach (string id in DialogIds)
        {
            Obj<UIWindow>(id, dialogs.transform).WindowId = id;
        }
        // Windows register on Awake, so they start active and are hidden on the first frame.
        dialogs.AddComponent<DialogsMenu>();

        GameObject header = Root("Header");
        header.AddComponent<MenuHeader>();
        header.AddComponent<ProfileHeader>();

        GameObject profile = Root("Profile");
        ProfileEditor editor = profile.AddComponent<ProfileEditor>();
        editor.inputField = Obj<UIInput>("Input", profile.transform);
        editor.currValue = Label("Label", editor.inputField.transform);
        editor.inputField.label = editor.currValue;
        editor.currIco = Sprite("Ico", profile.transform);
        for (int i = 1; i <= ProfileIcons; i++)
        {
            ProfileIcon icon = Obj<ProfileIcon>("Icon" + i, profile.transform);
            icon.profileIco = icon.gameObject.AddComponent<UISprite>();
            icon.profileIco.spriteName = i.ToString();
            icon.profileEditor = editor;
        }
    }

    partial void ScreenBoot(StringBuilder sb)
    {
        sb.AppendLine("-- windows: " + string.Join(", ", UIWindow.ShownIds()));
        DialogController d = Object.FindObjectOfType<DialogController>();
        if (d != null)
        {
            foreach (PropertyInfo p in typeof(DialogController).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                object v = p.GetValue(d);
                if (v != null && v.ToString().Length > 0 && !(v is int && (int)v == 0))
                {
                    sb.AppendLine("  " + p.Name + ": " + v);
                }
            }
        }
        MenuHeader h = Object.FindObjectOfType<MenuHeader>();
        if (h != null)
        {
            sb.AppendLine("-- header: " + h.PlayerName + " (icon " + h.PlayerIco + "), credits " + h.PlayerCreditsStr
                + ", gems " + h.PlayerGemsStr + ", score " + h.PlayerScoreStr + ", level " + h.PlayerLevel
                + " (" + Mathf.RoundToInt(h.LevelProgress * 100) + "%)");
        }
    }
}

/// <summary>
/// Host helper on Dialogs: hides every window on the first frame, after their Awake registered them (the windows'
/// closed state of the scene file); `send Dialogs ShowWindow ID` and `HideWindow ID` do what the menu's buttons do.
/// </summary>
public class DialogsMenu : MonoBehaviour
{
    void Start()
    {
        foreach (UIWindow w in GetComponentsInChildren<UIWindow>())
        {
            w.gameObject.SetActive(false);
        }
    }

    public void ShowWindow(string id)
    {
        UIWindow.GetWindow(id).Show();
    }

    public void HideWindow(string id)
    {
        UIWindow.GetWindow(id).HideAlternative();
    }
}
