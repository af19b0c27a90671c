/*
 * Builds the social side of the scene: a SocialController linked to the WindowsGame component, the
 * mission and achievement views, and one notification object per NQIconNotificationType. Each view
 * gets a grid and a row prefab built from a free-standing object. ScreenSocial reads the mission
 * rows in the grid and lists the notifications whose private markPulse flag is set.
 */
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;

/// <summary>
/// Social area of the scene: Social (SocialController), Windows (WindowsGame), Missions (MissionViewController with its
/// grid and row prefab), Achievements (AchievementsViewController with its grid and row prefab) and Notifications (one
/// NQIconNotification per NQIconNotificationType, with its mark and trigger button).
/// </summary>
public partial class SceneBuilder
{
    partial void BuildSocial()
    {
        // WindowsGame is created first so SocialController can be given it before either root is
        // activated.
        WindowsGame windows = Root("Windows").AddComponent<WindowsGame>();
        Root("Social").AddComponent<SocialController>().WindowsGame = windows;

        GameObject missions = Root("Missions");
        MissionViewController mvc = missions.AddComponent<MissionViewController>();
        mvc.MissionsGrid = Obj<UIGrid>("Grid", missions.transform);
        // A null parent leaves the row at the top level and outside the roots list, so Build's
        // activation loop skips it; Prefab then turns it into the mission row prefab.
        MissionView row = Obj<MissionView>("MissionRow", null);
        row.MissionIcon = Sprite("Icon", row.transform);
        row.ActionButton = Obj<UIButton>("ActionButton", row.transform);
        row.ActionButtonLabel = Obj<TextMeshPro>("Label", row.ActionButton.transform);
        row.CollectButton = Obj<UIButton>("CollectButton", row.transform);
        row.StatusLabel = Obj<TextMeshPro>("Status", row.transform);
        row.TitleLabel = Obj<TextMeshPro>("Title", row.transform);
        row.RewardLabel = Obj<TextMeshPro>("Reward", row.transform);
        // MissionRowName is part of the prefab, so each copy renames itself from its mission id.
        row.gameObject.AddComponent<MissionRowName>();
        mvc.MissionPrefab = Prefab(row).gameObject;

        GameObject achievements = Root("Achievements");
        AchievementsViewController avc = achievements.AddComponent<AchievementsViewController>();
        avc.AchGrid = Obj<UIGrid>("Grid", achievements.transform);
        AchievementItemView item = Obj<AchievementItemView>("AchRow", null);
        item.ActiveGo = Obj("Active", item.transform);
        item.AchIco = Sprite("Ico", item.ActiveGo.transform);
        item.AchName = Label("Name", item.ActiveGo.transform);
        item.AchDesc = Label("Desc", item.ActiveGo.transform);
        item.LockedGo = Obj("Locked", item.transform);
        item.AchLockName = Label("Name", item.LockedGo.transform);
        avc.AchItemPrefab = Prefab(item).gameObject;

        GameObject notifications = Root("Notifications");
        // Each notification is named after its enum value and given a one-element
        // IconNotificationTypes array holding only that value.
        foreach (NQIconNotificationType type in System.Enum.GetValues(typeof(NQIconNotificationType)))
        {
            NQIconNotification n = Obj<NQIconNotification>(type.ToString(), notifications.transform);
            n.IconNotificationTypes = new[] { type };
            n.mark = Sprite("Mark", n.transform, "mark");
            n.triggerDownButton = Obj<UIButton>("Button", n.transform);
        }
    }

    partial void ScreenSocial(StringBuilder sb)
    {
        MissionViewController mvc = Object.FindObjectOfType<MissionViewController>();
        if (mvc != null && mvc.MissionsGrid != null)
        {
            sb.AppendLine("-- missions");
            foreach (MissionView v in mvc.MissionsGrid.GetComponentsInChildren<MissionView>())
            {
                // Completed rows print "done, collect". Otherwise an active action button's label
                // is used, and failing that the status text.
                string state = v.IsCompleted ? "done, collect" : v.ActionButton.gameObject.activeSelf ? v.ActionButtonLabel.text : v.StatusLabel.text;
                sb.AppendLine("  " + v.MissionModel.MissionId + " " + v.TitleLabel.text + ": " + state + " | " + v.RewardLabel.text);
            }
        }
        // markPulse is private, so it is read through reflection and looked up once before the
        // loop. Each notification with it set to true is listed by object name, comma-separated.
        FieldInfo pulse = typeof(NQIconNotification).GetField("markPulse", BindingFlags.NonPublic | BindingFlags.Instance);
        StringBuilder lit = new StringBuilder();
        foreach (NQIconNotification n in Object.FindObjectsOfType<NQIconNotification>())
        {
            if ((bool)pulse.GetValue(n))
            {
                lit.Append(lit.Length > 0 ? ", " : "").Append(n.name);
            }
        }
        // With no lit notifications, the heading still prints with nothing after the colon.
        sb.AppendLine("-- notifications lit: " + lit);
    }
}

/// <summary>
/// Host helper on the mission row prefab: names each row Mission&lt;id&gt; so that `send` can tap its buttons
/// (`send Missions/Grid/Mission10/CollectButton OnClick`).
/// </summary>
public class MissionRowName : MonoBehaviour
{
    void Start()
    {
        // The rename happens once, in Start; a later change of the row's MissionModel does not
        // rename the object.
        name = "Mission" + GetComponent<MissionView>().MissionModel.MissionId;
    }
}
