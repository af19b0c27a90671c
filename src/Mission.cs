/*
 * Describes one mission as XmlSerializer reads it from the attributes of a Mission element.
 * GameMissions holds the list, and MissionTrack copies the id, type and MaxValue from it.
 */
using System.Xml.Serialization;


public class Mission
{
    [XmlAttribute("MissionId")]
    public int MissionId {
        get;
        set;
    }

    [XmlAttribute("MissionIco")]
    public string MissionIco {
        get;
        set;
    }

    [XmlAttribute("MissionType")]
    public MissionType MissionType {
        get;
        set;
    }

    [XmlAttribute("RewardGold")]
    public int RewardGold {
        get;
        set;
    }

    [XmlAttribute("RewardGems")]
    public int RewardGems {
        get;
        set;
    }

    [XmlAttribute("MaxValue")]
    public int MaxValue {
        get;
        set;
    }

    /// <summary>
    /// Read as an XML boolean, so the attribute text must be true, false, 1 or 0.
    /// </summary>
    [XmlAttribute("Repeatable")]
    public bool Repeatable {
        get;
        set;
    }

    [XmlAttribute("ParentMission")]
    public int ParentMission {
        get;
        set;
    }
}
