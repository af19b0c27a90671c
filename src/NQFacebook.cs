using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.Unity;

//Docs http://developers.facebook.com/docs/unity/reference/current/
public class NQFacebook : Singleton<NQFacebook>
{
	// Auth Permission: https://developers.facebook.com/docs/facebook-login/permissions/v2.6#reference
	static readonly List<string> readPermissions = new List<string>(){"public_profile", "user_friends", "email"};
	/// <summary>
	/// Kept apart from readPermissions because publish rights are asked for separately, only when a
	/// write call needs them.
	/// </summary>
	static readonly List<string> publishPermissions = new List<string>(){"publish_actions"};

	/// <summary>
	/// Every event starts with an empty delegate, so it can be raised without a null check even
	/// when nothing is subscribed.
	/// </summary>
	public static event Action OnInitComplete = delegate {};
	public static event Action<bool> OnHideUnity = delegate {};

	//USER APIs
	public static event Action<FBResult> OnLoginComplete = delegate {};
	public static event Action<FBResult> OnGrantPublish = delegate {};
	public static event Action<FBUserInfoResult> OnLoadUserInfo = delegate {};
	
	//SOCIAL APIs
	public static event Action<FBUserInfoResult> OnLoadSelfData = delegate {};
	public static event Action<FBFriendsResult> OnLoadFriendsData = delegate {};
	public static event Action<FBFriendsResult> OnLoadInvitableFriendsData = delegate {};
	public static event Action<FBFriendsResult> OnLoadPlayingFriendsData = delegate {};
	public static event Action<FBResult> OnFeedShare = delegate {};
	public static event Action<FBShareLinkResult> OnShareLink = delegate {};
	public static event Action<FBAppRequestResult> OnSendInvite = delegate {};
	public static event Action<FBAppRequestResult> OnSendGift = delegate {};
	public static event Action<FBAppRequestResult> OnAskGift = delegate {};
	public static event Action<FBAppRequestResult> OnSendTurn = delegate {};
	public static event Action<FBPendingRequestsResult> OnPendingRequestsLoaded = delegate {};
	public static event Action<FBCheckRequestResult> OnCheckRequest = delegate {};
	//SCORE APIs
	public static event Action<FBGameScoresResult> OnGameScoresLoaded = delegate {};
	public static event Action<FBResult> OnGameScoreSubmited = delegate {};
	
	//ACHIEVEMENT APIs
	public static event Action<FBResult> OnAchievementSubmited = delegate {};
	
	//PAYMENTS APIs
	public static event Action<FBPurchaseResult> OnPurchase = delegate {};
	public static event Action<FBPurchasesResult> OnGetPurchases = delegate {};

	/// <summary>
	/// Init Facebook API. Must call at start of your application. Self init after its instance.
	/// </summary>
	/// <param name="callback">Callback Execute after Facebook API callback.</param>
	public void Init(Action<FBResult> callback = null)
	{
			// The second delegate is the SDK's hide-Unity hook. It passes the SDK's visibility
			// flag straight on to OnHideUnity.
			FB.Init(() => {
				FBResult fResult = new FBResult(String.Empty, String.Empty);
				// The init callback runs even when init fails. In that case the result carries an
				// error, and OnInitComplete and the callback still fire.
				if(!FB.IsInitialized)
				{
					Debug.Log("FB.Init failed");
					fResult.Error = "Init failed";
				}
			
				//In newer SDKs we also need to check if access token is valid or not
				else if(Facebook.Unity.AccessToken.CurrentAccessToken != null)
				{
					// After init, a session left over from an earlier launch is restored into the
					// cached id and token, so UserId and AccessToken work without a fresh Login.
					_AccessToken = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
					_UserId = Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
				}

				if (IsLoggedIn) {
					Debug.Log("FB.Init completed: User is logged in");
				} else {
					Debug.Log("FB.Init completed: User not logged in");
				}

				OnInitComplete();
				if (callback != null) {
					callback(fResult);
				}
		}, (bool state) => {
				OnHideUnity(state);
		});
	}

	#region USER APIS
	/// <summary>
	/// Reads the SDK state directly, so it stays correct even if Init was called from somewhere
	/// else.
	/// </summary>
	public bool IsInited {
		get { return FB.IsInitialized; }
	}

	public bool IsLoggedIn {
		get { return FB.IsLoggedIn; }
	}

	/// <summary>
	/// Set only by Init, Login or PromptForPublish. Before any of these succeed it is null.
	/// </summary>
	string _UserId;
	public string UserId {
		get { return _UserId; }
	}

