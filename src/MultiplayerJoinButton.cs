/*
 * Pinging the master server decides whether the multiplayer host list opens. A press starts the
 * pingAndGo coroutine. It shows a loading indicator and polls the ping every 0.2 seconds for up to
 * about five seconds. It then hides the indicator and, if a reply came, sets the game type and
 * creates the multiplayer_hosts prefab. OnDestroy and DeActivate both hide the loading indicators
 * by their labels, so none is left on screen.
 */
using UnityEngine;
using System.Collections;
using P31RestKit.Service;
using P31RestKit.Framework;
using System.Collections.Generic;

public class MultiplayerJoinButton : MonoBehaviour
{
	private Manager m = null;

	private GuiManager gui = null;

	private bool pressed = false;
	// Use this for initialization
	void Start ()
	{
		Debug.LogError("Is this used?!!!");
	}

	public void OnPress ( bool isPressed )
	{
		if ( isPressed )
		{
			pressed = true;

			gui = GuiManager.instance;

			// The coroutine is started by name, so StopCoroutine can stop it with the same string.
			StartCoroutine ( "pingAndGo" );
        }
    }

	private IEnumerator pingAndGo ()
	{
		Manager manager = FindObjectOfType ( typeof(Manager) ) as Manager;

		if ( manager )
		{
			manager.ShowLoading( "ping master server", false, false, false );
		}



        NetworkLobby lobby = FindObjectOfType(typeof(NetworkLobby)) as NetworkLobby;


        UnityEngine.Ping mplayerServer = new UnityEngine.Ping("203.0.113.10");


        float startedAt = Time.realtimeSinceStartup;
        float currentAt = startedAt;

        while (!mplayerServer.isDone)
        {
            currentAt = Time.realtimeSinceStartup;

            // Elapsed time is taken from realtimeSinceStartup, so time scale has no effect on it.
            // After about 25 polls of 0.2 s, the 5 s limit passes and the loop exits with the ping
            // unfinished.
            if ((currentAt - startedAt) > 5.0f)
            {
                break;
            }

            yield return new WaitForSeconds(0.2f);
        }

        if (manager)
        {
            // The indicator is hidden with the same label it was shown with, so it goes away on
            // success and on timeout alike.
            manager.HideLoading("ping master server");
        }


        float after = Time.realtimeSinceStartup;

        if (mplayerServer.isDone == false)
        {
            Debug.LogError("ping failed");
			gui = FindObjectOfType ( typeof(GuiManager) ) as GuiManager;
        }
        else
        {
            GameManager.gameType = "multiplayer";

            CreatePrefabCommand.Do(new string[] { "multiplayer_hosts" }, AddToPoolProperty.AddType.ReplaceLast, "MainMenuView", "multiplayer_menu");
        }
    }



	void OnDestroy()
	{
		if ( Manager.Instance )
		{
			Manager.Instance.HideLoading( "Testing MasterServer" );
			Manager.Instance.HideLoading( "ping master server" );
		}
	}

	private void DeActivate()
	{
		if ( Manager.Instance )
		{
			Manager.Instance.HideLoading( "Testing MasterServer" );
			Manager.Instance.HideLoading( "ping master server" );
		}
	}

}
