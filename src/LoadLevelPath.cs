using UnityEngine;

/// <summary>
/// Marks track routes in the menu as unlocked and enables their buttons.
/// </summary>
public class LoadLevelPath : MonoBehaviour {

	
	public GameObject[] paths;
	public string initialUnlockedPath = "Curve";
	// Use this for initialization
	void Start () {
		// Keys are "<object name>_<path name> Path_Status", e.g. "Telvabex_Curve Path_Status".
		string pathName = gameObject.name + "_" + initialUnlockedPath + " Path_Status";
		PlayerProgress.UnlockLevel(pathName);
		
		checkPlayerProgress();
	}

	public void checkPlayerProgress(){
		for(int i=0; i<paths.Length; i++)
		{
			// Each path must have UIButtonScale, and any LockLabel child must have a UILabel, or
			// these lookups fail.
			string pathName = name + "_" + paths[i].name + " Path_Status";
			if(PlayerProgress.IsUnlocked(pathName))
			{
				Debug.Log ("unlockpath: "+pathName);
				//Update 'LockLabel' , it's a child of each path node
				foreach(Transform t in paths[i].transform)
				{
					if(t.name =="LockLabel"){
						UILabel uiLabel = t.GetComponent<UILabel>();
						uiLabel.text = string.Empty;
						break;
					}
					
				}
				
				//Update UIbutton that has now been unlocked
				//	Reference required actual object, not just a reference in array above
				
				UIButtonScale scale = paths[i].GetComponent<UIButtonScale>();
				scale.hover = new Vector3(1.1f, 1.1f, 1.1f);
				scale.pressed = new Vector3(1.05f, 1.05f, 1.05f);
				
				UIButtonMessageParam uiButton = paths[i].GetComponent<UIButtonMessageParam>();
				if(uiButton){
					uiButton.enabled = true;
				}
				
			}		
		}
	}
}