	/// <summary>
	/// Holds the raw token string from the last successful init or login. Logging out elsewhere
	/// does not clear it.
	/// </summary>
	string _AccessToken;
	public string AccessToken {
		get { return _AccessToken; }
	}

	public string AppId {
		get { return FB.AppId; }
	}

	public bool HavePublishActions {
		get {
			// Reads the permissions of the SDK's current token, not the cached _AccessToken
			// string, so it follows any grant made after login. It is false whenever no one is
			// logged in.
			return FB.IsLoggedIn ? (Facebook.Unity.AccessToken.CurrentAccessToken.Permissions as List<string>).Contains("publish_actions") : false;
		}
	}

	/// <summary>
	/// Create Facebook session for use APIs.
	/// </summary>
	/// <param name="callback">Callback Execute after Facebook API callback.</param>
	public void Login(Action<FBResult> callback = null)
	{
		FB.LogInWithReadPermissions (readPermissions, (ILoginResult result) => {
			FBResult fResult;
			
			if(result == null){
				fResult = new FBResult(String.Empty, "Null Response");
			} else{
				fResult = new FBResult(result.RawResult, result.Error);
			}

			// The id and token are cached only when there is a result, it was not cancelled and it
			// carries a token. In every other case the earlier cached values are kept.
			if(result != null && !result.Cancelled && result.AccessToken != null){
				_UserId = result.AccessToken.UserId;
				_AccessToken = result.AccessToken.TokenString;

				// App activation is logged only after a successful login, not at init.
				LaunchEvent();

				Debug.Log("FB: Logged in Ok - ID:" + _UserId + " - Permissions:" + Utilities.ToCommaSeparateList(Facebook.Unity.AccessToken.CurrentAccessToken.Permissions));

			} else{
				Debug.Log("FB: Login Fail: " + fResult.Error);
			}
			
			// OnLoginComplete fires on success, failure and cancel alike. Listeners must inspect
			// the result's error to tell them apart.
			OnLoginComplete(fResult);
			if(callback != null)
				callback(fResult);
		});
	}

	/// <summary>
	/// Create Facebook session with post permissions for use APIs.
	/// </summary>
	/// <param name="callback">Callback Execute after Facebook API callback.</param>
	public void PromptForPublish(Action callback = null){
		FB.LogInWithPublishPermissions (publishPermissions, (ILoginResult result) => {
			FBResult fResult;
			
			if(result == null){
				fResult = new FBResult(String.Empty, "Null Response");
			} else{
				fResult = new FBResult(result.RawResult, result.Error);
			}

			// Same rule as Login: a cancelled or tokenless grant leaves the cached id and token
			// unchanged.
			if(result != null && !result.Cancelled && result.AccessToken != null){
				_UserId = result.AccessToken.UserId;
				_AccessToken = result.AccessToken.TokenString;

				Debug.Log("FB: Grant Publish Permissions Ok: " + Utilities.ToCommaSeparateList(Facebook.Unity.AccessToken.CurrentAccessToken.Permissions));
			} else {
				Debug.Log("FB: Grant Publish Permissions Fail: " + fResult.Error);
			}

			// The caller's callback runs before OnGrantPublish listeners, so a retry queued by
			// FeedShare, ShareLink, SubmitScore or SubmitAchievement starts before those listeners
			// see the result.
			if(callback != null)
				callback();

			OnGrantPublish(fResult);
		});
  }
	#endregion

	#region ADS APIS
	/// <summary>
	/// Track game launch on Facebook
	/// </summary>
	public void LaunchEvent()
	{
		FB.ActivateApp();
	}

	/// <summary>
	/// Logs a Custom App Event
	/// </summary>
	/// <param name="value">Value.</param>
	/// <param name="param">Param.</param>
	public void LogAppEvent(string eventType, float value, Dictionary<string, object> param)
	{
		FB.LogAppEvent( eventType, value, param );
	}
	#endregion

	#region SOCIAL APIS
	/// <summary>
	/// Load Self User Info from Facebook.
	/// </summary>
	/// <param name="callback">Callback Execute after Facebook API callback. Result will contain: UserId, UserName, firstName, lastName, Email, Locale, Gender, AgeMin, AgeMax, ProfileUrl, AvatarUrl.</param>
	public void LoadSelfInfo(Action<FBUserInfoResult> callback = null)
	{
		if(IsLoggedIn){
			// Only the fields in this query are filled in the result. A field added to
			// FBUserInfoResult must also be added here.
			FB.API("/me?fields=id,name,first_name,last_name,link,email,locale,gender,age_range,picture", HttpMethod.GET, (IGraphResult result) => {

				FBUserInfoResult fResult = new FBUserInfoResult(result.RawResult, result.Error);

				if(String.IsNullOrEmpty(result.Error)){
					Debug.Log("FB: LoadUserInfo Ok");
				} else {
					Debug.Log("FB: LoadUserInfo Fail:" + result.Error);
				}

				OnLoadSelfData(fResult);
				if(callback != null)
					callback(fResult);

			});
		} else {
			// When no one is logged in, the same event and callback still fire with an error, so
			// callers get a single path for both outcomes.
			Debug.LogWarning("FB: LoadUserInfo Fail: Auth user before calling api.");

			FBUserInfoResult fResult = new FBUserInfoResult(String.Empty, "User isn't authed");

			OnLoadSelfData(fResult);
			if(callback != null) {
				callback(fResult);
			}
		}
	}

