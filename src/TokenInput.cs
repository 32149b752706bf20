/// <summary>
/// A race token sent to TokenCheck (as JSON) to ask whether it is still valid.
/// </summary>
public class TokenInput
{
	public string Token;
}
