/*
 * Tracks one player's progress on a mission in anti-cheat obscured fields and serializes itself by
 * hand through ISerializable. The Mission constructor starts a fresh track at zero progress.
 * GetObjectData writes each obscured value cast to a plain int or bool, and the private
 * constructor reads the same keys back, so both must keep identical key names and types.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class MissionTrack : ISerializable {

	public ObscuredInt MissionId;
	public ObscuredInt CurrValue;
	public ObscuredInt MaxValue;
	public MissionType MissionType;
	public ObscuredBool IsCompleted;
	public ObscuredBool RewardRecieved;

	public MissionTrack(){}

	public MissionTrack (Mission mission){
		this.MissionId = mission.MissionId;
		this.CurrValue = 0;
        this.MissionType = mission.MissionType;
		this.MaxValue = mission.MaxValue;
		this.RewardRecieved = false;
		this.IsCompleted = false;
	}

	/// <summary>
	/// The formatter calls this on deserialization. SerializationInfo.GetValue throws when a key is
	/// missing, so every name here must match one written in GetObjectData.
	/// </summary>
	private MissionTrack(SerializationInfo info, StreamingContext context){
		this.MissionId = (int)info.GetValue ("MissionId", typeof(int));
		this.CurrValue = (int)info.GetValue ("CurrValue", typeof(int));
		this.MaxValue = (int)info.GetValue ("MaxValue", typeof(int));
		this.MissionType = (MissionType)info.GetValue ("MissionType", typeof(MissionType));
		this.IsCompleted = (bool)info.GetValue ("IsCompleted", typeof(bool));
		this.RewardRecieved = (bool)info.GetValue ("RewardRecieved", typeof(bool));
	}
	
	public void GetObjectData(SerializationInfo info, StreamingContext context){
		info.AddValue ("MissionId", (int)MissionId);
		info.AddValue ("CurrValue", (int)CurrValue);
		info.AddValue ("MaxValue", (int)MaxValue);
		info.AddValue ("MissionType", MissionType);
		info.AddValue ("IsCompleted", (bool)IsCompleted);
		info.AddValue ("RewardRecieved", (bool)RewardRecieved);
	}
}