	/// <summary>
	/// Load FB User Info from Facebook.
	/// </summary>
	/// <param name="callback">Callback Execute after Facebook API callback. Result will contain: UserId, UserName, firstName, lastName, Email, Locale, Gender, AgeMin, AgeMax, ProfileUrl, AvatarUrl.</param>
	public void LoadUserInfo(string userId, Action<FBUserInfoResult> callback = null)
	{
		if(IsLoggedIn){
			// The id is put into the path as given. An empty id makes the path "/?fields=...",
			// which is not a user lookup.
			FB.API("/" + userId + "?fields=id,name,first_name,last_name,link,email,locale,gender,age_range,picture", HttpMethod.GET, (IGraphResult result) => {
				
				FBUserInfoResult fResult = new FBUserInfoResult(result.RawResult, result.Error);

				if(String.IsNullOrEmpty(result.Error)){
					Debug.Log("FB: LoadUserInfo Ok");
				} else {
					Debug.Log("FB: LoadUserInfo Fail:" + result.Error);
				}

				OnLoadUserInfo(fResult);
				if(callback != null)
					callback(fResult);
				
			});
		} else {
			Debug.LogWarning("FB: LoadUserInfo Fail: Auth user before calling api.");
			
			FBUserInfoResult fResult = new FBUserInfoResult(String.Empty, "User isn't authed");

			OnLoadUserInfo(fResult);
			if(callback != null) {
				callback(fResult);
			}
		}
	}

	/// <summary>
	/// Load Friends Data from Facebook.
	/// </summary>
	/// <param name="limit">Max Quantity to Bring. Cant bring more than 5000</param>
	/// <param name="callback">Callback Execute after Facebook API callback. Result will contain: UserId, UserName, firstName, lastName, AvatarUrl.</param>
	public void LoadFriendsData(int limit, Action<FBFriendsResult> callback = null)
	{
		if(IsLoggedIn){
			// The limit is inserted verbatim into the nested query. For example, limit 100 gives
			// friends.limit(100).
			FB.API("/me?fields=friends.limit(" + limit + ").fields(id, name, first_name, last_name, picture)", HttpMethod.GET, (IGraphResult result) => {

				FBFriendsResult fResult = new FBFriendsResult(result.RawResult, result.Error);

				if(String.IsNullOrEmpty(result.Error)){
					Debug.Log("FB: LoadFriendsData Ok");
				} else {
					Debug.Log("FB: LoadFriendsData Fail:" + result.Error);
				}

				OnLoadFriendsData(fResult);
				if(callback != null)
					callback(fResult);
				
			});
		} else {
			Debug.LogWarning("FB: LoadFriendsData Fail: Auth user before calling api.");
			
			FBFriendsResult fResult = new FBFriendsResult(String.Empty, "User isn't authed");

			OnLoadFriendsData(fResult);
			if(callback != null) {
				callback(fResult);
			}
		}
	}
	
