/*
 * One stat bonus of a skill tier, read from XML as a modifier type and a fractional value, and
 * turned into localized text. GetDescription formats a single bonus, and GetComparedDescription
 * shows it beside the matching bonus of another tier using TextMeshPro rich text.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SmartLocalization;

public class SkillModifier {
	public SkillModifier() {
	}

	[XmlAttribute("SkillModifierType")]
	public SkillModifierType SkillModifierType {
		get;
		set;
	}

	[XmlAttribute("Value")]
	public float Value {
		get;
		set;
	}

	public string GetDescription() {
		string ret = string.Empty;
		// Value is a fraction shown as a percent: 0.15 becomes " +15% " and -0.1 becomes " -10% ".
		// A value of exactly 0 takes the minus branch.
		if(Value > 0) {
			ret += " +";
			ret += (Value * 100.0f).ToString();
			ret += "% ";
		} else {
			ret += " -";
			ret += System.Math.Abs(Value * 100.0f).ToString();
			ret += "% ";
		}

		// A type with no case here adds no label, so only the number is returned.
		switch(SkillModifierType) {
			case SkillModifierType.DEF: {
				ret += LanguageManager.Instance.GetTextValue("Skill.Bonus.DEF");
				break;
			}
			case SkillModifierType.INJ: {
				ret += LanguageManager.Instance.GetTextValue("Skill.Bonus.INJ");
				break;
			}
			case SkillModifierType.SPD: {
				ret += LanguageManager.Instance.GetTextValue("Skill.Bonus.SPD");
				break;
			}
			case SkillModifierType.STR: {
				ret += LanguageManager.Instance.GetTextValue("Skill.Bonus.STR");
				break;
			}
			case SkillModifierType.VIT: {
				ret += LanguageManager.Instance.GetTextValue("Skill.Bonus.VIT");
				break;
			}
			case SkillModifierType.ALL: {
				ret += LanguageManager.Instance.GetTextValue("Skill.Bonus.ALL");
				break;
			}
		}

		return ret;
	}

	/// <summary>
	/// Appends text for each list entry of the same type, so an empty result means the other tier
	/// has no bonus of this type. With an old STR value of 0.1 and this one at 0.15, it gives the
	/// STR label, " +10% ", sprite 2 and a green " +15%".
	/// </summary>
	public string GetComparedDescription(List<SkillModifier> SkillModifiers) {
		string ret = string.Empty;
		for(int i = 0; i < SkillModifiers.Count; i++) {
			if(SkillModifiers[i].SkillModifierType.Equals(SkillModifierType)) {
				switch(SkillModifierType) {
					case SkillModifierType.DEF: {
						ret += LanguageManager.Instance.GetTextValue("Skill.Bonus.DEF");
						break;
					}
					case SkillModifierType.INJ: {
						ret += LanguageManager.Instance.GetTextValue("Skill.Bonus.INJ");
						break;
					}
					case SkillModifierType.SPD: {
						ret += LanguageManager.Instance.GetTextValue("Skill.Bonus.SPD");
						break;
					}
					case SkillModifierType.STR: {
						ret += LanguageManager.Instance.GetTextValue("Skill.Bonus.STR");
						break;
					}
					case SkillModifierType.VIT: {
						ret += LanguageManager.Instance.GetTextValue("Skill.Bonus.VIT");
						break;
					}
					case SkillModifierType.ALL: {
						ret += LanguageManager.Instance.GetTextValue("Skill.Bonus.ALL");
						break;
					}
				}

				// This modifier's Value picks the sign branch, and that sign is then applied to
				// both numbers.
				if(Value > 0) {
					ret += " +";
					ret += (SkillModifiers[i].Value * 100.0f).ToString();
					ret += "% ";

					ret += string.Empty;
					ret += " <sprite=2>";
					ret += "<#00FF00>";
					ret += " +";
					ret += (Value * 100.0f).ToString();
					ret += "%";
					ret += "</color>";
				} else {
					ret += " -";
					ret += System.Math.Abs(SkillModifiers[i].Value * 100.0f).ToString();
					ret += "% ";

					ret += " <sprite=2>";
					ret += "<#00FF00>";
					ret += " -";
					ret += System.Math.Abs(Value * 100.0f).ToString();
					ret += "%";
					ret += "</color>";
				}
			}
		}

		return ret;
	}
}
