/*
 * Host-list entry that fills its labels from the HostInformation on the same object and shows ping
 * times kept in a dictionary shared by every entry. Awake registers the entry in a static list and
 * OnDestroy removes it. Fix copies the host's name, track icon and player count, and shows a
 * cached ping if this host's IP already has one. UpdatePings cycles over the registered entries,
 * serving queued ones first, and records each result in the shared cache; _update instead pings
 * one host over and over and writes only its own label.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MultiplayerUpdateHostIcon : MonoBehaviour
{
	public UILabelDynamic hostLabel;

	public UITextureDynamic trackIcon;

	public UITextureDynamic difficultyIcon;

	public UITextureDynamic modeIcon;

	public UILabelDynamic playersLabel;

	public UILabelDynamic pingLabel;

	private TrackListData tracksData;

	private ModeListData modes;

	private DifficultyListData difficulties;

	public string trackFile = "tracksList";

	/// <summary>
	/// Every live entry; UpdatePings walks this by index.
	/// </summary>
	private static List<MultiplayerUpdateHostIcon> allHostIcons = new List<MultiplayerUpdateHostIcon>();

	/// <summary>
	/// Entries waiting to be pinged ahead of the round-robin; UpdatePings takes them from the
	/// front.
	/// </summary>
	private static List<MultiplayerUpdateHostIcon> allHostNotPinggedIcons = new List<MultiplayerUpdateHostIcon>();

	/// <summary>
	/// Last ping time keyed by IP string, shared so a new entry for an already pinged host can show
	/// the value in Fix.
	/// </summary>
	private static Dictionary<string, int> allPings = new Dictionary<string, int>();

	private string ipAdress;

	public MultiplayerUpdateHostIcon()
	{
	}

	private void Awake()
	{
		MultiplayerUpdateHostIcon.allHostIcons.Add(this);
		this.tracksData = TrackListData.Get();
		this.modes = ModeListData.Get();
		this.difficulties = DifficultyListData.Get();
	}

	public void Fix()
	{
		HostInformation hostInfo = base.gameObject.GetComponent<HostInformation>();
		// Without host data the entry keeps whatever it showed before.
		if (hostInfo.hostData == null)
		{
			return;
		}
		string gameName = hostInfo.hostData.gameName;
		// A 14-character name, for example, keeps only its first 10 characters.
		if (gameName.Length > 10)
		{
			gameName = gameName.Remove(10);
		}
		this.hostLabel.TextKey = gameName;
		this.trackIcon.File = TrackListData.GetDataOf(hostInfo.level).icon;
		this.modeIcon.enabled = false;
		this.difficultyIcon.enabled = false;
		// Shown as connected over limit, e.g. "3/8".
		this.playersLabel.TextKey = string.Concat(hostInfo.hostData.connectedPlayers.ToString(), "/", hostInfo.hostData.playerLimit.ToString());
		// Stays blank until a ping for this IP is known.
		this.pingLabel.TextKey = " ";
		// Only the first listed IP is pinged and used as the cache key.
		this.ipAdress = hostInfo.hostData.ip[0];
		if (!MultiplayerUpdateHostIcon.allPings.ContainsKey(this.ipAdress))
		{
			if (MultiplayerUpdateHostIcon.allHostIcons.IndexOf(this) < 0)
			{
				MultiplayerUpdateHostIcon.allHostNotPinggedIcons.Add(this);
			}
		}
		else
		{
			this.pingLabel.TextKey = MultiplayerUpdateHostIcon.allPings[this.ipAdress].ToString();
		}
	}

	private bool isPorxyAddress(HostData host)
	{
		string rest = host.comment;
		int separatorIndex = rest.IndexOf("[");
		if (separatorIndex < 0)
		{
			return false;
		}
		rest = rest.Remove(0, separatorIndex + 1);
		separatorIndex = rest.IndexOf(":");
		string proxyIp = rest.Remove(separatorIndex);
		rest = rest.Remove(0, separatorIndex + 1);
		separatorIndex = rest.IndexOf("]");
		int proxyPort = int.Parse(rest.Remove(separatorIndex));
		return true;
	}

	private void OnDestroy()
	{
		MultiplayerUpdateHostIcon.allHostIcons.Remove(this);
		if (MultiplayerUpdateHostIcon.allHostNotPinggedIcons.IndexOf(this) >= 0)
		{
			MultiplayerUpdateHostIcon.allHostNotPinggedIcons.Remove(this);
		}
	}

	private void OnSelectItem()
	{
	}

	private void OnUnSelectItem()
	{
	}

	private void Start()
	{
	}

	private IEnumerator UpdatePings()
	{
		int index = 0;
		while (true)
		{
			// Wraps back to the first entry once the index passes the end, which also covers
			// entries removed since the last pass.
			if (index >= MultiplayerUpdateHostIcon.allHostIcons.Count)
			{
				index = 0;
			}
			MultiplayerUpdateHostIcon hostIcon = MultiplayerUpdateHostIcon.allHostIcons[index];
			// A queued entry is pinged in place of the indexed one and does not advance the index.
			if (MultiplayerUpdateHostIcon.allHostNotPinggedIcons.Count != 0)
			{
				hostIcon = MultiplayerUpdateHostIcon.allHostNotPinggedIcons[0];
				MultiplayerUpdateHostIcon.allHostNotPinggedIcons.Remove(hostIcon);
			}
			else
			{
				index++;
			}
			Ping ping = new Ping(hostIcon.ipAdress);
			float startTime = Time.realtimeSinceStartup;
			// Checks once a second; after more than 5 seconds the ping is given up and nothing is
			// recorded.
			while (!ping.isDone)
			{
				if (Time.realtimeSinceStartup - startTime > 5f)
				{
					break;
				}
				yield return new WaitForSeconds(1f);
			}
			if (ping.isDone)
			{
				int time = ping.time;
				if (MultiplayerUpdateHostIcon.allPings.ContainsKey(ping.ip))
				{
					MultiplayerUpdateHostIcon.allPings[ping.ip] = time;
				}
				else
				{
					MultiplayerUpdateHostIcon.allPings.Add(ping.ip, time);
				}
				hostIcon.pingLabel.TextKey = time.ToString();
				Debug.Log(" ping to host " + this.playersLabel.TextKey + " is " + time.ToString());
			}
			// Releases the ping whether or not it finished.
			ping.DestroyPing();
		}
	}

	private IEnumerator _update(HostInformation hInfo)
	{
		while (true)
		{
			// Same 5 second limit as UpdatePings, plus a one second pause before the next ping.
			Ping ping = new Ping(hInfo.hostData.ip[0]);
			float startTime = Time.realtimeSinceStartup;
			while (!ping.isDone)
			{
				if (Time.realtimeSinceStartup - startTime > 5f)
				{
					break;
				}
				yield return new WaitForSeconds(1f);
			}
			if (ping.isDone)
			{
				int time = ping.time;
				this.pingLabel.TextKey = time.ToString();
				Debug.Log(" ping to host " + this.playersLabel.TextKey + " is " + time.ToString());
			}
			ping.DestroyPing();
			yield return new WaitForSeconds(1f);
		}
	}
}
