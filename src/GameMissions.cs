/*
 * Holds the mission list read from an XML document whose root element is Data, and finds a mission
 * by id or by type with a linear scan.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


[XmlRoot("Data")]
public class GameMissions 
{
    [XmlAttribute("Version")]
    public string Version {
        get;
        set;
    }

    [XmlElement("Mission")]
    public List<Mission> Missions {
        get;
        set;
    }

    /// <summary>
    /// Returns the first mission in list order whose MissionId matches, so a duplicate id never
    /// hides an earlier entry; returns null when none match, and Missions must be non-null.
    /// </summary>
    public Mission GetMission(int MissionId)
    {
        for (int i = 0; i < Missions.Count; i++)
        {
            if (Missions[i].MissionId.Equals(MissionId))
            {
                return Missions[i];
            }
        }
        return null;
    }

    public Mission GetMissionByType (MissionType type) {
        for (int i = 0; i < Missions.Count; i++) {
            if (Missions[i].MissionType == type) {
                return Missions[i];
            }
        }
        return null;
    }
}
