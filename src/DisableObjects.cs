/*
 * Hides every renderer under theObject, including its own, while a collider is inside this
 * object's trigger, and shows them again when a collider leaves. The renderer list is gathered
 * once at Start, so renderers added later are not affected.
 */
using UnityEngine;

public class  DisableObjects : MonoBehaviour {
	
	public GameObject theObject;
	Renderer[] renders;
	
	
	// Use this for initialization
	void  Start (){
		Component[] com = theObject.transform.GetComponentsInChildren(typeof(Renderer));
		renders = new Renderer[com.Length];
		for(int i=0;i<com.Length;i++)
		{
			renders[i] = com[i] as Renderer;
		}
		
		if(renders==null)
			renders = new Renderer[0];
	}
	
	
	void  OnTriggerEnter (){
		foreach(Renderer r in renders)
		{
			r.enabled = false;
		}
	
	}
		
	

	void  OnTriggerExit (){
		foreach(Renderer r in renders)
		{
			r.enabled = true;
		}

	}
}
