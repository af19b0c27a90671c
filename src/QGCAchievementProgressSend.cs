using System;
/// <summary>
/// Entity used to transmit an achievement's progress.
/// </summary>
public class QGCAchievementProgressSend
{
	/// <summary>
	/// The empty constructor lets callers fill properties before JSON serialization.
	/// </summary>
	public QGCAchievementProgressSend ()
	{
	}

	/// <summary>    
	/// Achievement key as specified in the admin portal.
	/// </summary>
	public string AchievementCode { get; set; }

	/// <summary>    
	/// Double value containing the points added to the current achievement.
	/// </summary>
	public double AchievementUnlockPoints{get;set;}
}
