/// <summary>
/// One purchase as the game keeps it and sends it to the server: the product, the store's receipt,
/// the server's status (VerificationStatus as int) and message.
/// </summary>
public class InAppRecieptV1
{
	public string ProductID = string.Empty;
	public string Reciept = string.Empty;
	public int Status;
	public string Message = string.Empty;
}
