/*
 * Two kinds of facts: scene facts boot the game and drive login, invites and rewards through UI
 * messages and FrameDriver time, and result facts build FB*Result objects straight from a JSON
 * answer and an error string. The NQFacebook calls here deliver their callback before they return,
 * because each result is read on the next line. GAME_FB_CANCEL switches login to the cancelled
 * path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Facebook login, invites, friends who join, their reward; and the wrapper's result classes.</summary>
public class FacebookTests : SceneTest
{
    static FbItemView[] Rows(UIGrid grid)
    {
        // Rows come back in whatever order GetComponentsInChildren gives, so the joined names are
        // sorted before they are compared.
        return grid.GetComponentsInChildren<FbItemView>();
    }

    [Fact]
    public void LoginInviteAndCollectTheRewardOfAFriendWhoJoined()
    {
        Start();
        GameStatistics stats = GlobalController.Instance.PlayerConf.GamePlayStatistics;
        // Login goes through the Social object's FbLogin message, and half a second of frames lets
        // it finish. One connect is counted, and the player's own user is cached under their id.
        GameObject.Find("Social").SendMessage("FbLogin");
        FrameDriver.Run(0.5f);
        Assert.True(NQFacebook.Instance.IsLoggedIn);
        Assert.Equal(1, (int)stats.FbConnect);
        Assert.Equal("Test Player", FacebookGame.Instance.CachedFbUsers[NQFacebook.Instance.UserId].Name);

        // After the invite flow, five friends are tracked as invited and two of them have joined.
        GameObject.Find("Missions").SendMessage("InviteFriends");
        FrameDriver.Run(3f);
        PlayerConf conf = GlobalController.Instance.PlayerConf;
        Assert.Equal(5, conf.InvitedUsers.Count);
        Assert.Equal(5, (int)stats.FbInvites);
        FacebookViewController view = UnityEngine.Object.FindObjectOfType<FacebookViewController>();
        Assert.Equal(5, Rows(view.InvitedUsersGrid).Length);
        FbItemView[] joined = Rows(view.JoinedUsersGrid);
        Assert.Equal(new[] { "Alice Moreau", "Bruno Silva" }, joined.Select(r => r.UserName.text).OrderBy(n => n));

        int credits = GlobalController.Instance.PlayerCredits, gems = GlobalController.Instance.PlayerGems;
        string userId = joined[0].UserId;
        // The second click must not pay again: credits rise by exactly 1000 and gems by exactly
        // 100. The collected friend's invited row then shows Collected, and that friend leaves the
        // joined grid.
        joined[0].ActionButton.SendMessage("OnClick");
        joined[0].ActionButton.SendMessage("OnClick");
        FrameDriver.Run(3f);
        Assert.Equal(credits + 1000, GlobalController.Instance.PlayerCredits);
        Assert.Equal(gems + 100, GlobalController.Instance.PlayerGems);
        Assert.True(conf.InvitedUsers[userId].RewardRecieved);
        Assert.True(Rows(view.InvitedUsersGrid).Single(r => r.UserId == userId).Collected.activeSelf);
        Assert.Single(Rows(view.JoinedUsersGrid));
    }

    [Fact]
    public void ACancelledLoginCountsNothingAndCallsAnswerNotAuthed()
    {
        Start();
        // The variable is set after Start, so only the direct Login call below takes the cancelled
        // path.
        Environment.SetEnvironmentVariable("GAME_FB_CANCEL", "1");
        FBResult login = null;
        NQFacebook.Instance.Login(r => login = r);
        Assert.Equal("Cancelled", login.Error);
        Assert.False(NQFacebook.Instance.IsLoggedIn);
        Assert.Equal(0, (int)GlobalController.Instance.PlayerConf.GamePlayStatistics.FbConnect);
        FBUserInfoResult self = null;
        NQFacebook.Instance.LoadSelfInfo(r => self = r);
        // Without a login, profile calls answer with this error text instead of a user.
        Assert.Equal("User isn't authed", self.Error);
        FBCheckRequestResult check = null;
        // CheckRequest still answers without a login, and the request reports as alive.
        NQFacebook.Instance.CheckRequest("1_2", "2", r => check = r);
        Assert.True(check.IsAlive);
    }

    [Fact]
    public void PublishPermissionIsAskedAndTheScoreSubmitRetried()
    {
        Start();
        NQFacebook.Instance.Login();
        Assert.False(NQFacebook.Instance.HavePublishActions);
        FBResult submitted = null;
        // Submitting without publish permission leads to a permission request and a retry. The
        // fact expects the permission afterwards, no error and 9000 as the first stored score.
        NQFacebook.Instance.SubmitScore(9000, r => submitted = r);
        Assert.True(NQFacebook.Instance.HavePublishActions);
        Assert.True(string.IsNullOrEmpty(submitted.Error));
        Assert.Equal(9000, FacebookGame.Instance.GameScores.Select(s => int.Parse(s.UserScore)).First());

        // A link shared without a picture, and a feed post without link or picture, still go out.
        FBResult shared = null;
        NQFacebook.Instance.ShareLink("https://example.com/", "Castles", callback: r => shared = r);
        Assert.True(((FBShareLinkResult)shared).IsSucceeded);
        FBResult fed = null;
        NQFacebook.Instance.FeedShare(linkName: "Castles", callback: r => fed = r);
        Assert.True(string.IsNullOrEmpty(fed.Error));
    }

    [Fact]
    public void TheRequestToAFriendWhoDoesNotPlayStaysAlive()
    {
        Start();
        NQFacebook.Instance.Login();
        FBAppRequestResult sent = null;
        // The request id returned by the invite, an underscore and the recipient's id together
        // name the request that CheckRequest looks up; answers are stored under the UserId the
        // callback reports.
        NQFacebook.Instance.SendInvite("Invite", "Come and play", "", null, r => sent = r);
        var alive = new Dictionary<string, bool>();
        foreach (string id in sent.To)
        {
            NQFacebook.Instance.CheckRequest(sent.RequestId + "_" + id, id, r => alive[r.UserId] = r.IsAlive);
        }
        Assert.True(alive["100000000000003"]);
        Assert.False(alive["100000000000001"]);
    }

    [Fact]
    public void PendingRequestsAreSortedByActionType()
    {
        // No action_type counts as a game invite, "send" as a gift received, "askfor" as a gift
        // asked and "turn" as a turn notification. Input order is kept within a group, so 2_9
        // comes before 5_9.
        var res = new FBPendingRequestsResult("{\"data\":[{\"id\":\"1_9\"},{\"id\":\"2_9\",\"action_type\":\"send\"},{\"id\":\"3_9\",\"action_type\":\"askfor\"},"
            + "{\"id\":\"4_9\",\"action_type\":\"turn\"},{\"id\":\"5_9\",\"action_type\":\"send\"}]}", "");
        Assert.Equal(new[] { "1_9" }, res.gameInvites.Select(r => r.Id));
        Assert.Equal(new[] { "2_9", "5_9" }, res.gameGiftsRecieved.Select(r => r.Id));
        Assert.Equal(new[] { "3_9" }, res.gameGiftsAsked.Select(r => r.Id));
        Assert.Equal(new[] { "4_9" }, res.gameTurnNotification.Select(r => r.Id));
    }

    /// <summary>
    /// A Graph-style error answer reused by the result facts below.
    /// </summary>
    const string GraphError = "{\"error\":{\"message\":\"(#100) Bad\",\"type\":\"OAuthException\",\"code\":100}}";

    [Fact]
    public void ResultsReadTheGraphAnswerAndItsError()
    {
        // A failed answer yields the inner error message and still gives an FBUser object with an
        // empty Id, not null.
        var failed = new FBUserInfoResult(GraphError, null);
        Assert.Equal("(#100) Bad", failed.Error);
        Assert.Equal("", failed.FBUser.Id);

        // Friends are read both from a user object's nested friends.data and from a top-level data
        // array; an error answer gives an empty map.
        Assert.Equal(new[] { "1", "2" }, new FBFriendsResult("{\"id\":\"7\",\"friends\":{\"data\":[{\"id\":\"1\",\"name\":\"A\"},{\"id\":\"2\",\"name\":\"B\"}]}}", "").Users.Keys);
        Assert.Equal(new[] { "3" }, new FBFriendsResult("{\"data\":[{\"id\":\"3\",\"installed\":true}]}", "").Users.Keys);
        Assert.Empty(new FBFriendsResult(GraphError, null).Users);

        // Empty text with an error string gives an empty score list.
        Assert.Empty(new FBGameScoresResult("", "timeout").Scores);

        // The "to" field is split on commas into separate ids.
        Assert.Equal(new[] { "1", "2" }, new FBAppRequestResult("{\"request\":\"42\",\"to\":\"1,2\"}", "").To);

        // A postId means the share succeeded; "cancelled" means it did not.
        Assert.True(new FBShareLinkResult("{\"postId\":\"7_1\"}", "").IsSucceeded);
        Assert.False(new FBShareLinkResult("{\"cancelled\":true}", "").IsSucceeded);

        // Failed purchases stay in the list with their error_message. A consume result is true
        // only on "success", and a failed purchase takes its error from error.message.
        var purchases = new FBPurchasesResult("{\"data\":[{\"product_id\":\"iap_1\",\"purchase_token\":\"t1\"},{\"product_id\":\"iap_2\",\"error_message\":\"declined\"}]}", "");
        Assert.Equal(new[] { "iap_1", "iap_2" }, purchases.Purchases.Select(p => p.ProductId));
        Assert.Equal("declined", purchases.Purchases[1].ErrorMessage);
        Assert.True(new FBConsumeResult("{\"success\":true}", "", "iap_1").IsConsumed);
        Assert.False(new FBConsumeResult(GraphError, "", "iap_1").IsConsumed);
        Assert.Equal("unpaid", new FBPurchaseResult("{\"status\":\"failed\",\"error\":{\"message\":\"unpaid\"}}", "").Error);
    }

    [Fact]
    public void APictureIsFetchedOnceAndGivenAsBase64Png()
    {
        Start();
        NQFacebook.Instance.Login();
        FBUser me = null;
        NQFacebook.Instance.LoadSelfInfo(r => me = r.FBUser);
        Texture2D first = null;
        // A square picture is 50 pixels wide. The second fetch must hand back the same Texture2D
        // instance, so the picture is fetched only once.
        me.FetchUserPicture(FBProfileImageSize.square, t => first = t);
        Assert.Equal(50, first.width);
        me.FetchUserPicture(FBProfileImageSize.square, t => Assert.Same(first, t));
        // The encoded image is the cached texture as PNG in Base64; a user whose picture was never
        // fetched gives null.
        Assert.Equal(Convert.ToBase64String(first.EncodeToPNG()), me.GetEncodedImage(FBProfileImageSize.square));
        Assert.Null(new FBUserInfoResult("{\"id\":\"7\"}", null).FBUser.GetEncodedImage(FBProfileImageSize.square));
    }
}
