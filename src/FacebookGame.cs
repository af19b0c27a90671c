/*
 * Connects the NQFacebook wrapper's static events to game-side state: the handlers are added in
 * OnEnable and removed in OnDisable, and Awake creates the score list and the user cache first.
 * When init or login ends with FB.IsLoggedIn true, LoadInitData requests the player's own info,
 * pending requests, scores and purchases. Handlers add users to CachedFbUsers by id, delete
 * pending game invites, and rebuild GameScores from each scores result. Every LBData entry is
 * added at once, but its name or picture may be filled in later by callbacks that write into the
 * same object. A successful score submit asks for the scores again.
 */
using System.Collections.Generic;
using Facebook.Unity;
using Newtonsoft.Json;
using UnityEngine;

public class FacebookGame : Singleton<FacebookGame>
{
    #region Properties

    public FBUser FBUserInfo { get; set; }
    /// <summary>
    /// Maps a Facebook user id to its FBUser; in this class entries are only added after a
    /// ContainsKey check, never replaced or removed. FbItemView and FacebookViewController read it
    /// too.
    /// </summary>
    public Dictionary<string, FBUser> CachedFbUsers { get; set; }
    /// <summary>
    /// Cleared and refilled by every scores-loaded event, so readers see only the latest result.
    /// </summary>
    public List<LBData> GameScores { get; set; }

    #endregion

    #region Variables
    /// <summary>
    /// These four values go unchanged into NQFacebook.ShareLink when ShareLink is called.
    /// </summary>
    [Header("FB General Data")]
    public string FBShareUrl = "http://www.gmail.com";
    public string FBShareTitle = "This game is cool!";
    public string FBShareDesc = "Come and play with me.";
    public string FBSharePicUrl = "http://www.gmail.com/test.png";

    #endregion

    #region Unity Hooks

    /// <summary>
    /// Each handler added here has a matching removal in OnDisable, so a disabled object gets no
    /// callbacks and re-enabling does not add a second copy.
    /// </summary>
    private void OnEnable()
    {
        NQFacebook.OnInitComplete += OnInitComplete;
        NQFacebook.OnLoginComplete += OnFbLoginComplete;
        NQFacebook.OnLoadSelfData += OnLoadSelfData;
        NQFacebook.OnShareLink += OnFbShareLink;
        NQFacebook.OnPendingRequestsLoaded += OnPendingRequestsLoaded;
        NQFacebook.OnGameScoresLoaded += OnFbGameScoresLoaded;
        NQFacebook.OnGameScoreSubmited += OnFbGameScoreSubmited;
        NQFacebook.OnLoadFriendsData += OnLoadFriendsData;
        NQFacebook.OnSendInvite += OnSendInvite;
        NQFacebook.OnLoadUserInfo += OnLoadUserInfo;
    }

    

    void OnDisable()
    {
        NQFacebook.OnInitComplete -= OnInitComplete;
        NQFacebook.OnLoginComplete -= OnFbLoginComplete;
        NQFacebook.OnLoadSelfData -= OnLoadSelfData;
        NQFacebook.OnShareLink -= OnFbShareLink;
        NQFacebook.OnPendingRequestsLoaded -= OnPendingRequestsLoaded;
        NQFacebook.OnGameScoresLoaded -= OnFbGameScoresLoaded;
        NQFacebook.OnGameScoreSubmited -= OnFbGameScoreSubmited;
        NQFacebook.OnLoadFriendsData -= OnLoadFriendsData;
        NQFacebook.OnSendInvite -= OnSendInvite;
        NQFacebook.OnLoadUserInfo -= OnLoadUserInfo;
    }

    /// <summary>
    /// Unity runs Awake before OnEnable, so both collections exist before any handler can be
    /// called.
    /// </summary>
    void Awake()
    {
        GameScores = new List<LBData>();
        CachedFbUsers = new Dictionary<string, FBUser>();
    }

    #endregion

    #region Public Methods

    public void Login()
    {
        NQFacebook.Instance.Login();
    }

    public void SubmitScore(int score)
    {
        NQFacebook.Instance.SubmitScore(score);
    }

    /// <summary>
    /// Only called from the init and login handlers, and only when FB.IsLoggedIn is true; 50 is the
    /// same argument used to reload scores after a submit.
    /// </summary>
    void LoadInitData()
    {
        NQFacebook.Instance.LoadSelfInfo();
        NQFacebook.Instance.LoadPendingRequests();
        NQFacebook.Instance.LoadGameScores(50);
        NQFacebook.Instance.GetPurchases();
    }

#endregion

    #region General

    public void InviteFriends()
    {
        // Both strings are looked up by key in the current language each time an invite is sent.
        NQFacebook.Instance.SendInvite(SmartLocalization.LanguageManager.Instance.GetTextValue("Facebook.InviteTitle"), SmartLocalization.LanguageManager.Instance.GetTextValue("Facebook.InviteMessage"));
    }

    public void ShareLink()
    {
        NQFacebook.Instance.ShareLink(FBShareUrl, FBShareTitle, FBShareDesc, FBSharePicUrl);
    }

    public void UnlockAchievement(string _GameAchievementId)
    {
        NQFacebook.Instance.SubmitAchievement(_GameAchievementId);
    }

    #endregion

    #region Handlers

    void OnInitComplete()
    {
        Debug.Log("FacebookGame: OnInitComplete");

        // if user is LoggedIn load init requests
        if (FB.IsLoggedIn)
        {
            LoadInitData();
        }
    }

    /// <summary>
    /// The result itself is not inspected; FB.IsLoggedIn alone decides whether the initial data is
    /// loaded.
    /// </summary>
    void OnFbLoginComplete(FBResult res)
    {
        Debug.Log("FacebookGame: OnLoginComplete");
        // if user is LoggedIn load init requests
        if (FB.IsLoggedIn)
        {
            LoadInitData();
        }
    }
    
