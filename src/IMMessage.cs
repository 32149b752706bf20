using System;

/// <summary>
/// A private inbox message. userID and name are the sender's; to is the receiver's id; time is
/// the server time in ms.
/// </summary>
public class IMMessage
{
	public string userID;
	public string name;
	public string to;
	public string message;
	public string time;
	/// <summary>Empty for a normal message; "banWarning" for a warning from an admin.</summary>
	public string type;

	/// <summary>The first line, cut to 30 characters, for list rows.</summary>
	public string shortMessage
	{
		get
		{
			if (string.IsNullOrEmpty(message))
				return string.Empty;
			string line = message.Replace("\r", "\n").Split('\n')[0];
			return line.Length > 30 ? line.Substring(0, 30) + "..." : line;
		}
	}

	public long timeInLong
	{
		get { long t; return long.TryParse(time, out t) ? t : 0L; }
	}
}
