/// <summary>
/// Reply of token_request_3.jsp: the race token for the selected car and the car's classes that
/// go into the player's room properties, or an Error ("offline" when the server was not reached).
/// </summary>
public class TokenReply
{
	public string Error;
	public string Token;
	public bool Vip;
	public bool SandKing;
	public bool Beast;
	public bool ClubCar;
}
