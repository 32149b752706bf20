/*
 * Keeps per-object fold and property-enable state for Unity objects and replays the stored
 * properties for a chosen profile. Entries live in objectsFoldsState and are found by a linear
 * reference search. Only UnityEngine.Object values ever get an entry, and an entry is made on
 * first use with its fold set to true. Replay covers either every entry or only the entries for
 * one of the three object lists. The string overload turns a profile name into its index in
 * profiles.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GamePrfileObject : MonoBehaviour {
	public static string[] profiles = new string[]{"Windows","Mobile","Web"};
	[HideInInspector]public List<Component> componentsLST = new List<Component>();		//scripts
	[HideInInspector]public List<GameObject> objectsLST = new List<GameObject>();	//objects
	[HideInInspector]public List<Material> materialsLST = new List<Material>();	//materials
	
	[HideInInspector]public List<ObjectFold> objectsFoldsState = new List<ObjectFold>();
	/// <summary>
	/// Each list starts with one null slot, so the typed applyProfile loops look up null first.
	/// </summary>
	public GamePrfileObject(){
		componentsLST.Add(null);
		objectsLST.Add(null);
		materialsLST.Add(null);
	}
	public bool getObjectFold(object obj){
		ObjectFold fld;
		fld = getFoldState(obj);
		if(fld!=null){
			return fld.foldValue;
		}else{
			// A missing entry is recorded as true and reported as true. Non-Unity objects store
			// nothing, so they always read true.
			setObjectFold(obj,true);
			return true;
		}
	}
	public ObjectFold setObjectFold(object obj,bool val){
		ObjectFold fld;
		if(obj is UnityEngine.Object){
			fld = getFoldState(obj);
			if(fld!=null){
				fld.foldValue=val;
				return fld;
			}else{
				fld = new ObjectFold();
				fld.objectId = obj as UnityEngine.Object;
				fld.foldValue = val;
				objectsFoldsState.Add(fld);
				return fld;
			}
		}else{
			return null;
		}
	}
	
	/// <summary>
	/// Returns false when the object has no entry.
	/// </summary>
	public bool getPropertyEnable(object obj,string pname,object pvalue,Type ptype){
		ObjectFold fld;
		fld = getFoldState(obj);
		if(fld!=null){
			return fld.getPropertyEnable(pname,pvalue,ptype);
		}else			
			return false;
	}
	public void setPropertyEnable(object obj,string pname,object pvalue,Type ptype,bool val){
		ObjectFold fld;
		if(obj is UnityEngine.Object){
			fld = getFoldState(obj);
			if(fld!=null){
				fld.setPropertyEnable(pname,pvalue,ptype,val);
			}else{
				// With no entry yet, one is created with its fold set to true before the property
				// is stored.
				fld = setObjectFold(obj,true);
				if(fld!=null){
					fld.setPropertyEnable(pname,pvalue,ptype,val);
				}
			}
		}
	}
	
	public void applyProfile(int profileId){
		for(int i=0;i<objectsFoldsState.Count;i++){
			if(objectsFoldsState[i].objectId!=null)
				objectsFoldsState[i].applyProperties(profileId);
		}
	}
	/// <summary>
	/// type 0 walks components, 1 materials and 2 objects. Any other value does nothing.
	/// </summary>
	public void applyProfile(int profileId,int type){
		if(type == 0){
			for(int i=0;i<componentsLST.Count;i++){
				ObjectFold fld;
				fld = getFoldState(componentsLST[i]);
				if(fld!=null){
					fld.applyProperties(profileId);
				}
			}
		}else	if(type == 1){
			for(int i=0;i<materialsLST.Count;i++){
				ObjectFold fld;
				fld = getFoldState(materialsLST[i]);
				if(fld!=null){
					fld.applyProperties(profileId);
				}
			}
		}else	if(type == 2){
			for(int i=0;i<objectsLST.Count;i++){
				ObjectFold fld;
				fld = getFoldState(objectsLST[i]);
				if(fld!=null){
					fld.applyProperties(profileId);
				}
			}
		}
	}
	/// <summary>
	/// Matches by exact name, so "Mobile" replays profile 1. An unknown name does nothing.
	/// </summary>
	public void applyProfile(string name){
		for(int i=0;i<profiles.Length;i++){
			if(name == profiles[i]){
				applyProfile(i);
				break;
			}
		}
	}
	/// <summary>
	/// Casting to object gives a plain reference compare, bypassing Unity's overloaded equality.
	/// </summary>
	ObjectFold getFoldState(object obj)
	{
		for(int i=0;i<objectsFoldsState.Count;i++)
		{
			if((object)objectsFoldsState[i].objectId == obj)
				return objectsFoldsState[i];
		}
		return null;
	}
	public bool remFoldState(object obj){
		// A Transform also drops the entries of its GameObject.
		if(obj is Transform)
			remFoldState((obj as Transform).gameObject);
		for(int i=0;i<objectsFoldsState.Count;i++)
		{
			if((object)objectsFoldsState[i].objectId == obj){
				objectsFoldsState.RemoveAt(i);
				// Stepping back rechecks the element shifted into slot i, so every duplicate entry
				// is removed.
				i--;
			}
		}
		return false;
	}
	void Start () {		
	}
}