	/// <summary>
	/// Load Possible Friends After Invite you can use this data for Invite Friends Screen.
	/// </summary>
	/// <param name="limit">Max Quantity to Bring. Cant bring more than 5000</param>
	/// <param name="callback">Callback Execute after Facebook API callback. Result will contain: UserId, UserName, firstName, lastName AvatarUrl.</param>
	public void LoadInvitableFriendsData(int limit, Action<FBFriendsResult> callback = null)
	{
		if(IsLoggedIn){
			// Same query shape as LoadFriendsData but on invitable_friends. Each entry's id comes
			// from this edge rather than being a plain user id.
			FB.API("/me?fields=invitable_friends.limit(" + limit + ").fields(id, name, first_name, last_name, picture)", HttpMethod.GET, (IGraphResult result) => {

				FBFriendsResult fResult = new FBFriendsResult(result.RawResult, result.Error);

				if(String.IsNullOrEmpty(result.Error)){
					Debug.Log("FB: LoadInvitableFriendsData Ok");
				} else {
					Debug.Log("FB: LoadInvitableFriendsData Fail:" + result.Error);
				}

				OnLoadInvitableFriendsData(fResult);
				if(callback != null)
					callback(fResult);

			});
		} else {
			Debug.LogWarning("FB: LoadInvitableFriendsData Fail: Auth user before calling api.");

			FBFriendsResult fResult = new FBFriendsResult(String.Empty, "User isn't authed");

			OnLoadInvitableFriendsData(fResult);
			if(callback != null) {
				callback(fResult);
			}
		}
	}
	/// <summary>
	/// Load Already Friends Playing in same game after Init, you can use this data to create irresistible invite.
	/// </summary>
	/// <param name="limit">Max Quantity to Bring. Cant bring more than 5000</param>
	/// <param name="callback">Callback Execute after Facebook API callback. Result will contain: UserId, UserName, firstName, lastName, AvatarUrl.</param>
	public void LoadPlayingFriendsData(int limit, Action<FBFriendsResult> callback = null)
	{
		if(IsLoggedIn){
			// The installed field is requested so the result can pick out friends who already
			// play; at most limit friends are asked for.
			FB.API("/me/friends?fields=id, name, first_name, last_name, picture, installed&limit=" + limit, HttpMethod.GET, (IGraphResult result) => {

				FBFriendsResult fResult = new FBFriendsResult(result.RawResult, result.Error);

				if(String.IsNullOrEmpty(result.Error)){
					Debug.Log("FB: LoadPlayingFriendsData Ok");
				} else {
					Debug.Log("FB: LoadPlayingFriendsData Fail:" + result.Error);
				}

				OnLoadPlayingFriendsData(fResult);
				if(callback != null)
					callback(fResult);

			});
		} else {
			Debug.LogWarning("FB: LoadPlayingFriendsData Fail: Auth user before calling api.");

			FBFriendsResult fResult = new FBFriendsResult(String.Empty, "User isn't authed");

			OnLoadPlayingFriendsData(fResult);
			if(callback != null) {
				callback(fResult);
			}
		}
	}

	/// <summary>
	/// Share content to Friends wall via FB.Feed. Require UserPublish Permission.
	/// </summary>
	/// <see cref="https://developers.facebook.com/docs/graph-api/reference/v2.2/user/feed#publish"/>
	/// <param name="toId">ToId</param>
	/// <param name="link">Link.</param>
	/// <param name="linkName">Link name.</param>
	/// <param name="linkCaption">Link caption.</param>
	/// <param name="linkDescription">Link description.</param>
	/// <param name="pictureUrl">Picture URL.</param>
	/// <param name="mediaSource">Media source.</param>
	/// <param name="callback">Callback.</param>
	public void FeedShare(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string pictureUrl = "", string mediaSource = "", Action<FBResult> callback = null)
	{
		if(IsLoggedIn){
			if(HavePublishActions){
				FB.FeedShare(
					toId,
					String.IsNullOrEmpty(link) ? null : new Uri(link),
					linkName,
					linkCaption,
					linkDescription,
					String.IsNullOrEmpty(pictureUrl) ? null : new Uri(pictureUrl),
					mediaSource,
					(IShareResult result) => {
				
					// Success here means only that no error string came back; the raw result is
					// passed through unchanged.
					FBResult fResult = new FBResult(result.RawResult, result.Error);

					if(String.IsNullOrEmpty(result.Error)){
						Debug.Log("FB: FeedShare Ok");
					} else {
						Debug.Log("FB: FeedShare Fail:" + result.Error);
					}
						
					OnFeedShare(fResult);
					if(callback != null)
						callback(fResult);

				});
			} else {
				// Asks for publish rights, then calls this method again with the same arguments.
				// If the player still lacks publish_actions, nothing more happens: no OnFeedShare
				// event and no callback.
				PromptForPublish( () => {
					if(HavePublishActions){
						FeedShare(toId, link, linkName, linkCaption, linkDescription, pictureUrl, mediaSource, callback);
					}
				});
			}
		} else {
			Debug.LogWarning("FB: FeedShare Fail: Auth user before calling api.");
			
			FBResult fResult = new FBResult(String.Empty, "User isn't authed");

			OnFeedShare(fResult);
			if(callback != null) {
				callback(fResult);
			}
		}
	}

