/*
 * A selectable car icon in a grid that shows whether the player owns the car and how many copies
 * they have. The car is found by matching CarId against the CarInformations components of the
 * grid's sorted children, and setUV then cuts that car's icon out of a texture atlas. Presses,
 * clicks and drags push out the CameraRotate's DisableRotating value. A click either forwards to a
 * handler object or selects the car in the grid and toggles the focus area. The camera, table,
 * focus area and last selected button are static, so every instance shares them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using PokerEngine;
using LitJson;
using System;

public class GiftCarButton : MonoBehaviour {
	
	public string inAppId;
	public object Data;
	public UITextureDynamic icon;
	
	public UIGridSelected grid;
	public GameObject  handler;
	
	static CameraRotate r;
	public Color grayColor = new Color(1,1,1,0.4f);	
	public GameObject lockGui;
	public GameObject unlockGui;
	
	public string CarId;
	static UITable table;
	
	static GameObject lastSelected;
	static DrawFocuseArea focusArea;
	
	
	/// <summary>
	/// Maps an icon index onto an atlas of 8 columns by 16 rows, counting rows from the top. Index
	/// 10 gives column 2 and row 14, so u spans 0.25 to 0.375 and v spans 0.875 to 0.9375. Corners
	/// are added top-right, bottom-right, bottom-left, top-left.
	/// </summary>
	void setUV(int index){
		
		int col = index % 8;
		int row = 15 - index / 8;
		float width = 0.125f;
		float height = 0.0625f;
		
		icon.uv.Clear();
		icon.uv.Add(new Vector2(col * width + width, row * height + height));
		icon.uv.Add(new Vector2(col * width + width, row * height));
		icon.uv.Add(new Vector2(col * width, row * height));
		icon.uv.Add(new Vector2(col * width, row * height + height));
		icon.MarkAsChanged();
		
	}
	
	
	void Start () {
		
		if(focusArea == null)
			focusArea = FindObjectOfType(typeof(DrawFocuseArea)) as DrawFocuseArea;
		
		if(r == null)
			r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;	
		
		if(lockGui == null)	
			lockGui = utiles.findChildByName(this.gameObject, "Lock");
		
		if(unlockGui == null)	
			unlockGui = utiles.findChildByName(this.gameObject, "Ribbon");
	}
	
	public void Setup(){
		StartCoroutine(CoSetInfo());
	}
	void OnEnable(){		
				
	}
	
	void OnDisable(){
		// Asks the parent table to lay out again so the remaining buttons are arranged without
		// this one.
		grid.reposition = true;
		reposition();
	}
	IEnumerator CoSetInfo() {
		yield return null;
		
		setInfo();
	}
	
	public void setInfo(){		
		
		CarInformations ci = getCarInfo();
		
		if(ci == null){
			Debug.LogError("can not find info " + CarId);			
			// A car missing from the grid hides its button and has the table laid out again.
			gameObject.SetActive(false);
			
			grid.reposition = true;
			reposition();
			return;
		}
		reposition();
		
		if(lockGui == null)	
			lockGui = utiles.findChildByName(this.gameObject, "Lock");
		
		if(unlockGui == null)	
			unlockGui = utiles.findChildByName(this.gameObject, "Ribbon");
		
		// Ownership comes from the gifting page's inventory, matched on product id ignoring case;
		// an item with quantity 0 counts as locked.
		InventoryItem item = GiftingPage.Instance.MyItems.Find(x => x.produdctID.Equals(CarId,  StringComparison.InvariantCultureIgnoreCase));
		bool unlocked = item != null && item.quantity > 0;
		
		setUV(ci.IconIndex);
		
		if(lockGui)
			lockGui.SetActive(!unlocked);
		if(unlockGui)
			unlockGui.SetActive(unlocked);
		
		
		if(!unlocked){
			icon.TextureColor = grayColor;
			
		} else {
			icon.TextureColor = Color.white;			
			UILabel freq = utiles.findChildByName<UILabel>(gameObject, "frequency");	

			// The count label shows only for duplicates: quantity 3 shows "3", while quantity 1
			// hides the label and clears its text.
			freq.gameObject.SetActive(item.quantity > 1);
			freq.text = item.quantity <= 1 ? string.Empty : item.quantity.ToString();
		}
			
	}
	
	
	void reposition(){		
		
		// The flag is cleared only once a parent UITable is found, so a failed lookup leaves the
		// request pending for the next call. The table is cached in a static field, so the first
		// one found serves every button.
		if(grid.reposition){
			// find the table handler
			if(table == null) 
				table = gameObject.GetComponentInParent<UITable>();
			
			if(table != null){
				table.repositionNow = true;
				grid.reposition = false;
			}
		}
	}
	
	public void SetCar(string _CarId){		
		CarId = _CarId;		
		
		CarInformations ci = getCarInfo();
		
		if(ci == null){
			Debug.LogError("car " + CarId + " not found ");
			return;
		}
		
		setUV(ci.IconIndex);
		
		string cardName = ci.carName + "_locked_status";		
		// The lock state here comes from a player prefs key built from the car name, and defaults
		// to "true" when the key is missing.
		bool unlocked = PlayerPrefsWrapper.GetString(cardName, "true") == "true";
		
		if(unlocked){
			icon.TextureColor = grayColor;
			
		} else {
			icon.TextureColor = Color.white;
			
		}
		
	}
	
	
	
	
	
	void Update () {		
		
	}
	
	void OnDestroy(){
	}
	
	void OnPress (bool pressed) {
		if(pressed){
			if(r == null) 
				r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
			
			if(r == null) return;			
			// Raises the camera's DisableRotating to at least 0.2 without cutting short a larger
			// value already set. Clicks and item selection do the same, and drags use 0.1.
			if(r.DisableRotating < 0.2f )  r.DisableRotating = 0.2f;	
		}
	}
	
	void OnClick () {
		
		if(r == null) 
			r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
		
		if(r == null) return;			
		if(r.DisableRotating < 0.2f )  r.DisableRotating = 0.2f;	
		
		if(handler != null){
			// With a handler set, the click is delegated to it by message and OnClick(string) is
			// skipped; the selector highlight below is updated either way.
			handler.SendMessage("OnClick", this);
		}else {
			OnClick(CarId);
		}
		
		if(lastSelected != null){
			var offSelector = utiles.findChildByName<UITextureDynamic>(lastSelected, "selector");
			if(offSelector != null)  offSelector.enabled = false;			
		}
		
		var selector = utiles.findChildByName<UITextureDynamic>(gameObject, "selector");
		if(selector != null)  selector.enabled = true;			
		// The highlight passes from the previously clicked button, whose selector was switched off
		// above, to this one.
		lastSelected = this.gameObject;		
	}
	
	void OnSelectItem(){
		
		if(r == null) 
			r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
		
		if(r == null) return;			
		if(r.DisableRotating < 0.2f )  r.DisableRotating = 0.2f;			
		
		if(handler != null){
			handler.SendMessage("OnSelect", this);
		}
	}
	
	public void OnClick(string carId){
		
		if(grid == null) return;
		
		CarInformations ci = getCarInfo();
		
		if(ci == null) return;
		
		setUV(ci.IconIndex);
		
		string cardName = ci.carName + "_locked_status";
		bool unlocked = PlayerPrefsWrapper.GetString(cardName, "true") == "true";
		
		if(unlocked){
			icon.TextureColor = grayColor;
		} else {
			icon.TextureColor = Color.white;
		}
		
		if(ci != null){
			// to detect current car was available or having ribbon, no need to rent
			string status = PlayerPrefsWrapper.GetString(ci.carName+"_locked_status", "true");
				
			if(focusArea == null) 
				focusArea = FindObjectOfType(typeof(DrawFocuseArea)) as DrawFocuseArea;
			
			// A status of "true", which is also the default for a missing key, disables the focus
			// area; any other value enables it.
			if(status.Equals("true") && focusArea != null){
				focusArea.DisableFocus();
			} else if(focusArea != null){
				focusArea.EnableFocus();
			}
			
			// Nothing is assigned when the car's object is already the grid's selection.
			if(ci.gameObject != grid.Selected){
				grid.Selected = ci.gameObject;
			}
			
		}
		
	}
	void OnDrag(Vector2 delta){
		if(r == null) 
			r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
		
		if(r == null) return;			
		if(r.DisableRotating < 0.1f ) r.DisableRotating = 0.1f;						
		
	}
	
	
	public CarInformations getCarInfo(){
		
		if(grid == null) {Debug.LogError("grid is null");  return null;}		
		if(grid.nodesParent == null) {Debug.LogError("grid.nodesParent is null"); return null;}
		
		// The sorted child list is built on demand when it is empty.
		if(grid.SortedChilds.Count == 0)
			grid.CalculatedSorted();
		
		for(int i=0; i < grid.SortedChilds.Count; i++){
			if(grid.SortedChilds[i] == null) continue;
			GameObject c = grid.SortedChilds[i].gameObject;
			CarInformations info = c.GetComponent<CarInformations>();
			// The "DWS_" prefix is stripped and both ids are lowercased, so CarId "DWS_Abc"
			// matches a carID of "abc". The first match in sorted order wins, and null is returned
			// when none matches.
			string carid = CarId.Replace("DWS_", string.Empty);
			if(info.carID.ToLower() == carid.ToLower()){
				return info;
				
			} 
		}
		return null;
		
	}
}
