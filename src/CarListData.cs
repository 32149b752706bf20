/*
 * A car catalogue kept as a ScriptableObject and loaded from Resources as "carsList", with lookups
 * by ID and by index.
 */
using UnityEngine;

[System.Serializable]
public class CarData {	
	public string ID;
}

public class CarListData : ScriptableObject {
	public CarData[] cars;
	
	CarData getCar(string carName) {
		return null;
	}
	
	public static CarListData Get(){
		CarListData data = (CarListData) Resources.Load("carsList", typeof(CarListData));
		return data;
	}
	
	public static CarData GetDataOf(string car){
		CarListData data =  (CarListData) Resources.Load("carsList", typeof(CarListData));
		CarData res = null;
		foreach (CarData d in data.cars){			
			// IDs are compared without regard to case; the first match wins, and no match returns
			// null.
			if( d.ID.ToLower() == car.ToLower() ) 
			{
				return d;
			}
		}
		return res; 
	}
	
	public static CarData GetDataAt(int index){
		// An index out of range logs an error and returns null instead of throwing.
		if(index < 0)
		{
			Debug.LogError("ModeData index less than 0");
			return null;
		}
			
		CarListData data =  (CarListData) Resources.Load("carsList", typeof(CarListData));
		if( index >= data.cars.Length )
		{
			Debug.LogError("ModeData index is out of range");
			return null;
		}
		return data.cars[index]; 
	}
}
