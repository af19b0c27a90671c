/*
 * Connects the game to the NQGameCeneter score service: it configures that singleton, signs the
 * player in, submits scores to two leaderboards, and caches fetched rows as LBData lists for
 * LBViewController. Awake copies the inspector settings across and creates both lists, and
 * OnEnable and OnDisable pair the static event subscriptions. Each platform login first calls
 * Login with a system-prefixed id and registers the player when that fails. A successful login or
 * registration sets IsAuthed and calls GetAllScores, whose replies arrive in OnQGCGetAllScores and
 * replace the cached list for the matching board.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class NQGame : Singleton<NQGame>
{
    public string BaseUrl;
    public string GameKey;
    public bool DebugMode;
	public string LEADEBOARD_ID;
	public string MLEADEBOARD_ID;
	/// <summary>
	/// Starts with an empty delegate so TriggerOnPrefsSave can raise it without a null check, even
	/// when nobody has subscribed.
	/// </summary>
	public static event Action<bool> OnPrefsExtractionComplete = delegate {};

	/// <summary>
	/// Set from the server's player object on a successful OnLogin, or on a successful Google or
	/// iOS registration.
	/// </summary>
	private QGCPlayer _Player;

    public QGCPlayer Player{
		get{
			return _Player;
		}
	}

	/// <summary>
	/// Rows of the board named by LEADEBOARD_ID, rebuilt by OnQGCGetAllScores; GameMScores does the
	/// same for MLEADEBOARD_ID.
	/// </summary>
	public List<LBData> GameScores {
        get;
        set;
    }

    public List<LBData> GameMScores {
        get;
        set;
    }

    public bool IsAuthed {
        get;
        set;
    }

    /// <summary>
    /// Each OnEnable adds handlers to static events, so OnDisable must remove them; otherwise a
    /// re-enabled object would receive every callback twice.
    /// </summary>
    void OnEnable()
    {
        NQGameCeneter.OnLogin += OnLogin;
        NQGameCeneter.OnGetAllScores += OnQGCGetAllScores;
        NQGameCeneter.OnSubmitPlayerScore += OnQGCSubmitPlayerScore;
    }

    void OnDisable()
    {
        NQGameCeneter.OnLogin -= OnLogin;
        NQGameCeneter.OnGetAllScores -= OnQGCGetAllScores;
        NQGameCeneter.OnSubmitPlayerScore -= OnQGCSubmitPlayerScore;
    }

    /// <summary>
    /// Only LEADEBOARD_ID becomes the service's LeaderboardKey; MLEADEBOARD_ID is passed explicitly
    /// to each call that needs it.
    /// </summary>
    void Awake()
    {
        Singleton<NQGameCeneter>.Instance.BaseUrl = BaseUrl;
        Singleton<NQGameCeneter>.Instance.GameKey = GameKey;
		Singleton<NQGameCeneter>.Instance.LeaderboardKey = LEADEBOARD_ID; 
        Singleton<NQGameCeneter>.Instance.DebugMode = DebugMode;
        IsAuthed = false;
		GameMScores = new List<LBData> (); 
		GameScores = new List<LBData> (); 
    }

    public void Login(string username, string password)
    {
        // The username is the QGCUtils.GetSystem() prefix followed by the given name. The callback
        // only ever sets IsAuthed to true and leaves it unchanged on failure.
        Singleton<NQGameCeneter>.Instance.Login(QGCUtils.GetSystem() + username, password, (obj)=>{
            if (obj.QGCLoginEvent.ErrorInfo==null)
            {
                IsAuthed = true;
            }
        });
    }

    public void SubmitScore(int score)
    {
        // No callback is passed. The handler for a completed submit is OnQGCSubmitPlayerScore,
        // subscribed in OnEnable.
        Singleton<NQGameCeneter>.Instance.SubmitScore(score, LEADEBOARD_ID, null);
    }

    public void SubmitMScore(int score)
    {
        Singleton<NQGameCeneter>.Instance.SubmitScore(score, MLEADEBOARD_ID, null);
    }

	/// <summary>
	/// Requests both boards with the same 0, 50 arguments. The two replies are told apart later by
	/// LeaderboardId in OnQGCGetAllScores.
	/// </summary>
	void GetAllScores()
    {
        Singleton<NQGameCeneter>.Instance.GetAllScores(LEADEBOARD_ID, 0, 50, null);
        Singleton<NQGameCeneter>.Instance.GetAllScores(MLEADEBOARD_ID, 0, 50, null);
    }

    /// <summary>
    /// A failed fetch only logs and keeps the cached lists. Otherwise the board id picks the list,
    /// which is cleared and refilled in server order. An id matching neither board is ignored, and
    /// if both ids were equal only GameScores would be filled.
    /// </summary>
    void OnQGCGetAllScores(QGCGetAllScoresEvent obj)
    {
        if (obj.ErrorInfo!=null)
        {
            Debug.Log("NQGame: Failed to fetch scores from server:"+obj.ErrorInfo.ErrorMessage);
        }
        else
        {
            Debug.Log("NQGame: Fetched "+obj.PlayerScores.Count+"scores for leaderboard: "+obj.LeaderboardId);
            if (obj.LeaderboardId == LEADEBOARD_ID)
            {
                GameScores.Clear();
                for (int i = 0; i < obj.PlayerScores.Count; i++)
                {
                    LBData data = new LBData();

                    // The score is stored as display text, so a PlayerScore of 1200 becomes
                    // "1200".
                    data.UserScore = obj.PlayerScores[i].PlayerScore.ToString();
                    data.UserName = obj.PlayerScores[i].PlayerDisplayName; 
                    data.UserPlatform = obj.PlayerScores[i].PlayerPlatform;

                    // Only a non-empty picture is decoded; otherwise UserTexture stays null and
                    // the row keeps its prefab texture.
                    if (!string.IsNullOrEmpty(obj.PlayerScores[i].PlayerPicture)) {
                        data.UserTexture = obj.PlayerScores[i].DecodedPicture();
                    }
                    GameScores.Add(data);
                }

            }else if (obj.LeaderboardId == MLEADEBOARD_ID)
            {
                GameMScores.Clear();
                for (int i = 0; i < obj.PlayerScores.Count; i++)
                {
                    LBData data = new LBData();

                    data.UserScore = obj.PlayerScores[i].PlayerScore.ToString();
                    data.UserName = obj.PlayerScores[i].PlayerDisplayName; 
                    data.UserPlatform = obj.PlayerScores[i].PlayerPlatform;

                    if (!string.IsNullOrEmpty(obj.PlayerScores[i].PlayerPicture))
                    {
                        data.UserTexture = obj.PlayerScores[i].DecodedPicture();
                    }
                    GameMScores.Add(data);
                }
            }
        }
    }

    void OnQGCSubmitPlayerScore(QGCGetPlayerScoreEvent obj)
    {
        if (obj.ErrorInfo!=null)
        {
            Debug.Log("NQGame: Failed to submit player score.");
        }
        else
        {
            Debug.Log("NQGame: Player score submited.");
            // Refetches only the board the score went to, so that board's cached list can pick up
            // the new score.
            Singleton<NQGameCeneter>.Instance.GetAllScores(obj.PlayerScore.LeaderboardId, 0, 50, null);
        }
    }

    /// <summary>
    /// Skipped when already authed or when the Facebook result carries an error. The Facebook id is
    /// the password and, after the system prefix, the username. Registration uses the same values,
    /// so a later Login with them can match.
    /// </summary>
    public void LoginWithFacebook(FBUserInfoResult res)
	{
        if (!IsAuthed && string.IsNullOrEmpty(res.Error))
        {
            // The callback acts only on a failed login, which it answers by registering the
            // player.
            Singleton<NQGameCeneter>.Instance.Login(QGCUtils.GetSystem() + res.FBUser.Id, res.FBUser.Id, (qres) =>
            {
                if (qres.QGCLoginEvent.ErrorInfo!=null)
                {
                    Debug.Log("NQGame: LoginFail=>Register");
                    QGCPlayerSend registerPlayer = new QGCPlayerSend();

                    registerPlayer.PlayerUsername = QGCUtils.GetSystem() + res.FBUser.Id;
                    registerPlayer.PlayerPassword = res.FBUser.Id;
                    registerPlayer.PlayerDisplayName = res.FBUser.Name;
                    registerPlayer.PlayerEmail = res.FBUser.Email;
                    registerPlayer.PlayerFirstname = res.FBUser.FirstName;
                    registerPlayer.PlayerLastname = res.FBUser.LastName;
                    // The picture is sent only when the square image encodes to a non-null string;
                    // otherwise the field is left unset.
                    if (res.FBUser.GetEncodedImage(FBProfileImageSize.square) != null)
                    {
                        registerPlayer.PlayerPicture = res.FBUser.GetEncodedImage(FBProfileImageSize.square);
                    }
                    Singleton<NQGameCeneter>.Instance.Register(registerPlayer, (regObj) =>
                    {
                        if (regObj.QGCRegisterEvent.ErrorInfo != null)
                        {
                            // Only this registration failure sets a dialog message; the Google and
                            // iOS paths just log.
                            Singleton<DialogController>.Instance.DialogMessage = SmartLocalization.LanguageManager.Instance.GetTextValue("Social.FetchProfileFailed");
                            Debug.Log("NQGame: RegisterFail");
                            IsAuthed = false;
                        }
                        else
                        {
                            Debug.Log("NQGame: RegisterOk");
                            IsAuthed = true;
                            GetAllScores();
                        }
                    });
                }
            });
        }
        
        
	}

    /// <summary>
    /// Follows the same login-then-register flow as Facebook, keyed on the Google playerId. The
    /// player's name fills the display, first and last name alike.
    /// </summary>
    public void LoginWithGoogle(GooglePlayerTemplate player)
    {
        if (!IsAuthed)
        {
            Singleton<NQGameCeneter>.Instance.Login(QGCUtils.GetSystem() + player.playerId, player.playerId, (obj) =>
            {
                if (obj.QGCLoginEvent.ErrorInfo != null)
                {
                    Debug.Log("NQGame: LoginFail=>Register");
                    QGCPlayerSend registerPlayer = new QGCPlayerSend();

                    registerPlayer.PlayerUsername = QGCUtils.GetSystem() + player.playerId;
                    registerPlayer.PlayerPassword = player.playerId;
                    registerPlayer.PlayerDisplayName = player.name;
                    registerPlayer.PlayerFirstname = player.name;
                    registerPlayer.PlayerLastname = player.name;
                    // The icon is embedded as base64 PNG only when the player has one and it is
                    // already loaded.
                    if (player.hasIconImage){
                        if (player.icon != null)
                        {
                            registerPlayer.PlayerPicture = Convert.ToBase64String(player.icon.EncodeToPNG());
                        }
                    }
                    Singleton<NQGameCeneter>.Instance.Register(registerPlayer, (regObj) =>
                    {
                        if (regObj.QGCRegisterEvent.ErrorInfo != null)
                        {
                            Debug.Log("NQGame: RegisterFail");
                            IsAuthed = false;
                        }
                        else
                        {
                            Debug.Log("NQGame: RegisterOk");
                            IsAuthed = true;
                            _Player = regObj.QGCRegisterEvent.Player;
                            GetAllScores();
                            // When an icon exists but was not loaded at registration,
                            // UpdateGooglePhoto loads it and sends it as a profile update
                            // afterwards.
                            if (player.hasIconImage)
                            {
                                if (player.icon == null)
                                {
                                    UpdateGooglePhoto(player);
                                }
                            }
                        }
                    }); 
                }
            });
         
           
        }
        
    }

    public void LoginWithIos(GK_Player player)
    {
        if (!IsAuthed)
        {
            // Colons in the player id become underscores, so "G:123" is used as "G_123" in both
            // the username and the password.
            string playerId = player.Id.Replace(':', '_');
            Singleton<NQGameCeneter>.Instance.Login(QGCUtils.GetSystem() + playerId, playerId, (obj) =>
            {
                if (obj.QGCLoginEvent.ErrorInfo != null)
                {
                    Debug.Log("NQGame: LoginFail=>Register");
                    QGCPlayerSend registerPlayer = new QGCPlayerSend();

                    registerPlayer.PlayerUsername = QGCUtils.GetSystem() + playerId;
                    registerPlayer.PlayerPassword = playerId;
                    // Alias becomes the display name and DisplayName the first name; no last name
                    // or email is sent.
                    registerPlayer.PlayerDisplayName = player.Alias;
                    registerPlayer.PlayerFirstname = player.DisplayName;
                    if (player.SmallPhoto != null)
                    {
                        registerPlayer.PlayerPicture = Convert.ToBase64String(player.SmallPhoto.EncodeToPNG());
                    }

                    Singleton<NQGameCeneter>.Instance.Register(registerPlayer, (regObj) =>
                    {
                        if (regObj.QGCRegisterEvent.ErrorInfo != null)
                        {
                            Debug.Log("NQGame: RegisterFail for user:"+registerPlayer.PlayerUsername+" - "+regObj.QGCRegisterEvent.ErrorInfo.ErrorMessage);
                            IsAuthed = false;
                        }
                        else
                        {
                            Debug.Log("NQGame: RegisterOk");
                            IsAuthed = true;
                            _Player = regObj.QGCRegisterEvent.Player;
                            GetAllScores();

                            // When there was no small photo at registration, UpdateIosPhoto
                            // fetches the small size and sends it as a profile update.
                            if (player.SmallPhoto == null)
                            {
                                UpdateIosPhoto(player);
                            }
                        }
                    });

                }
            });


        }
    }

    /// <summary>
    /// Starts LoadIcon, then a SmallPhotoLoaded handler turns a non-null image into base64 PNG and
    /// sends an update carrying only the picture and display name.
    /// </summary>
    void UpdateGooglePhoto(GooglePlayerTemplate player)
    {
        player.LoadIcon();
        player.SmallPhotoLoaded += delegate(Texture2D img)
        {
            if (img != null)
            {
                QGCPlayerSend updPlayer = new QGCPlayerSend();

                updPlayer.PlayerPicture = Convert.ToBase64String(img.EncodeToPNG());
                updPlayer.PlayerDisplayName = player.name;
                Singleton<NQGameCeneter>.Instance.UpdatePlayer(updPlayer, (updRes) =>
                {
                    if (updRes.QGCUpdatePlayerEvent.ErrorInfo != null)
                    {
                        Debug.Log("NQGame: UpdateProfileImageFailed:" + updRes.QGCUpdatePlayerEvent.ErrorInfo.ErrorMessage);
                    }
                    else
                    {
                        Debug.Log("NQGame: UpdateProfileImageOk");
                    }
                });
            }
            else
            {
                Debug.Log("NQGame: UpdateProfileImageFailed - No Gogole image was loaded");
            }
        };
    }


    void UpdateIosPhoto(GK_Player player)
    {
        player.LoadPhoto(GK_PhotoSize.GKPhotoSizeSmall);
        // The update sets only the picture and the Alias display name; a null photo is logged and
        // nothing is sent.
        player.OnPlayerPhotoLoaded += delegate (GK_UserPhotoLoadResult res) {
            if (res.Photo != null)
            {
                QGCPlayerSend updPlayer = new QGCPlayerSend();

                updPlayer.PlayerPicture = Convert.ToBase64String(res.Photo.EncodeToPNG());
                updPlayer.PlayerDisplayName = player.Alias;
                Singleton<NQGameCeneter>.Instance.UpdatePlayer(updPlayer, (updRes) =>
                {
                    if (updRes.QGCUpdatePlayerEvent.ErrorInfo != null)
                    {
                        Debug.Log("NQGame: UpdateProfileImageFailed:" + updRes.QGCUpdatePlayerEvent.ErrorInfo.ErrorMessage);
                    }
                    else
                    {
                        Debug.Log("NQGame: UpdateProfileImageOk");
                    }
                });
            }
            else
            {
                Debug.Log("NQGame: UpdateProfileImageFailed - No Gogole image was loaded");
            }
        };
    }

    /// <summary>
    /// The ApplyProfile dialog text is assigned whether or not the login worked.
    /// </summary>
    void OnLogin(QGCLoginEvent res)
    {
        Singleton<DialogController>.Instance.DialogMessage = SmartLocalization.LanguageManager.Instance.GetTextValue("Social.ApplyProfile");
        if (res.ErrorInfo==null)
        {
			Debug.Log("NQGame: LoginOk");
            _Player = res.Player;
            // Success records the player, marks the session authed and fetches both boards.
            IsAuthed = true;
            GetAllScores ();
        }
        else
        {
			Debug.Log("NQGame: LoginFail:" + res.ErrorInfo.ErrorMessage);
            IsAuthed = false;
        }
    }


    /// <summary>
    /// Raises OnPrefsExtractionComplete with true to every subscriber.
    /// </summary>
    public void TriggerOnPrefsSave()
    {
        OnPrefsExtractionComplete(true);
       
    }
}
