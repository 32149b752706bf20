using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The joined club's page: name, rank and points, and the members by xp (MemberItem rows) with
/// their chat status and the room each one plays in, or the results of the club event. The owner
/// can switch to the settings view (members get check boxes for kicking).
/// </summary>
public class MyClub : MonoBehaviour
{
	private static MyClub _instance;
	public static MyClub instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<MyClub>();
			}
			return _instance;
		}
	}

	public UILabel clubName;
	public UILabel clubPoints;
	public UILabel clubRank;
	public UILabel membersCount;
	public BetterList betterList;

	/// <summary>The owner's settings view: play buttons hidden, members selectable.</summary>
	public bool showClubSettings = false;
	/// <summary>The event results are listed instead of the members.</summary>
	public bool showEventResults = false;
	/// <summary>Set while a change waits for the server; the periodic refresh skips until it answers.</summary>
	public bool stopRefresh = false;

	List<DriftClubMember> members = new List<DriftClubMember>();
	List<RoomInfo> rooms = new List<RoomInfo>();
	List<WebRoomInfo> webRooms = new List<WebRoomInfo>();
	float nextStatusUpdate;

	void OnEnable()
	{
		showClubSettings = false;
		showEventResults = false;
		Refresh();
	}

	void Update()
	{
		// Member status and rooms change without a club refresh, so the rows are redrawn every 2 s.
		if (Time.realtimeSinceStartup < nextStatusUpdate || stopRefresh)
			return;
		nextStatusUpdate = Time.realtimeSinceStartup + 2f;
		FillRooms();
		if (betterList != null)
			betterList.DoFilling(members.Count);
	}

	/// <summary>Redraws the page from DriftClubManager.joinedClub.</summary>
	public void Refresh()
	{
		if (!gameObject.activeInHierarchy || DriftClubManager.instance == null)
			return;
		DriftClubInfo club = DriftClubManager.instance.joinedClub;
		if (club == null || club.club_info == null)
		{
			members.Clear();
			if (betterList != null)
				betterList.DoFilling(0);
			return;
		}
		if (clubName != null) clubName.text = club.club_info.name;
		if (clubPoints != null) clubPoints.text = club.club_info.point.ToString();
		if (clubRank != null) clubRank.text = club.rank.ToString();
		if (membersCount != null) membersCount.text = (club.members != null ? club.members.Count : 0).ToString();
		if (ChatManager.Instance != null && ChatManager.Instance.chatClient.CanChat && club.members != null)
			ChatManager.Instance.chatClient.AddFriends(club.GetMemberInfo());
		ReloadLeaderboard();
	}

	/// <summary>Lists the members by xp, or the event results by score.</summary>
	public void ReloadLeaderboard()
	{
		DriftClubInfo club = DriftClubManager.instance != null ? DriftClubManager.instance.joinedClub : null;
		if (showEventResults)
		{
			members = DriftClubManager.instance.eventResults
				.OrderByDescending(r => r.score)
				.Select(r => new DriftClubMember { profileID = r.guid, name = r.name, xp = r.score, country = r.country_code, flagDownloaded = !string.IsNullOrEmpty(r.country_code) })
				.ToList();
		}
		else
		{
			members = club != null && club.members != null ? club.members.OrderByDescending(m => m.xp).ToList() : new List<DriftClubMember>();
		}
		FillRooms();
		if (betterList != null)
			betterList.DoFilling(members.Count);
	}

	/// <summary>Each member playing online (status Playing) gets the room it is in.</summary>
	void FillRooms()
	{
		if (NetworkLobby.UseWebRooms)
			NetworkLobby.getSortedRoomsList(ref webRooms);
		else
			NetworkLobby.getSortedRoomsList(ref rooms);
		foreach (DriftClubMember m in members)
		{
			m.status = DriftClubManager.instance != null ? DriftClubManager.instance.GetUserStatus(m.profileID) : 0;
			MemberStatus status = null;
			if (ChatManager.Instance != null)
				ChatManager.Instance.playingOnline.TryGetValue(m.profileID, out status);
			string roomName = status != null && status.status == StatusValues.Playing ? status.message as string : null;
			m.room = roomName == null ? null : rooms.Find(r => r.name == roomName);
			m.webRoom = roomName == null ? null : webRooms.Find(r => r.GameId == roomName);
		}
	}

	void UpdateItems(int index)
	{
		MemberItem[] rows = betterList.GetComponentsInChildren<MemberItem>();
		for (int i = 0; i < rows.Length; i++)
		{
			int row = i + index - 1;
			rows[i].Setup(row >= 0 && row < members.Count ? members[row] : null, row);
		}
	}

	/// <summary>NGUI: the owner's settings view on and off.</summary>
	void OnClubSettings()
	{
		showClubSettings = !showClubSettings && DriftClubManager.instance != null && DriftClubManager.instance.ownedClub != null;
		ReloadLeaderboard();
	}

	/// <summary>NGUI: the event results on and off.</summary>
	void OnEventResults()
	{
		showEventResults = !showEventResults;
		if (showEventResults && DriftClubManager.instance != null)
			DriftClubManager.instance.GetEventResult();
		ReloadLeaderboard();
	}

	/// <summary>NGUI: leave the club, once the player confirms (_DoLeaveOK).</summary>
	void OnLeaveClub()
	{
		GuiManager.PushGui(GuiManager.ShowLeaveClubConfirmation(gameObject), "(DriftClub)");
	}

	void _DoLeaveOK()
	{
		DriftClubManager.instance.LeaveClub();
	}

	/// <summary>NGUI: report the club, once the player confirms (_DoReportOK).</summary>
	void OnReportClub()
	{
		GuiManager.PushGui(GuiManager.ShowReportClubConfirmation(gameObject), "(DriftClub)");
	}

	void _DoReportOK()
	{
		DriftClub club = DriftClubManager.instance.joinedClub.club_info;
		DriftClubManager.instance.Report(ConfigFile.UserId, ReportType.Club, club.ownerId, club.ID.ToString(), null);
	}

	/// <summary>NGUI: the owner's lock button makes the club private or public again.</summary>
	void OnLockClub()
	{
		DriftClubManager.instance.ToggleLockClub();
	}

	/// <summary>NGUI: the owner's kick button removes the members checked in the settings view.</summary>
	void OnKickSelected()
	{
		string[] ids = members.Where(m => m.selected).Select(m => m.profileID).ToArray();
		if (ids.Length == 0)
		{
			GuiManager.ShowNoMemberSelected();
			return;
		}
		stopRefresh = true;
		DriftClubManager.instance.ClubKick(ConfigFile.UserId, ids);
	}
}
