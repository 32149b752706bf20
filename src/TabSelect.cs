/*
 * Keeps one of its child tabs selected: on Activate, the chosen tab shows its selected icon and
 * turns its target objects on, while every other tab is reset and its targets turned off.
 */
using UnityEngine;

public class TabSelect : MonoBehaviour {

	Tab[]	tabs	= null;
	
	void Awake(){
	
		if(tabs==null){
			// GetComponentsInChildren skips inactive children by default, and the array is cached,
			// so tabs added later are not seen.
			tabs = transform.GetComponentsInChildren<Tab>();
		}
		
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void Activate(Tab tt){
		
		if(tabs==null){
			tabs = transform.GetComponentsInChildren<Tab>();
		}
		
		foreach(Tab t in tabs){
			
			if(t==tt){
				
				
				if(t.icon!=null)
				t.icon.gameObject.SetActive(false);
				
				if(t.icon_d!=null)
				t.icon_d.gameObject.SetActive(true);
				
				if(t.activateObject!=null)
				t.activateObject.gameObject.SetActive(true);
				
				if(t.activateObjects!=null && t.activateObjects.Length>0){
					foreach(Transform ao in t.activateObjects)
					ao.gameObject.SetActive(true);
				}
			
			}else{
				
				if(t.icon!=null)
				t.icon.gameObject.SetActive(true);
				
				if(t.icon_d!=null)
				t.icon_d.gameObject.SetActive(false);
				
				// Tabs are processed in array order, so an object shared by two tabs ends in
				// whatever state the later tab sets.
				if(t.activateObject!=null)
				t.activateObject.gameObject.SetActive(false);
				
				if(t.activateObjects!=null && t.activateObjects.Length>0){
					foreach(Transform ao in t.activateObjects)
					ao.gameObject.SetActive(false);
				}
			
			}
		}
		
		
	}
}
