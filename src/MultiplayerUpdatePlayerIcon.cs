/*
 * Lobby player row that copies name and state from the MultiplayerPlayerInformation on the same
 * object, marks the local player in red, shows the icon only for the server, and marks ready
 * players. Fix then starts _update, which refreshes the ping label every second: the master client
 * uses its own ping and sends it through the NetworkLobby's setPlayerPing RPC, while other clients
 * read it back from the lobby.
 */
using System;
using System.Collections;
using UnityEngine;

public class MultiplayerUpdatePlayerIcon : MonoBehaviour
{
	public UITextureDynamic icon;

	public UITextureDynamic background;

	public UILabelDynamic nameLabel;

	public UILabelDynamic stateLabel;

	public UILabelDynamic pingLabel;

	public MultiplayerUpdatePlayerIcon()
	{
	}

	private void Fix()
	{
		MultiplayerPlayerInformation component = base.gameObject.GetComponent<MultiplayerPlayerInformation>();
		this.nameLabel.TextKey = component.name;
		this.stateLabel.TextKey = component.state;
		if (component.player == PhotonNetwork.player)
		{
			this.nameLabel.color = Color.red;
		}
		if (!component.isServer)
		{
			this.icon.enabled = false;
		}
		else
		{
			this.icon.enabled = true;
		}
		if (component.readyToStart)
		{
			UITextureDynamic file = this.background;
			// Ready rows switch to the texture name with "_d" appended, e.g. "slot" becomes
			// "slot_d".
			file.File = string.Concat(file.File, "_d");
			if (!component.player.isMasterClient)
			{
				this.stateLabel.TextKey = "Ready";
			}
			else
			{
				this.stateLabel.TextKey = "Started";
			}
		}
		// Each call to Fix starts another refresh loop.
		base.StartCoroutine(this._update(component));
	}

	private IEnumerator _update(MultiplayerPlayerInformation info)
	{
		NetworkLobby lobby = UnityEngine.Object.FindObjectOfType(typeof(NetworkLobby)) as NetworkLobby;
		while (true)
		{
			if (info.player == PhotonNetwork.player)
			{
				this.pingLabel.TextKey = "-";
			}
			else
			{
				int ping = 0;
				if (PhotonNetwork.isMasterClient)
				{
					ping = PhotonNetwork.GetPing();
					// The RPC is only sent while the lobby view's prefix is 0; the label is
					// updated either way.
					if (lobby.photonView.prefix == 0)
					{
						lobby.photonView.RPC("setPlayerPing", PhotonTargets.All, new object[] { info.player, info.name, ping });
					}
				}
				else
				{
					ping = lobby.GetPlayerPing(info.player, info.name);
				}
				this.pingLabel.TextKey = ping.ToString();
			}
			yield return new WaitForSeconds(1f);
		}
	}

	private void Start()
	{
	}
}
