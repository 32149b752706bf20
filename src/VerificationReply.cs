using System.Collections.Generic;

/// <summary>
/// Reply of GetListOfCars and VerifyReceipts: the player's products with their statuses, or an Error.
/// </summary>
public class VerificationReply
{
	public string Error;
	public List<InAppRecieptV1> Products;
}
