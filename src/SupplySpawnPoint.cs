/*
 * Keeps every live spawn point in the static list and spawns one supply pickup at the point's
 * position and rotation. Outside replays the pickup is created over Photon and, unless
 * destroyAfter is -1, destroyed that many seconds later. In replays it is loaded locally and shown
 * or hidden from the elapsed time set through SetElapsed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SupplySpawnPoint : MonoBehaviour {
	internal static List<SupplySpawnPoint> all = new List<SupplySpawnPoint>();
	public string prefab;
	public int destroyAfter = -1;
	GameSession session;
	GameObject created;
	SupplySupportItem[] createdItems;
	float elapsed;
	
	void Awake(){
		all.Add(this);
	}
	
	void OnDestroy(){
		all.Remove(this);
	}
	
	void Start (){
		session = GameSession.instance;
	}
	
	public void Spawn(bool forward){
		// A repeat Spawn reuses the pickup: it resets elapsed, moves the pickup back, stops its
		// motion and leaves it active only when forward is true.
		if (created != null){
			elapsed = 0;
			created.transform.position = transform.position;
			created.transform.rotation = transform.rotation;
			if (created.rigidbody != null){
				created.rigidbody.velocity = Vector3.zero;
				created.rigidbody.angularVelocity = Vector3.zero;
			}
			created.SetActive(forward);
		}
		else if (session.IsReplay){
			created = Instantiate(Resources.Load<GameObject>(prefab), transform.position, transform.rotation) as GameObject;
			createdItems = utiles.getAllComponents<SupplySupportItem>(created);
		}
		else{
			created = PhotonNetwork.Instantiate(prefab, transform.position, transform.rotation, 0);
			createdItems = utiles.getAllComponents<SupplySupportItem>(created);
			
			// Destroy the pickup after x seconds if needed
			if (destroyAfter != -1){
				StartCoroutine(dodestroy(destroyAfter));
			}
		}
	}
	
	IEnumerator dodestroy(int delay){
		yield return new WaitForSeconds(delay);
		PhotonNetwork.Destroy(created);
	}
	
	/// <summary>
	/// Only valid after a spawn; until then createdItems is null.
	/// </summary>
	internal void SetElapsed(float t){
		elapsed = t;
		for (int i = 0; i < createdItems.Length; i++){
			createdItems[i].elapsed = t;
		}
	}
	
	void Update (){
		if (created != null && session.IsReplay && destroyAfter != -1){
			// With destroyAfter 30, elapsed 31 hides the pickup and elapsed 10 shows it again;
			// elapsed 0 changes nothing.
			if (elapsed >= destroyAfter && created.activeSelf){
				created.SetActive(false);
			}
			else if (elapsed > 0 && elapsed < destroyAfter && !created.activeSelf){
				created.SetActive(true);
			}
		}
	}
}
