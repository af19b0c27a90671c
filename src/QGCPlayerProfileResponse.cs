/// <summary>
/// Wraps a QGCPlayerProfile with ErrorInfo for both profile fetch and profile update answers.
/// </summary>
public class QGCPlayerProfileResponse
{
	public QGCPlayerProfileResponse (QGCPlayerProfile PlayerProfile, QGCErrorInfo ErrorInfo)
	{
        this.objectContainer = PlayerProfile;
		this.ErrorInfo = ErrorInfo;
	}

    public QGCPlayerProfile objectContainer { get; set; }

	public QGCErrorInfo ErrorInfo{get;set;}



}
