/*
 * Shows one badge slot: Setup picks the lit or dimmed icon from ownership and clears the
 * highlight, and a click hands this item to BadgesUIHandler.SelectBadge. Select and Deselect
 * toggle the optional selected, info and header objects, each skipped when unassigned.
 */
using UnityEngine;

public class BadgeItem : MonoBehaviour {
    public string id;
    public GameObject icon;
    public GameObject icon_d;
    public GameObject selected;
    public GameObject info;
    public GameObject header;

    public bool owned;

    void Start () {
	
	}

    /// <summary>
    /// Every Setup call ends deselected, so re-running it after ownership changes also clears any
    /// highlight.
    /// </summary>
    public void Setup(bool _owned) {
        owned = _owned;
        icon.SetActive(owned);
        icon_d.SetActive(!owned);
        Deselect();
    }
    
	void OnClick() {
        BadgesUIHandler.Instance.SelectBadge(this);
    }

    public void Select(){
        if(selected){
            selected.SetActive(true);
        }
        
        if(info) {
            info.SetActive(true);
        }
        
        if (header) {
            header.SetActive(true);
        }
    }
    
    public void Deselect(){
        if(selected){
            selected.SetActive(false);
        }
        
        if(info) {
            info.SetActive(false);
        }
        
        if (header) {
            header.SetActive(false);
        }
    }
}
