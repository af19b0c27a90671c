using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Level model.
/// </summary>
public class LevelModel
{
    /// <summary>
    /// ID of the level.
    /// </summary>
    [XmlAttribute("LevelId")]
    public int LevelId { get; set; }
    /// <summary>
    /// Amount of maximum players for the level.
    /// </summary>
    [XmlAttribute("Players")]
    public int Players { get; set; }
    /// <summary>
    /// Amount of soft coins for winning.
    /// </summary>
    [XmlAttribute("RewardCreditsWin")]
    public int RewardCreditsWin { get; set; }
    /// <summary>
    /// Amount of soft coins for loosing.
    /// </summary>
    [XmlAttribute("RewardCreditsLoose")]
    public int RewardCreditsLoose { get; set; }
    /// <summary>
    /// Amount of hard coins for winning.
    /// </summary>
    [XmlAttribute("RewardGemsWin")]
    public int RewardGemsWin { get; set; }
    /// <summary>
    /// Amount of hard coins for loosing.
    /// </summary>
    [XmlAttribute("RewardGemsLoose")]
    public int RewardGemsLoose { get; set; }
    /// <summary>
    /// Amount of exp for winning.
    /// </summary>
    [XmlAttribute("RewardExpWin")]
    public int RewardExpWin { get; set; }
    /// <summary>
    /// Amount of exp for loosing.
    /// </summary>
    [XmlAttribute("RewardExpLoose")]
    public int RewardExpLoose { get; set; }
    /// <summary>
    /// Amount of hard coins for winning. (First Time)
    /// </summary>
    [XmlAttribute("FirstWinBonus")]
    public int FirstWinBonus { get; set; }
    /// <summary>
    /// Ai dificulty of level
    /// </summary>
    [XmlAttribute("AiDifficulty")]
    public float AiDifficulty { get; set; }
    /// <summary>
    /// Time to get allies attack to apply
    /// </summary>
    [XmlAttribute("AiAttackTime")]
    public float AiAttackTime { get; set; }
    /// <summary>
    /// Time to get allies temp def to apply
    /// </summary>
    [XmlAttribute("AiDefTime")]
    public float AiDefTime { get; set; }

    /// <summary>
    /// Castles of the level.
    /// </summary>
    [XmlElement("CastleModel")]
    public List<CastleModel> Castles { get; set; }

    /// <summary>
    /// Gets the player castles.
    /// </summary>
    /// <returns>The player castles.</returns>
    public List<int> GetStartCastles()
    {
        // Returns the ids of castles that start out owned by the player, in XML order. The list is
        // empty if no castle is marked Player.
        List<int> startCastles = new List<int>();

        // Throws if the XML had no CastleModel elements and Castles was therefore never assigned.
        for (int i = 0; i < Castles.Count; i++)
        {
            if (Castles[i].CastleStartType == CastleStartType.Player)
            {
                startCastles.Add(Castles[i].CastleId);
            }
        }
        return startCastles;
    }

    public int TotalCastles()
    {
        // Counts every castle regardless of its starting owner.
        return Castles.Count;
    }
}
