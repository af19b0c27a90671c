/// <summary>
/// Carries the IAP check answer as a plain string next to ErrorInfo.
/// </summary>
public class QGCIapCheckResponse
{
	public QGCIapCheckResponse (string Answer, QGCErrorInfo ErrorInfo)
	{
        this.objectContainer = Answer;
		this.ErrorInfo = ErrorInfo;
	}

    public string objectContainer { get; set; }

	public QGCErrorInfo ErrorInfo{get;set;}

}
