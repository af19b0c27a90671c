using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Castle model.
/// </summary>
public class CastleModel
{
    /// <summary>
    /// ID of the castle.
    /// </summary>
    [XmlAttribute("CastleId")]
    public int CastleId { get; set; }
    /// <summary>
    /// Stating type owner of the castle.
    /// </summary>
    [XmlAttribute("CastleStartType")]
    public CastleStartType CastleStartType { get; set; }
    /// <summary>
    /// Amount of soldiers present in the castle.
    /// </summary>
    [XmlAttribute("Soldiers")]
    public int Soldiers { get; set; }
    /// <summary>
    /// Capacity of soldiers present in the castle.
    /// </summary>
    [XmlAttribute("SoldiersCapacity")]
    public int SoldiersCapacity { get; set; }
    /// <summary>
    /// Bonuses of the castle.
    /// </summary>
    [XmlElement("CastleBonus")]
    public List<CastleBonus> CastleBonuses { get; set; }
}
