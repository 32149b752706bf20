/// <summary>
/// What InAppRecieptManager.VerifyThisToken sends back to the asking object: its own param and the
/// check's result.
/// </summary>
public class TokenVerifyReply
{
	public object param;
	public TokenVerify Token;
}
