/*
 * Base chat message with type, sender, text, channel and time fields; subclasses return their type
 * name from getString, and accessors expose a loaded flag.
 */
using UnityEngine;

public class MessageClass : IThreadTask {
    public int Type;
    public string SenderId;
    public string SenderName;
    public string Message;
    public string ChannelName;
    public string Time;

    private bool isLoaded;

	public virtual string getString(){
		return "";
	}
	
	public virtual void Show (){

	}

    public void SetIsLoaded(bool value)
    {
        isLoaded = value;
    }

    public bool GetIsLoaded()
    {
        return isLoaded;
    }
}
