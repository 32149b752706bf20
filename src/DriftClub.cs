/*
 * Plain data holders for drift clubs: a club record, its event, its members, and the reply shapes
 * under the server region, each reply carrying an error string beside its payload. DriftClubInfo
 * bundles one club, its current event, its member list and a rank. Its Copy calls the Copy of the
 * club and the event, so callers can change the copy without touching the source's club or event
 * fields.
 */
using System.Collections.Generic;
using UnityEngine;

#region server

public class DriftClubInfo
{
	public DriftClub club_info;
	public DriftClubEvent club_event;
	public List<DriftClubMember> members;
	public int rank;

	public DriftClubInfo()
	{
	}

	/// <summary>
	/// Null parts stay null in the copy. The member list is a new list, so adding or removing
	/// members on the copy leaves the source list alone. The DriftClubMember objects inside it are
	/// the same instances in both lists, because DriftClubMember.Copy is not called here.
	/// </summary>
	public DriftClubInfo Copy()
	{
		DriftClubInfo info = new DriftClubInfo();

		if (club_info != null)
		{
			info.club_info = club_info.Copy();
		}

		if (club_event != null)
		{
			info.club_event = club_event.Copy();
		}

		if (members != null)
		{
			info.members = new List<DriftClubMember>(members);
		}

		info.rank = rank;

		return info;
	}

	/// <summary>
	/// Returns profile IDs in list order, for example members A then B give an array of A's ID then
	/// B's ID. Foreach on a null list throws, so members must be set before calling this.
	/// </summary>
	public string[] GetMemberInfo()
	{
		List<string> result = new List<string>();
		foreach (DriftClubMember member in members)
		{
			result.Add(member.profileID);
		}

		return result.ToArray();
	}
}
/// <summary>
/// Pairs a club with a count; SearchClubReply holds a list of these.
/// </summary>
public class DriftClub2
{
    public DriftClub club;
    public int count;
}
public class DriftClub
{
    /// <summary>
    /// Starts at -1 rather than 0 until a value is assigned.
    /// </summary>
    public int clubIndex = -1;
    public int memberCount;
    public int ID;
    public string creationTime;
    public string updateTime;
    public string updateTimeMemberInfo;
    public string updateTimeMemberXP;
    public string name;
    public string password;
    public string ownerId;
    public bool isPublic;
    public bool active;
    public string title;
    public string description;
    public int point;
    public int popularity;
	public Texture2D image;
	public string country;
    public bool infoDownloading;
    public bool infoDownloaded;

	/// <summary>
	/// MemberwiseClone copies every field shallowly, so the copy points to the same Texture2D as
	/// the source. The strings are immutable, so sharing them is harmless.
	/// </summary>
	public DriftClub Copy()
	{
		DriftClub club = (DriftClub)MemberwiseClone ();

		club.image = image;    

		return club;
	}
}
public class DriftClubEvent
{
	public int ID;
    public int clubID;
    public string creationTime;
    public string updateTime;
    public DriftClubEventType type;
    public string title;
    public string description;
    public string imageUrl;
    public string start;
    public string end;
    public int numberOfWinners;
    public List<string> cars;
	public string textPushNotification;

	/// <summary>
	/// Copies field by field. Cars gets a new list, so edits to the copy's car list do not reach
	/// the source. A null cars list stays null.
	/// </summary>
	public DriftClubEvent Copy()
	{
		DriftClubEvent clubEvent = new DriftClubEvent();

		clubEvent.ID = ID;
		clubEvent.clubID = clubID;
		clubEvent.creationTime = creationTime;
		clubEvent.updateTime = updateTime;
		clubEvent.type = type;
		clubEvent.title = title;
		clubEvent.description = description;
		clubEvent.imageUrl = imageUrl;
		clubEvent.start = start;
		clubEvent.end = end;
		clubEvent.numberOfWinners = numberOfWinners;

		if (cars != null)
		{
			clubEvent.cars = new List<string>(cars);
		}

		clubEvent.textPushNotification = textPushNotification;

		return clubEvent;
	}
}
public class DriftClubMember
{
	public string profileID;

    public int clubID;

    public int xp;
    public int days;
    public string last_time;
    public string updateTime;

    public RoomInfo room;
    public WebRoomInfo webRoom;

    public string name;
    public int status;
    public Texture2D image;
    public string country;
    public bool imageDownloaded;
    public bool imageDownloading;
	public bool flagDownloaded;
	public bool selected;

	/// <summary>
	/// This is a shallow clone. Room, webRoom and image are the same objects in the source and the
	/// copy.
	/// </summary>
	public DriftClubMember Copy()
	{
		DriftClubMember member = (DriftClubMember)MemberwiseClone();

		member.room = room;
		member.webRoom = webRoom;
		member.image = image;

		return member;
	}
}
public class CreateClubReply
{
	public DriftClubInfo club;
	public string error;
}
public class JoinClubReply
{
	public string message;
	public string error;
}
public class LeaveClubReply
{
	public string message;
	public string error;
}
public class SearchClubReply
{
    public List<DriftClub2> driftClubs;
	public string refreshInterval;
	public string lastUpdateTime;
	public string error;
}
public class InfoClubReply
{
    /// <summary>
    /// Holds separate slots for the club the player joined and the club the player owns. Either
    /// slot may be unset.
    /// </summary>
    public DriftClubInfo club_join;
    public DriftClubInfo club_own;
    public string error;
    public string message;
}
public class EditClubReply
{
	public DriftClubInfo club;
	public string password;
	public string error;
}
public class DriftClubLockReply
{
	public string error;
}
public class EventCreateReply
{
	public DriftClubEvent club_event;
	public string error;
}
public class EventUpgradeReply
{
	public DriftClubEvent club_event;
	public string error;
}
public class KickClubReply
{
	public string message;
	public string error;
}
#endregion
