/// <summary>
/// Message types: a friend request with sender and accept/reject flags, and a challenge naming a
/// server.
/// </summary>
public class AddFriendMessage : MessageClass
{
	public string Sender;
	public bool Accept = false,Reject = false;
	public override string getString() {return "AddFriendMessage";}
	public override void Show ()
	{
	}
}

public class ChallengeMessage : MessageClass
{
	public string ServerName;
	public override string getString() {return "ChallengeMessage";}
	public override void Show ()
	{
	}
}
