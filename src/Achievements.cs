/*
 * Describes achievement definitions that XmlSerializer reads from a Data root element. Each
 * GameAchievement element becomes one entry with its ids, reward amounts and activation rule, and
 * GetAchievement finds an entry by its Id.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("Data")]
public class Achievements {
	public Achievements() {
	}

	[XmlAttribute("Version")]
	public string Version {
		get;
		set;
	}

	[XmlElement("GameAchievement")]
	public List<GameAchievement> GameAchievements {
		get;
		set;
	}

	/// <summary>
	/// Scans the list in order and returns the first entry whose Id matches. If two entries share
	/// an Id, the later one is never returned; if none match, the result is null.
	/// </summary>
	public GameAchievement GetAchievement(int AchievementId) {
		for(int i = 0; i < GameAchievements.Count; i++) {
			if(GameAchievements[i].Id == AchievementId) {
				return GameAchievements[i];
			}
		}

		return null;
	}
}

public class GameAchievement {
	public GameAchievement() {
	}

	[XmlAttribute("Id")]
	public int Id {
		get;
		set;
	}

	[XmlAttribute("Name")]
	public string Name {
		get;
		set;
	}

	[XmlAttribute("Desc")]
	public string Desc {
		get;
		set;
	}

	[XmlAttribute("Repeatable")]
	public int Repeatable {
		get;
		set;
	}

	[XmlAttribute("IosID")]
	public string IosID {
		get;
		set;
	}

	[XmlAttribute("AndroidID")]
	public string AndroidID {
		get;
		set;
	}

	[XmlAttribute("FacebookID")]
	public string FacebookID {
		get;
		set;
	}

	[XmlAttribute("ImageURL")]
	public string ImageURL {
		get;
		set;
	}

	[XmlAttribute("RewardCredits")]
	public int RewardCredits {
		get;
		set;
	}

	[XmlAttribute("RewardGems")]
	public int RewardGems {
		get;
		set;
	}

	[XmlAttribute("RewardExp")]
	public int RewardExp {
		get;
		set;
	}

	/// <summary>
	/// XmlSerializer parses this attribute by enum member name, so the XML text must spell an
	/// AchActivationType member exactly.
	/// </summary>
	[XmlAttribute("AchActivationType")]
	public AchActivationType AchActivationType {
		get;
		set;
	}

	[XmlAttribute("ActivationAmmount")]
	public int ActivationAmmount {
		get;
		set;
	}
}
