/*
 * A grid button for one difficulty entry, titled through a PageInfo from DifficultyListData at
 * index. The first click only selects it in the shared UIGridSelected. A click while it is
 * selected saves the difficulty: in multiplayer it pings the master server before creating a game,
 * and in single player it hides the menu and loads the saved track.
 */
using UnityEngine;
using System.Collections;

public class DifficultyButton : MonoBehaviour {

	public int index=0;
	public DifficultyButton right;
	public DifficultyButton left;
	
	UIGridSelected uiGridSelected;
	// Use this for initialization
	void Start () {
		if(index == 0){
			string difficulty = GameManager.gameDifficulty;
			DifficultyData data = DifficultyListData.GetDataAt(0);
			difficulty = data.name;
		}
		PageInfo p = gameObject.GetComponent<PageInfo>();
		if(p == null){
			p = gameObject.AddComponent<PageInfo>();
		}
		DifficultyData data2 = DifficultyListData.GetDataAt(index);
		p.Title = data2.readableName;
		UIDragCamera dragview = GetComponent<UIDragCamera>();
		// The UIGridSelected is taken from the draggable camera of this object's UIDragCamera.
		uiGridSelected = dragview.draggableCamera.GetComponent<UIGridSelected>();
		if(index == 0){
			string mode = GameManager.gameMode;
			string type = GameManager.gameType;
			if(type == "multiplayer" || mode == "Free Mode"){
				// Selected is set first, so the OnClick call below skips the select-only branch
				// and commits at once; after that every camera under the root is turned off.
				uiGridSelected.Selected = gameObject;
				OnClick();
				Camera[] v = gameObject.transform.root.gameObject.GetComponentsInChildren<Camera>();
				foreach(Camera c in v){
					c.enabled = false;
				}
			}
		}
	}
	
	void OnClick(){
		if(uiGridSelected.Selected != gameObject){
			uiGridSelected.Selected = gameObject;
			return;
		}
		DifficultyData d = DifficultyListData.GetDataAt(index);
		if(d != null){
			GameManager.gameDifficulty = d.name;
			PlayerPrefsWrapper.Save();
			string gType=GameManager.gameType;
			if(gType == "multiplayer"){
				// Stopping first keeps repeated clicks from running two pings at once.
				StopCoroutine("pingAndGo");
				StartCoroutine("pingAndGo");
			}else if(gType == "single player"){
				transform.root.gameObject.SetActiveRecursively(false);
				enabled = false;	
				string track = PlayerPrefsWrapper.GetString("gameTrack");
        		ProgressLoadingLevel.loadLevel(track,false);
				Debug.Log("Go is called ");
			}
		}else{
			Debug.LogError("ModeButton wrong mode data");
		}
	}
	
	IEnumerator pingAndGo(){
		Manager manager1 = FindObjectOfType(typeof(Manager)) as Manager;
		if(manager1){
			manager1.ShowLoading("ping master server");
		}
		NetworkLobby lobby = FindObjectOfType(typeof(NetworkLobby)) as NetworkLobby;
      	Ping p = new Ping(NetworkLobby.MASTER_IP);
      	// realtimeSinceStartup ignores timeScale; started at 10.0, the loop breaks on the first
      	// frame after 15.0.
      	float zeroTime = Time.realtimeSinceStartup;
      	float currentTime = 0;
      	float endTime;
      	while (!p.isDone) {
	          yield return 0;
	          currentTime = Time.realtimeSinceStartup;
	          if (currentTime - zeroTime > 5) {
	              break;
	          }
      	}
		if(manager1){
			manager1.HideLoading("ping master server");
		}
      	endTime = Time.realtimeSinceStartup;
      	if (!p.isDone) {
     		Debug.LogError("ping failed");
			GuiManager guiManager = FindObjectOfType(typeof(GuiManager)) as GuiManager;
			p.DestroyPing();
      	}else{
      			string m = GameManager.gameDifficulty;
      			// Saves gameTime as 300 for Hard, 600 for Medium and 900 for Easy; any other name
      			// leaves it unchanged.
      			if(m == "Hard"){
					PlayerPrefsWrapper.SetInt("gameTime",300);
					PlayerPrefsWrapper.Save();
      			}else if(m == "Medium"){
					PlayerPrefsWrapper.SetInt("gameTime",600);
					PlayerPrefsWrapper.Save();
      			}else if(m == "Easy"){
					PlayerPrefsWrapper.SetInt("gameTime",900);
					PlayerPrefsWrapper.Save();
      			}
	      		ButtonMultiplayerCreate.Create(gameObject,"createMultiplayerSucceed","createMultiplayerFailed");
      	}
	}
	
	void createMultiplayerSucceed(){
		// Puts "multiplayer_players" into the MainMenuView pool, replacing the last entry and
		// keeping it as parent when its first prefab is "multiplayer_menu".
		CreatePrefabCommand.Do(new string[]{"multiplayer_players"},AddToPoolProperty.AddType.ReplaceLast,"MainMenuView","multiplayer_menu");
	}
	
	void createMultiplayerFailed(){
		
	}
	
	void OnSelectItem(){
	}
	void OnUnSelectItem(){
	}
	void OnDestroy(){
	      	// Hides the ping loading indicator in case this object is destroyed while the ping is
	      	// still running.
	      	Manager manager1 = FindObjectOfType(typeof(Manager)) as Manager;
			if(manager1){
				manager1.HideLoading("ping master server");
			}
	}
}
