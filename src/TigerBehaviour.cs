/*
 * Initial tiger task that only chooses a successor. It hides the tiger unless ShowTiger reads
 * "true", otherwise it replaces itself with the garage or in-game task.
 */
using UnityEngine;

public class TigerBehaviour : TigerTask {
	
	public TigerBehaviour(){
		
	}
	
	public override void Start(TigerTask caller){
		
		// A missing key reads as "true", so the tiger shows by default.
		bool ShowTiger = EncryptedPlayerPrefs.GetString("ShowTiger", "true") == "true";
		
		if(!ShowTiger) {
			Owner.gameObject.SetActive(false);
			return;
		}
		if(NetworkChecker.IsGarage(Application.loadedLevelName)){
			// This assignment starts the new task at once, inside this Start call.
			Owner.Behaviour = new TigerInGarageBehaviour();
		}else{
			Owner.Behaviour = new TigerInGameBehaviour();
		}
	}
	
	public override void Update(){
	}
	
	public override void End(){
		
	}
	
}
