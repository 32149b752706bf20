/*
 * Ends a game session, or reverses that ending on backward replay. Going forward it closes any
 * Director, marks the session over, hides the GUI and then branches on the session's logic type.
 * Time mode shows the single-player end screen. Multiplayer mode points a camera at the winner and
 * sets the winner text from team scores or from the player ranking. Only the base fields are
 * serialized.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class ShowGameOverAction : GameAction
{
	public ShowGameOverAction()
	{
		TypeId = 8;
	}

	public override void Write(BinaryWriter w)
	{
		base.Write(w);
	}

	public override string WriteDebug()
	{
		string result = base.WriteDebug();
		return result + Environment.NewLine;
	}

	public override void Read(BinaryReader r, float version)
	{
		base.Read(r, version);
	}

	public override GameAction Copy()
	{
		ShowGameOverAction showGameOverAction = new ShowGameOverAction();
		showGameOverAction.TimeStart = TimeStart;
		showGameOverAction.TimeEnd = TimeEnd;
		return showGameOverAction;
	}

	public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
	{
		Start(session, true);
		yield break;
	}

	/// <summary>
	/// Backward replay only restores UI state: the game-over flag, next-cone visibility, the
	/// game-over label, the restart button and the camera view. Stats, slow motion and leaderboard
	/// changes made going forward are left as they are.
	/// </summary>
	public override void Start(GameSession session, bool forward)
	{
		if (!forward)
		{
			session.isGameOver = false;
			session.nextConePickable.visible = true;
			((Component)session.gameOverLabel).gameObject.SetActive(false);
			((Component)session.restartSingle).gameObject.SetActive(false);
			((Component)session.interiorCam).SendMessage("SwitchToPathLook2", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			if ((bool)Director.instance)
			{
				Director.instance.Close();
				UnityEngine.Object.Destroy(((Component)Director.instance).gameObject);
			}
			session.isGameOver = true;
			session.NosOff(forward);
			session.HideGUI();
			// Stats are registered only when the session's car belongs to the local player.
			if ((bool)session.rigidPlayer && session.rigidPlayer.IsPlayer && session.rigidPlayer.IsMine)
			{
				session.RegisterStats();
			}
			session.nextConePickable.visible = false;
			if (session.gameLogicType == "time")
			{
				// Slow motion is switched on for the end screen unless it is already active.
				if (!session.isSlowMo)
				{
					session.SlowButtonClicked();
				}
				((Component)session.gameOverLabel).gameObject.SetActive(true);
				LeaderBoardView leaderBoardView = LeaderBoardView.instance;
				if ((bool)leaderBoardView)
				{
					leaderBoardView.HideRows = true;
					GUIManager.instance.leaderboardMenuObject = ((Component)((Component)leaderBoardView).transform.root).gameObject;
				}
				session.timeLeftLabel.text = GameSessionUtil.toTimeString(session.totalTime);
				((Component)session.restartSingle).gameObject.SetActiveRecursively(true);
				Debug.Log((object)"Game Over!");
				((Component)session.interiorCam).SendMessage("SwitchToEndCam", session.PlayerCar, SendMessageOptions.DontRequireReceiver);
			}
			else if (session.gameLogicType == "multiplayer")
			{
				showMultiGameOver(session);
			}
			else
			{
				Debug.LogError((object)("unknown gamelogic type " + session.gameLogicType));
			}
		}
	}

	private void showMultiGameOver(GameSession session)
	{
		ExitGames.Client.Photon.Hashtable playerProperties = new ExitGames.Client.Photon.Hashtable();
		// Clears this player's levelIsLoaded custom property, which Photon shares with the room.
		playerProperties["levelIsLoaded"] = false;
		PhotonNetwork.player.SetCustomProperties(playerProperties, null, false);
		PlayMakerProxy playMakerProxy = PlayMakerProxy.Instance;
		if ((UnityEngine.Object)playMakerProxy != (UnityEngine.Object)null)
		{
			((Behaviour)playMakerProxy).enabled = false;
		}
		// Camera switching is wrapped so that an exception there is only logged, and the winner
		// label, end-game stats and restart logic below still run.
		try
		{
			switchToWinnerCam(session);
		}
		catch (Exception exception)
		{
			Debug.LogException(exception);
		}
		System.Collections.Generic.List<PhotonPlayer> ranking = NetworkLobby.Instance.GetRanking();
		((Component)session.winnerLabel).gameObject.SetActive(true);
		// The last ranking entry is treated as the winner, both here and in switchToWinnerCam.
		session.winnerPlayer = ranking[ranking.Count - 1];
		if ((bool)FootballGameController.Instance)
		{
			int blueTeamScore = 0;
			if (PhotonNetwork.room.customProperties.ContainsKey("BlueTeamScore"))
			{
				blueTeamScore = (int)PhotonNetwork.room.customProperties["BlueTeamScore"];
			}
			int redTeamScore = 0;
			if (PhotonNetwork.room.customProperties.ContainsKey("RedTeamScore"))
			{
				redTeamScore = (int)PhotonNetwork.room.customProperties["RedTeamScore"];
			}
			bool hasBluePlayer = false;
			bool hasRedPlayer = false;
			for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
			{
				PhotonPlayer photonPlayer = PhotonNetwork.playerList[i];
				if (photonPlayer.customProperties.ContainsKey("FootballTeam"))
				{
					FootballTeam footballTeam = (FootballTeam)(int)photonPlayer.customProperties["FootballTeam"];
					if (footballTeam == FootballTeam.Blue)
					{
						hasBluePlayer = true;
					}
					else if (footballTeam == FootballTeam.Red)
					{
						hasRedPlayer = true;
					}
				}
			}
			// A team with no player left in the room scores 0. For example, blue 3 vs red 1 with
			// no blue players becomes 0 vs 1, so red wins.
			if (!hasBluePlayer)
			{
				blueTeamScore = 0;
			}
			if (!hasRedPlayer)
			{
				redTeamScore = 0;
			}
			if (blueTeamScore > redTeamScore)
			{
				// The bracketed hex prefix colors the label text. Equal scores, including 0-0,
				// show a draw.
				session.winnerLabel.text = "[0000ff]Blue team Wins!!!";
			}
			else if (redTeamScore > blueTeamScore)
			{
				session.winnerLabel.text = "[ff0000]Red team Wins!!!";
			}
			else
			{
				session.winnerLabel.text = "[00ff00]Draw";
			}
		}
		else
		{
			session.winnerLabel.text = utiles.ToArabic(session.winnerPlayer.name) + " WINS!!!";
			// Rank counts from the end of the list. With 4 players, the last entry gets rank 4-3=1
			// and the first gets 4-0=4. If the local player is not in the list, IndexOf returns -1
			// and the rank becomes Count+1.
			int userRank = ranking.Count - ranking.IndexOf(PhotonNetwork.player);
			// EndGame's first argument separates solo play (0), a local win (1) and another player
			// winning (2).
			if (session.playingAlone)
			{
				GameData.EndGame(0, userRank, ranking.Count, session.totalTime);
			}
			else if ((object)session.winnerPlayer == (object)PhotonNetwork.player)
			{
				GameData.EndGame(1, userRank, ranking.Count, session.totalTime);
			}
			else
			{
				GameData.EndGame(2, userRank, ranking.Count, session.totalTime);
			}
		}
		// Only the master client shows the restart button and runs AutoRestart. Stopping the
		// coroutine before starting it keeps a single instance running.
		if (PhotonNetwork.isMasterClient)
		{
			((Component)session.restartButton).gameObject.SetActiveRecursively(true);
			session.StopCoroutine("AutoRestart");
			session.StartCoroutine("AutoRestart");
			if (SceneParameters.ParamExist("UseOneLocator"))
			{
				ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();
				int coneLocatorIndex = 0;
				if (PhotonNetwork.room.customProperties.ContainsKey("ConeLocatorIndex"))
				{
					coneLocatorIndex = (int)PhotonNetwork.room.customProperties["ConeLocatorIndex"];
				}
				// With UseOneLocator the room moves on to the next cone locator and wraps around;
				// with 3 locators, index 2 becomes 0.
				int nextConeLocatorIndex = (coneLocatorIndex + 1) % ConeLocator.all.Count;
				roomProperties["ConeLocatorIndex"] = nextConeLocatorIndex;
				PhotonNetwork.room.SetCustomProperties(roomProperties, null, NetworkLobby.UseWebRooms);
			}
		}
		// The like button appears only outside football mode and only for players who did not win.
		if ((UnityEngine.Object)FootballGameController.Instance == (UnityEngine.Object)null && (object)session.winnerPlayer != (object)PhotonNetwork.player)
		{
			session.resultLikeButton.gameObject.SetActive(true);
		}
		if ((bool)NetworkBall.MyBall)
		{
			((Component)NetworkBall.MyBall).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Searches NetworkRigidbody.all for the body owned by the last-ranked player. Local controls
	/// are disabled unless the local car is that winner. The interior camera is then pointed at the
	/// winner's object and SetFlagOut is called on it. If no body matches, only an error is logged.
	/// </summary>
	private void switchToWinnerCam(GameSession session)
	{
		System.Collections.Generic.List<PhotonPlayer> ranking = NetworkLobby.Instance.GetRanking();
		GameObject winnerObject = null;
		System.Collections.Generic.List<NetworkRigidbody>.Enumerator enumerator = NetworkRigidbody.all.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				NetworkRigidbody current = enumerator.Current;
				if ((object)current.owner == (object)ranking[ranking.Count - 1])
				{
					Debug.Log((object)"Winner found.");
					winnerObject = ((Component)current).gameObject;
					break;
				}
			}
		}
		finally
		{
			enumerator.Dispose();
		}
		if ((UnityEngine.Object)winnerObject != (UnityEngine.Object)session.PlayerCar || (UnityEngine.Object)session.PlayerCar == (UnityEngine.Object)null)
		{
			session.rlInput.enableControls = false;
		}
		if ((UnityEngine.Object)winnerObject != (UnityEngine.Object)null)
		{
			((Component)session.interiorCam).SendMessage("SwitchToEndCam", winnerObject, SendMessageOptions.DontRequireReceiver);
			winnerObject.GetComponent<NetworkRigidbody>().SetFlagOut();
		}
		else
		{
			Debug.LogError((object)"winnerObject is null");
		}
	}
}
