/*
 * Stores values for named public members of one Unity object, one value per profile, and writes a
 * chosen profile's values back by reflection. Each tracked member gets a PropertyEnabled entry.
 * When it is first registered, getPropertyMemory appends one slot per profile to the typed list
 * for its type and records in id where that block starts, so profile p lives at index id + p.
 * applyProperties copies the values of enabled entries into matching public properties or fields
 * of objectId.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;


/// <summary>
/// One tracked member: its name, whether applyProperties writes it, and the start of its block in
/// the list for its type.
/// </summary>
[System.Serializable()]
public class PropertyEnabled
{
	public string pName;
	public bool enabledValue;
	public int id;
}
[System.Serializable()]
public class ObjectFold
{
	private string[] profiles
	{
		get
		{
			return GamePrfileObject.profiles;
		}
	}
	public UnityEngine.Object objectId;
	public bool foldValue;
	
	public List<PropertyEnabled> properties = new List<PropertyEnabled>();
	public List<Vector2> vector2s = new List<Vector2>();
	public List<Vector3> vector3s = new List<Vector3>();
	public List<Vector4> vector4s = new List<Vector4>();
	public List<float> floats = new List<float>();
	public List<int> ints = new List<int>();
	public List<bool> bools = new List<bool>();
	public List<string> strings = new List<string>();
	public List<Rect> rects = new List<Rect>();
	public List<Color> colors = new List<Color>();
	public List<int> enums = new List<int>();
	public List<UnityEngine.Object> gameobjects = new List<UnityEngine.Object>();
	/// <summary>
	/// Block size is the profile count at registration time. Example with 3 profiles: the first int
	/// member gets id 0 and slots 0..2, and the second gets id 3 and slots 3..5, so profile 1 of
	/// the second reads ints[4]. profileId must stay below the count used here, or it reads the
	/// next member's block.
	/// </summary>
	public void getPropertyMemory(ref PropertyEnabled pe,object pvalue, Type ptype)
	{
		int cnt = profiles.Length;
		
		if(ptype == typeof(int))
		{
			pe.id = ints.Count;
			for(int i = 0;i < cnt;i++)
			{						
				ints.Add((int) pvalue);				
			}
			return ;
			
		}
		
		if(ptype == typeof(bool))
		{
			pe.id = bools.Count;
			for(int i = 0;i < cnt;i++)
			{						
				bools.Add((bool) pvalue);				
			}
			return ;
			
		}
		
		if(ptype == typeof(float))
		{
			pe.id =  floats.Count;
			for(int i = 0;i < cnt;i++)
			{						
				floats.Add((float) pvalue);				
			}
			return ;
			
		}
		if(ptype == typeof(Color))
		{			
			pe.id =  colors.Count;
			for(int i = 0;i < cnt;i++)
			{						
				colors.Add((Color) pvalue);				
			}
			
			return ;
			
		}
		if(ptype == typeof(string))
		{
			pe.id =  strings.Count;
			for(int i = 0;i < cnt;i++)
			{						
				strings.Add((string) pvalue);				
			}
			return ;
			
		}
		if(ptype == typeof(Vector2))
		{
			pe.id =vector2s.Count;
			for(int i = 0;i < cnt;i++)
			{						
				vector2s.Add((Vector2) pvalue);				
			}
			return ;
			
		}
		if(ptype == typeof(Vector3))
		{
			pe.id =  vector3s.Count;
			for(int i = 0;i < cnt;i++)
			{						
				vector3s.Add((Vector3) pvalue);				
			}
			
			return ;
		}
		if(ptype == typeof(Vector4))
		{
			pe.id = vector4s.Count;
			for(int i = 0;i < cnt;i++)
			{						
				vector4s.Add((Vector4) pvalue);				
			}
			
			return ;
			
		}
		if(ptype == typeof(Rect))
		{
			pe.id = rects.Count;
			for(int i = 0;i < cnt;i++)
			{						
				rects.Add((Rect) pvalue);				
			}
			
			return ;
		}
		// Every UnityEngine.Object subtype shares this one list, and this test runs before the
		// enum test.
		if(typeof(UnityEngine.Object).IsAssignableFrom(ptype))
		{
			pe.id =   gameobjects.Count;
			for(int i = 0;i < cnt;i++)
			{						
				gameobjects.Add((UnityEngine.Object) pvalue);				
			}
			
			return ;
		}
		// Unboxing to int works only for an enum whose underlying type is int.
		if(typeof(Enum).IsAssignableFrom(ptype))
		{			
			pe.id =  enums.Count;
			for(int i = 0;i < cnt;i++)
			{						
				enums.Add((int) pvalue);				
			}

			return ;
		}
		
		// A type that matches no case gets no slots, and pe.id stays 0.
		return ;

	}
	/// <summary>
	/// Chooses the list with the same type cases as getPropertyMemory. The name must already be
	/// registered, because pe is used without a null check. Enums come back as a boxed int, and
	/// unmatched types come back as null.
	/// </summary>
	public object getPropertyValue(string pname,int profileId, Type ptype)
	{
		PropertyEnabled pe = getProperty(pname);
		if(ptype == typeof(int))
		{					
			return ints[profileId + pe.id];
			
		}
		
		if(ptype == typeof(bool))
		{					
			return bools[profileId + pe.id];
			
		}
		
		if(ptype == typeof(float))
		{					
			return floats[profileId + pe.id];
			
		}
		if(ptype == typeof(Color))
		{		
			return colors[profileId + pe.id];
			
		}
		if(ptype == typeof(string))
		{					
			return strings[profileId + pe.id];			
			
		}
		if(ptype == typeof(Vector2))
		{		
			return vector2s[profileId + pe.id];
			
			
		}
		if(ptype == typeof(Vector3))
		{	
			return vector3s[profileId + pe.id];
			
		}
		if(ptype == typeof(Vector4))
		{	
			return vector4s[profileId + pe.id];
			
		}
		if(ptype == typeof(Rect))
		{
			return rects[profileId + pe.id];			
		}
		if(typeof(UnityEngine.Object).IsAssignableFrom(ptype))
		{
			return gameobjects[profileId + pe.id];
		}
		if(typeof(Enum).IsAssignableFrom(ptype))
		{			
			return enums[profileId + pe.id];
		}
		
		return null;
	}
	/// <summary>
	/// Linear search that returns the first entry with exactly this name, or null.
	/// </summary>
	PropertyEnabled getProperty(string pname)
	{
		for(int i =0;i < properties.Count;i++)
		{
			if(properties[i].pName == pname)
			{
				return properties[i];
				
			}
		}
		return null;
	}
	/// <summary>
	/// An unknown name is registered as disabled on its first query, and pvalue seeds every
	/// profile's slot.
	/// </summary>
	public bool getPropertyEnable(string pname,object pvalue, Type ptype)
	{
		PropertyEnabled pe= getProperty(pname);
		
		if(pe!=null)
		{
			return pe.enabledValue;
		}
		setPropertyEnable(pname,pvalue,ptype,false);
		
		return false;
	
	}
	/// <summary>
	/// For an existing entry only the flag changes; pvalue and ptype are ignored, and stored values
	/// are kept.
	/// </summary>
	public void setPropertyEnable(string pname,object pvalue, Type ptype,bool val)
	{
		PropertyEnabled pe= getProperty(pname);
		if(pe!=null)
		{
			pe.enabledValue = val;
			return ;
		}
		else
		{
			pe = new PropertyEnabled();
			pe.pName = pname;
			pe.enabledValue = val;
			getPropertyMemory(ref pe,pvalue,ptype);
			properties.Add(pe);
		}
	}
	/// <summary>
	/// Only enabled entries are written, first as a public instance property on objectId's runtime
	/// type and otherwise as a public field. The member's declared type picks the list, so it must
	/// match the type used at registration.
	/// </summary>
	public void applyProperties(int profileId)
	{
		Type t = objectId.GetType();
		for(int i =0;i < properties.Count;i++)
		{
			if(properties[i].enabledValue)
			{
				PropertyInfo pi = t.GetProperty(properties[i].pName,BindingFlags.Public | BindingFlags.Instance);
				if(pi!= null)
				{					
					object val = getPropertyValue(properties[i].pName,profileId,pi.PropertyType);
					pi.SetValue(objectId,val,null);
				}
				else
				{
					FieldInfo fi = t.GetField(properties[i].pName,BindingFlags.Public | BindingFlags.Instance);
					if(fi!= null)
					{						
						object val = getPropertyValue(properties[i].pName,profileId,fi.FieldType);
						fi.SetValue(objectId,val);
					}
					
				}
			}
		}
	}
}
