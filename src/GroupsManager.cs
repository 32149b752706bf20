/*
 * Keeps the player's chat groups in a dictionary keyed by group id, saved as JSON in preferences
 * and shown as buttons in a UITable. Start loads the saved groups and builds one button for each,
 * and OnDestroy writes them back. AddGroup and RemoveGroup update the dictionary and the buttons
 * and raise the static events. A clicked button calls LoadGroup with its group id.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class GroupsManager : MonoBehaviour {
	
	public static GroupsManager Instance;
	
	public static _OnGroupAdded OnGroupAdded;
	public static _OnGroupRemoved OnGroupRemoved;
	
	private string groupsKey = "MyGroups";
	public UITable Table;
	
	public GameObject GroupPrefab;
	
	/// <summary>
	/// Keyed by group id; it is created only in Load, so it stays null until Start has run.
	/// </summary>
	public Dictionary<string, Group> MyGroups;
	
	public delegate void _OnGroupAdded(string groupId);
	public delegate void _OnGroupRemoved(string groupId);
	
	// Use this for initialization
	void Awake () {
		Instance = this;
	}
	
	void Start () {
		if (Table == null){
			Table = GetComponent<UITable>();
		}
		
		Load();
	}
	
	void OnDestroy(){
		Save ();
	}
	
	private void Load(){
		// Clears the table's child list and destroys the existing buttons before rebuilding them
		// from saved data.
		Table.children.Clear();
		
		foreach (Transform child in Table.transform) {
			Destroy(child.gameObject);
		}
		
		MyGroups = new Dictionary<string, Group>();
		string temp = PlayerPrefsWrapper.GetString(groupsKey, string.Empty);
		// Empty or missing saved data leaves the dictionary empty; entries with empty keys are
		// skipped.
		if (!string.IsNullOrEmpty(temp)) {
			Dictionary<string, Group> groups = JsonMapper.ToObject < Dictionary<string, Group>>(temp);
			foreach (string key in groups.Keys) {
				if (!string.IsNullOrEmpty(key)) {
					MyGroups.Add (key, groups[key]);
					Setup(key);
				}
			}
		}
	}
	
	private void Save(){
		// Called only from OnDestroy, so the whole dictionary is written once, when this object
		// goes away.
		string json = JsonMapper.ToJson(MyGroups);
		PlayerPrefsWrapper.SetString(groupsKey, json);
		PlayerPrefsWrapper.Save();
	}
	
	public void Setup(string groupId){
		// Throws if groupId is not already in MyGroups, so callers add the entry first.
		Group group = MyGroups[groupId];
		
		GameObject btn = Instantiate(GroupPrefab) as GameObject;
		btn.name = groupId;
		btn.transform.parent = Table.transform;
		btn.transform.localPosition = Vector3.zero;
		btn.transform.localScale = new Vector3(GroupPrefab.transform.localScale.x, GroupPrefab.transform.localScale.y, GroupPrefab.transform.localScale.z);
		
		
		// When clicked, the button sends LoadGroup to this object with the group id as its
		// parameter.
		UIButtonMessageParam msg = btn.GetComponent<UIButtonMessageParam>();
		if (msg == null) {
			msg = btn.AddComponent<UIButtonMessageParam>();
		}
		msg.target = this.gameObject;
		msg.functionName = "LoadGroup";
		msg.parameter = groupId;
		
		utiles.findChildByName<UILabel>(btn, "label").text = group.GroupName;
		UIPanel panel = this.GetComponent<UIPanel>();
		if (panel != null) {
			Destroy(panel);
		}
		Table.Reposition();
	}
	
	public void Remove(string groupId){
		GameObject btn = GetButton(groupId);
		if (btn != null) {
			Destroy(btn);
		}
	}
	
	public void LoadGroup(string groupId){
		Debug.Log("LoadGroup : " + groupId);
		
		GameObject btn = GetButton(groupId);
		if (btn != null) {
			SelectButton(btn);
		}

		ChatManager.Instance.doingPrivateChat = false;
	}
	
	public void AddGroup(Group group){
		// A duplicate id is logged and ignored; otherwise the local user is added as a member,
		// then the group is stored, announced and given a button.
		if (!MyGroups.ContainsKey(group.GroupId)){
			if (!group.Members.Contains(ConfigFile.UserId)) {
				group.Members.Add (ConfigFile.UserId);
			}
			
			MyGroups.Add(group.GroupId, group);
			if (OnGroupAdded != null)
				OnGroupAdded(group.GroupId);

			Setup(group.GroupId);
		} else {
			Debug.Log("Add Group : " + group.GroupId + " already exist");
		}
	}
	
	public void RemoveGroup(Group group){
		// Drops the local user from the member list, then removes the entry and its button, and
		// only then fires OnGroupRemoved.
		if (MyGroups.ContainsKey(group.GroupId)){
			if (group.Members.Contains(ConfigFile.UserId)) {
				group.Members.Remove (ConfigFile.UserId);
			}
			
			MyGroups.Remove(group.GroupId);
			Remove(group.GroupId);
			if (OnGroupRemoved != null)
				OnGroupRemoved(group.GroupId);
		} else {
			Debug.Log("Remove Group : " + group.GroupId + " doesn't exist");
		}
	}
	
	public void AddMember(string groupId, string userId){
		Group group = null;
		// Adding an existing member changes nothing; a missing group is logged as an error.
		if (MyGroups.TryGetValue(groupId, out group)) {
			if (!group.Members.Contains(userId)) {
				group.Members.Add (userId);
			}
		} else {
			Debug.LogError("AddMember : group " + groupId + " doesn't exist");
		}

		string currentGroupId = MyGroups[groupId].GroupId;
	}
	
	public void RemoveMember(string groupId, string userId){
		Group group = null;
		if (MyGroups.TryGetValue(groupId, out group)) {
			if (group.Members.Contains(userId)) {
				group.Members.Remove (userId);
			}
		} else {
			Debug.LogError("RemoveMember : group " + groupId + " doesn't exist");
		}
	}
	
	/// <summary>
	/// Linear scan that returns the first group whose name matches exactly, or null; names are not
	/// keys, so they may repeat.
	/// </summary>
	public Group GetGroupByName(string name){
		foreach (string groupId in MyGroups.Keys) {
			if (MyGroups[groupId].GroupName.Equals(name)) {
				return MyGroups[groupId];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Matches buttons by the id stored in their message component, not by object name.
	/// </summary>
	private GameObject GetButton(string id){
		foreach (Transform child in Table.transform) {
			if (child.GetComponent<UIButtonMessageParam>().parameter.Equals(id)) {
				return child.gameObject;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Resets every button's texture first, so only btn shows the selected texture.
	/// </summary>
	public void SelectButton(GameObject btn){
		UnSelectAll();
		utiles.findChildByName<UITextureDynamic>(btn, "texture").File = "GoldBlackButtoonL _d";
	}
	
	public void UnSelectAll(){
		foreach (Transform child in Table.transform) {
			utiles.findChildByName<UITextureDynamic>(child, "texture").File = "GoldBlackButtoonL";
		}
	}
}
