/*
 * Builds a row of page icons, one for each sorted child of a target grid, and switches each icon
 * between its normal and selected version as the grid's selection changes. Update rebuilds the row
 * whenever the target reference changes. It then compares target.Selected with a cached value and,
 * on a change, shows the selected texture and label for the matching child and the normal ones for
 * the others. BuildPages destroys the previous icons, places new ones at steps of offset, and
 * centres the row on the first recorded local position. OnEnable clears both caches so that the
 * next Update rebuilds and refreshes.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGridPaging : MonoBehaviour
{
	private void Awake()
	{
	}
	
	void OnEnable ()
	{
		selected = null;
		oldTarget = null;
	}

	// Use this for initialization
	void Start () {
		
	}
	
	/// <summary>
	/// Points the button's click handler at the i-th sorted child and its grid, and copies that
	/// child's PageInfo title into both the dynamic label key and the visible UILabel text.
	/// </summary>
	void applyInfoToBtn ( GameObject btn , int i )
	{
		PaggingButtonClick click = btn.GetComponent<PaggingButtonClick>();
		if(click)
		{
			click.targetObject = target.SortedChilds[i].gameObject;
			click.grid = target;
		}
		UILabelDynamic lb  = btn.GetComponent<UILabelDynamic>();
		if(lb)
		{
			PageInfo page_Inf  = target.SortedChilds[i].GetComponent<PageInfo>();
			if(page_Inf)
			{
				lb.TextKey = page_Inf.Title;
				btn.GetComponent<UILabel>().text = page_Inf.Title;
			}
		}
	}
	
	public void BuildPages ()
	{
		// Cancel if target contains no child
		if (target.SortedChilds.Count <= 0)
		{
			// With no children, icons left from an earlier build are destroyed so that none stay
			// visible.
			if (transform.GetChildCount() > 0)
			{
				if (pages != null) pages.Clear();
				
				foreach (Transform c in transform)
					Destroy(c.gameObject);
			}
			
			return;
		}
		
		// Need to clear the list before rebuilding it
		if (pages == null) pages = new List<Page>();
		pages.Clear();
		
		// Trash all the children
		foreach (Transform c in transform)
			Destroy(c.gameObject);
		
		// The first build records the resting position. Later builds restore it first so that the
		// centring shift below does not add up over rebuilds.
		if (!oldPositionInitialized)
		{
			oldPositionInitialized = true;
			oldPosition = transform.localPosition;
		}
		else
		{
			transform.localPosition = oldPosition;
		}
		
		// See which target should be used for the child list
		GameObject cellParent = target.nodesParent;
		if (cellParent == null) cellParent = target.gameObject;
		
		int childCount = target.SortedChilds.Count;

		// Calculate the relative offset that this child should be located at
		Vector2 actual_offset = Vector2.zero;
		
		// Create all children in the correct order
		for (int i = 0; i < childCount; ++i)
		{
			// Create the page icons
			Vector3 pos = Vector3.zero;
			// Each icon sits at the sum of all earlier offsets; for example, offset (40,0) puts
			// the icons at x 0, 40 and 80.
			pos.x+=actual_offset.x;
			pos.y+=actual_offset.y;
			
			actual_offset+=offset;
			
			// A null child still advances the offset but adds no Page, so pages can hold fewer
			// entries than SortedChilds.
			if(target.SortedChilds[i] == null)
				continue;
			
			CarInformations c_inf = target.SortedChilds[i].GetComponent<CarInformations>();
			LevelInformation l_inf = target.SortedChilds[i].GetComponent<LevelInformation>();
			
			Page p;
			p.icon = null;
			p.selected = null;
			p.caption = null;
			p.selected_caption = null;
			
			// When createIcons is false, each Page keeps null references, and the null checks in
			// Update leave them untouched.
			if(createIcons)
			{
				if((c_inf != null && c_inf.isLocked) || (l_inf != null && l_inf.isLocked))
				{
					p1 = (GameObject)GameObject.Instantiate(page_icon_locked);
					p2 = (GameObject)GameObject.Instantiate(page_selected_locked);
					
					p1.transform.parent = transform;
					p2.transform.parent = transform;
					
					p1.transform.localPosition = pos;
					p1.transform.localScale = page_icon_locked.transform.localScale;
					
					p2.transform.localPosition = pos;
					p2.transform.localScale = page_selected_locked.transform.localScale;
				}
				else
				{
					p1 = (GameObject)GameObject.Instantiate(page_icon);
					p2 = (GameObject)GameObject.Instantiate(page_selected);
					
					p1.transform.parent = transform;
					p2.transform.parent = transform;
					
					p1.transform.localPosition = pos;
					p1.transform.localScale = page_icon.transform.localScale;
					
					p2.transform.localPosition = pos;
					p2.transform.localScale = page_selected.transform.localScale;
					
					// Only unlocked icons receive click targets and titles; locked prefabs keep
					// their own text.
					applyInfoToBtn(p1,i);
					applyInfoToBtn(p2,i);
				}
				
				p.icon = p1.GetComponent<UITextureDynamic>();
				p.selected = p2.GetComponent<UITextureDynamic>();
				p.caption = p1.GetComponent<UILabelDynamic>();
				p.selected_caption = p2.GetComponent<UILabelDynamic>();
			}
			
			pages.Add(p);
		}
		
		// actual_offset now equals childCount times offset, so subtracting half of it centres the
		// row. For example, three icons at (40,0) total 120, which shifts the row 60 units left at
		// scale 1.
		temp = oldPosition;
		temp.x -= actual_offset.x * 0.5f * transform.localScale.x;
		temp.y -= actual_offset.y * 0.5f * transform.localScale.y;
		
		transform.localPosition = temp;
		
	}
	
	public UIGridSelected target;
	
	public GameObject page_icon;
	public GameObject page_selected;

	public GameObject page_icon_locked;
	public GameObject page_selected_locked;
	
	public Vector2 offset;
	public bool createIcons = true;
	UIGridSelected oldTarget;
	Vector3 temp;
	GameObject selected;
	
	/// <summary>
	/// Holds the normal and selected textures and labels for one child's icon pair; any of them is
	/// null if the prefab lacks that component.
	/// </summary>
	private struct Page
	{
		public UITextureDynamic icon;
		public UITextureDynamic selected;
		public UILabelDynamic caption;
		public UILabelDynamic selected_caption;
	};
	
	Vector3 oldPosition;
	bool  oldPositionInitialized = false;
	List<Page> pages;
	
	
	GameObject p1;
	GameObject p2;

	
	// Update is called once per frame
	void Update ()
	{
		if (oldTarget != target)
		{
			oldTarget = target;
			BuildPages();
		}
		
		if (selected != target.Selected)
		{
			selected = target.Selected;
			
			for (int i = 0; i < target.SortedChilds.Count; ++i)
			{
				if(target.SortedChilds[i] == null)
					continue;

				// Guards against pages being shorter than SortedChilds after skipped nulls.
				if( i >= pages.Count )
					continue;

				if (selected == target.SortedChilds[i].gameObject)
				{
					if (pages[i].icon) pages[i].icon.enabled = false;
					if (pages[i].caption) pages[i].caption.enabled = false;
					if (pages[i].selected) pages[i].selected.enabled = true;
					if (pages[i].selected_caption) pages[i].selected_caption.enabled = true;
				}
				else
				{
					if (pages[i].icon) pages[i].icon.enabled = true;
					if (pages[i].caption) pages[i].caption.enabled = true;
					if (pages[i].selected) pages[i].selected.enabled = false;
					if (pages[i].selected_caption) pages[i].selected_caption.enabled = false;
				}
			}
		}
	}
}
