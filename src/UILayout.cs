using UnityEngine;
using System.Collections.Generic;

///<summary>
/// Script used to nest screen pos/rot/scale
/// per layout(device aspect) for all child screen
/// objects.
/// 
/// the idea is for modular artists to
/// make a screen whose positions can
/// be adjusted per device aspect.
/// </summary>

[ExecuteInEditMode]
public class UILayout : MonoBehaviour
{
	[System.Serializable]
	public class Layout
	{
		public float aspect;
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 scale;
	}
	
	public List<Layout> layouts;
	private float currentAspect;
	private float elapsed;
	
	// Use this for initialization
	void Start () 
	{
		fix();
	}
	
	void OnEnable () 
	{
		fix();
	}
	
	private void fix ()
	{
		//move most local child to the layout
		if(layouts != null)
		{
			// Screen height of zero gives an infinite or NaN aspect; NaN then matches no layout.
			currentAspect = (float)UnityEngine.Screen.width/(float)UnityEngine.Screen.height;
			SetToLayout(currentAspect);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		elapsed+= Time.deltaTime;
		// Aspect changes are applied at most about once per second, so a resize may show the old
		// layout briefly.
		if(elapsed<1.0f)return;//only check aspect once per second.
		elapsed = 0;
		float aspect = (float)UnityEngine.Screen.width/(float)UnityEngine.Screen.height;
		if(aspect!=currentAspect)
		{
			SetToLayout(aspect);
			// Stored after applying so the next poll compares against the aspect last laid out.
			currentAspect = aspect;
		}
	}
	
	
	/* 
	this is an editor setup function.
	stores the current local position, rotation and scale
	as the layout for the aspect ratio of the given size.
	*/
	public void SaveLayout(Vector2 size)
	{
		//find layout
		float aspect = (float)size.x/(float)size.y;
		Layout layout = null;
		// Throws if layouts is null; fix guards this, SaveLayout does not.
		for(int i = 0;i<layouts.Count;i++)
		{
			// Exact float equality, so a size giving a slightly different ratio adds a new entry
			// instead of overwriting.
			if(layouts[i].aspect==aspect)
			{
				layout = layouts[i];
				break;	
			}
		}
		if(layout == null)
		{
			layout = new Layout();
			layout.aspect = aspect;
			layouts.Add(layout);
		}
		layout.position = transform.localPosition;
		layout.rotation = transform.localRotation;
		layout.scale = transform.localScale;
	}
	
	public void SetToLayout(float aspect)
	{
		//find the closest layout to adjust
		for(int i = 0;i<layouts.Count;i++)
		{
			Layout layout = layouts[i];
			// A stored layout within 0.05 of the aspect wins outright, first match in list order;
			// e.g. 1.77 takes a 16:9 layout (1.7778).
			if(Mathf.Abs(layout.aspect-aspect)<0.05f)//close enough match
			{
				transform.localPosition = layout.position;
				transform.localRotation = layout.rotation;
				transform.localScale = layout.scale;
				// Runs OnLayoutChanged on every component of this object with the matched stored
				// aspect, not the screen aspect.
				gameObject.SendMessage("OnLayoutChanged",layout.aspect);
				return;
			}
		}
		//no aspect match find the closest aspect
		Layout closest = null;
		// Any stored aspect differs by less than this, so a non-empty list always yields a closest
		// layout; an empty list changes nothing.
		float amt = 1000;//big number
		for(int i = 0;i<layouts.Count;i++)
		{
			Layout layout = layouts[i];
			if(Mathf.Abs(layout.aspect-aspect)<amt)
			{
				amt = Mathf.Abs(layout.aspect-aspect);
				closest = layout;
			}
		}
		if(closest!=null)
		{
			transform.localPosition = closest.position;
			transform.localRotation = closest.rotation;
			transform.localScale = closest.scale;
			gameObject.SendMessage("OnLayoutChanged",closest.aspect);
		}
	}
	
	private void OnLayoutChanged()
	{
		
	}
	
	//static function to get aspect 4:3, 3:2 or 16:9 for given aspect. no camera needed.
	public static float GetNearestAspect(float aspect)
	{
		// Ties keep the earlier value; with a finite aspect match is always set, so -1 only
		// returns for NaN.
		int match = -1;
		// 1.5 is 3:2, 1.333 is 4:3, 1.778 is 16:9.
		float[] values = {1.5f,4.0f/3.0f,16.0f/9.0f};
		float amt = 1000;//big number
		
		for(int i =0;i<values.Length;i++)
		{
			if(Mathf.Abs(values[i]-aspect)<amt)
			{
				amt = Mathf.Abs(values[i]-aspect);
				match = i;
			}
		}
		if(match!=-1)
		{
			return values[match];
		}
		return -1;
		
	}
	
	public static float GetNearestAspect()
	{
		//get current aspect and call function.
		float a = (float)UnityEngine.Screen.width/(float)UnityEngine.Screen.height;
		return UILayout.GetNearestAspect(a);
	}
	
}
