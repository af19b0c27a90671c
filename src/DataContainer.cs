using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// Container that handles the definitions of the differents levels of the game.
/// </summary>
[XmlRoot("Data")]
public class DataContainer
{
    /// <summary>
    /// Version of the definition.
    /// </summary>
    [XmlAttribute("Version")]
    public string Version { get; set; }

    /// <summary>
    /// Levels of the game.
    /// </summary>
    [XmlElement("LevelModel")]
    public List<LevelModel> LevelModels { get; set; }
}
