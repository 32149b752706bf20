/*
 * Publishes itself as the static instance on Awake and caches the game session on Start.
 */
using UnityEngine;

public class SetGameMode : MonoBehaviour {

	public static SetGameMode instance;
	
	GameSession session;
	
	private void Awake() {		
		instance = this;
	}
	
	private void OnDestroy() {
	}
	
	void Start () {
		session = GameSession.instance;
	}
}
