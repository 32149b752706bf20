/*
 * Keeps the local friend list and a button per friend in a UITable. Friends are stored as a JSON
 * dictionary keyed by friend id in player prefs, loaded on Start and saved on destroy. Add and
 * remove update the dictionary, raise the static events and create or destroy the matching button.
 * Pressing a button calls LoadFriend, which opens a private chat on that friend's stored channel.
 */
using System.Collections.Generic;
using UnityEngine;

public class Friend
{
	public string FriendId;

	public string ChannelName;

	public string LastUpdated;
}

public class FriendsManager : MonoBehaviour
{
	public delegate void _OnFriendAdded(string friendId);

	public delegate void _OnFriendRemoved(string friendId);

	public static FriendsManager Instance;

	/// <summary>
	/// Keyed by friend id; created in Load, so it is null before Start runs.
	/// </summary>
	public Dictionary<string, Friend> MyFriends;

	public static _OnFriendAdded OnFriendAdded;

	public static _OnFriendRemoved OnFriendRemoved;

	public UITable Table;

	public GameObject FriendPrefab;

	private string friendsKey = "MyFriends";

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		if (Table == null)
		{
			Table = GetComponent<UITable>();
		}
		Load();
	}

	private void OnDestroy()
	{
		Save();
	}

	private void Load()
	{
		// Clears the table's bookkeeping and destroys existing buttons so a reload never
		// duplicates entries.
		Table.children.Clear();
		foreach (Transform item in Table.transform)
		{
			Object.Destroy(item.gameObject);
		}
		MyFriends = new Dictionary<string, Friend>();
		string @string = PlayerPrefsWrapper.GetString(friendsKey, string.Empty);
		if (string.IsNullOrEmpty(@string))
		{
			return;
		}
		Dictionary<string, Friend> dictionary = LitJson.JsonMapper.ToObject<Dictionary<string, Friend>>(@string);
		foreach (string item2 in dictionary.Keys)
		{
			// Entries with an empty or null key are skipped, so they are dropped from storage at
			// the next Save.
			if (!string.IsNullOrEmpty(item2))
			{
				MyFriends.Add(item2, dictionary[item2]);
				Setup(item2);
			}
		}
	}

	private void Save()
	{
		string value = LitJson.JsonMapper.ToJson(MyFriends);
		PlayerPrefsWrapper.SetString(friendsKey, value);
		PlayerPrefsWrapper.Save();
	}

	public void Setup(string friendId)
	{
		// Each button is named after the friend id and sends LoadFriend with that id when pressed.
		GameObject gameObject = Object.Instantiate(FriendPrefab) as GameObject;
		gameObject.name = friendId;
		gameObject.transform.parent = Table.transform;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localScale = new Vector3(FriendPrefab.transform.localScale.x, FriendPrefab.transform.localScale.y, FriendPrefab.transform.localScale.z);
		UIButtonMessageParam uIButtonMessageParam = gameObject.GetComponent<UIButtonMessageParam>();
		if (uIButtonMessageParam == null)
		{
			uIButtonMessageParam = gameObject.AddComponent<UIButtonMessageParam>();
		}
		uIButtonMessageParam.target = base.transform.gameObject;
		uIButtonMessageParam.functionName = "LoadFriend";
		uIButtonMessageParam.parameter = friendId;
		utiles.findChildByName<UILabel>(gameObject, "label").text = friendId;
		// Removes a UIPanel from this manager's own object, if it has one, each time a button is
		// set up.
		UIPanel component = GetComponent<UIPanel>();
		if (component != null)
		{
			Object.Destroy(component);
		}
		Table.Reposition();
	}

	public void Remove(string friendId)
	{
		// Only the button is destroyed; callers must remove the dictionary entry themselves, as
		// RemoveFriend does.
		GameObject button = GetButton(friendId);
		if (button != null)
		{
			UnityEngine.Object.Destroy(button);
		}
	}

	public void LoadFriend(string friendId)
	{
		Debug.Log("LoadFriend : " + friendId);
		GameObject button = GetButton(friendId);
		if (button != null)
		{
			SelectButton(button);
		}
		// The indexer throws KeyNotFoundException when friendId is not in MyFriends.
		string channelName = MyFriends[friendId].ChannelName;
		ChatManager.Instance.SetupPrivateChat(friendId, channelName);
	}

	public void AddFriend(AddFriendMessage friend)
	{
		Friend value;
		// A sender already in the list is only logged: no event fires and no second button is
		// made.
		if (!MyFriends.TryGetValue(friend.Sender, out value))
		{
			value = new Friend
			{
				FriendId = friend.Sender,
				ChannelName = friend.ChannelName,
				LastUpdated = NetworkLobby.ServerTime.ToString()
			};
			MyFriends.Add(friend.Sender, value);
			if (OnFriendAdded != null)
				OnFriendAdded(friend.Sender);
			Setup(friend.Sender);
			Debug.Log("Added friend : " + friend.Sender + " in friend list");
		}
		else
		{
			Debug.Log(friend.Sender + " already exist");
		}
	}

	public void RemoveFriend(string friendId)
	{
		Friend value;
		if (MyFriends.TryGetValue(friendId, out value))
		{
			MyFriends.Remove(friendId);
			if (OnFriendRemoved != null)
				OnFriendRemoved(friendId);
			Remove(friendId);
			Debug.Log("Remove " + friendId + " in friend list");
		}
		else
		{
			Debug.Log("Remove friend : " + friendId + " not found");
		}
	}

	private GameObject GetButton(string id)
	{
		foreach (Transform item in Table.transform)
		{
			// Linear search by the id stored on each button; it assumes every child of the table
			// has a UIButtonMessageParam.
			if (item.GetComponent<UIButtonMessageParam>().parameter.Equals(id))
			{
				return item.gameObject;
			}
		}
		return null;
	}

	public void SelectButton(GameObject btn)
	{
	}

	public void UnSelectAll()
	{
		foreach (Transform item in Table.transform)
		{
			// Resets every friend button's texture to the same unselected image.
			utiles.findChildByName<UITextureDynamic>(item, "texture").File = "GoldBlackButtoonL";
		}
	}
}
