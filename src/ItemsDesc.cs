/*
 * Keeps a table of pickup item types, and static helpers look up that table on the scene object
 * named "itemsDesc". With it they give a pickable object a random type, find its entry or index by
 * name, and handle its capture. Capture adds to shared counters. A "Snowman" is passed to the game
 * session and destroyed. Any other item is hidden, its value is stored on the capturer's network
 * rigidbody, and the "MAIN" object is told. In multiplayer, the item can reappear at a new spot
 * three seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemsDesc : MonoBehaviour
{

	/// <summary>
	/// Static, so all instances share them: number2 counts captured items and number1 sums their
	/// itemkeyValue; this class never resets them.
	/// </summary>
	static public float number1 = 0;
	static public float number2 = 0;
	private GameSession session;

	[System.Serializable]
	public class allItems
	{
		public string name;
		public GameObject itemObject;
		public GameObject itemEffect;
		public float itemkeyValue = 1;
	}

	public allItems[] items = new allItems[1];
	void  Start (){
		session = GameSession.instance;
		for (int i = 0; i < items.Length; i++) {

			allItems t = items[i];
			if (t.itemEffect != null ){
				// The effect is spawned 100000 units up, all its audio is muted and it is
				// destroyed after one second, so each effect is instantiated once at start without
				// being seen or heard.
				var pickupInstance = Instantiate(t.itemEffect, Vector3.up*100000, Quaternion.Euler(Vector3.up)) as GameObject;

				AudioSource[] allAudioSources = pickupInstance.GetComponentsInChildren<AudioSource>();
				foreach (AudioSource ch in allAudioSources)
				{
					ch.volume = 0.0f;
				}
				if (pickupInstance.audio){
					pickupInstance.audio.volume = 0.0f;
				}
				Destroy(pickupInstance,1);

			}
		}
	}
	/// <summary>
	/// Returns the index of the first entry whose name equals obj.itemName exactly
	/// (case-sensitive), or -1 when nothing matches or no "itemsDesc" object exists.
	/// </summary>
	static public  int  getItemIndex(pickableObject obj){
		
		GameObject itemsDesc = GameObject.Find("itemsDesc");
		ItemsDesc iDesc = null;
		if(itemsDesc!=null){
			iDesc = itemsDesc.GetComponent<ItemsDesc>();
			for (int i = 0; i < iDesc.items.Length; i++)
			{
				if (iDesc.items[i].name == obj.itemName){
					return i;
				}
			}
		}
		return -1;
	}
	/// <summary>
	/// Same search as getItemIndex, but returns the entry itself, or null.
	/// </summary>
	static allItems getItem(pickableObject obj){
		GameObject itemsDesc = GameObject.Find("itemsDesc");
		ItemsDesc iDesc = null;
		if(itemsDesc!=null){
			iDesc = itemsDesc.GetComponent<ItemsDesc>();
			for (int i = 0; i < iDesc.items.Length; i++)
			{
				if (iDesc.items[i].name == obj.itemName){
					return iDesc.items[i];
				}
			}
		}
		return null;
	}


	static public void assignRandItem(pickableObject obj){
		GameObject itemsDesc = GameObject.Find("itemsDesc");
		if(itemsDesc!=null){
			ItemsDesc iDesc = itemsDesc.GetComponent<ItemsDesc>();
			if (iDesc != null){
				// The integer overload of Random.Range excludes the upper bound, so with 3 items
				// the index is 0, 1 or 2; items must not be empty.
				int spawnRandomIndex = Random.Range( 0, iDesc.items.Length);
				allItems t = iDesc.items[spawnRandomIndex];
				obj.itemName = t.name;
				// The item's model is placed at the pickable object's pose and parented to it, so
				// it moves with it.
				GameObject item = (GameObject)Instantiate(t.itemObject, obj.transform.position, obj.transform.rotation);
				item.transform.parent  = obj.transform;
			}
		}
	}
	/// <summary>
	/// withgotit decides whether the item's effect is spawned at the object; without a
	/// NetworkRigidbody on the capturer, only the counters (and the effect) are updated.
	/// </summary>
	public static void captureObject(pickableObject obj, GameObject capturer, bool withgotit =false)
	{
		allItems item = getItem( obj);
		NetworkRigidbody rbody =capturer.GetComponent<NetworkRigidbody>();
		if (item != null){
			number2 ++;
			number1 +=item.itemkeyValue;


			if (withgotit && item.itemEffect != null){
				var pickupInstance = Instantiate(item.itemEffect, obj.transform.position, Quaternion.AngleAxis(0, Vector3.up)) as GameObject;
			}
			
			if (obj.itemName == "Snowman" && rbody != null){
				GameSession.instance.bustedSnowman(rbody);
				Destroy(obj.gameObject);
				return;
			}
			else if(rbody != null ) {
				obj.visible = false;
				if (GameSession.instance.gameLogicType == "multiplayer"){
					Vector3 oldPos = obj.transform.position;
					// The coroutine runs on obj itself; hiding only disables renderers and the
					// collider, so the coroutine keeps running.
					obj.StartCoroutine(showCone(oldPos, obj));
				}
				rbody.coneValue = item.itemkeyValue;
				rbody.lastConeTransform = obj.transform;

				string itemCollected =  obj.itemName;
				if (string.IsNullOrEmpty(itemCollected) || itemCollected == "Easy" || itemCollected == "Medium" || itemCollected == "Hard"|| itemCollected == "Multi"){
					itemCollected = "Cone";
				

				}
				itemCollected = "Cone";
				if (itemCollected == "Cone"){
					// DontRequireReceiver keeps SendMessage quiet when no script on MAIN has the
					// handler.
					GameObject.Find ("MAIN").SendMessage("coneCollected", rbody, SendMessageOptions.DontRequireReceiver);
				}else{
					rbody.itemCollected = itemCollected;

					GameObject.Find ("MAIN").SendMessage("itemCollected", rbody, SendMessageOptions.DontRequireReceiver);
				}
			}
		}else{
			Debug.LogError("Ca not find pickableObject " + obj.name + " item name is " + obj.itemName );
		}

	}
	/// <summary>
	/// After three seconds the object is shown again and moved to a random cone position, but only
	/// if the session's nextCone is still where the capture happened. The point is snapped onto a
	/// ConeLocator mesh and raised 0.075 when any locator exists, and the session's effect instance
	/// follows it.
	/// </summary>
	static IEnumerator showCone( Vector3 oldPos, pickableObject obj){
		yield return new WaitForSeconds(3);
		if(obj!=null){
			if (GameSession.instance.nextCone.transform.position == oldPos){

				obj.visible = true;
				Vector3 point = GameSession.instance.getRandomConePos();
				Vector3 normal = GameSession.instance.coneSpawnPoint.up;
				
				if(ConeLocator.all.Count>0){
					ConeLocator.GetPointOnMesh(ref point, ref normal);
					point.y += 0.075f;
				}
				
				
				obj.transform.position  = point;
				obj.transform.rotation = Quaternion.LookRotation(normal);
				
				if(GameSession.instance.effectIns!=null){
					GameSession.instance.effectIns.transform.position =point;
				}
				
			}
			
		}
	}
}
