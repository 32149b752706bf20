/*
 * Cycles a label through a list of allowed player counts and stores the choice under the key in
 * pref. When this client is the Photon master client, it sends the message named in function to
 * forward. OnEnable restores the stored value and waits for a connection before forwarding; Start
 * logs an error and disables the component.
 */
using System.Collections;
using UnityEngine;

public class multiplayer_changeMaxPlayers : MonoBehaviour {
	public int[] players;

	private UILabel label;
	public string pref;
	public GameObject forward;
	public string function;

	// Use this for initialization
	void Start () {
		Debug.LogError("prepare to delete. should i keep this ");
		enabled = false;
	}
	
	void OnEnable()
	{
		if(label == null) label = GetComponentInChildren<UILabel>();

		if(players.Length > 0)
		{
			bool valid = false;
			// Defaults to 4 when nothing is stored; a stored value that isn't in players is
			// replaced by players[0].
			int number = PlayerPrefsWrapper.GetInt(pref, 4);
			int oldnumber = number;

			foreach(int i in players)
			{
				if(i == oldnumber)
				{
					valid = true;
					break;
				}
			}

			if(valid) label.text = number.ToString();
			else
			{
				label.text = players[0].ToString();
				PlayerPrefsWrapper.SetInt(pref, players[0]);
			}
		}

		StartCoroutine(init());
	}

	IEnumerator init()
	{
		while(!PhotonNetwork.connected)
		{
			yield return new WaitForSeconds(0.1f);
		}

		if(forward && PhotonNetwork.isMasterClient)
		{
			forward.SendMessage(function);
		}
	}

	void OnClick()
	{
		if(!PhotonNetwork.isMasterClient) return;

		// With players {2, 4, 8} and the label showing 8, ix becomes 3 and wraps to 0, so the
		// label shows 2.
		for(int i=0; i<players.Length; ++i)
		{
			if(players[i].ToString() == label.text)
			{
				int ix = i+1;
				if(ix >= players.Length) ix = 0;

				label.text = players[ix].ToString();
				PlayerPrefsWrapper.SetInt(pref, players[ix]);
				break;
			}
		}

		if(forward)
		{
			forward.SendMessage(function);
		}
	}
}
