using UnityEngine;

/// <summary>
/// Start/Ready in a Photon room: the master client starts the game on the track, any other player
/// marks itself ready to start.
/// </summary>
public class LoadPhotonLevelCommand
{
	public static void Load(string track)
	{
		if (!PhotonNetwork.inRoom || NetworkLobby.Instance == null)
		{
			Debug.LogError("LoadPhotonLevelCommand : not in a room");
			return;
		}
		if (PhotonNetwork.isMasterClient)
		{
			PlayerPrefsWrapper.SetString("gameTrack", track);
			NetworkLobby.Instance.NextState("DoStartGame");
		}
		else
		{
			ExitGames.Client.Photon.Hashtable ready = new ExitGames.Client.Photon.Hashtable();
			ready["readyToStart"] = true;
			PhotonNetwork.player.SetCustomProperties(ready);
		}
	}
}
