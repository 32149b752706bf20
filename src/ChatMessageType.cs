/// <summary>
/// Values of MessageClass.Type for the chat messages ChatManager sends.
/// </summary>
public static class ChatMessageType
{
	/// <summary>A plain text message.</summary>
	public const int TextMessage = 0;
	/// <summary>An invitation to join the sender's game room (ReceiverId is the invited player).</summary>
	public const int JoinGameMessage = 1;
	/// <summary>A private invitation into a chat group; Message holds the group as JSON.</summary>
	public const int GroupInviteMessage = 2;
}
