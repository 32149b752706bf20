using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A hidden room: its RoomTrigger children report cars going in and out; while the player's car is
/// inside, the room's secrets (showInside) are shown.
/// </summary>
public class MysteryRoom : MonoBehaviour
{
	public GameObject[] showInside = new GameObject[0];

	private List<GameObject> carsInside = new List<GameObject>();

	void Start()
	{
		Refresh();
	}

	public void CarEnteredRoom(RoomTrigger trigger, GameObject car)
	{
		if (!carsInside.Contains(car))
		{
			carsInside.Add(car);
		}
		Refresh();
	}

	public void CarExitedRoom(RoomTrigger trigger, GameObject car)
	{
		carsInside.Remove(car);
		Refresh();
	}

	private void Refresh()
	{
		GameSession session = GameSession.instance;
		bool playerInside = session != null && session.PlayerCar != null && carsInside.Contains(session.PlayerCar);
		foreach (GameObject go in showInside)
		{
			if (go != null)
			{
				go.SetActive(playerInside);
			}
		}
	}
}
