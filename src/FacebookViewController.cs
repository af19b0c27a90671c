/*
 * Fills two NGUI grids with FbItemView rows built from PlayerConf.InvitedUsers: one row per
 * invited user, and a Collect row for each user whose request was accepted but whose reward was
 * not received. The grids are rebuilt when the bonuses window is shown, when a reward is granted
 * and on DoCalculateMissions. Open requests are checked through NQFacebook.CheckRequest.
 * OnCheckRequest marks a request accepted once it is no longer alive, and a delayed call then
 * rebuilds the accepted grid. Rows whose user is missing from FacebookGame's cache ask for the
 * user's info, and every user info result re-inits all rows. Collecting marks the reward received,
 * grants the bonus and rebuilds.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class FacebookViewController : MonoBehaviour
{
    #region Variables
    [Header("Setup")]
    public UIGrid InvitedUsersGrid;
    public UIGrid JoinedUsersGrid;
    public GameObject FBItemPrefab;
    public TMPro.TextMeshPro InvitedUsersCount;

    /// <summary>
    /// These lists mirror the rows now in the two grids so OnLoadUserInfo can re-init them; each
    /// rebuild clears its list.
    /// </summary>
    List<FbItemView> FbViewItems;
    List<FbItemView> FbAcceptedViewItems;
    bool requestsSent = false;
    #endregion

    /// <summary>
    /// The lists are created before the subscriptions, so a handler never finds them null.
    /// </summary>
    void Start()
    {
        FbViewItems = new List<FbItemView>();
        FbAcceptedViewItems = new List<FbItemView>();
        UIWindow.GetWindow(DialogController.BONUSES_DLG).onShowWindow += LoadGrids;
        SocialController.RewardGrantged += OnRewardGranted;
        SocialController.DoCalculateMissions += LoadUsersGrid;

        NQFacebook.OnLoadUserInfo += OnLoadUserInfo;
        NQFacebook.OnCheckRequest += OnCheckRequest;
    }

    /// <summary>
    /// The static events would otherwise keep calling this panel after it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        SocialController.RewardGrantged -= OnRewardGranted;
        SocialController.DoCalculateMissions -= LoadUsersGrid;
        NQFacebook.OnLoadUserInfo -= OnLoadUserInfo;
        NQFacebook.OnCheckRequest -= OnCheckRequest;
    }

    void OnRewardGranted(int missionId)
    {
        LoadGrids();
    }

    void LoadGrids()
    {
        LoadUsersGrid();
        LoadUsersAcceptedGrid();
    }

    /// <summary>
    /// Children are first gathered into a list so the grid's transform is not changed while it is
    /// being enumerated.
    /// </summary>
    public void LoadUsersGrid()
    {
        requestsSent = false;

        List<GameObject> markedForDeath = new List<GameObject>();
        foreach (Transform child in InvitedUsersGrid.transform)
        {
            markedForDeath.Add(child.gameObject);
        }
        for (int i = markedForDeath.Count - 1; i >= 0; i--)
        {
            NGUITools.Destroy(markedForDeath[i].gameObject);
        }

        FbViewItems.Clear();
        // With no invited users or no login the grid stays empty and the count label keeps its old
        // text.
        if (GlobalController.Instance.PlayerConf.InvitedUsers.Count > 0 && NQFacebook.Instance.IsLoggedIn)
        {
            var invitedEnumerator = GlobalController.Instance.PlayerConf.InvitedUsers.GetEnumerator();
            while (invitedEnumerator.MoveNext())
            {
                var fb = NGUITools.AddChild(InvitedUsersGrid.gameObject, FBItemPrefab);
                FbItemView fbitem = fb.GetComponent<FbItemView>();
                FbViewItems.Add(fbitem);
                fbitem.FbItemType = FbItemType.Invited;
                fbitem.UserId = invitedEnumerator.Current.Value.UserId;
                // A cached user is shown now; otherwise LoadUserInfo is called and the resulting
                // OnLoadUserInfo re-inits every row.
                if (FacebookGame.Instance.CachedFbUsers.ContainsKey(invitedEnumerator.Current.Value.UserId))
                {
                    fbitem.Init();
                }
                else
                {
                    NQFacebook.Instance.LoadUserInfo(invitedEnumerator.Current.Value.UserId);
                }

                // Only requests that are not accepted, not rewarded and that have a request id are
                // checked. Example: RequestId "12" and UserId "34" give the id "12_34".
                if (!invitedEnumerator.Current.Value.RequestAccepted)
                {
                    if (!invitedEnumerator.Current.Value.RewardRecieved)
                    {
                        if (!string.IsNullOrEmpty(invitedEnumerator.Current.Value.RequestId))
                        {
                            string reqId = invitedEnumerator.Current.Value.RequestId + "_" + invitedEnumerator.Current.Value.UserId;
                            Debug.Log("Calling CheckRequest:" + reqId);
                            NQFacebook.Instance.CheckRequest(reqId, invitedEnumerator.Current.Value.UserId);
                            requestsSent = true;
                        }
                    }
                }
                // One 2-second delayed call is scheduled per invited user, so three users cause
                // three rebuilds of the accepted grid; OnCheckRequest results that arrived before
                // then are reflected, since that grid reads RequestAccepted.
                LeanTween.delayedCall(2.0f, () =>
                {
                    LoadUsersAcceptedGrid();
                });
            }

            InvitedUsersGrid.Reposition();
            // Example: three invited users give "3 " followed by the localized friends text.
            InvitedUsersCount.text = GlobalController.Instance.PlayerConf.InvitedUsers.Count + " " + SmartLocalization.LanguageManager.Instance.GetTextValue("Social.Friends");
        }
    }

    /// <summary>
    /// Rows are made only for users with RequestAccepted true and RewardRecieved false, so a
    /// collected reward removes its row on the next rebuild.
    /// </summary>
    public void LoadUsersAcceptedGrid()
    {
        List<GameObject> markedForDeath = new List<GameObject>();
        foreach (Transform child in JoinedUsersGrid.transform)
        {
            markedForDeath.Add(child.gameObject);
        }
        for (int i = markedForDeath.Count - 1; i >= 0; i--)
        {
            NGUITools.Destroy(markedForDeath[i].gameObject);
        }

        FbAcceptedViewItems.Clear();
        if (GlobalController.Instance.PlayerConf.InvitedUsers.Count > 0 && NQFacebook.Instance.IsLoggedIn)
        {
            var invitedEnumerator = GlobalController.Instance.PlayerConf.InvitedUsers.GetEnumerator();
            while (invitedEnumerator.MoveNext())
            {
                if (invitedEnumerator.Current.Value.RequestAccepted)
                {
                    if (!invitedEnumerator.Current.Value.RewardRecieved)
                    {
                        var fb = NGUITools.AddChild(JoinedUsersGrid.gameObject, FBItemPrefab);
                        FbItemView fbitem = fb.GetComponent<FbItemView>();
                        FbAcceptedViewItems.Add(fbitem);
                        fbitem.FbItemType = FbItemType.Collect;
                        fbitem.UserId = invitedEnumerator.Current.Value.UserId;
                        // The lambda reads fbitem.UserId when clicked, so it sees the value set on
                        // the next line.
                        fbitem.ActionButton.onClick.Add(new EventDelegate(() =>
                        {
                            CollectInvitedReward(fbitem.UserId);
                        }));

                        if (FacebookGame.Instance.CachedFbUsers.ContainsKey(invitedEnumerator.Current.Value.UserId))
                        {
                            fbitem.Init();
                        }
                        else
                        {
                            NQFacebook.Instance.LoadUserInfo(invitedEnumerator.Current.Value.UserId);
                        }
                    }
                }
            }
            JoinedUsersGrid.Reposition();
            // The notification is raised only when at least one reward is waiting to be collected.
            if (FbAcceptedViewItems.Count > 0)
            {
                SocialController.Instance.RaiseNotification(NQIconNotificationType.CollectFbGold);
            }
        }
    }


    /// <summary>
    /// Only the first matching user whose reward is still unclaimed is rewarded, so a repeat click
    /// grants nothing. The rebuild of the invited grid also schedules the delayed rebuilds that
    /// drop this row from the accepted grid.
    /// </summary>
    private void CollectInvitedReward(string userId)
    {
        var invitedEnumerator = GlobalController.Instance.PlayerConf.InvitedUsers.GetEnumerator();
        while (invitedEnumerator.MoveNext())
        {
            if (invitedEnumerator.Current.Value.UserId == userId)
            {
                if (!invitedEnumerator.Current.Value.RewardRecieved)
                {
                    invitedEnumerator.Current.Value.RewardRecieved = true;
                    SocialController.Instance.AddMissionBonus(1000, 100, SmartLocalization.LanguageManager.Instance.GetTextValue("Offers.InviteFriends"));
                    LoadUsersGrid();
                    break;
                }
            }
        }
    }

    #region Handlers

    /// <summary>
    /// Any user info result re-inits every row, whether or not it concerns one of these users.
    /// </summary>
    void OnLoadUserInfo(FBUserInfoResult obj)
    {
        for (int i = 0; i < FbViewItems.Count; i++)
        {
            FbViewItems[i].Init();
        }
        for (int i = 0; i < FbAcceptedViewItems.Count; i++)
        {
            FbAcceptedViewItems[i].Init();
        }
    }

    /// <summary>
    /// A request that is no longer alive counts as accepted; the grids are not rebuilt here but by
    /// the delayed call in LoadUsersGrid.
    /// </summary>
    void OnCheckRequest(FBCheckRequestResult res)
    {
        if (!res.IsAlive)
        {
            GlobalController.Instance.PlayerConf.InvitedUsers[res.UserId].RequestAccepted = true;
        }
    }

    #endregion
}
