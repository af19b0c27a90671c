/*
 * Keeps the player's daily mission list and shows it in a grid. CalculateMissions runs when the
 * bonuses window opens, when saved prefs finish loading, on SocialController's DoCalculateMissions
 * event, and after a reward is granted. On the first call of a new day it drops finished and
 * unfinished repeatables, adds unlocked one-off missions, and tops up with random repeatables
 * toward MaxMissions. Every call then copies gameplay statistics into incomplete tracks, marks
 * those that reach MaxValue, and rebuilds the grid. Start also counts app starts and, past a
 * threshold, offers a store rating popup.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Nightingale.Utils;
using SmartLocalization;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionViewController : MonoBehaviour
{
    [Header("Setup")]
    public UIGrid MissionsGrid;
    public GameObject MissionPrefab;

    /* Public members */

    public int MaxMissions = 5;

    /* Private members */

    int ShowRateStartValue = 10;

    /// <summary>
    /// Holds the RewardGrantged handler created in Start, so OnDestroy can remove that same
    /// delegate instance from the static event.
    /// </summary>
    Action<int> onRewardGrantged;

    /* Overrides and events */

    void OnEnable()
    {
        // Both static subscriptions are paired with removals in OnDisable, so a disabled
        // controller does not recalculate on these events.
        SocialController.DoCalculateMissions += OnDoCalculateMissions;
        NQGame.OnPrefsExtractionComplete += OnPrefsLoaded;
    }

    void OnDisable()
    {
        SocialController.DoCalculateMissions -= OnDoCalculateMissions;
        NQGame.OnPrefsExtractionComplete -= OnPrefsLoaded;
    }

    /// <summary>
    /// The static event would otherwise keep calling this view after it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        SocialController.RewardGrantged -= onRewardGrantged;
    }

    void Start()
    {
        // Opening the bonuses window recalculates, which on a new day also rolls the mission list
        // over.
        UIWindow.GetWindow(DialogController.BONUSES_DLG).onShowWindow += CalculateMissions;

        // The handler marks the granted mission as completed and collected, then recalculates. The
        // rebuilt grid drops that row because PopulateMissionsGrid skips collected tracks. The
        // break also ends the loop before it continues over a collection that CalculateMissions
        // may have changed.
        SocialController.RewardGrantged += onRewardGrantged = delegate (int missionId) {
            foreach (KeyValuePair<int, MissionTrack >pair in GlobalController.Instance.PlayerConf.PlayerMissions)
            {
                if (pair.Key==missionId)
                {
                    pair.Value.IsCompleted = true;
                    pair.Value.RewardRecieved = true;
                    CalculateMissions();
                    break;
                }
            }
        };

        // appStart counts the starts on which the popup was not offered. From 0, each of the first
        // ten starts adds one, reaching 10. So the eleventh start, with RateOnStore still 0,
        // schedules the popup two seconds later and leaves the counter unchanged.
        ObscuredInt appStartPlayerPref = ObscuredPrefs.GetInt("appStart", 0);
        if ((int)GlobalController.Instance.PlayerConf.GamePlayStatistics.RateOnStore==0 && appStartPlayerPref >= ShowRateStartValue)
        {
            // Show rate
            LeanTween.delayedCall(2, delegate 
            {
                string msg = LanguageManager.Instance.GetTextValue("Social.Rate");
                string title = LanguageManager.Instance.GetTextValue("Social.Rate.Title");
                string url = SocialController.Instance.GoogleURL;

                AndroidRateUsPopUp ratePopup = AndroidRateUsPopUp.Create(title, msg, url);

                // RATED and DECLINED set RateOnStore to 1, which fails the check above on later
                // starts. REMIND resets the counter, so ten more starts are needed. SaveState
                // follows every result.
                ratePopup.ActionComplete += delegate (AndroidDialogResult result) {
                    switch (result) {
                        case AndroidDialogResult.RATED:
                            GlobalController.Instance.PlayerConf.GamePlayStatistics.RateOnStore = 1;
                            break;

                        case AndroidDialogResult.REMIND:
                            ObscuredPrefs.SetInt("appStart",0);
                            break;

                        case AndroidDialogResult.DECLINED:
                            GlobalController.Instance.PlayerConf.GamePlayStatistics.RateOnStore =1;
                            break;
                    }
                    GlobalController.Instance.SaveState();
                };
            }
            );
        }
        else
        {
            appStartPlayerPref += 1;
            ObscuredPrefs.SetInt("appStart", appStartPlayerPref);
        }
        
        SocialController.Instance.Init();
    }

    /* Public methods */

    public void InviteFriends()
    {
        FacebookGame.Instance.InviteFriends();
    }

    public void CalculateMissions()
    {
        // missionCount is only computed on a new day. It counts tracked missions that still hold a
        // slot; completed one-off missions do not count.
        int missionCount = 0;
        bool newDate = true;
        // The date as yyyyMMdd, so the same day of another month or year is a new day.
        DateTime today = DateTime.Today;
        int currDate = today.Year * 10000 + today.Month * 100 + today.Day;

        // A stored date equal to today skips the rollover, leaving only the progress update and
        // the grid rebuild.
        if (GlobalController.Instance.PlayerConf.DateOfMissions == currDate)
        {
            newDate = false;
        }
        else
        {
            // The rollover raises the Missions and AdsReady notifications and sets NumOfSpins back
            // to 0 before reshaping the list.
            SocialController.Instance.RaiseNotification(NQIconNotificationType.Missions);
            SocialController.Instance.RaiseNotification(NQIconNotificationType.AdsReady);

            // New day, update mission date and remove completed repeatble from list
            GlobalController.Instance.PlayerConf.NumOfSpins = 0;
            GlobalController.Instance.PlayerConf.DateOfMissions = currDate;
            missionCount =  GlobalController.Instance.PlayerConf.PlayerMissions.Count;

            // Keys are copied to a list first because tracks are removed while iterating. Example:
            // six tracks with one collected repeatable, one unfinished repeatable and one
            // completed one-off leave a count of 6 - 1 - 1 - 1 = 3 after this loop.
            List<int> missionIds = new List<int>(GlobalController.Instance.PlayerConf.PlayerMissions.Keys);
            foreach (int key in missionIds)
            {
                // If mission is repeatable and marked as complete, remove from rest of mission and don't update statistics

                if (IsRepeatable(key) && (bool) GlobalController.Instance.PlayerConf.PlayerMissions[key].IsCompleted && (bool)GlobalController.Instance.PlayerConf.PlayerMissions[key].RewardRecieved)
                {
                    GlobalController.Instance.PlayerConf.PlayerMissions.Remove(key);
                    missionCount--;
                }
                else if(IsRepeatable(key) && !(bool)GlobalController.Instance.PlayerConf.PlayerMissions[key].IsCompleted)
                {
                    // Unfinished repeatables are dropped too, so the draw below can pick them
                    // again with their statistic reset. A completed but uncollected repeatable
                    // matches neither branch and keeps its slot.
                    GlobalController.Instance.PlayerConf.PlayerMissions.Remove(key);
                    missionCount--;
                }
                else if((bool)GlobalController.Instance.PlayerConf.PlayerMissions[key].IsCompleted && !IsRepeatable(key))
                {
                    // Do not count missions that are close
                    missionCount--;
                }
            }

            // Populate all game missions in

            for (int i=0; i < GlobalController.Instance.GameMissions.Count; i++)
            {
                // One-off missions are added whenever they are unlocked and not yet tracked,
                // without checking MaxMissions. Continuing the example, one such addition brings
                // the count to 4.
                Mission mis = GlobalController.Instance.GameMissions[i];
                if(!mis.Repeatable && !IsAssigned(mis.MissionId) && IsUnlocked(mis.MissionId))
                {
                    GlobalController.Instance.PlayerConf.PlayerMissions.Add(mis.MissionId, new MissionTrack(mis));
                    missionCount++;
                }
            }

            // The shuffle reorders the shared GameMissions list in place, so the repeatables
            // picked below vary. The lookups elsewhere search by id and do not depend on that
            // order.
            ShuffleList(GlobalController.Instance.GameMissions);

            for (int i = 0; i < GlobalController.Instance.GameMissions.Count; i++)
            {
                // With the count at 4 and MaxMissions 5, only the first eligible repeatable in
                // shuffled order is added.
                if (missionCount >= MaxMissions)
                    break;

                Mission mis = GlobalController.Instance.GameMissions[i];

                if (mis.Repeatable && !IsAssigned(mis.MissionId) && IsUnlocked(mis.MissionId))
                {
                    // A repeatable done but not collected stays assigned and is not added again.
                    GlobalController.Instance.PlayerConf.PlayerMissions.Add(mis.MissionId, new MissionTrack(mis));
                    // Zeroing the matching statistic makes a newly assigned repeatable count
                    // progress from this point. Types that ResetGsValueByType does not list keep
                    // their value.
                    ResetGsValueByType(mis.MissionType);
                    missionCount++;
                }
            }
        }


        // Progress runs on every call. Only incomplete tracks change, so a completed track keeps
        // the value it had when it finished.
        foreach (KeyValuePair<int,MissionTrack> pair in GlobalController.Instance.PlayerConf.PlayerMissions)
        {
            if (!pair.Value.IsCompleted)
            {
                pair.Value.CurrValue = GetGsValueByType(pair.Value.MissionType);
                // Clamping to [0, MaxValue] keeps progress in range. A statistic of 12 against
                // MaxValue 10 stores 10, which then meets the completion test.
                pair.Value.CurrValue = Mathf.Clamp((int)pair.Value.CurrValue, 0, (int)pair.Value.MaxValue);

                if (pair.Value.CurrValue >= pair.Value.MaxValue)
                {
                    pair.Value.IsCompleted = true;
                    // MissionsDone is raised once for each track that completes during this pass.
                    SocialController.Instance.RaiseNotification(NQIconNotificationType.MissionsDone);
                }
            }
        }

        PopulateMissionsGrid();
    }

    public void PopulateMissionsGrid()
    {
        // Children are copied out before destroying, so the Transform enumeration is not walked
        // while objects are being removed.
        List<GameObject> children = new List<GameObject>();

        foreach (Transform child in MissionsGrid.transform)
        {
            children.Add(child.gameObject);
        }
        for(int i = children.Count - 1; i>=0;i--)
        {
            NGUITools.Destroy(children[i].gameObject);
        }

        foreach (KeyValuePair<int, MissionTrack> pair in GlobalController.Instance.PlayerConf.PlayerMissions)
        {
            // Collected tracks get no row. Each other track gets a fresh prefab instance whose
            // MissionModel is looked up by id, so every shown id must exist in GameMissions for
            // Init to run.
            if (!(bool)pair.Value.RewardRecieved)
            {
                GameObject newMission = NGUITools.AddChild(MissionsGrid.gameObject, MissionPrefab);
                MissionView newMissionView = newMission.GetComponent<MissionView>();
                newMissionView.MissionModel = GetMission(pair.Key);
                newMissionView.IsCompleted = pair.Value.IsCompleted;
                newMissionView.Init();
            }
        }

        MissionsGrid.Reposition();

        // While the track with id 10 exists and is incomplete, every rebuild raises the Tutorial
        // notification.
        if (GlobalController.Instance.PlayerConf.PlayerMissions.ContainsKey(10))
        {
            MissionTrack tutMis = GlobalController.Instance.PlayerConf.PlayerMissions[10];
            if (!tutMis.IsCompleted)
            {
                SocialController.Instance.RaiseNotification(NQIconNotificationType.Tutorial);
            }
        }
    }

    /* Private methods */

    bool IsRepeatable(int missionId)
    {
        // Linear search by id. Ids missing from GameMissions count as not repeatable, so such
        // tracks take the one-off branches of the rollover.
        for (int i = 0; i < GlobalController.Instance.GameMissions.Count; i++)
        {
            if (GlobalController.Instance.GameMissions[i].MissionId == missionId && GlobalController.Instance.GameMissions[i].Repeatable)
            {
                return true;
            }
        }

        return false;
    }

    bool IsAssigned(int missionId)
    {
        return GlobalController.Instance.PlayerConf.PlayerMissions.ContainsKey(missionId);
    }

    bool IsUnlocked(int missionId)
    {
        // A mission is unlocked when its ParentMission is -1, or when the parent is tracked and
        // completed. An id missing from GameMissions is locked.
        for (int i = 0; i < GlobalController.Instance.GameMissions.Count; i++)
        {
            if (GlobalController.Instance.GameMissions[i].MissionId == missionId)
            {
                // No parents, mission unlocked
                if (GlobalController.Instance.GameMissions[i].ParentMission == -1)
                {
                    return true;
                }

                // If parent mission contains in player missions and is completed, return status of mission unlocked
                if (GlobalController.Instance.PlayerConf.PlayerMissions.ContainsKey(GlobalController.Instance.GameMissions[i].ParentMission) && (bool)GlobalController.Instance.PlayerConf.PlayerMissions[GlobalController.Instance.GameMissions[i].ParentMission].IsCompleted)
                {
                    return true;
                }
            }
        }

        return false;
    }

    Mission GetMission(int missionId)
    {
        // Returns the first Mission with the given id, or null when none matches.
        for (int i = 0; i < GlobalController.Instance.GameMissions.Count; i++)
        {
            if (GlobalController.Instance.GameMissions[i].MissionId == missionId)
            {
                return GlobalController.Instance.GameMissions[i];
            }
        }

        return null;
    }

    void ShuffleList(List<Mission> missions)
    {
        // Each position i swaps with a random index in [i, Count), since Random.Range with int
        // arguments excludes its upper bound. With four missions, position 0 may swap with any of
        // 0 to 3, and position 3 only with itself.
        for (var i = 0; i < missions.Count; i++)
        {
            Mission tmp = missions[i];
            int randomIndex = UnityEngine.Random.Range(i, missions.Count);
            missions[i] = missions[randomIndex];
            missions[randomIndex] = tmp;
        }
    }

    int GetGsValueByType(MissionType type)
    {
        // Counting types return their daily statistic directly. The remaining listed types yield 1
        // or 0 from last-game values. Unlisted types return 0 and so make no progress.
        switch (type)
        {
            case MissionType.TUTORIAL: return GlobalController.Instance.PlayerConf.GamePlayStatistics.Tutorial;

            case MissionType.FB_CONNECT: return GlobalController.Instance.PlayerConf.GamePlayStatistics.FbConnect;

            case MissionType.FB_SHARE: return GlobalController.Instance.PlayerConf.GamePlayStatistics.FbShare;

            case MissionType.FB_INVITE_10: return GlobalController.Instance.PlayerConf.GamePlayStatistics.FbInvites;

            case MissionType.BASECAPTURED_100: return GlobalController.Instance.PlayerConf.GamePlayStatistics.DailyBasesCaptured;

            case MissionType.DAILY_PLAY: return GlobalController.Instance.PlayerConf.GamePlayStatistics.DailyPlay;
            case MissionType.MULTIPLAYER_PLAY: return GlobalController.Instance.PlayerConf.GamePlayStatistics.DailyMultiplayerPlays;
            case MissionType.MULTIPLAYER_WIN_10: return GlobalController.Instance.PlayerConf.GamePlayStatistics.DailyMultiplayerWins;

            case MissionType.TWITTER_SHARE: return GlobalController.Instance.PlayerConf.GamePlayStatistics.TwitterShare;

            case MissionType.UNITSKILLED_1000: return GlobalController.Instance.PlayerConf.GamePlayStatistics.DailyUnitsKilled;

            case MissionType.WIN_10: return GlobalController.Instance.PlayerConf.GamePlayStatistics.DailyWins;

            case MissionType.WIN_ROW_5: return GlobalController.Instance.PlayerConf.GamePlayStatistics.DailyWinrows;

            case MissionType.NO_BASE_LOOSE: return GlobalController.Instance.PlayerConf.GamePlayStatistics.LastCastlesLost == 0 ? 1 : 0;

            // Level missions give 1 only when DailyLevelNrWin equals that exact level, so a
            // DailyLevelNrWin of 6 does not satisfy PLAY_LEVEL_5.
            case MissionType.PLAY_LEVEL_5: return GlobalController.Instance.PlayerConf.GamePlayStatistics.DailyLevelNrWin == 5 ? 1 : 0;
            case MissionType.PLAY_LEVEL_7: return GlobalController.Instance.PlayerConf.GamePlayStatistics.DailyLevelNrWin == 7 ? 1 : 0;
            case MissionType.PLAY_LEVEL_10: return GlobalController.Instance.PlayerConf.GamePlayStatistics.DailyLevelNrWin == 10 ? 1 : 0;
            case MissionType.PLAY_LEVEL_12: return GlobalController.Instance.PlayerConf.GamePlayStatistics.DailyLevelNrWin == 12 ? 1 : 0; 
            case MissionType.PLAY_LEVEL_15: return GlobalController.Instance.PlayerConf.GamePlayStatistics.DailyLevelNrWin == 15 ? 1 : 0;
            case MissionType.PLAY_LEVEL_17: return GlobalController.Instance.PlayerConf.GamePlayStatistics.DailyLevelNrWin == 17 ? 1 : 0;
            case MissionType.PLAY_LEVEL_20: return GlobalController.Instance.PlayerConf.GamePlayStatistics.DailyLevelNrWin == 20 ? 1 : 0;

            case MissionType.WIN_FAST :
                    // WIN_FAST gives 1 when LastTimePlayed is at most 40, so 40.0 counts and 40.5
                    // does not.
                    return GlobalController.Instance.PlayerConf.GamePlayStatistics.LastTimePlayed <= 40.0f ? 1 : 0;
            default:
                return 0;
        }
    }

    void ResetGsValueByType(MissionType type)
    {
        // Only counting types are reset. The level, NO_BASE_LOOSE and WIN_FAST checks derive from
        // last-game values and are left alone.
        switch (type)
        {
            case MissionType.TUTORIAL: GlobalController.Instance.PlayerConf.GamePlayStatistics.Tutorial = 0; break;

            case MissionType.FB_CONNECT: GlobalController.Instance.PlayerConf.GamePlayStatistics.FbConnect = 0; break;

            case MissionType.FB_SHARE: GlobalController.Instance.PlayerConf.GamePlayStatistics.FbShare = 0; break;

            case MissionType.FB_INVITE_10: GlobalController.Instance.PlayerConf.GamePlayStatistics.FbInvites = 0; break;

            case MissionType.BASECAPTURED_100: GlobalController.Instance.PlayerConf.GamePlayStatistics.DailyBasesCaptured = 0; break;

            case MissionType.DAILY_PLAY: GlobalController.Instance.PlayerConf.GamePlayStatistics.DailyPlay = 0; break;
            case MissionType.MULTIPLAYER_PLAY: GlobalController.Instance.PlayerConf.GamePlayStatistics.DailyMultiplayerPlays = 0; break;
            case MissionType.MULTIPLAYER_WIN_10: GlobalController.Instance.PlayerConf.GamePlayStatistics.DailyMultiplayerWins = 0; break;

            case MissionType.TWITTER_SHARE: GlobalController.Instance.PlayerConf.GamePlayStatistics.TwitterShare = 0; break;

            case MissionType.UNITSKILLED_1000: GlobalController.Instance.PlayerConf.GamePlayStatistics.DailyUnitsKilled = 0; break;

            case MissionType.WIN_10: GlobalController.Instance.PlayerConf.GamePlayStatistics.DailyWins = 0; break;

            case MissionType.WIN_ROW_5: GlobalController.Instance.PlayerConf.GamePlayStatistics.DailyWinrows = 0; break;
        }
    }

    /* Event handlers */ 

    void OnPrefsLoaded(bool state)
    {
        // The tutorial check runs after recalculation, so it sees completion flags updated from
        // the loaded statistics.
        CalculateMissions();

        // Raise mission notification

        if (GlobalController.Instance.PlayerConf.PlayerMissions.ContainsKey(10))
        {
            MissionTrack tutMis = GlobalController.Instance.PlayerConf.PlayerMissions[10];
            if (!tutMis.IsCompleted)
            {
                SocialController.Instance.RaiseNotification(NQIconNotificationType.Tutorial);
            }
        }
    }

    void OnDoCalculateMissions()
    {
        CalculateMissions();
    }
}
