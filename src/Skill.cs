/*
 * One skill read from XML, with its id, its parent id and its list of upgrade tiers. GetTierNode
 * returns the first tier whose SkillTierId matches, or null if none does.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class Skill {
	[XmlAttribute("SkillId")]
	public int SkillId {
		get;
		set;
	}

	[XmlAttribute("ParentId")]
	public int ParentId {
		get;
		set;
	}

	[XmlElement("SkillTier")]
	public List<SkillTier> SkillTiers {
		get;
		set;
	}

	public SkillTier GetTierNode(int NodeId) {
		for(int i = 0; i < SkillTiers.Count; i++) {
			if(SkillTiers[i].SkillTierId.Equals(NodeId)) {
				return SkillTiers[i];
			}
		}

		return null;
	}
}
