/*
 * Keeps a shared list of tuning entries, each naming a component type, a scene object path and the
 * float properties registered on it. The Instance getter creates the list on first use and copies
 * in the entries of the componentTunningList resource when one exists. Entries are looked up or
 * appended by exact name and path; each resolves its component lazily and reads or writes
 * registered floats through the utiles helpers.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class ComponentTunningList : ScriptableObject
{
	#region SingleTonLogic
	static private ComponentTunningList mInstance = null;
	public List<ObjectCompnent> objectsComponents = new List<ObjectCompnent>();
	public bool liveUpdate = true;
	static private string mlPath = "Assets/Resources";
	static private string mlFileName = "componentTunningList";
	static private string mlFullFileName = mlPath+"/"+mlFileName+".asset";

	#endregion

	public static int getObjectComponent(string cName,string fName)
	{
		return Instance.iGetObjectComponent(cName,fName);
	}
	/// <summary>
	/// Returns the index of the first entry whose name and path both match exactly, or -1 if none
	/// does.
	/// </summary>
	public int iGetObjectComponent(string cName, string fName)
	{
		for(int index = 0; index < objectsComponents.Count;index++)
		{
			if(cName.Equals(objectsComponents[index].name) && fName.Equals(objectsComponents[index].fullPathObject))
				return index;
		}
		return -1;
	}
	public static int setObjectComponent(string cName,string fName)
	{
		return Instance.iSetObjectComponent(cName,fName);
	}
	/// <summary>
	/// Searches like iGetObjectComponent but appends a new entry when nothing matches, so the
	/// returned index is always valid and repeated calls with one pair never add it twice.
	/// </summary>
	int iSetObjectComponent(string cName, string fName)
	{
		for(int index = 0; index < objectsComponents.Count;index++)
		{
			if(cName.Equals(objectsComponents[index].name) && fName.Equals(objectsComponents[index].fullPathObject))
				return index;
		}
		objectsComponents.Add(new ObjectCompnent(cName,fName));
		return objectsComponents.Count-1;
	}

	public static ComponentTunningList Instance
	{
		
		get 
		{
			if(mInstance == null) 
			{
				mInstance = (ComponentTunningList)ScriptableObject.CreateInstance(typeof(ComponentTunningList));

				ComponentTunningList loadedList = Resources.Load(mlFileName,typeof(ComponentTunningList)) as ComponentTunningList;
				if(loadedList)
				{
					// Copies the loaded entries into the new instance rather than returning the
					// loaded asset itself.
					mInstance.objectsComponents.AddRange(loadedList.objectsComponents);
				}
			}
			return mInstance;
		}
		
	}
	[System.Serializable]
	public class ComponentProperty
	{
		public string name;
		public float	initValue;
		public float	startValue;
		public float	endValue;
		public float	slidValue;

		public ComponentProperty(Component comp, string pName)
		{
			name = pName;
			// The range starts at the current value and spans one unit, e.g. a current value of
			// 800 gives start 800 and end 801.
			initValue = startValue = endValue = utiles.GetComponentFValue(comp,name);
			endValue++;
		}
		public ComponentProperty(ComponentProperty src)
		{
			name		= src.name;
			initValue	= src.initValue;
			startValue	= src.startValue;
			endValue	= src.endValue;
			slidValue	= src.slidValue;

		}	
	}
	[System.Serializable]
	public class ObjectCompnent
	{
		public bool isFloaded = false;
		public int selectedProp = 0;
		public string name;
		public string fullPathObject;
		public Component objectComponent;
		public List<ComponentProperty> propertys;
		public string[] floatProperies = new string[0];

		public ObjectCompnent(string Name,string FPathObject)
		{
			name = Name;
			fullPathObject = FPathObject;
			propertys = new List<ComponentProperty>();
			isFloaded = false;
			selectedProp = 0;
		}
		bool getcomp()
		{
			if(objectComponent != null)
				return true;
			
			Transform targetTransform = utiles.Find(fullPathObject);

			if(targetTransform == null)
				return false;

			string  compName = name;
			// Keeps only the part after the last dot, so "A.B.CarControl" is looked up as
			// "CarControl".
			if(compName.IndexOf(".") >= 0)
			{
				string[] seglist = compName.Split('.');
				compName = seglist[seglist.Length-1];
			}
			
			objectComponent = targetTransform.GetComponent(compName);
			if(objectComponent)
			floatProperies = utiles.GetAllFloats( objectComponent );

			return objectComponent != null;
		}

		public float this[string pname] {
			get{
				if(! getcomp())
					{
					Debug.LogError("objetc is null");
					return 0;
					}
				// Reads and writes need the property registered through addProperty; otherwise an
				// error is logged, reads return 0 and writes are dropped. The value comes from the
				// live component, not the stored ComponentProperty.
				ComponentProperty prop = propertys.Find(x=> x.name.Equals(pname));
				if(prop == null)
					{Debug.LogError("property not added");return 0;}
				
				float ret = utiles.GetComponentFValue(objectComponent,pname);
				
				return ret;
				}
			set{

				if(! getcomp())
					{
					Debug.LogError("objetc is null");
					return ;
					}

				ComponentProperty prop = propertys.Find(x=> x.name.Equals(pname));
				if(prop == null)
					{Debug.LogError("property not added");return;}
				
				utiles.SetComponentFValue(objectComponent,pname,value);
				
			}
		}
		public bool addProperty (string pName)
		{
			
			// Duplicates are not checked; a second entry with the same name is never reached by
			// the indexer, which finds the first.
			propertys.Add(new ComponentProperty(component,pName));
			return true;
		}
		public ObjectCompnent Clone()
		{
			// Copies name, path and properties only; the cached component, selection and float
			// list start over from constructor defaults.
			ObjectCompnent cln =new ObjectCompnent(name,fullPathObject);
			foreach(ComponentProperty cp in propertys)
			{
				cln.propertys.Add(new ComponentProperty(cp));				
			}
			return cln;
		}
		public Component component { get{ getcomp(); return objectComponent;} }
	}
}
