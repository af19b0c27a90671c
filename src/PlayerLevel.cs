/*
 * Stores one level's id, best score and earned stars, persisting each as a plain int under a fixed
 * key.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.Serialization;

[Serializable]
public class PlayerLevel : ISerializable
{

    public ObscuredInt LevelId;
    public ObscuredInt BestScore;
    public ObscuredInt GainedStars;


    /// <summary>
    /// Leaves LevelId unset; the PlayerConf constructor assigns it after construction.
    /// </summary>
    public PlayerLevel()
    {
        GainedStars = 0;
        BestScore = 0;
    }

    public PlayerLevel(ObscuredInt LevelId, ObscuredInt BestScore)
    {
        this.LevelId = LevelId;
        this.BestScore = BestScore;
    }

    #region ISerializable implementation
    /// <summary>
    /// GetValue throws if any of the three keys is missing from the stream.
    /// </summary>
    private PlayerLevel(SerializationInfo info, StreamingContext context)
    {
        LevelId = (int) info.GetValue("LevelId", typeof(int));
        BestScore = (int) info.GetValue("BestScore", typeof(int));
        GainedStars = (int) info.GetValue ("GainedStars", typeof(int));
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("LevelId", (int)LevelId);
        info.AddValue("BestScore", (int)BestScore);
        info.AddValue ("GainedStars", (int) GainedStars);
    }
    #endregion
}
