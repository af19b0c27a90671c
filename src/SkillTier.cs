/*
 * One upgrade step of a skill read from XML. It holds the step's gem and credit costs, its success
 * chance as a fraction, the minimum player level, and the stat modifiers it grants.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class SkillTier {
	public SkillTier() {
	}

	[XmlAttribute("SkillTierId")]
	public int SkillTierId {
		get;
		set;
	}

	[XmlAttribute("GemsUpgradeCost")]
	public int GemsUpgradeCost {
		get;
		set;
	}

	[XmlAttribute("CreditsUpgradeCost")]
	public int CreditsUpgradeCost {
		get;
		set;
	}

	[XmlAttribute("UpgradeChance")]
	public float UpgradeChance {
		get;
		set;
	}

	[XmlAttribute("RequiredLevel")]
	public int RequiredLevel {
		get;
		set;
	}

	[XmlElement("SkillModifier")]
	public List<SkillModifier> SkillModifiers {
		get;
		set;
	}
}
