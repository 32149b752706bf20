/*
 * Message that carries a group invite from a sender, with accept and reject flags; Show does
 * nothing.
 */
using UnityEngine;

public class InviteMessage : MessageClass {
	public string Sender;
	public Group Group;
	
	public bool Accept;
	public bool Reject;

    public override string getString()
    {
        return "InviteMessage";
    }

	public override void Show (){

	}
}
