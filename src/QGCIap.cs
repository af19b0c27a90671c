/// <summary>
/// Represent an IAP. Information for logging purposes also provided.
/// </summary>
public class QGCIap
{
	public QGCIap ()
	{

	}
    /// <summary>   
    /// Signature provided by Google IAP service.
    /// </summary>
    public string Signature { get; set; }
    public string SKU { get; set; }
    public string Data { get; set; }
    public bool Valid{get;set;}

    /// <summary>
    /// Data and Valid are left out, so logging shows only SKU and signature.
    /// </summary>
    public override string ToString()
    {
        return "SKU:" + SKU + "\n Signature:" + Signature;
    }

    


}
