/*
 * Records one invitation, tying a user id to a request id with flags for acceptance and reward. It
 * serializes through ISerializable using named entries.
 */
using System.Runtime.Serialization;

[System.Serializable]
public class InvitedUser : ISerializable {
	public string UserId;
	public string RequestId;
	public bool RewardRecieved;
	public bool RequestAccepted;

	public InvitedUser(string UserId, string RequestId, bool RewardRecieved = false, bool RequestAccepted = false) {
		this.RequestId = RequestId;
		this.UserId = UserId;
		this.RewardRecieved = RewardRecieved;
		this.RequestAccepted = RequestAccepted;
	}

	/// <summary>
	/// Reads each value by the same key that GetObjectData writes, so the two must stay in step
	/// when a key is renamed. Order does not matter, because values are looked up by name.
	/// </summary>
	private InvitedUser(SerializationInfo info, StreamingContext context) {
		UserId = (string)info.GetValue("UserId", typeof(string));
		RewardRecieved = (bool)info.GetValue("RewardRecieved", typeof(bool));
		RequestAccepted = (bool)info.GetValue("RequestAccepted", typeof(bool));
		RequestId = (string)info.GetValue("RequestId", typeof(string));
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context) {
		info.AddValue("UserId", UserId);
		info.AddValue("RewardRecieved", RewardRecieved);
		info.AddValue("RequestAccepted", RequestAccepted);
		info.AddValue("RequestId", RequestId);
	}
}