    void OnFbShareLink(FBShareLinkResult res)
    {
        Debug.Log("FacebookGame: OnFbShareLink");
    }

    /// <summary>
    /// On success every pending game invite is deleted; on error the invites are left alone.
    /// </summary>
    void OnPendingRequestsLoaded(FBPendingRequestsResult res)
    {
        Debug.Log("FacebookGame: OnPendingRequestsLoaded");
        //if no errors
        if (string.IsNullOrEmpty(res.Error))
        {
            for (int i = 0; i < res.gameInvites.Count; i++)
            {
                res.gameInvites[i].Delete();
            }
        }
    }

    void OnFbGameScoresLoaded(FBGameScoresResult res)
    {
        Debug.Log("FacebookGame: OnFbGameScoresLoaded");
        // The list is emptied before the loop, so a scores result with no entries leaves
        // GameScores empty.
        GameScores.Clear();

        var scoresEnumerator = res.Scores.GetEnumerator();
        while (scoresEnumerator.MoveNext())
        {
            LBData data = new LBData();
            data.UserPlatform = "WEBGL_FB";
            // Example: a score value of 1200 is stored as the string "1200".
            data.UserScore = scoresEnumerator.Current.Value.ToString();

            // A cached user gives the name at once and the picture either from the loaded copy or
            // through PictureLoaded once the fetch ends.
            if (CachedFbUsers.ContainsKey(scoresEnumerator.Current.Key))
            {
                data.UserName = CachedFbUsers[scoresEnumerator.Current.Key].Name;
                if (CachedFbUsers[scoresEnumerator.Current.Key].GetLoadedPicture(FBProfileImageSize.square) != null)
                {
                    data.UserTexture = CachedFbUsers[scoresEnumerator.Current.Key].GetLoadedPicture(FBProfileImageSize.square);
                }
                else
                {
                    CachedFbUsers[scoresEnumerator.Current.Key].FetchUserPicture(FBProfileImageSize.square, (texture) =>
                    {
                        if (texture != null)
                        {
                            data.PictureLoaded(texture);
                        }
                    });
                }
            }
            else
            {
                // The key is copied into a local because the lambda would otherwise capture the
                // enumerator, whose Current has moved on by the time the user info returns.
                string userKey = scoresEnumerator.Current.Key;
                NQFacebook.Instance.LoadUserInfo(userKey, (obj) =>
                {
                    if (string.IsNullOrEmpty(obj.Error))
                    {
                        data.UserName = obj.FBUser.Name;
                        obj.FBUser.FetchUserPicture(FBProfileImageSize.square, (texture) =>
                        {
                            if (texture != null)
                            {
                                data.PictureLoaded(texture);
                            }
                        });
                        // Dictionary.Add throws on a duplicate key, and another response may
                        // already have cached this id, so the first cached user is kept.
                        if (!CachedFbUsers.ContainsKey(userKey))
                        {
                            CachedFbUsers.Add(userKey, obj.FBUser);
                        }
                    }
                });
            }
            // The entry is added before the async name and picture arrive, so for an uncached user
            // it first shows only a score.
            GameScores.Add(data);
        }
    }

    /// <summary>
    /// On success the scores are loaded again so GameScores includes the new score; a failed submit
    /// changes nothing.
    /// </summary>
    void OnFbGameScoreSubmited(FBResult res)
    {
        Debug.Log("FacebookGame: OnFbGameScoreSubmited");

        //if no errors
        if (string.IsNullOrEmpty(res.Error))
        {
            NQFacebook.Instance.LoadGameScores(50);
        }
    }

    private void OnLoadFriendsData(FBFriendsResult res)
    {
        Debug.Log("FacebookGame: OnLoadFriendsData");
        if (string.IsNullOrEmpty(res.Error))
        {
            var usersEnum = res.Users.GetEnumerator();
            while (usersEnum.MoveNext())
            {
                // Friends are keyed by their own Id, not by the result dictionary's key, and a
                // user already cached is kept as is.
                if (!CachedFbUsers.ContainsKey(usersEnum.Current.Value.Id))
                {
                    CachedFbUsers.Add(usersEnum.Current.Value.Id, usersEnum.Current.Value);
                }
            }
        }
        // This runs even when the friends result has an error, starting a picture fetch with no
        // callback for every cached user.
        var cachedUsers = CachedFbUsers.GetEnumerator();
        while (cachedUsers.MoveNext())
        {
            cachedUsers.Current.Value.FetchUserPicture(FBProfileImageSize.square, null);
        }
    }

    /// <summary>
    /// Unlike the other handlers, this one adds the user without checking the result's Error.
    /// </summary>
    private void OnLoadUserInfo(FBUserInfoResult obj)
    {
        Debug.Log("FacebookGame: OnLoadUserInfo");
        if (!CachedFbUsers.ContainsKey(obj.FBUser.Id))
        {
            CachedFbUsers.Add(obj.FBUser.Id, obj.FBUser);
        }
    }

    void OnSendInvite(FBAppRequestResult obj)
    {
        Debug.Log("FacebookGame: OnSendInvite");
    }

    void OnLoadSelfData(FBUserInfoResult res)
    {
        Debug.Log("FacebookGame: OnLoadSelfData");
        if (string.IsNullOrEmpty(res.Error))
        {
            // The player's own picture fetch is started with no callback; the user is then cached
            // under its Id unless already present.
            res.FBUser.FetchUserPicture(FBProfileImageSize.square, null);
            if (!CachedFbUsers.ContainsKey(res.FBUser.Id))
            {
                CachedFbUsers.Add(res.FBUser.Id, res.FBUser);
            }
        }
    }

    #endregion
}