	/// <summary>
	/// Share link. Require UserPublish Permission.
	/// </summary>
	/// <param name="link">Link.</param>
	/// <param name="linkTitle">Link title.</param>
	/// <param name="linkDescription">Link description.</param>
	/// <param name="pictureUrl">Picture URL.</param>
	/// <param name="callback">Callback.</param>
	public void ShareLink(string link = "", string linkTitle = "", string linkDescription = "", string pictureUrl = "", Action<FBResult> callback = null)
	{
		if(IsLoggedIn)
		{
			if(HavePublishActions){
				FB.ShareLink (
					String.IsNullOrEmpty(link) ? null : new Uri(link),
					linkTitle,
					linkDescription,
					String.IsNullOrEmpty(pictureUrl) ? null : new Uri(pictureUrl),
					(IShareResult result) => {
				
						// A share can come back without an error and still not have succeeded.
						// FBShareLinkResult.IsSucceeded decides this, and the raw text is logged
						// in that case.
						FBShareLinkResult fResult = new FBShareLinkResult(result.RawResult, result.Error);

						if(String.IsNullOrEmpty(result.Error)){
							if(fResult.IsSucceeded){
								Debug.Log("FB: ShareLink Ok");
							} else {
								Debug.Log("FB: ShareLink Fail With No Errors");
								Debug.Log("FB: ShareLink Raw:" + result.RawResult);
							}
						} else {
							Debug.Log("FB: ShareLink Fail:" + result.Error);
							Debug.Log("FB: ShareLink Raw:" + result.RawResult);
						}
						
						OnShareLink(fResult);
						if(callback != null)
							callback(fResult);
				});
			} else {
				// Asks for publish rights and retries with the same arguments. If the grant is
				// refused or cancelled, neither OnShareLink nor the callback is raised.
				PromptForPublish( () => {
					if(HavePublishActions){
						ShareLink(link, linkTitle, linkDescription, pictureUrl, callback);
					}
				});
			}
		} else {
			Debug.LogWarning("FB: ShareLink Fail: Auth user before calling api.");
			
			FBShareLinkResult fResult = new FBShareLinkResult(String.Empty, "User isn't authed");

			OnShareLink(fResult);
			if(callback != null) {
				callback(fResult);
			}
		}
	}
	
	/// <summary>
	/// Share an app invitation to friends. Data field allow only be < 255 chars and cant have special chars.
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="message">Message to send.</param>
	/// <param name="data">String with title and others key-values, is Optional put string without spécial chars. Its limite to 255 chars.</param>
	/// <param name="to">Target IDs, is Optional.</param>
	/// <param name="callback">Callback Execute after Facebook API callback.</param>
	public void SendInvite(string title, string message, string data = "", string[] to = null, Action<FBAppRequestResult> callback = null)
	{
		Debug.Log("FB: PreSendInvite");

		if(IsLoggedIn){
			// Without target IDs (to is null) the SDK's own friend picker chooses who receives the
			// invite; no filters or max count are set.
			FB.AppRequest(
				message,
				to,
				null,
				null,
				null,
				data,
				title,
				(IAppRequestResult result) => {
			
				FBAppRequestResult fResult = new FBAppRequestResult(result.RawResult, result.Error);

				if(String.IsNullOrEmpty(result.Error)){
					Debug.Log("FB: SendInvite Ok");
				} else {
					Debug.Log("FB: SendInvite Fail:" + result.Error);
				}
						
				OnSendInvite(fResult);
				if(callback != null)
					callback(fResult);
			});
		} else {
			Debug.LogWarning("FB: SendInvite Fail: Auth user before calling api.");
			
			FBAppRequestResult fResult = new FBAppRequestResult(String.Empty, "User isn't authed");

			OnSendInvite(fResult);
			if(callback != null) {
				callback(fResult);
			}
		}
	}

	/// <summary>
	/// Send a Gift to a list of facebook friends, data is optional, can be like this: "GiftType1"
	/// </summary>
	/// <param name="message">Message to send.</param>
	/// <param name="objectId">The opengraph object id of the requsted content.</param>
	/// <param name="to">List of receivers FacebookID.</param>
	/// <param name="data">Optional data send to receives.</param>
	/// <param name="title">Optional title to request.</param>
	/// <param name="callback">Callback Execute after Facebook API callback.</param>
	public void SendGift(string message, string objectId, string[] to, string data = "", string title = "", Action<FBAppRequestResult> callback = null)
	{
		if(IsLoggedIn){
			// SEND with the object id marks this request as a gift, so LoadPendingRequests can
			// sort it into received gifts.
			FB.AppRequest(
				message,
				OGActionType.SEND,
				objectId,
				to,
				data,
				title,
				(IAppRequestResult result) => {
			
				FBAppRequestResult fResult = new FBAppRequestResult(result.RawResult, result.Error);

				if(String.IsNullOrEmpty(result.Error)){
					Debug.Log("FB: SendGift Ok");
				} else {
					Debug.Log("FB: SendGift Fail:" + result.Error);
				}
						
				OnSendGift(fResult);
				if(callback != null)
					callback(fResult);
			});
		} else {
			Debug.LogWarning("FB: SendGift Fail: Auth user before calling api.");
			
			FBAppRequestResult fResult = new FBAppRequestResult(String.Empty, "User isn't authed");

			OnSendGift(fResult);
			if(callback != null) {
				callback(fResult);
			}
		}
	}

