/*
 * Describes the game modes, loaded on every call from the Resources asset "modesList", and looks
 * one up by its index in the list.
 */
using UnityEngine;

[System.Serializable]
public class ModeData {
	public string name;
	public string readableName;
	public string icon;
}

/// <summary>
/// The online game modes, read from Resources "modesList".
/// </summary>
public class ModeListData : ScriptableObject {
	public ModeData[] modes;

	public static ModeListData Get(){
		return (ModeListData) Resources.Load("modesList", typeof(ModeListData));
	}

	/// <summary>
	/// An index below 0 or past the last mode logs an error and gives null.
	/// </summary>
	public static ModeData GetDataAt(int index){
		if(index < 0)
		{
			Debug.LogError("ModeData index less than 0");
			return null;
		}
		ModeListData data = Get();
		if( index >= data.modes.Length )
		{
			Debug.LogError("ModeData index is out of range");
			return null;
		}
		return data.modes[index];
	}
}
