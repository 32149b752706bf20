/*
 * A difficulty catalogue loaded from the Resources asset "difficultiesList"; each entry has a
 * name, a readable name and two icon names. An instance maps a name to its readable name. Static
 * helpers load the asset on each call for lookups by name or by index.
 */
using UnityEngine;

[System.Serializable]
public class DifficultyData {	
	public string name;
	public string readableName;
	public string icon;
	public string multiplayerIcon;
}

public class DifficultyListData : ScriptableObject {
	public DifficultyData[] difficulties;
	
	public string getModeReadableName(string difficulty)
	{
		foreach (DifficultyData d in difficulties){			
			// Names must match exactly, case included; an unknown name returns an empty string.
			if( d.name == difficulty ) 
			{
				return d.readableName;
			}
		}
		return string.Empty;
	}

	public static DifficultyListData Get(){
		DifficultyListData data = (DifficultyListData) Resources.Load("difficultiesList", typeof(DifficultyListData));
		return data;
	}
	
	public static DifficultyData GetDataOf(string difficulty){
		DifficultyListData data =  (DifficultyListData) Resources.Load("difficultiesList", typeof(DifficultyListData));
		DifficultyData res = null;
		foreach (DifficultyData d in data.difficulties){			
			// Here names are compared in lower case, and no match returns null.
			if( d.name.ToLower() == difficulty.ToLower() ) 
			{
				return d;
			}
		}
		return res; 
	}

	public static DifficultyData GetDataAt(int index){
		// A negative index or one at or past the array length logs an error and returns null.
		if(index < 0)
		{
			Debug.LogError("DifficultyData index less than 0");
			return null;
		}
			
		DifficultyListData data =  (DifficultyListData) Resources.Load("difficultiesList", typeof(DifficultyListData));
		if( index >= data.difficulties.Length )
		{
			Debug.LogError("DifficultyData index is out of range");
			return null;
		}
		return data.difficulties[index]; 
	}
}
