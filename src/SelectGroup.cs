/*
 * Popup for inviting a user to one of the player's groups. Setup lists the groups the user is not
 * in, DoSelect sends the invite, and both DoSelect and DoCancel destroy the popup.
 */
using UnityEngine;

public class SelectGroup : MonoBehaviour {

	public UIPopupList PopupList;
	
	
	private string UserId;
	
	// Use this for initialization
	void Start () {

	}

	
	public void Setup(string userid){
		UserId = userid;
		PopupList.items = new System.Collections.Generic.List<string>();
		
		foreach (string key in GroupsManager.Instance.MyGroups.Keys) {
			Group group = GroupsManager.Instance.MyGroups[key];
			if (!group.Members.Contains(userid)){
				PopupList.items.Add(group.GroupName);
			}
		}
		if (PopupList.items.Count > 0) {
			PopupList.selection = PopupList.items[0];
		} else {
			// Placeholder shown when every group already contains the user; DoSelect checks the
			// item count, not this text.
			PopupList.selection = "No Group left";
		}
	}
	
	private void DoCancel(){
		Destroy(this.gameObject);
	}
	
	private void DoSelect(){
		if (PopupList.items.Count > 0) {
			Group group = GroupsManager.Instance.GetGroupByName(PopupList.selection);
			ChatManager.Instance.SendInviteGroupRequest(UserId, group.GroupId);
		} else {
			Debug.Log("No group left to join : " + PopupList.selection);
		}
		
		Destroy(this.gameObject);
	}
}
