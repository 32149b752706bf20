using System.Collections.Generic;

/// <summary>
/// The player's receipts, stored as JSON under "&lt;UserId&gt;_InAppReciepts" and posted to VerifyReceipts.
/// </summary>
public class InAppReciepts
{
	public List<InAppRecieptV1> Reciepts = new List<InAppRecieptV1>();
}
