using UnityEngine;

/// <summary>
/// Status of a car gift.
/// </summary>
public enum GiftStatus
{
	STATUS_PENDING = 0,
	STATUS_ACCEPTED = 1,
	STATUS_REFUSED = 2,
	STATUS_EXPIRED = 3,
	STATUS_OWNED = 4
}

/// <summary>
/// The receiver's answer to a gift (IMClaimGift "response").
/// </summary>
public enum IMResponseButton
{
	ACCEPT = 1,
	DELETE = 2
}

/// <summary>
/// A car gift between two players, as the inbox server lists it; time is in ms.
/// </summary>
public class GiftRequest
{
	public long id;
	public string from;
	public string fromName;
	public string to;
	public string toName;
	public string productID;
	public int status;
	public string time;

	public Texture2D image;
	public bool imageDownloading;
	public bool imageDownloaded;

	/// <summary>True when the local player is the receiver.</summary>
	public bool isReceived
	{
		get { return to == ConfigFile.UserId; }
	}

	public long timeInLong
	{
		get { long t; return long.TryParse(time, out t) ? t : 0L; }
	}
}
