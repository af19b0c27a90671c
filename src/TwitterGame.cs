/*
 * Wraps the SPTwitter singleton: it forwards init and sign-in, tracks whether the user is
 * authenticated, and re-raises auth and post results as its own static events. OnEnable subscribes
 * the three handlers. OnTwitterInitedAction may start a sign-in right after init. PostFeed posts
 * at once when authenticated, or signs in first and then calls itself again.
 */
using UnityEngine;

using SA.Common.Pattern;
using System;

public class TwitterGame : Singleton<TwitterGame> {

	/// <summary>
	/// Each event starts with an empty delegate so it can be raised without a null check.
	/// </summary>
	public static event Action<bool> OnTwInitComplete = delegate {};
	public static event Action<bool> OnTwPostComplete = delegate { };
	public static event Action<bool> OnTwAuthComplete = delegate { };


	public bool IsAuthenticated {
		get;
		set;
	}

    void OnEnable()
    {
        SA.Common.Pattern.Singleton<SPTwitter>.Instance.OnTwitterInitedAction += OnTwitterInitedAction;
        SA.Common.Pattern.Singleton<SPTwitter>.Instance.OnPostingCompleteAction += OnPostingCompleteAction;
        SA.Common.Pattern.Singleton<SPTwitter>.Instance.OnAuthCompleteAction += OnAuthCompleteAction;
    }

	public void Init()
	{
		SA.Common.Pattern.Singleton<SPTwitter>.Instance.Init();
	}

	public void Login()
	{
		SA.Common.Pattern.Singleton<SPTwitter>.Instance.AuthenticateUser ();
	}

	public void PostFeed(string feedTitle, Action<bool> callback = null)
	{
		if (IsAuthenticated) {
			Debug.Log ("Twitter: PostAchStorie Processing");
			TwitterPostingTask task = SA.Common.Pattern.Singleton<SPTwitter>.Instance.PostWithAuthCheck (feedTitle);
			task.ActionComplete += result => {
				if (result.IsSucceeded)
				{
					if(callback != null)
						callback(true);
					
				}else{
					if(callback != null)
						callback(false);
				}
			};
		} else {
			// Declared and set to null before the lambda is assigned, so the lambda can refer to
			// itself and unsubscribe.
			System.Action<TWResult> onAuth = null;
			SA.Common.Pattern.Singleton<SPTwitter>.Instance.OnAuthCompleteAction += onAuth = (TWResult obj) => {
				// Answers this one sign-in only.
				SA.Common.Pattern.Singleton<SPTwitter>.Instance.OnAuthCompleteAction -= onAuth;
				if (obj.IsSucceeded)
				{
					// The retry posts only if IsAuthenticated is already true.
					// OnAuthCompleteAction sets it and runs first when handlers run in
					// subscription order, since OnEnable added it earlier; otherwise the retry
					// starts another sign-in.
					PostFeed(feedTitle, callback);
				}else{
					if(callback != null)
						callback(false);
				}
			};
			SA.Common.Pattern.Singleton<SPTwitter>.Instance.AuthenticateUser ();
		}
	}

	void OnTwitterInitedAction (TWResult result) {
		Debug.Log ("Twitter: Init");
		// After init, an existing session marks the user authenticated. Login is called again only
		// when the player's TWITTER_SHARE mission track exists and is completed. This expects
		// GameMissions to contain a mission of that type.
		if(SA.Common.Pattern.Singleton<SPTwitter>.Instance.IsAuthed){
			IsAuthenticated = true;

			Mission mission = Singleton<GlobalController>.Instance.GameMissionsContainer.GetMissionByType(MissionType.TWITTER_SHARE);
			if (Singleton<GlobalController>.Instance.PlayerConf.PlayerMissions.ContainsKey(mission.MissionId))
			{
				MissionTrack t = Singleton<GlobalController>.Instance.PlayerConf.PlayerMissions[mission.MissionId];
				if (t.IsCompleted)
				{
					Login();
				}

			}
		}

	}

	void OnAuthCompleteAction (TWResult result) {
		if(result.IsSucceeded){
			OnTwAuthComplete(true);
			IsAuthenticated = true;
			Debug.Log ("Twitter: LoginOk");
		}else{
			OnTwAuthComplete(false);
			IsAuthenticated = false;
			Debug.Log ("Twitter: LoginFail "+result.data);
		}
	}
	
	void OnPostingCompleteAction (TWResult result) {
		if(result.IsSucceeded){
			OnTwPostComplete(true);
			Debug.Log ("Twitter: PostOk");
		}else{
			OnTwPostComplete(false);
			Debug.Log ("Twitter: PostFail");
		}
	}

}
