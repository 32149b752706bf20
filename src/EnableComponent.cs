/*
 * Enables the first MonoBehaviour on this object whose type name matches exactly; Start calls it
 * when compName is non-empty.
 */
using UnityEngine;

public class EnableComponent : MonoBehaviour {
	
	public string compName;
	
	// Use this for initialization
	void Start () {
		if(compName.Length > 0 ){
			
			enableComponent(compName);
		}
	}
	
	public void enableComponent(string cName){
		
	    MonoBehaviour[] mbs = GetComponents<MonoBehaviour>();
		
		foreach(MonoBehaviour mb in mbs){
			
			if(mb.GetType().Name == cName){
				mb.enabled = true;
				break;
			}
		}
		
	}
	

}
