/*
 * Each time this component is enabled, it deactivates every listed object and skips null or
 * destroyed entries; a null or empty array does nothing.
 */
using UnityEngine;

public class DeactivateGameObjects : MonoBehaviour
{
	public GameObject[] gameObjects;

	void OnEnable () {
		if (gameObjects != null && gameObjects.Length>0) {
			foreach(GameObject g in gameObjects){
				if(g){
					g.SetActive(false);
				}
			}
		}
	}
}
