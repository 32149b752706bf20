/*
 * A game logic type catalogue loaded from the Resources asset "gameLogicTypeList"; each entry has
 * a name, a readable name and an icon. An instance maps a name to its readable name. Static
 * helpers load the asset on each call for lookups by name or by index.
 */
using UnityEngine;

[System.Serializable]
public class GameLogicTypeData {	
	public string name;
	public string readableName;
	public string icon;
}

public class GameLogicTypeListData : ScriptableObject {
	public GameLogicTypeData[] logics;
	
	public string getModeReadableName(string logic) {
		foreach (GameLogicTypeData d in logics){			
			// Names must match exactly, case included; no match returns an empty string.
			if( d.name == logic ) 
			{
				return d.readableName;
			}
		}
		return string.Empty;
	}

	public static GameLogicTypeListData Get(){
		GameLogicTypeListData data = (GameLogicTypeListData) Resources.Load("gameLogicTypeList", typeof(GameLogicTypeListData));
		return data;
	}
	
	public static GameLogicTypeData GetDataOf(string difficulty){
		GameLogicTypeListData data =  (GameLogicTypeListData) Resources.Load("gameLogicTypeList", typeof(GameLogicTypeListData));
		GameLogicTypeData res = null;
		foreach (GameLogicTypeData d in data.logics){			
			// Compares the given string with logic names without regard to case; returns the first
			// match, or null.
			if( d.name.ToLower() == difficulty.ToLower() ) 
			{
				return d;
			}
		}
		return res; 
	}

	public static GameLogicTypeData GetDataAt(int index){
		// A negative index or one at or past the array length logs an error and returns null.
		if(index < 0)
		{
			Debug.LogError("GameLogicTypeData index less than 0");
			return null;
		}
			
		GameLogicTypeListData data =  (GameLogicTypeListData) Resources.Load("gameLogicTypeList", typeof(GameLogicTypeListData));
		if( index >= data.logics.Length )
		{
			Debug.LogError("GameLogicTypeData index is out of range");
			return null;
		}
		return data.logics[index]; 
	}
}