	/// <summary>
	/// Ask for someone to send you a gift.
	/// </summary>
	/// <param name="message">Message to send.</param>
	/// <param name="objectId">The opengraph object id of the requsted content.</param>
	/// <param name="to">List of receivers FacebookID.</param>
	/// <param name="data">Optional data send to receives.</param>
	/// <param name="title">Optional title to request.</param>
	/// <param name="callback">Callback Execute after Facebook API callback.</param>
	public void AskGift(string message, string objectId, string[] to, string data = "", string title = "", Action<FBAppRequestResult> callback = null)
	{
		if(IsLoggedIn){
			// ASKFOR with the object id marks this request as a gift request, which the
			// pending-request sorting counts as asked gifts.
			FB.AppRequest(
				message,
				OGActionType.ASKFOR,
				objectId,
				to,
				data,
				title,
				(IAppRequestResult result) => {
			
				FBAppRequestResult fResult = new FBAppRequestResult(result.RawResult, result.Error);

				if(String.IsNullOrEmpty(result.Error)){
					Debug.Log("FB: AskGift Ok");
				} else {
					Debug.Log("FB: AskGift Fail:" + result.Error);
				}
						
				OnAskGift(fResult);
				if(callback != null)
					callback(fResult);
			});
		} else {
			Debug.LogWarning("FB: AskGift Fail: Auth user before calling api.");
			
			FBAppRequestResult fResult = new FBAppRequestResult(String.Empty, "User isn't authed");

			OnAskGift(fResult);
			if(callback != null) {
				callback(fResult);
			}
		}
	}

	/// <summary>
	/// Send request for turn-based games.
	/// </summary>
	/// <param name="message">Message to send.</param>
	/// <param name="to">List of receivers FacebookID.</param>
	/// <param name="data">Optional data send to receives.</param>
	/// <param name="title">Optional title to request.</param>
	/// <param name="callback">Callback Execute after Facebook API callback.</param>
	public void SendTurnRequest(string message, string[] to, string data = "", string title = "", Action<FBAppRequestResult> callback = null)
	{
		if(IsLoggedIn){
			// TURN needs no object, so an empty object id is passed.
			FB.AppRequest(
				message,
				OGActionType.TURN,
				string.Empty,
				to,
				data,
				title,
				(IAppRequestResult result) => {
			
				FBAppRequestResult fResult = new FBAppRequestResult(result.RawResult, result.Error);

				if(String.IsNullOrEmpty(result.Error)){
					Debug.Log("FB: SendTurnRequest Ok");
				} else {
					Debug.Log("FB: SendTurnRequest Fail:" + result.Error);
				}
						
				OnSendTurn(fResult);
				if(callback != null)
					callback(fResult);
			});
		} else {
			Debug.LogWarning("FB: SendTurnRequest Fail: Auth user before calling api.");
			
			FBAppRequestResult fResult = new FBAppRequestResult(String.Empty, "User isn't authed");

			OnSendTurn(fResult);
			if(callback != null) {
				callback(fResult);
			}
		}
	}

	/// <summary>
	/// Load pending requests for app and categorize types.
	/// </summary>
	/// <param name="callback">Callback Execute after Facebook API callback.</param>
	public void LoadPendingRequests(Action<FBPendingRequestsResult> callback = null)
	{
		if(IsLoggedIn){
			FB.API("/me/apprequests",HttpMethod.GET, (IGraphResult result) => {

				FBPendingRequestsResult fResult = new FBPendingRequestsResult(result.RawResult, result.Error);

				if(String.IsNullOrEmpty(result.Error)){
					Debug.Log("FB: LoadPendingRequests Ok");
					// The four lists are built inside FBPendingRequestsResult from the raw
					// response. The counts here are only for the log.
					Debug.Log("FB: LoadPendingRequests -> Invites:" + fResult.gameInvites.Count + " GiftsRecieved:" + fResult.gameGiftsRecieved.Count
					          + " GiftsAsked" + fResult.gameGiftsAsked.Count + " TurnNotification:" + fResult.gameTurnNotification.Count);
				} else {
					Debug.Log("FB: LoadPendingRequests Fail:" + result.Error);
				}

				OnPendingRequestsLoaded(fResult);
				if(callback != null)
					callback(fResult);
			
			});
		} else {
			Debug.LogWarning("FB: LoadPendingRequests Fail: Auth user before calling api.");
			
			FBPendingRequestsResult fResult = new FBPendingRequestsResult(String.Empty, "User isn't authed");

			OnPendingRequestsLoaded(fResult);
			if(callback != null) {
				callback(fResult);
			}
		}
	}

