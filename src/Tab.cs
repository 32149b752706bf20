/*
 * Marks a tab button whose click asks its parent, through an Activate message, to select it and
 * swap its normal and selected icons.
 */
using UnityEngine;

public class Tab : MonoBehaviour {
	[HideInInspector]
	public Transform	icon = null;
	
	[HideInInspector]
	public Transform	icon_d	= null;
	
	public bool			activateOnStart	= false;
	
	public Transform	activateObject	= null;
	public Transform[]	activateObjects	= null;
	
	void Awake(){
	
		// Icons are child objects named exactly "icon" and "icon_d"; the plain one starts visible.
		icon	= transform.FindChild("icon");
	
		icon_d	= transform.FindChild("icon_d");
		
		if(icon!=null)
		icon.gameObject.SetActive(true);
		
		if(icon_d!=null)
		icon_d.gameObject.SetActive(false);
		
	}

	void OnEnable () {
		
		if(activateOnStart==true){
			OnClick();
		}
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnClick(){
		
		if(icon==null)
		icon	= transform.FindChild("icon");
		
		if(icon_d==null)
		icon_d	= transform.FindChild("icon_d");
		
		// RequireReceiver makes Unity log an error if no component on the parent has an Activate
		// method.
		transform.parent.SendMessage("Activate",this,SendMessageOptions.RequireReceiver);
	}
}
