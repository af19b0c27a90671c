/*
 * Builds two roots. The first holds the SDK wrapper and its game side. The second holds the
 * friends panel, which gets two grids, a count text and a row prefab. ScreenFacebook reads the
 * same objects back: login state, the rows of each grid, and the game's scores.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// The Facebook part of the scene: the SDK wrapper with its game side (Facebook), and the invited-friends panel
/// (Friends) with its two grids, its count text and the row prefab.
/// </summary>
public partial class SceneBuilder
{
    partial void BuildFacebook()
    {
        GameObject facebook = Root("Facebook");
        facebook.AddComponent<NQFacebook>();
        facebook.AddComponent<FacebookGame>();

        GameObject friends = Root("Friends");
        FacebookViewController view = friends.AddComponent<FacebookViewController>();
        view.InvitedUsersGrid = Obj<UIGrid>("Invited", friends.transform);
        view.JoinedUsersGrid = Obj<UIGrid>("Joined", friends.transform);
        view.InvitedUsersCount = Obj<TMPro.TextMeshPro>("Count", friends.transform);

        // The row is made with new GameObject rather than Root, so it is not in the roots list
        // that Build activates; Prefab then moves it out of the scene.
        FbItemView row = new GameObject("FbItem").AddComponent<FbItemView>();
        row.UserTexture = Obj<UITexture>("Picture", row.transform);
        row.UserName = Label("Name", row.transform);
        row.ActionButton = Obj<UIButton>("Collect", row.transform);
        Label("Label", row.ActionButton.transform, "Collect");
        row.Collected = Sprite("Collected", row.transform, "Collected").gameObject;
        view.FBItemPrefab = Prefab(row).gameObject;
    }

    partial void ScreenFacebook(StringBuilder sb)
    {
        NQFacebook fb = Object.FindObjectOfType<NQFacebook>();
        FacebookGame game = Object.FindObjectOfType<FacebookGame>();
        // If either component is absent, the whole section is left out, heading included.
        if (fb == null || game == null)
        {
            return;
        }
        sb.AppendLine("-- facebook");
        // The name is used only when logged in and the id is already cached; otherwise the line
        // shows the id alone, e.g. "logged in: 123".
        FBUser me = fb.IsLoggedIn && game.CachedFbUsers.ContainsKey(fb.UserId) ? game.CachedFbUsers[fb.UserId] : null;
        sb.AppendLine("  logged in: " + (fb.IsLoggedIn ? (me != null ? me.Name + " " : "") + fb.UserId : "no"));
        FacebookViewController view = Object.FindObjectOfType<FacebookViewController>();
        if (view != null)
        {
            sb.AppendLine("  friends panel: " + view.InvitedUsersCount.text);
            // Each row is prefixed with its grid's object name, Invited or Joined. The flags show
            // whether the Collected marker and the Collect button objects are active.
            foreach (UIGrid grid in new[] { view.InvitedUsersGrid, view.JoinedUsersGrid })
            {
                foreach (FbItemView item in grid.GetComponentsInChildren<FbItemView>())
                {
                    sb.AppendLine("  " + grid.name + ": " + item.UserName.text + " " + item.UserId
                        + (item.Collected.activeSelf ? " [collected]" : "") + (item.ActionButton.gameObject.activeSelf ? " [Collect]" : ""));
                }
            }
        }
        foreach (LBData score in game.GameScores)
        {
            sb.AppendLine("  score: " + score.UserName + " " + score.UserScore + (score.UserTexture != null ? " (picture)" : ""));
        }
    }
}
