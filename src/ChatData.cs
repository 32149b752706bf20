/*
 * Chat message types that fill themselves from a UTF-8 JSON payload. A caller stores raw bytes
 * with SetData. DoThreadJob then decodes them with LitJson into a temporary instance of the same
 * class, copies its fields onto this one and marks it loaded. ChatMessageV2 adds receiver and room
 * fields and rewrites Message for invite notices.
 */
using UnityEngine;
using System.Text;
using LitJson;

public class ChatMessage : MessageClass
{
    /// <summary>Values of Type (see ChatMessageType).</summary>
    public static class MsgType
    {
        public const int Join = ChatMessageType.JoinGameMessage;
    }

    public string TimeInSeconds;
    public int linesCount;
    public int previewsLines;
    public string badge;

    /// <summary>
    /// Raw payload. GetData exposes it so ChatMessageV2 can decode the same bytes.
    /// </summary>
    private byte[] data;

    public ChatMessage()
    {
    }

    public string getString()
    {
        return "ChatMessage";
    }

    public void Show()
    {
    }

    public virtual void RefreshJoinMessage(bool joined, bool playing)
    {
    }

    public byte[] GetData()
    {
        return this.data;
    }

    public void SetData(byte[] data)
    {
        this.data = data;
    }

    public override void DoThreadJob()
    {
        // Without a payload, the text becomes the literal "null" and the loaded flag stays unset.
        if (data == null)
        {
            Message = "null";
            return;
        }

        string json_data = Encoding.UTF8.GetString(data);

        ChatMessage msg = JsonMapper.ToObject<ChatMessage>(json_data);

        this.Type = msg.Type;
        this.SenderId = msg.SenderId;
        this.SenderName = msg.SenderName;
        this.Message = msg.Message;
        this.ChannelName = msg.ChannelName;
        this.Time = msg.Time;
        this.TimeInSeconds = msg.TimeInSeconds;
        this.linesCount = msg.linesCount;
        this.previewsLines = msg.previewsLines;
        this.badge = msg.badge;

        // Set last, so the message reports loaded only after every field has been copied.
        SetIsLoaded(true);
    }
}

public class ChatMessageV2 : ChatMessage
{
    public string ReceiverId;
    public string ReceiverName;
    public string RoomName;

    public ChatMessageV2()
    {
    }

    /// <summary>
    /// Declared with new, so it hides rather than overrides: a call through a ChatMessage reference
    /// still returns "ChatMessage".
    /// </summary>
    new public string getString()
    {
        return "ChatMessageV2";
    }

    new public void Show()
    {
    }

    public override void DoThreadJob()
    {
        // Unlike the base, a missing payload leaves Message untouched and the message unloaded.
        if (GetData() == null)
            return;

        string json_data = Encoding.UTF8.GetString(GetData());

        ChatMessageV2 msg = JsonMapper.ToObject<ChatMessageV2>(json_data);

        this.Type = msg.Type;
        this.SenderId = msg.SenderId;
        this.SenderName = msg.SenderName;
        this.Message = msg.Message;
        this.ChannelName = msg.ChannelName;
        this.Time = msg.Time;
        this.TimeInSeconds = msg.TimeInSeconds;
        this.linesCount = msg.linesCount;
        this.previewsLines = msg.previewsLines;

        this.ReceiverId = msg.ReceiverId;
        this.ReceiverName = msg.ReceiverName;
        this.RoomName = msg.RoomName;

        SetIsLoaded(true);
    }

	/// <summary>
	/// Acts only on Type 1. The sender sees whom they invited. A receiver who is playing is pointed
	/// to garage chat, one who has joined is told they were invited, and anyone else is asked to
	/// wait.
	/// </summary>
	public override void RefreshJoinMessage(bool joined, bool i_am_playing)
	{
		if(Type == 1)
		{
			if(SenderId == ConfigFile.UserId)
			{
                Message = "[ffffff]You invited " + this.ReceiverName + " to play with you.";
            }
		    else
			{				
				if(i_am_playing)
				{
					Message = "[ffffff]" + SenderName + " invited you ,go to garage chat";
				}				
				else if(joined)
				{
					Message = "[ffffff]" + SenderName + " invited you to play";
				}
				else
				{
					Message = "[ffffff]" + SenderName + " invited you..please wait";
				}
			}
		}
	}
}
