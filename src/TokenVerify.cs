/// <summary>
/// Reply of TokenCheck: the token checked, or an Error when it is no longer valid.
/// </summary>
public class TokenVerify
{
	public string Error;
	public string Token;
}
