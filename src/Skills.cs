/*
 * Root of the skill data read from XML. GetSkill scans the list and returns the first Skill with a
 * matching SkillId, or null if none matches.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("Data")]
public class Skills {
	public Skills() {
	}

	[XmlAttribute("Version")]
	public string Version {
		get;
		set;
	}

	[XmlElement("Skill")]
	public List<Skill> SkillTree {
		get;
		set;
	}

	public Skill GetSkill(int SkillId) {
		for(int i = 0; i < SkillTree.Count; i++) {
			if(SkillTree[i].SkillId.Equals(SkillId)) {
				return SkillTree[i];
			}
		}

		return null;
	}
}