	/// <summary>
	/// Test is request is alive.
	/// </summary>
	/// <param name="requestId">Request id.</param>
	/// <param name="callback">Callback Execute after Facebook API callback.</param>
	public void CheckRequest(string requestId, string userId, Action<FBCheckRequestResult> callback = null){
		if(IsLoggedIn){
			// A lookup by request id. An error answer is treated as the request no longer
			// existing, not as a network failure.
			FB.API("/" + requestId, HttpMethod.GET, (IGraphResult result) => {
				
				// The userId passed in is carried into the result so the caller can tell which
				// player's request this answer belongs to.
				FBCheckRequestResult fResult = new FBCheckRequestResult(result.RawResult, result.Error, userId);
				
				if(String.IsNullOrEmpty(result.Error)){
					Debug.Log("FB: CheckRequest RequestId" + requestId + " is alive");
				} else {
					Debug.Log("FB: CheckRequest RequestId" + requestId + " is gone");
				}
				
				OnCheckRequest(fResult);
				if(callback != null)
					callback(fResult);
				
			});
		} else {
			Debug.LogWarning("FB: SubmitAchievement Fail: Auth user before calling api.");
			
			FBCheckRequestResult fResult = new FBCheckRequestResult(String.Empty, "User isn't authed", userId);
			// When the player is not logged in, the request is reported as alive, so callers keep
			// it rather than discard it.
			fResult.IsAlive = true; 
			
			OnCheckRequest(fResult);
			if(callback != null) {
				callback(fResult);
			}
		}
	}
	#endregion

	# region SCORE APIS
	/// <summary>
	/// Load game scores.
	/// </summary>
	/// <param name="limit">Limit. Default 50.</param>
	/// <param name="callback">Callback Execute after Facebook API callback. Result will contain: UserId, UserName, Score.</param>
	public void LoadGameScores(int limit = 50, Action<FBGameScoresResult> callback = null)
	{
		if(IsLoggedIn){
			// For example, the default gives "/app/scores?fields=score,user.limit(50)".
			FB.API("/app/scores?fields=score,user.limit(" + limit + ")", HttpMethod.GET, (IGraphResult result) => {
				
				FBGameScoresResult fResult = new FBGameScoresResult(result.RawResult, result.Error);
				if(String.IsNullOrEmpty(result.Error)){
					Debug.Log("FB: LoadGameScores Ok - Scores Loaded:" + fResult.Scores.Count);
				} else {
					Debug.Log("FB: LoadGameScores Fail:" + result.Error);
				}
				
				OnGameScoresLoaded(fResult);
				if(callback != null)
					callback(fResult);
				
			});
		} else {
			Debug.LogWarning("FB: LoadGameScores Fail: Auth user before calling api.");
			
			FBGameScoresResult fResult = new FBGameScoresResult(String.Empty, "User isn't authed");
			
			OnGameScoresLoaded(fResult);
			if(callback != null) {
				callback(fResult);
			}
		}
	}

	/// <summary>
	/// Submits score data to aggregate data for current user.
	/// </summary>
	/// <param name="score">Score.</param>
	/// <param name="callback">Callback Execute after Facebook API callback.</param>
	public void SubmitScore(int score, Action<FBResult> callback = null)
	{
		if(IsLoggedIn){
			if(HavePublishActions){
				// The score is sent as a string form field, e.g. 1200 becomes "1200".
				Dictionary<string,string> data = new Dictionary<string, string>();
				data["score"] = score.ToString();

				FB.API("/me/scores", HttpMethod.POST, (IGraphResult result) => {
					
					FBResult fResult = new FBResult(result.RawResult, result.Error);
					
					if(String.IsNullOrEmpty(result.Error)){
						Debug.Log("FB: PostScore Ok");
					} else {
						Debug.Log("FB: PostScore Fail:" + result.Error);
					}
					
					OnGameScoreSubmited(fResult);
					if(callback != null)
						callback(fResult);
					
				}, data);
			} else {
				// Retries the submit only once publish_actions is granted. On refusal neither
				// OnGameScoreSubmited nor the callback fires.
				PromptForPublish( () => {
					if(HavePublishActions){
						SubmitScore(score, callback);
					}
				});
			}
		} else {
			Debug.LogWarning("FB: PostScore Fail: Auth user before calling api.");
			
			FBResult fResult = new FBResult(String.Empty, "User isn't authed");
			
			OnGameScoreSubmited(fResult);
			if(callback != null) {
				callback(fResult);
			}
		}
	}
	#endregion

