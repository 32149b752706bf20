/*
 * An economy table stored in a Resources asset and indexed by key. EconomyManager creates its
 * single instance on first access and copies every asset entry into a static dictionary keyed by
 * EconomyData.key.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EconomyDataBase : ScriptableObject {

	[System.Serializable]
	public class EconomyData{
		public string 	key;
		public int 		star;
		public int		money;
		public int		xp;
		public string	extra;
		public EconomyData(){
			key = "nil";
			star = 0;
			money = 0;
			xp = 0;
			extra = "nil";
		}
	}

	public List<EconomyData> items;
}

public class EconomyManager {
	static EconomyManager instance;
	public static Dictionary<string, EconomyDataBase.EconomyData> items;
	public EconomyManager(){
		EconomyDataBase data =  (EconomyDataBase) Resources.Load("EconomyDataBase", typeof(EconomyDataBase));
		items = new Dictionary<string, EconomyDataBase.EconomyData>();
		// If the asset is missing, the dictionary stays empty and every lookup gets a default
		// entry.
		if( data == null) return;
		
		for( int i = 0; i < data.items.Count; i++)
		{
			// Dictionary.Add throws on a duplicate key.
			items.Add(data.items[i].key, data.items[i]);
		}
	}

	public static EconomyManager Instance
	{
		get {
			if( instance == null) instance = new EconomyManager();
			return instance;
		}
	}

	public EconomyDataBase.EconomyData GetDataForKey(string key)
	{
		if( items == null ) return null;

		if(items.ContainsKey(key)) {
			return items[key];
		}		
		else
		{
			// An unknown key gets a new default entry (key "nil", all numbers zero) instead of
			// null.
			return new EconomyDataBase.EconomyData();
		}
	}

}
