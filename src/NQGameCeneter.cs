/*
 * Client for a remote game-center web service. Each public method checks the configuration, the
 * login state and its arguments, then builds a URL under BaseUrl and, for writes, a JSON body
 * serialized with Json.NET. It hands both to CreateSubmitWWW, which adds the JSON and Basic-auth
 * headers and starts the SendWWW coroutine. SendWWW waits for the Unity WWW request, turns the
 * answer into the response type that matches the QGCCategoryType, and raises the matching static
 * event before the per-call callback. Calls share the Player (which IsLoggedIn tests), the Base64
 * credential token and LeaderboardKey, which some score overloads overwrite. Login or Register
 * must succeed before any method gated by IsLoggedIn sends anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System.Text;

/// <summary>
/// Requests run through StartCoroutine on this component, so responses are handled only while its
/// GameObject stays active.
/// </summary>
public class NQGameCeneter : Singleton<NQGameCeneter>
{
	/// <summary>
	/// Prefix for every endpoint. Paths such as "/player" are appended directly, so a trailing
	/// slash here would produce a double slash.
	/// </summary>
	public string BaseUrl;
	/// <summary>
	/// Sent as the game query parameter for profile and achievement listing, and inside the profile
	/// update body. ApiReady refuses every gated call while it is empty.
	/// </summary>
	public string GameKey;
	/// <summary>
	/// Default leaderboard for SubmitScore, GetAllScores and GetPlayerScore. ApiReady requires it
	/// to be non-empty for every gated call, including login and registration. The GetAllScores and
	/// GetPlayerScore overloads that take a key overwrite it, so later calls without a key reuse
	/// the last one passed.
	/// </summary>
	public string LeaderboardKey;
	/// <summary>
	/// Gates all output from Log, LogWarning and LogError. When false, a call rejected by
	/// validation returns without any trace, and its callback is not invoked either.
	/// </summary>
	public bool DebugMode = false;
	/// <summary>
	/// Base64 of "username:password", sent as HTTP Basic credentials. Login sets it before its
	/// request is sent. Register and UpdatePlayer set it only after a response with no ErrorInfo.
	/// </summary>
	string _authToken;

	#region Callbacks Definitions

    /// <summary>
    /// These events are static and preset to an empty delegate, so SendWWW can invoke them without
    /// a null check even when nobody subscribes. Each one fires for every response of its category,
    /// just before that call's callback.
    /// </summary>
    public static event Action<QGCLoginEvent> OnLogin = delegate { };
    public static event Action<QGCRegisterEvent> OnRegistration = delegate { };
    public static event Action<QGCUpdatePlayerEvent> OnUpdatePlayer = delegate { };
    public static event Action<QGCGetPlayerScoreEvent> OnGetPlayerScore = delegate { };
    /// <summary>
    /// Score submissions reuse the get-score event type, so handlers of both events receive the
    /// same kind of data.
    /// </summary>
    public static event Action<QGCGetPlayerScoreEvent> OnSubmitPlayerScore = delegate { };
    public static event Action<QGCGetAllScoresEvent> OnGetAllScores = delegate { };
    public static event Action<QGCAchievementSubmitEvent> OnSubmitAchievement = delegate { };
    public static event Action<QGCAchievementUnlockedEvent> OnUnlockAchievement = delegate { };
    public static event Action<QGCGetPlayerAchievementEvent> OnGetAchievement = delegate { };
    public static event Action<QGCGetAllAchievementsEvent> OnGetAllAchievements = delegate { };
    public static event Action<QGCIapCheckEvent> OnIapCheck = delegate { };
    public static event Action<QGCUpdatePlayerProfileEvent> OnUpdatePlayerProfile = delegate { };
    public static event Action<QGCGetPlayerProfileEvent> OnGetPlayerProfile = delegate { };

    #endregion

    #region Instance Variables

    /// <summary>
    /// A non-null value is what IsLoggedIn treats as logged in. SendWWW sets it from login and
    /// update responses, and the Register wrapper callback sets it too. Nothing in this class
    /// clears it.
    /// </summary>
    public QGCPlayer Player { get; set; }
	#endregion

	#region Public Methods - Player Interfaces

	/// <summary>  
	/// Performs a login action.
    /// Player property will be available once call succeeds.
	/// </summary>
	/// <param name="username">Username.</param>
	/// <param name="password">Password.</param>
    /// <param name="callback">Callback.</param>
	public void Login(string username, string password, Action<QGCActionData> callback = null)
    {           
        // ApiReady logs and returns false when either key is missing. In that case nothing is sent
        // and the callback is never invoked.
        if (!ApiReady())
        {
            return;
        }
        // Empty credentials are rejected before the token is touched, so the previous token
        // survives a rejected call.
        if (String.IsNullOrEmpty(username) || String.IsNullOrEmpty(password))
		{
			this.LogWarning("Username/Pass must not be empty");
			return;
		}

		string url = BaseUrl + "/player";
		// The token is built before sending because login has no body, only these credentials in
		// the Authorization header. For example, "ann:pw" becomes "YW5uOnB3".
		this._authToken = encodeAuth (username + ":" + password);
        // On success, SendWWW sets Player from the response before OnLogin and the callback run.
        CreateSubmitWWW(url, null, QGCCategoryType.QGC_Login, _authToken, callback);

	}

	/// <summary>  
	/// Performs a registration action.
	/// Player property will be available once call succeeds.
	/// </summary>
	/// <param name="username">Username.</param>
	/// <param name="password">Password.</param>
	/// <param name="displayname">Displayname.</param>
	/// <param name="firstname">Firstname.</param>
	/// <param name="lastname">Lastname.</param>
	/// <param name="email">Email.</param>
	/// <param name="birthdate">Birthdate</param> <c>yyyy-MM-dd</c>
	/// <param name="sex">Sex.</param>
	/// <param name="picture">Picture.</param>
    /// <param name="callback">Callback.</param>
	public void Register(string username, string password, string displayname, Action<QGCActionData> callback = null)
    {
		// Short overload: the optional fields become empty strings, and the birthdate is today's
		// local date formatted as yyyy-MM-dd.
		Register (username, password, displayname, String.Empty, String.Empty, String.Empty, 
		         DateTime.Now.ToString ("yyyy-MM-dd"), String.Empty, String.Empty, callback);
	}

	/// <summary>
	/// All optional profile fields default to empty strings. The request object is filled here and
	/// then validated by the QGCPlayerSend overload.
	/// </summary>
	public void Register(string username, string password, string displayname,
		string firstname = "", string lastname = "",
		string email = "", string birthdate = "",
		string sex = "", string picture = "",
        Action<QGCActionData> callback = null)
    {
		QGCPlayerSend pls = new QGCPlayerSend ();
		pls.PlayerUsername = username;
		pls.PlayerPassword = password;
		pls.PlayerDisplayName = displayname;

		pls.PlayerFirstname = firstname;
		pls.PlayerLastname = lastname;
		pls.PlayerEmail = email;
		pls.PlayerBirthdate = birthdate;
		pls.PlayerSex = sex;
		pls.PlayerPicture = picture;
		// QGCUtils.GetSystem always returns "ANDROID", whatever platform the game runs on.
		pls.PlayerPlatform = QGCUtils.GetSystem ();

		Register (pls, callback);
	}

	/// <summary>
	/// Register a new player with full fledge information.
	/// </summary>
	/// <param name="pls">Player Send object information</param>
	/// <param name="callback">Callback.</param>
	public void Register(QGCPlayerSend pls, Action<QGCActionData> callback = null)
    { 
		// Configuration is checked before field validation, so missing keys are reported first.
		if (!ApiReady()) {
			return;
		}
		// The display name is mandatory here along with the username and password. Other fields
		// may be empty.
		if (String.IsNullOrEmpty(pls.PlayerUsername) || String.IsNullOrEmpty(pls.PlayerPassword) || String.IsNullOrEmpty(pls.PlayerDisplayName) ) {
			this.LogWarning("Mandatory fields must be completed");
			return;
		}

		string url = BaseUrl + "/register";
		string json = JsonConvert.SerializeObject (pls);

        // No auth header is sent, because registration needs no prior credentials. SendWWW raises
        // OnRegistration first and then runs this wrapper. Only a response without ErrorInfo
        // updates Player and the token, so a failed registration leaves any earlier session in
        // place.
        CreateSubmitWWW(url, json, QGCCategoryType.QGC_Register, null, (obj) =>
        {
            if (obj.QGCRegisterEvent.ErrorInfo == null)
            {
                Player = obj.QGCRegisterEvent.Player;
                _authToken = encodeAuth(pls.PlayerUsername + ":" + pls.PlayerPassword);
            }

            if (callback != null)
            {
                callback(obj);
            }
           });
	}

	/// <summary>  
	/// Update current player.
	/// Player must be logged in to complete this action.
	/// </summary>
	/// <param name="password">Password.</param>
	/// <param name="displayname">Displayname.</param>
	/// <param name="firstname">Firstname.</param>
	/// <param name="lastname">Lastname.</param>
	/// <param name="email">Email.</param>
	/// <param name="birthdate">Birthdate.</param>
	/// <param name="sex">Sex.</param>
	/// <param name="picture">Picture.</param>
    /// <param name="callback">Callback.</param>
	public void UpdatePlayer(string password, string displayname,
		string firstname, string lastname,
		string email, string birthdate,
		string sex, string picture, Action<QGCActionData> callback = null)
    {

		// PlayerUsername is left unset. The account comes from the current token in the
		// Authorization header.
		QGCPlayerSend pls = new QGCPlayerSend ();
		pls.PlayerPassword = password;
		pls.PlayerDisplayName = displayname;
		pls.PlayerFirstname = firstname;
		pls.PlayerLastname = lastname;
		pls.PlayerEmail = email;
		pls.PlayerBirthdate = birthdate;
		pls.PlayerSex = sex;
		pls.PlayerPicture = picture;

		// Delegates to the object overload, where the checks and the request happen.
		UpdatePlayer (pls, callback);
	}

	/// <summary>  
	/// Updates the player
	/// </summary>
	/// <param name="pls">Player Send object information</param>
    /// <param name="callback">Callback.</param>
    public void UpdatePlayer(QGCPlayerSend pls, Action<QGCActionData> callback = null)
    {
		if (!ApiReady()) {
			return;
		}
		// Only the display name is required. An empty password means the password is not changed.
		if (String.IsNullOrEmpty(pls.PlayerDisplayName) ) {
			this.LogWarning("Mandatory fields must be completed");
			return;
		}
       
		// Unlike the profile and score calls, this checks only ApiReady and not IsLoggedIn.
		string url = BaseUrl + "/update";
		string json = JsonConvert.SerializeObject (pls);

        // SendWWW has already copied the response player into Player before this wrapper runs. The
        // token is rebuilt only when a new password was sent. It uses the username from the
        // response, because the request carried none.
        CreateSubmitWWW(url, json, QGCCategoryType.QGC_UpdatePlayer, _authToken, (obj) =>
        {
            if (obj.QGCUpdatePlayerEvent.ErrorInfo == null)
            {
                Player = obj.QGCUpdatePlayerEvent.Player;
                if (!String.IsNullOrEmpty(pls.PlayerPassword))
                    _authToken = encodeAuth(Player.PlayerUsername + ":" + pls.PlayerPassword);
            }

            if (callback != null)
            {
                callback(obj);
            }
        });
	}


    /// <summary>  
    /// Get current player profile.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void GetPlayerProfile(Action<QGCActionData> callback = null)
    {
        // Both checks return silently. The callback is not called when a key is missing or no
        // player is logged in.
        if (!ApiReady() || !this.IsLoggedIn ())
        {
            return;
        }

        // There is no body, so CreateSubmitWWW leaves the data null and the request goes out
        // without a payload. The game key scopes which profile is returned.
        string url = BaseUrl + "/profile?game=" + this.GameKey;

		CreateSubmitWWW(url, null, QGCCategoryType.QGC_GetPlayerProfile, _authToken, callback);
    }

    /// <summary>  
    /// Update current player profile.
    /// </summary>
    /// <param name="Profile">Player Profile as a JSON string no bigger than 2000 chars </param>
    /// <param name="callback">Callback.</param>
    public void UpdatePlayerProfile(string Profile, Action<QGCActionData> callback = null)
    {
        // Same gate as GetPlayerProfile: missing keys or no logged-in player drop the call without
        // a callback.
        if (!ApiReady() || !this.IsLoggedIn())
        {
            return;
        }


        string url = BaseUrl + "/profile";
        // The body pairs GameKey with the profile string. Json.NET writes the profile as an
        // escaped string field, not as nested JSON.
        var data = new QGCPlayerProfileSend (GameKey, Profile);
        string json = JsonConvert.SerializeObject(data);

		CreateSubmitWWW(url, json, QGCCategoryType.QGC_UpdatePlayerProfile, _authToken, callback);
    }

    #endregion

    #region Score Interfaces

    /// <summary>   
    /// Submit a score to the leaderboard specified at LeaderboardKey property.
    /// </summary>
    /// <param name="score">Score.  must not be a negative value</param>
    /// <param name="callback">Callback.</param>
    public void SubmitScore(int score, Action<QGCActionData> callback = null)
    {
        // Login is required because the score is attributed through the Authorization token, not
        // through a player field in the body.
        if (!ApiReady() || !this.IsLoggedIn())
        {
            return;
        }

        // Zero is accepted and only negative values are rejected. The rejection is silent unless
        // DebugMode is on.
        if (score < 0)
        {
            LogWarning("Score must not be negative");
            return;
        }

        string url = BaseUrl + "/score";

		QGCPlayerScoreSend pss = new QGCPlayerScoreSend ();
		// Uses the current LeaderboardKey field. The overload below targets an explicit board
		// without changing that field.
		pss.LeaderboardId = LeaderboardKey;
		pss.PlayerScore = score;

        string json = JsonConvert.SerializeObject (pss);

		CreateSubmitWWW(url, json, QGCCategoryType.QGC_SubmitScore, _authToken, callback);
    }

    /// <summary>   
    /// Submit a score to the leaderboard specified
    /// </summary>
    /// <param name="score">Score. Must not be a negative value</param>
    /// <param name="LeaderboardId">Leaderboard identifier.</param>
    /// <param name="callback">Callback.</param>
    public void SubmitScore(int score, string LeaderboardId, Action<QGCActionData> callback = null)
    {
        // Same checks as the overload above. ApiReady still requires LeaderboardKey to be set,
        // even though this call sends its own id.
        if (!ApiReady() || !this.IsLoggedIn())
        {
            return;
        }

        if (score < 0)
        {
            LogWarning("Score must not be negative");
            return;
        }

        string url = BaseUrl + "/score";

		QGCPlayerScoreSend pss = new QGCPlayerScoreSend ();
		pss.LeaderboardId = LeaderboardId;
		pss.PlayerScore = score;

		string json = JsonConvert.SerializeObject (pss);
	
		CreateSubmitWWW(url, json, QGCCategoryType.QGC_SubmitScore, _authToken, callback);
    }
  
    /// <summary>   
    /// Query all the scores from a leaderboard.
    /// </summary>
    /// <param name="leaderBoardKey">Leader board key as specified in the admin portal.</param>
    /// <param name="callback">Callback.</param>
    public void GetAllScores(string leaderBoardKey, Action<QGCActionData> callback = null)
    {
        // Overwrites the shared LeaderboardKey before delegating, so that key becomes the default
        // for later score calls. Paging defaults to page 0 with 10 entries.
        this.LeaderboardKey = leaderBoardKey;
        GetAllScores(0, 10, callback);
    }


    /// <summary>   
    /// Query a page of the scores from a leaderboard, which is stored in the LeaderboardKey property.
    /// </summary>
    /// <param name="leaderBoardKey">Leader board key as specified in the admin portal.</param>
    /// <param name="callback">Callback.</param>
    public void GetAllScores(string leaderBoardKey, int page, int size, Action<QGCActionData> callback = null)
    {        
        // Same side effect as above, but the caller chooses the page and size.
        this.LeaderboardKey = leaderBoardKey;
        GetAllScores(page, size, callback);
    }

    /// <summary>   
    /// Query all the scores sent from the leaderboard stored in the LeaderboardKey property.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void GetAllScores(Action<QGCActionData> callback = null)
    {
        // Uses whatever LeaderboardKey was last set, again with page 0 and 10 entries.
        GetAllScores(0, 10, callback);
    }


    /// <summary>   
    /// Query all the scores sent from the leaderboard stored in the LeaderboardKey property.
    /// </summary>
    /// <param name="page">Page.</param>
    /// <param name="size">Size.</param>
    /// <param name="callback">Callback.</param>
    public void GetAllScores(int page, int size, Action<QGCActionData> callback = null)
    {
        // Because the key-taking overloads assign LeaderboardKey first, a key passed to them also
        // satisfies ApiReady here.
        if (!ApiReady() || !this.IsLoggedIn())
        {
            return;
        }


        // Page and size are appended unchecked. For example, key "lb1", page 2 and size 10 give
        // BaseUrl + "/scores?leaderboard=lb1&page=2&size=10".
        string url = BaseUrl + "/scores?leaderboard=" + this.LeaderboardKey + "&page="+page+"&size="+size+"";
		CreateSubmitWWW(url, null, QGCCategoryType.QGC_GetAllScores, _authToken, callback);
    }
    /// <summary>   
    /// Query current  player score from a leaderboard.
    /// </summary>
    /// <param name="leaderBoardKey">Leader board key as specified in the admin portal.</param>
    /// <param name="callback">Callback.</param>
    public void GetPlayerScore(string leaderBoardKey, Action<QGCActionData> callback = null)
    {
        // Same persistent side effect as GetAllScores: the key stays in LeaderboardKey afterwards.
        this.LeaderboardKey = leaderBoardKey;
        GetPlayerScore (callback);
    }

    /// <summary>   
    /// Query current  player score.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void GetPlayerScore(Action<QGCActionData> callback = null)
    {
        if (!ApiReady() || !this.IsLoggedIn())
        {
            return;
        }

        // Same /score path that SubmitScore posts to. Without a body, CreateSubmitWWW sends this
        // as a plain request with no payload instead of a submission.
        string url = BaseUrl + "/score?leaderboard=" + this.LeaderboardKey;

		CreateSubmitWWW(url, null, QGCCategoryType.QGC_GetPlayerScore, _authToken, callback);
    }
    #endregion

    #region Achievements Interfaces

    /// <summary>   
    /// Query all the achievements configured for this game.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void GetAllAchievements(Action<QGCActionData> callback = null)
    {
        // Requires a logged-in player even though the list is game-wide.
        if (!ApiReady() || !this.IsLoggedIn())
        {
            return;
        }
        // The list is scoped by GameKey, not by leaderboard.
        string url = BaseUrl + "/achievements?game="+ this.GameKey;

		CreateSubmitWWW(url, null, QGCCategoryType.QGC_GetAllAchievements, _authToken, callback);
    }


    /// <summary>   
    /// Query a single achievement.
    /// </summary>
    /// <param name="achievementCode">Achievement code specified in the admin portal.</param>
    /// <param name="callback">Callback.</param>
    public void GetAchievement(string achievementCode, Action<QGCActionData> callback = null)
    {
        if (!ApiReady() || !this.IsLoggedIn())
        {
            return;
        }

        // The code is placed in the query string exactly as given.
        string url = BaseUrl + "/achievement?code=" + achievementCode;

		CreateSubmitWWW(url, null, QGCCategoryType.QGC_GetAchievemnt, _authToken, callback);
    }

    /// <summary>   
    /// Unlock an achievement without providing further information (Unlock Points are not evaluated).
    /// </summary>
    /// <param name="achievementCode">Achievement code specified in the admin portal.</param>
    /// <param name="callback">Callback.</param>
    public void UnlockAchievement(string achievementCode, Action<QGCActionData> callback = null)
    {
        if (!ApiReady() || !this.IsLoggedIn())
        {
            return;
        }


        // Posts to a different path than SubmitAchievement. The body holds only the code, so no
        // points are sent.
        string url = BaseUrl + "/unlockachievement";
		QGCAchievementUnlockSend unsend = new QGCAchievementUnlockSend ();
		unsend.AchievementCode = achievementCode;

		string json = JsonConvert.SerializeObject (unsend);

		CreateSubmitWWW(url, json, QGCCategoryType.QGC_UnlockAchievement, _authToken, callback);
    }


    /// <summary>   
    /// Submits progress to any achievement passing Unlock points to be compared against total points necessary to unlock.
    /// When the total points are greater than the required Unlock points the achievement gets unlocked.
    /// </summary>
    /// <param name="achievementCode">Achievement code specified in the admin portal.</param>
    /// <param name="unlockPoints">Points earned in current run.</param>
    /// <param name="callback">Callback.</param>
    public void SubmitAchievement(string achievementCode, double unlockPoints, Action<QGCActionData> callback = null)
    {
        if (!ApiReady() || !this.IsLoggedIn())
        {
            return;
        }  

        // Progress goes to /achievement as a double. The answer is parsed as
        // QGCAchievementProgressResponse, whereas unlock and lookup answers use
        // QGCAchievementResponse.
        string url = BaseUrl + "/achievement";
		QGCAchievementProgressSend prs = new QGCAchievementProgressSend ();
		prs.AchievementCode = achievementCode;
		prs.AchievementUnlockPoints = unlockPoints;

		string json = JsonConvert.SerializeObject (prs);

		CreateSubmitWWW(url, json, QGCCategoryType.QGC_SubmitAchievement, _authToken, callback);
    }

    #endregion

    #region IAP Interfaces

    /// <summary>   
    /// Performs IAP validation against Google Play service given the signature, SKU (product code from Google Play) and the IAP data.
    /// </summary>
    /// <param name="Iap">Iap object containing Signature, SKU and Data parameters.</param>
    /// <param name="callback">Callback.</param>
    public void CheckSKU(QGCIap Iap, Action<QGCActionData> callback = null)
    {
     
        // Unlike the other public methods, this checks neither ApiReady nor IsLoggedIn and sends
        // no Authorization header, so it can run before login.
        string url = BaseUrl + "/iap";
        string json = JsonConvert.SerializeObject(Iap);

        // The whole JSON is replaced by the output of QGCUtils.XORencrypt. That output is the
        // UTF-8 bytes XORed with the key's characters in a cycle and then Base64-encoded, so the
        // posted body is a Base64 string even though the Content-Type header still says JSON.
        json = QGCUtils.XORencrypt (json, "IAP_XOR_KEY_PLACEHOLDER");
		CreateSubmitWWW(url, json, QGCCategoryType.QGC_IAPCheck,null, callback);
    }

    #endregion

    #region Private Methods
    /// <summary>
    /// Creates a request and send it via WWW class. 
    /// Internal method that assists with the answers provided by the server. 
    /// Works alongside with callbacks passed by argument.
    /// </summary>
    /// <param name="url">Url.</param>
    /// <param name="json">Json.</param>
    /// <param name="catType">Cat type.</param>
    /// <param name="callback">Callback.</param>
    public void CreateSubmitWWW(string url, string json,QGCCategoryType catType,string auth=null, Action<QGCActionData> callback = null)
    {
        WWW w = null;
		byte[] data = null;
		// A null or empty json leaves data null, which sends the request without a body. Any
		// non-empty json is UTF-8 encoded as the body.
		if (!String.IsNullOrEmpty (json)) {
			data = System.Text.Encoding.UTF8.GetBytes(json);
		}

		// The JSON content type is added to every request, including ones without a body.
		Dictionary<string,string> headers = new Dictionary<string, string> ();
		headers.Add ("Content-Type", "application/json");

		// auth must already be Base64 from encodeAuth. A null or empty value omits the header, as
		// Register and CheckSKU do.
		if (!String.IsNullOrEmpty (auth)) {
			headers.Add ("Authorization", "Basic " + auth);
		}

		w = new WWW (url, data, headers);
		w.threadPriority = ThreadPriority.Low;
		// Returns immediately, and results arrive later through events and the callback.
		// Overlapping calls run as independent coroutines and can finish in any order while
		// sharing Player and _authToken.
		StartCoroutine (SendWWW (w, json, catType, callback));

    }
       
    /// <summary>  
    /// Internal Coroutine, interprets all the answers and assists with the respectives callbacks.
    /// </summary>
    /// <param name="www"></param>
    /// <param name="json"></param>
    /// <param name="catType"></param>
    /// <param name="callback"></param>
	public IEnumerator SendWWW(WWW www, string json, QGCCategoryType catType, Action<QGCActionData> callback = null)
    {
        yield return www;

        // Debug tracing covers successful requests only. Failed ones reach the log only through
        // the default case's LogError.
        if (DebugMode && String.IsNullOrEmpty(www.error))
        {
            Log("URL=> " + www.url);
            // Register and UpdatePlayer bodies contain the player password, so their submitted
            // JSON is never printed.
            if (!String.IsNullOrEmpty(json) && catType != QGCCategoryType.QGC_Register && catType != QGCCategoryType.QGC_UpdatePlayer)
            {
                Log("Submit=> " + json);
            }
            Log("Answer=> " + www.text);
        }
        // Failure branch: each listed category wraps a null payload and a QGCErrorInfo built from
        // the error text in its event. Subscribers and callbacks therefore see ErrorInfo set
        // instead of receiving an exception.
        if (!String.IsNullOrEmpty(www.error))
        {
            switch (catType)
            {
                case QGCCategoryType.QGC_Login:
					// Player is left unchanged when login fails at the transport level.
					QGCLoginEvent loginEvt = new QGCLoginEvent (new QGCPlayerResponse(null, new QGCErrorInfo(www.error)));
			        
					OnLogin(loginEvt);
                    if (callback != null)
					{
						var act = new QGCActionData ();
						act.QGCLoginEvent = loginEvt;
                        callback(act);
					}
                    break;
                case QGCCategoryType.QGC_Register:
					// Setting ErrorInfo here is what makes the Register wrapper skip updating
					// Player and the token.
					QGCRegisterEvent regEvt = new QGCRegisterEvent (new QGCPlayerResponse(null, new QGCErrorInfo(www.error)));

						OnRegistration(regEvt);

                    if (callback != null)
					{
						var act = new QGCActionData ();
						act.QGCRegisterEvent = regEvt;
                        callback(act);
					}
                    break;
				case QGCCategoryType.QGC_UpdatePlayer:
					// The UpdatePlayer wrapper checks this ErrorInfo, so a transport failure never
					// replaces Player or the token.
					QGCUpdatePlayerEvent upEvt = new QGCUpdatePlayerEvent (new QGCPlayerResponse(null, new QGCErrorInfo(www.error)));
						
				  OnUpdatePlayer(upEvt);
				  if (callback != null)
					{
						var act = new QGCActionData ();
						act.QGCUpdatePlayerEvent = upEvt;
                        callback(act);
					}
                    break;
                case QGCCategoryType.QGC_GetPlayerProfile:
                        QGCGetPlayerProfileEvent gpprofileEvt = new QGCGetPlayerProfileEvent(new QGCPlayerProfileResponse(null, new QGCErrorInfo(www.error)));

                    OnGetPlayerProfile(gpprofileEvt);
					if (callback != null)
					{
						var act = new QGCActionData ();
						act.QGCGetPlayerProfileEvent = gpprofileEvt;
                        callback(act);
					}
                    break;
                case QGCCategoryType.QGC_UpdatePlayerProfile:
                    QGCUpdatePlayerProfileEvent uprofileEvt = new QGCUpdatePlayerProfileEvent(new QGCPlayerProfileResponse(null, new QGCErrorInfo(www.error)));

					OnUpdatePlayerProfile(uprofileEvt);
					if (callback != null)
					{
						var act = new QGCActionData ();
						act.QGCUpdatePlayerProfileEvent = uprofileEvt;
                        callback(act);
					}
                    break;
				case QGCCategoryType.QGC_SubmitScore:
					// Score submission failures use the get-score response and event types, and
					// they raise OnSubmitPlayerScore rather than OnGetPlayerScore.
					QGCGetPlayerScoreEvent sbsEvt = new QGCGetPlayerScoreEvent(new QGCPlayerScoreResponse(null, new QGCErrorInfo(www.error)));

					OnSubmitPlayerScore(sbsEvt);
					if (callback != null)
					{
						var act = new QGCActionData ();
						act.QGCGetPlayerScoreEvent = sbsEvt;
                        callback(act);
					}
					break;
                case QGCCategoryType.QGC_SubmitAchievement:
					QGCAchievementSubmitEvent sbaEvt = new QGCAchievementSubmitEvent(new QGCAchievementProgressResponse(null,new QGCErrorInfo(www.error)));

					OnSubmitAchievement(sbaEvt);
					if (callback != null)
					{
						var act = new QGCActionData ();
						act.QGCAchievementSubmitEvent = sbaEvt;
                        callback(act);
					}
                    break;
                case QGCCategoryType.QGC_UnlockAchievement:
					QGCAchievementUnlockedEvent auEvt = new QGCAchievementUnlockedEvent(new QGCAchievementResponse(null,new QGCErrorInfo(www.error)));

					OnUnlockAchievement(auEvt);
					if (callback != null)
					{
						var act = new QGCActionData ();
						act.QGCAchievementUnlockedEvent = auEvt;
                        callback(act);
					}
                    break;
                case QGCCategoryType.QGC_GetAchievemnt:
					QGCGetPlayerAchievementEvent gaEvt = new QGCGetPlayerAchievementEvent(new QGCAchievementResponse(null,new QGCErrorInfo(www.error)));

					OnGetAchievement(gaEvt);
					if (callback != null)
					{
						var act = new QGCActionData ();
						act.QGCGetPlayerAchievementEvent = gaEvt;
                        callback(act);
					}
                    break;
				case QGCCategoryType.QGC_GetAllAchievements:
					QGCGetAllAchievementsEvent allaEvt = new QGCGetAllAchievementsEvent(new QGCAllAchievementsResponse(null,new QGCErrorInfo(www.error)));

					OnGetAllAchievements(allaEvt);
					if (callback != null)
					{
						var act = new QGCActionData ();
						act.QGCGetAllAchievementsEvent = allaEvt;
                        callback(act);
					}
                    break;
                case QGCCategoryType.QGC_GetAllScores:
					QGCGetAllScoresEvent aslEvt = new QGCGetAllScoresEvent(new QGCAllScoresResponse(null,new QGCErrorInfo(www.error)));

					OnGetAllScores(aslEvt);
					if (callback != null)
					{
						var act = new QGCActionData ();
						act.QGCGetAllScoresEvent = aslEvt;
                        callback(act);
					}
                    break;
                case QGCCategoryType.QGC_GetPlayerScore:
					QGCGetPlayerScoreEvent gpsEvt = new QGCGetPlayerScoreEvent(new QGCPlayerScoreResponse(null,new QGCErrorInfo(www.error)));

					OnGetPlayerScore(gpsEvt);
					if (callback != null)
					{
						var act = new QGCActionData ();
						act.QGCGetPlayerScoreEvent = gpsEvt;
                        callback(act);
					}
                    break;
                case QGCCategoryType.QGC_IAPCheck:
                    QGCIapCheckEvent ichEvt = new QGCIapCheckEvent(new QGCIapCheckResponse(null,new QGCErrorInfo(www.error)));

                    OnIapCheck(ichEvt);
                    if (callback != null)
                    {
                        var act = new QGCActionData();
                        act.QGCIapCheckEvent = ichEvt;
                        callback(act);
                    }
                    break;
				// Categories without a case get an empty QGCActionData with no event assigned, and
				// no static event fires for them.
				default:
					if (callback != null)
					{
                        var act = new QGCActionData();
                        callback(act);
					}
					LogError (www.error);
					break;
            } 
        }
        else
        {

            // Success branch: the body is deserialized into the response type for the category. A
            // body that Json.NET cannot parse throws and ends the coroutine, so no event, callback
            // or Dispose follows for it.
            switch (catType)
            {
                case QGCCategoryType.QGC_Login:
					// Player is assigned from the response without checking ErrorInfo, so a login
					// answer without a player leaves IsLoggedIn false.
					QGCPlayerResponse respLogin = JsonConvert.DeserializeObject <QGCPlayerResponse>(www.text);
					Player = respLogin.objectContainer;
					QGCLoginEvent evt = new QGCLoginEvent (respLogin);
					
					OnLogin(evt);
					if (callback != null)
					{
						var act = new QGCActionData ();
						act.QGCLoginEvent = evt;
                        callback(act);
					}
                    break;
                case QGCCategoryType.QGC_Register:
					// Unlike login and update, registration does not set Player here. The Register
					// wrapper callback does that after this event.
					QGCPlayerResponse respRegister = JsonConvert.DeserializeObject <QGCPlayerResponse>(www.text);
					QGCRegisterEvent regEvt = new QGCRegisterEvent (respRegister);

					OnRegistration(regEvt);
					if (callback != null)
					{
						var act = new QGCActionData ();
						act.QGCRegisterEvent = regEvt;
                        callback(act);
					}
                    break;


                case QGCCategoryType.QGC_GetAllScores:
					// Score pages arrive as QGCAllScoresResponse, whose list holds the requested
					// page.
					QGCAllScoresResponse respAllscores = JsonConvert.DeserializeObject <QGCAllScoresResponse>(www.text);
					QGCGetAllScoresEvent asEvt = new QGCGetAllScoresEvent (respAllscores);

					OnGetAllScores(asEvt);
					if (callback != null)
					{
						var act = new QGCActionData ();
						act.QGCGetAllScoresEvent = asEvt;
                        callback(act);
					}
                    break;

                case QGCCategoryType.QGC_GetPlayerScore:
					QGCPlayerScoreResponse respGetPlayerScore = JsonConvert.DeserializeObject <QGCPlayerScoreResponse>(www.text);
					QGCGetPlayerScoreEvent gpsEvt = new QGCGetPlayerScoreEvent (respGetPlayerScore);
					OnGetPlayerScore(gpsEvt);
					if (callback != null)
					{
						var act = new QGCActionData ();
						act.QGCGetPlayerScoreEvent = gpsEvt;
                        callback(act);
					}
                    break;
				case QGCCategoryType.QGC_UpdatePlayer:
					// Player is overwritten here, and the UpdatePlayer wrapper assigns it again
					// when ErrorInfo is null.
					QGCPlayerResponse respUpdPlayer = JsonConvert.DeserializeObject <QGCPlayerResponse>(www.text);
					Player = respUpdPlayer.objectContainer;
					QGCUpdatePlayerEvent updEvt = new QGCUpdatePlayerEvent (respUpdPlayer);

					OnUpdatePlayer(updEvt);
					if (callback != null)
					{
						var act = new QGCActionData ();
						act.QGCUpdatePlayerEvent = updEvt;
                        callback(act);
					}
					break;
                case QGCCategoryType.QGC_GetPlayerProfile:
                    QGCPlayerProfileResponse respGetProfile = JsonConvert.DeserializeObject<QGCPlayerProfileResponse>(www.text);
                    QGCGetPlayerProfileEvent gpprofEvt = new QGCGetPlayerProfileEvent(respGetProfile);

                    OnGetPlayerProfile(gpprofEvt);
					if (callback != null)
					{
						var act = new QGCActionData ();
						act.QGCGetPlayerProfileEvent = gpprofEvt;
                        callback(act);
					}
                    break;
                case QGCCategoryType.QGC_UpdatePlayerProfile:
                    QGCPlayerProfileResponse respUpdProfile = JsonConvert.DeserializeObject<QGCPlayerProfileResponse>(www.text);
                    QGCUpdatePlayerProfileEvent uprofEvt = new QGCUpdatePlayerProfileEvent(respUpdProfile);

                    OnUpdatePlayerProfile(uprofEvt);
					if (callback != null)
					{
						var act = new QGCActionData ();
						act.QGCUpdatePlayerProfileEvent = uprofEvt;
                        callback(act);
					}
                    break;                    

                case QGCCategoryType.QGC_SubmitScore:
					// Submission answers parse into the same type as GetPlayerScore answers.
					QGCPlayerScoreResponse respSbmScore = JsonConvert.DeserializeObject <QGCPlayerScoreResponse>(www.text);
					QGCGetPlayerScoreEvent sbsEvt = new QGCGetPlayerScoreEvent (respSbmScore);
					OnSubmitPlayerScore(sbsEvt);
					if (callback != null)
					{
						var act = new QGCActionData ();
						act.QGCGetPlayerScoreEvent = sbsEvt;
                        callback(act);
					}

                    break;
                case QGCCategoryType.QGC_GetAllAchievements:
					QGCAllAchievementsResponse respAllachievements = JsonConvert.DeserializeObject <QGCAllAchievementsResponse>(www.text);
					QGCGetAllAchievementsEvent allaEvt = new QGCGetAllAchievementsEvent (respAllachievements);
					OnGetAllAchievements(allaEvt);
					if (callback != null)
					{
						var act = new QGCActionData ();
						act.QGCGetAllAchievementsEvent = allaEvt;
                        callback(act);
					}

                    break;
                case QGCCategoryType.QGC_GetAchievemnt:
					QGCAchievementResponse respGetAchievement = JsonConvert.DeserializeObject <QGCAchievementResponse>(www.text);
					QGCGetPlayerAchievementEvent gaEvt = new QGCGetPlayerAchievementEvent (respGetAchievement);
					OnGetAchievement(gaEvt);
					if (callback != null)
					{
						var act = new QGCActionData ();
						act.QGCGetPlayerAchievementEvent = gaEvt;
                        callback(act);
					}

                    break;

                case QGCCategoryType.QGC_UnlockAchievement:
					QGCAchievementResponse respUnlockAchievement = JsonConvert.DeserializeObject <QGCAchievementResponse>(www.text);
					QGCAchievementUnlockedEvent auEvt = new QGCAchievementUnlockedEvent (respUnlockAchievement);
					OnUnlockAchievement(auEvt);
					if (callback != null)
					{
						var act = new QGCActionData ();
						act.QGCAchievementUnlockedEvent = auEvt;
                        callback(act);
					}
                    break;

                case QGCCategoryType.QGC_SubmitAchievement:
					QGCAchievementProgressResponse respSubmitAchievement = JsonConvert.DeserializeObject <QGCAchievementProgressResponse>(www.text);
					QGCAchievementSubmitEvent sbaEvt = new QGCAchievementSubmitEvent (respSubmitAchievement);
					OnSubmitAchievement(sbaEvt);
					if (callback != null)
					{
						var act = new QGCActionData ();
						act.QGCAchievementSubmitEvent = sbaEvt;
                        callback(act);
					}
                    break;
                case QGCCategoryType.QGC_IAPCheck:
                    // The IAP answer is deserialized as plain JSON, unlike the request, which was
                    // XOR-encoded before sending.
                    QGCIapCheckResponse respIapCheck = JsonConvert.DeserializeObject<QGCIapCheckResponse>(www.text);
                    QGCIapCheckEvent ichEvt = new QGCIapCheckEvent(respIapCheck);

                    OnIapCheck(ichEvt);
                    if (callback != null)
                    {
                        var act = new QGCActionData();
                        act.QGCIapCheckEvent = ichEvt;
                        callback(act);
                    }

                    break;
                default:
					// Unknown categories log the raw body and pass an empty QGCActionData to the
					// callback.
					LogError ("Unknown answer=> "+ www.text);
                    if (callback != null)
					{
                        var act = new QGCActionData();
                        callback(act);
					}
                    break;
            }

        }
        // Dispose releases the WWW's resources once the events and callback have returned. It is
        // not reached if one of them throws.
        www.Dispose();
    }

    /// <summary>
    /// Determines whether the game center has been properly configured.
    /// </summary>
    /// <returns><c>true</c> if this instance is API ready; otherwise, <c>false</c>.</returns>
    bool ApiReady(){
		// LeaderboardKey is checked first, so when both keys are missing only the leaderboard
		// message is logged.
		if (String.IsNullOrEmpty (LeaderboardKey)) {
            LogError("Leaderboard Key not set.");
           	return	false;
		}

		if (String.IsNullOrEmpty (GameKey)) {
            LogError("Game Key not set. ");
			return	false;			
		}
        return true;
    }

    /// <summary> 
    /// Loggers support functions.
    /// </summary>
    /// <param name="msg">Message.</param>
    void Log(object msg)
    {
        // The debug flag is read on each call, so toggling DebugMode at runtime takes effect
        // immediately.
        if (DebugMode)
        {
            Debug.Log("QGC:" + msg);
        }
    }


    void LogWarning(object msg)
    {
        if (DebugMode)
        {
            Debug.LogWarning("QGC Warning:" + msg);
        }
    }

    void LogError(object msg)
    {
        if (DebugMode)
        {
            Debug.LogWarning("QGC Error:" + msg);
        }
    }
    /// <summary>
    /// Combines the credentials into a Base64 String.
    /// </summary>
    /// <param name="plainAuth">Plain auth.</param>
    string encodeAuth (string plainAuth)
	{
		// The string is UTF-8 encoded before Base64, so non-ASCII characters become multi-byte
		// sequences in the token.
		byte[] bytesToEncode = Encoding.UTF8.GetBytes (plainAuth);
		return Convert.ToBase64String (bytesToEncode);
	}

    #endregion

    /// <summary>
    /// Tests only Player. It says nothing about whether _authToken matches that player.
    /// </summary>
    public bool IsLoggedIn(){
        
        return this.Player != null;
    }
}
