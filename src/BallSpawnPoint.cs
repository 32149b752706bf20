/*
 * Spawns one networked copy of the named prefab through Photon at this transform. Further calls
 * are ignored while that copy is non-null, and the copy can be destroyed after a set delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BallSpawnPoint : MonoBehaviour {
	
	public string prefab;
	private GameObject created;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Spawn(){
		
		if(created != null){
			
			Debug.Log(prefab + " Already created.");
			return;
		}
		created = PhotonNetwork.Instantiate(prefab, transform.position, transform.rotation,0);
		if(destroyAfter != -1){
			StartCoroutine(dodestroy(destroyAfter));
		}
		
	}
 

	/// <summary>
	/// -1 turns the timed destroy off; any other value is the delay in whole seconds.
	/// </summary>
	public int destroyAfter = -1;
	IEnumerator dodestroy(int delay){
		
			yield return new WaitForSeconds(delay);
			
			PhotonNetwork.Destroy(created);

	}
	
	
}
