/*
 * Holds one player's gameplay counters: lifetime totals, per-day totals, win streaks and
 * social-action counts, all kept in anti-cheat obscured types. A finished game's statistics object
 * is folded into a running one through Append, which sums most counters, replaces the last-game
 * values and updates the streaks. Score and Stars are computed on demand from the current
 * counters, and ToString formats them. Persistence goes through ISerializable: GetObjectData
 * writes each persisted counter as a plain int or float under a fixed key, and the private
 * constructor reads the same keys back.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Runtime.Serialization;
using UnityEngine;
[Serializable]
public class GameStatistics : ISerializable
{
    #region ISerializable implementation

    /// <summary>
    /// Counters not assigned here start at zero; LastTimePlayed, LastCastlesLost and
    /// DailyLevelNrWin get non-zero starting values that the first Append replaces with the
    /// appended game's values.
    /// </summary>
    public GameStatistics()
    {
        GameWins = 0;
        LastTimePlayed = 99999;
        LastCastlesLost = 99;
        BasesCaptured = 0;
        CapturedAll = false;
        AccumulatedWins = 0;
        UnitsKilled = 0;
        UnitsSpawned = 0;
        DailyLevelNrWin = -1;
    }

    /// <summary>
    /// Lookup is by key, so read order doesn't matter, but GetValue throws on a missing key, so a
    /// key added here can't be read from data written without it. BasesAtGameStart and CapturedAll
    /// are neither written nor read, so they come back as 0 and false.
    /// </summary>
    private GameStatistics(SerializationInfo info, StreamingContext context)
    {
        UnitsSpawned = (int)info.GetValue("UnitsSpawned", typeof(int));
        UnitsKilled = (int)info.GetValue("UnitsKilled", typeof(int));
        BasesCaptured = (int)info.GetValue("BasesCaptured", typeof(int));
        BasesLost = (int)info.GetValue("BasesLost", typeof(int));
        LastCastlesLost = (int)info.GetValue("LastCastlesLost", typeof(int));
        TimePlayed = (float)info.GetValue("TimePlayed", typeof(float));
        LastTimePlayed = (float)info.GetValue("LastTimePlayed", typeof(float));
        GameWins = (int)info.GetValue("GameWins", typeof(int));
        AccumulatedWins = (int)info.GetValue("AccumulatedWins", typeof(int));

        UpgradesMade = (int)info.GetValue("UpgradesMade", typeof(int));
        Tutorial = (int)info.GetValue("Tutorial", typeof(int));
        FbConnect = (int)info.GetValue("FbConnect", typeof(int));
        FbInvites = (int)info.GetValue("FbInvites", typeof(int));
        FbShare = (int)info.GetValue("FbShare", typeof(int));
        TwitterShare = (int)info.GetValue("TwitterShare", typeof(int));


        DailyPlay = (int)info.GetValue("DailyPlay", typeof(int));
        DailyWins = (int)info.GetValue("DailyWins", typeof(int));
        DailyUnitsSpawned = (int)info.GetValue("DailyUnitsSpawned", typeof(int));
        DailyUnitsKilled = (int)info.GetValue("DailyUnitsKilled", typeof(int));
        DailyBasesCaptured = (int)info.GetValue("DailyBasesCaptured", typeof(int));
        DailyTimePlayed = (float)info.GetValue("DailyTimePlayed", typeof(float));


        MultiplayerPlays = (int)info.GetValue("MultiplayerPlays", typeof(int));
        MultiplayerWins = (int)info.GetValue("MultiplayerWins", typeof(int));
        DailyWinrows = (int)info.GetValue("DailyWinrows", typeof(int));
        DailyMultiplayerPlays = (int)info.GetValue("DailyMultiplayerPlays", typeof(int));
        DailyMultiplayerWins = (int)info.GetValue("DailyMultiplayerWins", typeof(int));
        DailyLevelNrWin = (int)info.GetValue("DailyLevelNrWin", typeof(int));
        RateOnStore = (int)info.GetValue("RateOnStore", typeof(int));
    }
    #endregion

    /// <summary>
    /// Setters take plain int or float through the obscured types' implicit conversion; every read
    /// is cast to int or float before any arithmetic.
    /// </summary>
    public ObscuredInt UnitsSpawned { get; set; }
    public ObscuredInt UnitsKilled { get; set; }
    public ObscuredInt BasesCaptured { get; set; }
    public ObscuredInt BasesLost { get; set; }
    /// <summary>
    /// Nothing in this class sets it, and it isn't persisted, yet Stars and the CapturedAll check
    /// in Append depend on it.
    /// </summary>
    public ObscuredInt BasesAtGameStart { get; set; }
    public ObscuredFloat TimePlayed { get; set; }
    public ObscuredInt GameWins { get; set; }
    public ObscuredInt AccumulatedWins { get; set; }
    public ObscuredBool CapturedAll { get; set; }
    public ObscuredFloat LastTimePlayed { get; set; }
    public ObscuredInt LastCastlesLost { get; set; }
    public ObscuredInt UpgradesMade { get; set; }
    public ObscuredInt MultiplayerPlays { get; set; }
    public ObscuredInt MultiplayerWins { get; set; }
    public ObscuredInt Tutorial { get; set; }
    public ObscuredInt FbInvites { get; set; }
    public ObscuredInt FbConnect { get; set; }
    public ObscuredInt FbShare { get; set; }
    public ObscuredInt TwitterShare { get; set; }
    public ObscuredInt DailyPlay { get; set; }
    public ObscuredInt DailyWins { get; set; }
    public ObscuredInt DailyWinrows { get; set; }
    public ObscuredInt DailyUnitsSpawned { get; set; }
    public ObscuredInt DailyUnitsKilled { get; set; }
    public ObscuredInt DailyBasesCaptured { get; set; }
    public ObscuredFloat DailyTimePlayed { get; set; }
    public ObscuredInt DailyMultiplayerPlays { get; set; }
    public ObscuredInt DailyMultiplayerWins { get; set; }
    public ObscuredInt DailyLevelNrWin { get; set; }
    public ObscuredInt RateOnStore { get; set; }

    /// <summary>
    /// The casts write plain values instead of the obscured structs; each key here needs a matching
    /// read in the private constructor.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("UnitsSpawned", (int)UnitsSpawned);
        info.AddValue("UnitsKilled", (int)UnitsKilled);
        info.AddValue("BasesCaptured", (int)BasesCaptured);
        info.AddValue("BasesLost", (int)BasesLost);
        info.AddValue("LastCastlesLost", (int)LastCastlesLost);
        info.AddValue("TimePlayed", (float)TimePlayed);
        info.AddValue("LastTimePlayed", (float)LastTimePlayed);
        info.AddValue("GameWins", (int)GameWins);
        info.AddValue("AccumulatedWins", (int)AccumulatedWins);

        info.AddValue("UpgradesMade", (int)UpgradesMade);
        info.AddValue("Tutorial", (int)Tutorial);
        info.AddValue("FbConnect", (int)FbConnect);
        info.AddValue("FbInvites", (int)FbInvites);
        info.AddValue("FbShare", (int)FbShare);
        info.AddValue("TwitterShare", (int)TwitterShare);

        info.AddValue("DailyPlay", (int)DailyPlay);
        info.AddValue("DailyWins", (int)DailyWins);
        info.AddValue("DailyUnitsSpawned", (int)DailyUnitsSpawned);
        info.AddValue("DailyUnitsKilled", (int)DailyUnitsKilled);
        info.AddValue("DailyBasesCaptured", (int)DailyBasesCaptured);
        info.AddValue("DailyTimePlayed", (float)DailyTimePlayed);

        info.AddValue("MultiplayerPlays", (int)MultiplayerPlays);
        info.AddValue("MultiplayerWins", (int)MultiplayerWins);
        info.AddValue("DailyWinrows", (int)DailyWinrows);
        info.AddValue("DailyMultiplayerPlays", (int)DailyMultiplayerPlays);
        info.AddValue("DailyMultiplayerWins", (int)DailyMultiplayerWins);
        info.AddValue("DailyLevelNrWin", (int)DailyLevelNrWin);
        info.AddValue("RateOnStore", (int)RateOnStore);
    }

    //Getters
    public ObscuredInt Score
    {
        get
        {
            // Example: 40 spawned, 20 killed, 3 captured and 1 lost over 120 s gives (6 + 20) /
            // 120 * 333 = 72.15, rounded up to 73.
            ObscuredInt ret = Mathf.CeilToInt(
                (((int)UnitsSpawned + (int)UnitsKilled) * .1f +
                ((int)BasesCaptured - (int)BasesLost) * 10.0f)
                / (float)TimePlayed * 333.0f);

            // Only the lower end matters: more bases lost than captured with few units, e.g. 0
            // units, 0 captured and 2 lost giving -20 before scaling, scores 0 instead of a
            // negative number.
            ret = Mathf.Clamp(ret, 0, int.MaxValue);

            return ret;
        }

    }

    public ObscuredInt Stars
    {
        get
        {
            int ret = 0;
            // Example with 10 bases at start: thresholds are 3, 5 and 8, so losing up to 3 bases
            // yields 3 stars, 4 or 5 yield 2 and 6 to 8 yield 1.
            int _3stars = Mathf.CeilToInt((int)BasesAtGameStart / 100.0f * 30.0f);
            int _2stars = Mathf.CeilToInt((int)BasesAtGameStart / 100.0f * 50.0f);
            int _1stars = Mathf.CeilToInt((int)BasesAtGameStart / 100.0f * 80.0f);
            // Thresholds are tested from strictest to loosest, so the first one met decides;
            // losing more than the 80% threshold leaves 0 stars, and with BasesAtGameStart at 0
            // every threshold is 0, so any loss gives 0 stars.
            if ((int)BasesLost <= _3stars)
            {
                ret = 3;
            }
            else if ((int)BasesLost <= _2stars)
            {
                ret = 2;
            }
            else if ((int)BasesLost <= _1stars)
            {
                ret = 1;
            }

            return ret;
        }
    }

    public override string ToString()
    {
        // Whole seconds only, so 59.6 s prints as "00:59".
        string minutes = Mathf.Floor((float)TimePlayed / 60).ToString("00");
        // Minutes aren't wrapped into hours: 3725 s prints as 62:05.
        string seconds = Mathf.Floor((float)TimePlayed % 60).ToString("00");

        // Placeholders follow argument position, not order in the text, so {5}:{6} is
        // minutes:seconds and {7} is Stars.
        return String.Format("Time played: {5}:{6} - SCORE:{0} - STARS:{7}, Soldiers spawned: {1}, Soldiers killed: {2}, Castles Captured: {3}, Castles Lost: {4}",
            Score, UnitsSpawned, UnitsKilled, BasesCaptured, BasesLost, minutes, seconds, Stars);
    }

    /// <summary>
    /// Folds one game's statistics, gs, into this running object; UpgradesMade, RateOnStore and
    /// BasesAtGameStart are not merged.
    /// </summary>
    public void Append(GameStatistics gs)
    {
        // Counts as capturing all when captured equals the start count minus one, e.g. 4 of 5;
        // once true, nothing here sets it back to false.
        if ((int)gs.BasesCaptured == ((int)gs.BasesAtGameStart - 1))
        {
            CapturedAll = true;
        }
        UnitsSpawned = (int)UnitsSpawned + (int)gs.UnitsSpawned;
        UnitsKilled = (int)UnitsKilled + (int)gs.UnitsKilled;
        BasesCaptured = (int)BasesCaptured + (int)gs.BasesCaptured;
        BasesLost = (int)BasesLost + (int)gs.BasesLost;
        TimePlayed = (float)TimePlayed + (float)gs.TimePlayed;
        GameWins = (int)GameWins + (int)gs.GameWins;
        MultiplayerWins = (int)MultiplayerWins + (int)gs.MultiplayerWins;
        MultiplayerPlays = (int)MultiplayerPlays + (int)gs.MultiplayerPlays;

        // Replaced rather than summed, so they hold the most recently appended game.
        LastCastlesLost = gs.BasesLost;
        LastTimePlayed = gs.TimePlayed;

        Tutorial = (int)Tutorial + (int)gs.Tutorial;
        FbConnect = (int)FbConnect + (int)gs.FbConnect;
        FbInvites = (int)FbInvites + (int)gs.FbInvites;
        FbShare = (int)FbShare + (int)gs.FbShare;
        TwitterShare = (int)TwitterShare + (int)gs.TwitterShare;

        // Apart from DailyPlay, the daily totals are fed from gs's lifetime fields such as
        // GameWins and UnitsSpawned, not from gs's own daily fields.
        DailyPlay = (int)DailyPlay + (int)gs.DailyPlay;
        DailyWins = (int)DailyWins + (int)gs.GameWins;
        DailyUnitsSpawned = (int)DailyUnitsSpawned + (int)gs.UnitsSpawned;
        DailyUnitsKilled = (int)DailyUnitsKilled + (int)gs.UnitsKilled;
        DailyBasesCaptured = (int)DailyBasesCaptured + (int)gs.BasesCaptured;
        DailyTimePlayed = (float)DailyTimePlayed + (float)gs.TimePlayed;
        DailyMultiplayerWins = (int)DailyMultiplayerWins + (int)gs.MultiplayerWins;
        DailyMultiplayerPlays = (int)DailyMultiplayerPlays + (int)gs.MultiplayerPlays;
        DailyLevelNrWin = gs.DailyLevelNrWin;
        // The streak test reads gs.DailyWins, not gs.GameWins: a positive value extends
        // DailyWinrows and AccumulatedWins by one, anything else resets both to 0; win, win, loss,
        // win leaves each at 1.
        if ((int)gs.DailyWins > 0)
        {
            //Win
            ++DailyWinrows;
            ++AccumulatedWins;
        }
        else
        {
            //Loss
            DailyWinrows = 0;
            AccumulatedWins = 0;
        }



    }
}
