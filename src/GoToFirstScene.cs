/*
 * When pressed, marks the session as properly exited, registers stats and closes the session. In
 * multiplayer it then disconnects; in single player it loads the configured scene. An exit ad is
 * shown in both cases.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoToFirstScene : MonoBehaviour {

	GameSession session;

	// Use this for initialization
	void Start () {
		session = GameSession.instance;
	}

	void OnPress(bool isPressed){
		if(isPressed){

			session.exitProperly=true;

			if(NetworkLobby.IsMultiplayer() && FootballGameController.Instance==null) {
				List<PhotonPlayer> rank = NetworkLobby.Instance.GetRanking();
				// With 4 players and this player at index 1, 4 - 1 = 3 is passed to EndGame.
				int youPosition = rank.Count - rank.IndexOf(PhotonNetwork.player);
				GameData.EndGame(3, youPosition, rank.Count, session.totalTime);
			}

			session.RegisterStats();

			GameData.SessionClosedByUser();

			if(NetworkLobby.IsMultiplayer())
			{
				AdManager.ShowGameExitAd();
				if(!GameSession.instance.isGameOver && PhotonNetwork.room != null)
					NetworkLobby.Instance.IgnoreRooms.Add(PhotonNetwork.room.name);
				PhotonNetwork.RemoveRPCs(PhotonNetwork.player);
				PhotonNetwork.Disconnect();
			}
			else
			{
				AdManager.ShowGameExitAd();
				string sceneToUse = NetworkChecker.sceneToLoad;
				ProgressLoadingLevel.loadLevel(sceneToUse, false);
			
			}
		}
	}
}
