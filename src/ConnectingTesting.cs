/*
 * On enable, puts the lobby back into its "InitState", polls the connection test every 0.1 s until
 * it is no longer undetermined, shows the result in the label, then hides this object 0.9 s later.
 */
using UnityEngine;
using System.Collections;

public class ConnectingTesting : MonoBehaviour {

	public UILabel message;
	
	// Use this for initialization
	void Start () {
		
	}
	
	void OnEnable(){
		StartCoroutine("testConnection");
	}
	
	IEnumerator testConnection(){
		
		var networkLobby = FindObjectOfType(typeof(NetworkLobby)) as NetworkLobby;
		networkLobby.NextState("InitState");
		message.text = "checking connection";
		
		var status = Network.TestConnection();
		while (status == ConnectionTesterStatus.Undetermined) {
			yield return new WaitForSeconds(0.1f);
			status = Network.TestConnection();
		}
		message.text = status.ToString();
		Debug.Log("ConnectingTesting : " + status.ToString());
		
		yield return new WaitForSeconds(0.9f);
		
		this.gameObject.SetActiveRecursively(false);
	}
	
	void OnDisable(){
		// Hiding the object at the end of the test also ends up here, and a poll still running is
		// cancelled if the object is hidden early.
		StopAllCoroutines();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
}
