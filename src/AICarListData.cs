/*
 * Loads a list of AI car entries from the Resources asset "aiCarsList" and looks entries up by
 * model or by index. Each static lookup loads the asset itself, so callers need no instance, and a
 * miss returns null.
 */
using UnityEngine;
using System;

[System.Serializable]
public class AICarData
{
	public string name;
	public string model;
}

public class AICarListData : ScriptableObject {
	
	public AICarData[] cars;

	private AICarData getCar (string carName)
	{
		for (int i=0;i<cars.Length;i++)
		{
			if (cars[i].model==carName) return cars[i];
		}

		return null;
	}

	public static AICarListData Get () {
		AICarListData data = (AICarListData)Resources.Load("aiCarsList", typeof(AICarListData));
		return data;
	}

	public static AICarData GetDataOf (string model)
	{
		AICarListData data = (AICarListData)Resources.Load("aiCarsList", typeof(AICarListData));
		AICarData result = null;
		// Both sides are lowercased, so the match ignores case: "Sedan" finds an entry whose model
		// is "sedan".
		string smodel = model.ToLower();
		foreach (AICarData item in data.cars) {
			if(item.model.ToLower() == smodel)
			{
				return item;
			}
		}
		return result;
	}

	public static AICarData GetDataAt (int index)
	{
		if(index<0)
		{
			Debug.LogError("AICarData index less than 0");
			return null;
		}
		AICarListData data = AICarListData.Get() as AICarListData;
		// Indices from cars.Length upward log an error and return null instead of throwing.
		if(index>=data.cars.Length)
		{
			Debug.LogError("AICarData index is out of range");
			return null;
		}

		return data.cars[index];
	}
}
