/// <summary>
/// InAppRecieptV1.Status values: the server's verdict on a receipt.
/// </summary>
public enum VerificationStatus
{
	Unverified = 0,
	Verified = 1,
	Invalid = 2,
	Gift = 3
}
