/*
 * Forwards trigger enter and exit events from colliders named "carcolider" (ignoring case) to the
 * parent MysteryRoom, passing this trigger and the collider's grandparent GameObject.
 */
using UnityEngine;

public class RoomTrigger : MonoBehaviour {

	private MysteryRoom mysteryRoom;

	void Awake(){
		mysteryRoom = GetComponentInParent<MysteryRoom>();
	}

	// Use this for initialization
	void Start () {
		
	}

	void Update () {

	}

	void OnTriggerEnter(Collider collider) {
	
		if( mysteryRoom == null || collider.name.ToLower() != "carcolider" )
			return;
	
		mysteryRoom.CarEnteredRoom( this, collider.transform.parent.parent.gameObject);
	}

	void OnTriggerExit(Collider collider) {

		if( mysteryRoom == null || collider.name.ToLower() != "carcolider" )
			return;

		mysteryRoom.CarExitedRoom(this, collider.transform.parent.parent.gameObject);
	}
}
