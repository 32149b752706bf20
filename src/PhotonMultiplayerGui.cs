/*
 * Create loads the PhotonMultiplayerGui prefab from Resources, instantiates it and calls
 * findAllRooms on its component.
 */
using UnityEngine;

public class PhotonMultiplayerGui : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}


	public static void Create(){
		GameObject res		=	Resources.Load("PhotonMultiplayerGui",typeof(GameObject)) as GameObject;
		GameObject go		=	Object.Instantiate(res) as GameObject;
		PhotonMultiplayerGui lobby	=	go.GetComponent<PhotonMultiplayerGui>();
		lobby.findAllRooms();
	}	

	void findAllRooms()
	{
	}
}
