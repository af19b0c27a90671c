/*
 * Lets the player watch a rewarded ad for a fortune-wheel spin, capped at five by the saved spin
 * count. Each outcome is reported by sending the configured event name to every listed PlayMaker
 * state machine. The label shows the remaining spins as 5 minus NumOfSpins.
 */
using UnityEngine;
using SmartLocalization;
using TMPro;

public class BonusWheelController : MonoBehaviour
{
    [Space(5)]
    [Header ("UnityAds")]
    public PlayMakerFSM[] adsFsmEvents;
    public string AdDoneEvenet;
    public string AdFailedEvenet;
    public string AdSkippedEvenet;

    public TextMeshPro SpinNrs;

    private void Start()
    {
        // For example, NumOfSpins 2 gives "(3/5)" after the localized text.
        SpinNrs.text = LanguageManager.Instance.GetTextValue("Offers.GetLucky") + "<size=22> (" + (5 - Singleton<GlobalController>.Instance.PlayerConf.NumOfSpins) + "/5)";
        // The notification is raised only while no spin has been used.
        if (Singleton<GlobalController>.Instance.PlayerConf.NumOfSpins == 0)
        {
            Singleton<SocialController>.Instance.RaiseNotification(NQIconNotificationType.AdsReady);
        }
    }

    public void ShowFortuneAds()
    {
        // At five or more used spins no ad is shown, and the failed event is sent instead.
        if (Singleton<GlobalController>.Instance.PlayerConf.NumOfSpins >= 5)
		{
			for (int i = 0; i < adsFsmEvents.Length; i++)
			{
				adsFsmEvents[i].SendEvent(AdFailedEvenet);
			}
			return;
		}

		if (Singleton<UnityAdsManager>.Instance.IsAdReady(UnityAdsManager.FORTUNE_ZONE))
		{
			// The callback runs after the ad ends, and only a finished ad adds a spin. So
			// NumOfSpins 4 becomes 5, the label reads (0/5), and the next call stops at the cap.
			Singleton<UnityAdsManager>.Instance.ShowAd(UnityAdsManager.FORTUNE_ZONE, (UnityEngine.Advertisements.ShowResult obj) => 
			{						
				switch (obj)
				{
					case UnityEngine.Advertisements.ShowResult.Finished:
						Debug.Log("Video completed.");
						Singleton<GlobalController>.Instance.PlayerConf.NumOfSpins++;
                        SpinNrs.text = LanguageManager.Instance.GetTextValue("Offers.GetLucky") + "<size=22> (" + (5 - Singleton<GlobalController>.Instance.PlayerConf.NumOfSpins) + "/5)";
                        for (int i = 0; i < adsFsmEvents.Length; i++)
						{
							adsFsmEvents[i].SendEvent(AdDoneEvenet);
						}
						break;
					
					case UnityEngine.Advertisements.ShowResult.Skipped:
						Debug.LogWarning("Video was skipped.");
						for (int i = 0; i < adsFsmEvents.Length; i++)
						{
							adsFsmEvents[i].SendEvent(AdSkippedEvenet);
						}
						break;
					
					case UnityEngine.Advertisements.ShowResult.Failed:
						Debug.LogWarning("Video failed to show.");
						for (int i = 0; i < adsFsmEvents.Length; i++)
						{
							adsFsmEvents[i].SendEvent(AdFailedEvenet);
						}
						break;
				}
			});					
		}
		else
		{			
			for (int i = 0; i < adsFsmEvents.Length; i++)
			{
				adsFsmEvents[i].SendEvent(AdFailedEvenet);
			}
		}			
    }
}
