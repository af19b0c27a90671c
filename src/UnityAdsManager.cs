using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsManager : Singleton<UnityAdsManager>
{
    private ShowOptions adOptions;
    private int zoneRequested;
    public string androidGameId = "YOUR_ANDROID_GAME_ID";
    public string iosGameId = "YOUR_IOS_GAME_ID";
    public bool enableTestMode;
    public static int MAIN_ZONE = 0;
    public static int FORTUNE_ZONE = 1;

    void Start()
    {
        string gameId = androidGameId;
#if UNITY_IOS
		gameId = iosGameId;
#else
        gameId = androidGameId;
#endif

        if (!Advertisement.isSupported)
        {
            Debug.LogWarning("Unable to initialize Unity Ads. Platform not supported.");
        }
        else if (Advertisement.isInitialized)
        {
            Debug.Log("Unity Ads is initialized.");
        }
        else
        {
            Debug.Log(string.Format("Initialize Unity Ads using Game ID {0} with Test Mode {1}.", gameId, enableTestMode ? "enabled" : "disabled"));
            Advertisement.Initialize(gameId, enableTestMode);
        }

        adOptions = new ShowOptions { resultCallback = HandleShowResult };

    }

    public bool IsAdReady(int zone)
    {
        if (Singleton<GlobalController>.Instance.PlayerConf.DisableAd && zone != UnityAdsManager.FORTUNE_ZONE)
        {
            return false;
        }
        
        var adPlacement = Advertisement.GetPlacementState("rewardedVideo");
        Debug.Log("UnityAds PlacementState:" + adPlacement);
        
        if (Advertisement.isInitialized)
        {
            return Advertisement.IsReady("rewardedVideo");
        }
        else
        {
            return false;
        }
    }

    public void ShowAd(int zoneId = 0, System.Action<ShowResult> adCallBackAction = null)
    {
		zoneRequested = zoneId;
		if (Advertisement.IsReady("rewardedVideo") )
		{
			adOptions = new ShowOptions { resultCallback = HandleShowResult };
			if (adCallBackAction != null)
			{
				adOptions.resultCallback = adCallBackAction;
			}
			Advertisement.Show("rewardedVideo", adOptions);
		}
		else
		{
			Debug.LogWarning("Ad was not ready.");
		}
	}

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Video completed.");
                break;
            case ShowResult.Skipped:
                Debug.LogWarning("Video was skipped.");
                break;
            case ShowResult.Failed:
                Debug.LogError("Video failed to show.");
                break;
        }
    }
}