	#region ACHIEVEMENT APIS
	/// <summary>
	/// Submits achievement data to aggregate data for current user.
	/// </summary>
	/// <param name="achId">Achievement Id.</param>
	/// <param name="callback">Callback Execute after Facebook API callback.</param>
	public void SubmitAchievement(string achId, Action<FBResult> callback = null)
	{
		if(IsLoggedIn){
			if(HavePublishActions){
				Dictionary<string,string> data = new Dictionary<string, string>();
				data["achievement"] = achId;
				// Marks the achievement as shared on purpose by the player.
				data["fb:explicitly_shared"] = "true";
				FB.API("/me/achievements", HttpMethod.POST, (IGraphResult result) => {
					
					FBResult fResult = new FBResult(result.RawResult, result.Error);
					
					if(String.IsNullOrEmpty(result.Error)){
						Debug.Log("FB: SubmitAchievement Ok");
					} else {
						Debug.Log("FB: SubmitAchievement Fail:" + result.Error);
					}
					
					OnAchievementSubmited(fResult);
					if(callback != null)
						callback(fResult);
					
				}, data);
			} else {
				// Retries only once publish_actions is granted. On refusal neither
				// OnAchievementSubmited nor the callback fires.
				PromptForPublish( () => {
					if(HavePublishActions){
						SubmitAchievement(achId, callback);
					}
				});
			}
		} else {
			Debug.LogWarning("FB: SubmitAchievement Fail: Auth user before calling api.");
			
			FBResult fResult = new FBResult(String.Empty, "User isn't authed");
			
			OnAchievementSubmited(fResult);
			if(callback != null) {
				callback(fResult);
			}
		}
	}
	#endregion

	#region PAYMENTS APIS
	/// <summary>
	/// Purchase the specified productId.
	/// </summary>
	/// <param name="productId">Product identifier.</param>
	/// <param name="callback">Callback Execute after Facebook API callback. If success result will contain purchase details.</param>
	public void Purchase(string productId, Action<FBPurchaseResult> callback = null){
		if(IsLoggedIn){
			// Buys exactly one unit under the product id. The "purchaseiap" string is sent to the
			// payment dialog as its action.
			FB.Canvas.PayWithProductId( productId, "purchaseiap", 1, null, null, null, null, null, (IPayResult result) => {
				
				// An empty error string is logged as success. Listeners should still check the
				// purchase details in the result.
				FBPurchaseResult fResult = new FBPurchaseResult(result.RawResult, result.Error);
				
				if(String.IsNullOrEmpty(result.Error)){
					Debug.Log("FB: DoPurchase Ok");
				} else {
					Debug.Log("FB: DoPurchase Fail:" + result.Error);
				}
				
				OnPurchase(fResult);
				if(callback != null)
					callback(fResult);
				
			});
		} else {
			Debug.LogWarning("FB: DoPurchase Fail: Auth user before calling api.");
			
			FBPurchaseResult fResult = new FBPurchaseResult(String.Empty, "User isn't authed");
			
			OnPurchase(fResult);
			if(callback != null) {
				callback(fResult);
			}
		}
		
	}

	/// <summary>
	/// Get name purchased items by current user.
	/// </summary>
	/// <param name="callback">Callback Execute after Facebook API callback. If success result will contain purchase details.</param>
	public void GetPurchases(Action<FBPurchasesResult> callback = null){
		if(IsLoggedIn){
			// Lists purchases for the app as a whole, not a single product.
			FB.API("/app/purchases", HttpMethod.GET, (IGraphResult result) => {
				
				FBPurchasesResult fResult = new FBPurchasesResult(result.RawResult, result.Error);
				
				if(String.IsNullOrEmpty(result.Error)){
					Debug.Log("FB: GetPurchases Ok");
				} else {
					Debug.Log("FB: GetPurchases Failed" + result.Error);
				}
				
				OnGetPurchases(fResult);
				if(callback != null)
					callback(fResult);
				
				
			});
		} else {
			Debug.LogWarning("FB: SubmitAchievement Fail: Auth user before calling api.");
			
			FBPurchasesResult fResult = new FBPurchasesResult(String.Empty, "User isn't authed");
			
			OnGetPurchases(fResult);
			if(callback != null) {
				callback(fResult);
			}
		}
	}
	#endregion
}
