/*
 * Holds a unit's five stats, kept as ObscuredFloat in memory and written as plain floats when
 * serialized, plus a colour index. RandomizeStats builds a set near a base value, GetStatsPoints
 * totals the stats into an integer score, and Clone copies a set into a fresh instance.
 */
using System.Runtime.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class PlayerStats : ISerializable {
	public int Color;

	public const int MAXCOLOR = 5;

	public ObscuredFloat Strength;
	public ObscuredFloat Defense;
	public ObscuredFloat Speed;
	public ObscuredFloat HpRegen;
	public ObscuredFloat Morale;

	/// <summary>
	/// Index constants for the stats, with ALL as 5. REG is 2 and SPD is 3, which is not the order
	/// the fields are declared in.
	/// </summary>
	public const int STR = 0;
	public const int DEF = 1;
	public const int REG = 2;
	public const int SPD = 3;
	public const int MOR = 4;
	public const int ALL = 5;

	public PlayerStats() {
		Strength = 0.0f;
		Defense = 0.0f;
		Speed = 0.0f;
		HpRegen = 0.0f;
		Morale = 0.0f;
		Color = 1;
	}

	public PlayerStats(float defaultValue) {
		Strength = defaultValue;
		Defense = defaultValue;
		Speed = defaultValue;
		HpRegen = defaultValue;
		Morale = defaultValue;
	}

	/// <summary>
	/// Each float read here becomes an ObscuredFloat on assignment. The keys must match those
	/// written in GetObjectData.
	/// </summary>
	private PlayerStats(SerializationInfo info, StreamingContext context) {
		Color = (int)info.GetValue("Color", typeof(int));
		Strength = (float)info.GetValue("Strength", typeof(float));
		Defense = (float)info.GetValue("Defense", typeof(float));
		Speed = (float)info.GetValue("Speed", typeof(float));
		HpRegen = (float)info.GetValue("HpRegen", typeof(float));
		Morale = (float)info.GetValue("Morale", typeof(float));
	}

	public PlayerStats Clone() {
		PlayerStats playerStats = new PlayerStats {
			Color = Color,
			Strength = Strength,
			Defense = Defense,
			Speed = Speed,
			HpRegen = HpRegen,
			Morale = Morale,
		};
		return playerStats;
	}

	/// <summary>
	/// The cast to float stores the plain number, so the saved entries hold ordinary float values.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context) {
		info.AddValue("Color", Color);
		info.AddValue("Strength", (float)Strength);
		info.AddValue("Defense", (float)Defense);
		info.AddValue("Speed", (float)Speed);
		info.AddValue("HpRegen", (float)HpRegen);
		info.AddValue("Morale", (float)Morale);
	}

	public static float baseStrength = 1.0f;
	public static float baseDefense = 1.0f;
	public static float baseSpeed = 9.0f;
	public static float baseHpRegen = 1.0f;
	public static float baseMorale = 1.0f;

	/// <summary>
	/// These static values are shared by all instances and are not read anywhere in this class.
	/// </summary>
	public static float baseHpTime = 2.5f;

	public static float minHpTime = 1.0f;

	/// <summary>
	/// Each stat becomes BaseStats plus a random amount from 0 to 0.05, so BaseStats 1 gives values
	/// from 1.0 to 1.05. RandomColor then picks the colour.
	/// </summary>
	public void RandomizeStats(float BaseStats) {
		Color = 10;
		Strength = 0.0f;
		Defense = 0.0f;
		Speed = 0.0f;
		HpRegen = 0.0f;
		Morale = 0.0f;

		Strength = (float)Strength + (BaseStats + UnityEngine.Random.Range(0f, 0.05f));
		Defense = (float)Defense + (BaseStats + UnityEngine.Random.Range(0f, 0.05f));
		Speed = (float)Speed + (BaseStats + UnityEngine.Random.Range(0f, 0.05f));
		HpRegen = (float)HpRegen + (BaseStats + UnityEngine.Random.Range(0f, 0.05f));
		Morale = (float)Morale + (BaseStats + UnityEngine.Random.Range(0f, 0.05f));
		RandomColor();
	}

	public void RandomColor() {
		// The int overload of Random.Range excludes its upper bound, so this yields 1 to 5, which
		// matches MAXCOLOR.
		Color = UnityEngine.Random.Range(1, 6); // 5 is max value
	}

	public int GetStatsPoints() {
		float statsPoints = 0;
		statsPoints += Strength;
		statsPoints += Speed;
		statsPoints += Defense;
		statsPoints += HpRegen;
		statsPoints += Morale;
		// Adds the five stats, multiplies the sum by ten and rounds it: five stats of 1.02 sum to
		// 5.1 and score 51.
		return UnityEngine.Mathf.RoundToInt(statsPoints * 10);
	}

	public override string ToString() {
		return string.Format("STR: {0}, DEF: {1}, SPD: {2}, VIT: {3}, INJ: {4}",
			Strength.ToString("0.0####"),
			Defense.ToString("0.0####"),
			Speed.ToString("0.0####"),
			HpRegen.ToString("0.0####"),
			Morale.ToString("0.0####"));
	}
}
