/*
 * Keeps one child of this object, or of nodesParent, as the current selection and scrolls a
 * SpringPosition so that child comes into place. While doScroll is false, Update selects the child
 * nearest this transform every frame. Assigning Selected sends OnSelectItem and OnUnSelectItem
 * messages, can save the item's index in PlayerPrefs under name+"_selected", and forwards the
 * selection to forwardOnSelect. OnEnable calls Start itself, guarded by inited, so SortedChilds is
 * built before a saved index is read. DoScrollToSelected clears doScroll once the nearest child
 * lines up with the selection.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class UIGridSelected : MonoBehaviour
{
	public SortType sortType;

	/// <summary>
	/// Built by CalculatedSorted from the current children. Indexes into this list are what get
	/// saved, restored and stepped by GoNext and GoBack.
	/// </summary>
	public List<Transform> SortedChilds;
	
	public Alighnment 			alighn;
	public string				name;
	public float				stopScrollingError;
	public float				scrollStrength;
	
	public GameObject[]			forwardOnSelect;
	public float				selectedScale = 1.0f;
	/// <summary>
	/// Vector3.zero means not yet captured; it is taken from the first item that gets selected.
	/// </summary>
	private Vector3 			orginalScale = Vector3.zero;
	
	public bool enablePunchScale = true;
	/// <summary>
	/// The previous selection, used by the setter to skip repeated assignments and to address the
	/// unselect message.
	/// </summary>
	GameObject oldSelected;
	GameObject selected;
		
	
	
	/// <summary>
	/// Takes effect only after a first selection exists, so the initial assignment still goes
	/// through; ForceSelected lifts it for one call.
	/// </summary>
	public bool freez = false;
	public bool unfreezOnEnable = false;
	public bool readSelected = true;
	public bool saveSelected = false;
	public int  firstTimeSelected = 0;
	public bool addSpring = true;
	public bool pcStyleScroll = false;
	/// <summary>
	/// True while scrolling toward a chosen item. While it is false, Update re-picks the nearest
	/// child every frame.
	/// </summary>
	public bool doScroll = false;
	public bool reposition;
	
	public enum SortType
	{
		none,
		x,
		y,
		z,
		name
	};
	
	
	public enum Alighnment
	{
		Horizental, Horizontal = Horizental, Horiziontal = Horizental,
		Vertical,
		Both
	};
	
	
	
	UIGrid uigrid;
	UIDraggableCamera draggableCam;
	Camera camera;
	public GameObject nodesParent;
	/// <summary>
	/// Controlls the scrolling
	/// </summary>
	SpringPosition spring;
	
	/// <summary>
	/// Starts at 1 so the first pcStyleScroll frame recalculates the camera bounds at once.
	/// </summary>
	float calculateBoundsElapsed = 1.0f;
	
	public GameObject Selected {
		set {
				if(freez && oldSelected != null)
				{
					return;
				}
			
				// Assigning null stops scrolling, so Update goes back to choosing the nearest
				// child.
				doScroll = value!=null;
				if (oldSelected!=value)
				{
					selected = value;
					
					
					
					try{
					if (selected!=null)
					{
						if(orginalScale == Vector3.zero)
						{
							orginalScale = selected.transform.localScale;
						}
						Vector3 scale = new Vector3(selectedScale,selectedScale,selectedScale);
						
						
						if(enablePunchScale )
							doScale(selected,scale,1);
						
						
				
					
						onSelect();
					}
					// Runs after onSelect; oldSelected still holds the previous item until it is
					// overwritten below.
					if (oldSelected!=null)
					{
						onUnSelect();
					}
					}catch(System.Exception e){
						Debug.Log("exeption " + e.Message);	
					}
					
					oldSelected = selected;
				}
		}
		get {
				return selected;
		}
	}
	
	/// <summary>
	/// Clearing oldSelected makes the setter treat obj as new even if it is already selected.
	/// doScroll is forced true afterwards, even for null, and freez is then restored.
	/// </summary>
	public void ForceSelected(GameObject obj)
	{
		bool oldFreez = freez;
		oldSelected = null;
		freez = false;
		Selected = obj;
		doScroll = true;
		freez = oldFreez;
	}
		
	void Awake()
	{
		draggableCam = GetComponent<UIDraggableCamera>();
	}
	
	Vector3 temp;
	
	private bool inited = false;
	/// <summary>
	/// Unity runs OnEnable before Start, so the first enable does this setup through OnEnable's
	/// call. The component disables itself if it has no parent or has neither a UIGrid nor a
	/// Camera.
	/// </summary>
	void Start ()
	{
		if(inited)
			return ;
		inited = true;

		if(transform.parent == null)
		{
			Debug.Log("no parent for UIGridSelected");
			enabled = false;
			return;
		}
		
		uigrid = gameObject.GetComponent<UIGrid>();
		camera = gameObject.GetComponent<Camera>();
		
		if(uigrid == null && camera == null)
		{
			Debug.Log ("no UIGrid for UIGridSelected");
			
			enabled = false;
			return;
		}
		
		spring = gameObject.GetComponent<SpringPosition>();
	
		// The added spring ignores time scale. It stays disabled until DoScrollToSelected gives it
		// a target.
		if (spring == null && addSpring)
		{
			spring = gameObject.AddComponent<SpringPosition>();			
			spring.ignoreTimeScale = true;
		}
		
		if (spring != null)
		{
			spring.worldSpace = false;
			spring.strength = scrollStrength;
			spring.enabled = false;
		}
		
				
		// Without a saved selection to restore, the nearest child is picked right away.
		if (!readSelected)
		{
			doScroll = false;
			SelectNearest();	
		}
		
		Transform tr;
		if(nodesParent)
			tr = nodesParent.transform;
		else
			tr = transform;
		
		// Every child except the selection is told it is unselected, so items start in a
		// consistent state.
		for(int i=0;i<tr.childCount;i++)
			{
				GameObject go = tr.GetChild(i).gameObject;
				if (go!=selected)
				{
					go.SendMessage("OnUnSelectItem",SendMessageOptions.DontRequireReceiver);	
				}
		}
		
		CalculatedSorted();

	}
	
	/// <summary>
	/// Call this after children are added or removed, because saved and stepped indexes refer to
	/// this order.
	/// </summary>
	public void CalculatedSorted()
	{
				Transform tr;
				if(nodesParent)
					tr = nodesParent.transform;
				else
					tr = transform;
		
				int cc = tr.GetChildCount();

				SortedChilds = new List<Transform>();
				foreach (Transform child in tr)
				{
					
					SortedChilds.Add(child);
				}
		
				sort(ref SortedChilds);
		
	}
	
	void OnEnable()
	{
		Start();
		
		if (unfreezOnEnable)
		{
			freez = false;
		}
		
		if(readSelected)
		{
		// s is the saved index, or firstTimeSelected when nothing is saved, and -1 restores
		// nothing. For example, with firstTimeSelected 0 and no key saved, the first sorted child
		// is force-selected.
		int s = PlayerPrefs.GetInt(name+"_selected",firstTimeSelected);
		
		if (s != -1)
		{
			GameObject go = nodesParent;
			if(go==null)
				go = gameObject;
			
			if(s < SortedChilds.Count)
				{
					// A destroyed entry triggers a rebuild instead of a selection, so nothing is
					// restored on this enable.
					if( SortedChilds[s] == null)
						CalculatedSorted();
					else
						ForceSelected(SortedChilds[s].gameObject);		
				}
		}
		
		}
	}
	
	void Update ()
	{
		if(!doScroll)
			SelectNearest();
		
		if(selected!=null) 
		{
			DoScrollToSelected(); 
		}
	}
	
	/// <summary>
	/// For SortType.x it orders children by world x using pairwise swaps; for example, x values 3,
	/// 1, 2 become 1, 2, 3. Every other value returns the list unchanged.
	/// </summary>
	void sort(ref List<Transform> list)
	{
		if (sortType == SortType.none)
		{
			return;
		}
		else if (sortType == SortType.x)
		{
			for(int i = 0; i < list.Count-1;i++)
				for(int j = i+1; j < list.Count;j++)
				{
						Transform temp;
					if(list[i].position.x > list[j].position.x)
					{
						temp = list[i];
						list[i] = list[j];
						list[j] = temp;
					}
				}
				return;
			
		}
		else if (sortType == SortType.y)
		{
			
			return;
			
		}
		else if (sortType == SortType.z)
		{
			
			return;
			
		}
		else if (sortType == SortType.name)
		{
			
			return;
			
		}
		else
			return;
		
	}
	
	void SelectNearest()
	{
		Selected = getNearest();
	}
	
	
	/// <summary>
	/// Compares squared distances, skipping destroyed or inactive children. It returns null if none
	/// qualify, and a tie keeps the earlier index.
	/// </summary>
	GameObject getNearest()
	{
		Vector3 myPosition = transform.position;
		float minDistance = float.MaxValue;
		GameObject rez = null;
		for(int i = 0; i < SortedChilds.Count; i++)
		{
			
			if (SortedChilds[i]==null)
			{
				continue;
			}
			
			GameObject go = SortedChilds[i].gameObject;
			if (!go.activeSelf)
			{
				continue;
			}
			
			float distance = (go.transform.position-myPosition).sqrMagnitude;
			
			if (distance < minDistance)
			{
				minDistance = distance;
				rez = go;
			}
		}
		return rez;
	}
	
	
	void DoScrollToSelected()
	{
		
		// A grid is moved so that the item lands at its origin. For example, an item at local x
		// 200 with scale 0.5 gives a target x of -100.
		if(uigrid)
		{
			temp.x = -Selected.transform.localPosition.x * transform.localScale.x;
			temp.y = -Selected.transform.localPosition.y * transform.localScale.y;
			temp.z = -Selected.transform.localPosition.z * transform.localScale.z;
		}
		else
		{
			// In camera mode the spring works in world space, keeps the current position and
			// copies the item's x, y or both according to alighn.
			if(spring!=null)
				spring.worldSpace = true;
			temp = transform.position;
			if(alighn == Alighnment.Horizental)
				temp.x = Selected.transform.position.x;
			else if (alighn == Alighnment.Vertical)
				temp.y = Selected.transform.position.y;
			else
			{
				temp.x = Selected.transform.position.x;
				temp.y = Selected.transform.position.y;
			}
		}
		
		
		
	
		if (spring!=null)
		{
			// Scrolls only when the target lies outside the viewport's 0 to 1 range; if it is
			// already visible, scrolling ends.
			if (pcStyleScroll)
			{
				Vector3 p = gameObject.camera.WorldToViewportPoint(temp);
				if ( p.x > 0 && p.x < 1 && p.y > 0 &&  p.y < 1)
				{
					doScroll = false;
					
				}
				else
				{
					spring.target = temp;
					spring.strength = scrollStrength;
					spring.enabled = true;
				}
				
				 
				 // Bounds are recalculated at most once per accumulated second of frame time.
				 calculateBoundsElapsed += Time.deltaTime;
				 if (calculateBoundsElapsed >= 1.0f)
				 {
					draggableCam.calculateBounds();	
					calculateBoundsElapsed = 0.0f;
				 }
				    
				if (!draggableCam.Drag(Vector2.zero))
				{
					spring.enabled = false;
				}
			}
			else
			{
					spring.target = temp;
					spring.strength = scrollStrength;
					spring.enabled = true;
			}
						
						     
		}
		
		
		// If the selection was deactivated, the nearest active child takes its place.
		GameObject newOne = getNearest();	
		if(!Selected.activeSelf)
			Selected = newOne;
		
		// Scrolling ends when the nearest child shares the selection's x (horizontal) or y
		// (vertical), or, for Both, when it is the selection itself.
		if(alighn == Alighnment.Horizental)
		{
			if(newOne)
				if(newOne.transform.position.x == Selected.transform.position.x)
					doScroll = false;
		}
		else if (alighn == Alighnment.Vertical)	
		{
			if(newOne)
				if(newOne.transform.position.y == Selected.transform.position.y)
					doScroll = false;
		}
		else 
			if(newOne == Selected)
				doScroll = false;
	}

	void doScale(GameObject go, Vector3 scale,float time)
	{
	}
	
	
	void onSelect()
	{
		GameObject tr = nodesParent;
		if(tr == null)
			tr = gameObject;
		
		
		
		int s = -1;
		// Saves the item's position in SortedChilds, which OnEnable later reads back.
		if(saveSelected)
		{
			for(int i = 0; i< SortedChilds.Count; i++)
			{
				if(SortedChilds[i].gameObject == selected)
				{
					PlayerPrefs.SetInt(name+"_selected",i);
					break;
				}
			}
		}
		
		if (selected.activeSelf)
			selected.SendMessage("OnSelectItem",SendMessageOptions.DontRequireReceiver);	
		
		
		// Forwarded messages pass the selected object as their argument.
		foreach(GameObject obj in forwardOnSelect)
		{
			if (obj)
			{
				
				obj.SendMessage("OnSelectItem",selected,SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	void onUnSelect()
	{
		oldSelected.SendMessage("OnUnSelectItem",SendMessageOptions.DontRequireReceiver);	
	}
	
	
	/// <summary>
	/// Destroy takes effect at the end of the frame, but the list is emptied immediately.
	/// </summary>
	public void Clear()
	{
		GameObject tr = nodesParent;
		if(tr == null)
			tr = gameObject;
		
		foreach (Transform child in tr.transform)
		{
			Destroy(child.gameObject);
		}
		SortedChilds.Clear();
	}
	
	/// <summary>
	/// Marks every listed child other than the selection as unselected, then restores the saved
	/// index the same way OnEnable does.
	/// </summary>
	void OnUserDataChanged()
	{
	
		
		for(int i = 0; i< SortedChilds.Count; i++)
		{
			GameObject child = SortedChilds[i].gameObject;
			if(child != selected)
			{
				child.SendMessage("OnUnSelectItem");
			}
		}
		
		
		if(readSelected)
		{
		int s = PlayerPrefs.GetInt(name+"_selected",firstTimeSelected);
		
		if (s != -1)
		{
			GameObject go = nodesParent;
			if(go==null)
				go = gameObject;
			
			
			if(s < SortedChilds.Count)
				ForceSelected(SortedChilds[s].gameObject);						
		}
		
		}
	}
	
	int GetSelectedIndex(GameObject s)
	{
		
		for(int i = 0; i < SortedChilds.Count; i++)
		{
			if(SortedChilds[i].gameObject == s)
				return i;
				
		}
		return -1;
	}
	
	/// <summary>
	/// At the end it either stays on the last item or wraps to 0 when loop is set. With 5 items and
	/// index 4, it goes to 4, or to 0 when looping; a selection not in the list gives -1 and moves
	/// to 0.
	/// </summary>
	void GoNext(bool loop = false)
	{
		int index = GetSelectedIndex(Selected);
		
		int next = index + 1;
		
		if(next>=SortedChilds.Count)
		{
			if(loop)
				next = 0;
			else
				next = SortedChilds.Count-1;
		}
		
		GameObject go = SortedChilds[next].gameObject;
		
		Selected = go;
	}
	
	/// <summary>
	/// A selection not in the list gives -2, which becomes the last item when looping and 0
	/// otherwise.
	/// </summary>
	void GoBack(bool loop = false)
	{
		int index = GetSelectedIndex(Selected);
		
		int next = index - 1;
		
		if(next<0)
		{
			if(loop)
				next = SortedChilds.Count - 1;
			else
				next = 0;
		}
		
		GameObject go = SortedChilds[next].gameObject;
		
		Selected = go;
	}
}
