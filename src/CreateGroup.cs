/*
 * Dialog that creates a chat group owned by the current user and closes itself. An empty name does
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreateGroup : MonoBehaviour
{
	public UILabelDynamic inputLabel;

	private void Start()
	{
	}

	private void DoCancel()
	{
		Object.Destroy(base.gameObject);
	}

	private void DoCreate()
	{
		if (inputLabel.TextKey.Length > 0)
		{
			// The id joins the owner id and name with "_", so the same user reusing a name
			// produces the same id; the group starts empty and is capped at 5 members.
			Group value = new Group
			{
				GroupId = ConfigFile.UserId + "_" + inputLabel.TextKey,
				GroupName = inputLabel.TextKey,
				Owner = ConfigFile.UserId,
				Members = new List<string>(),
				MaxLimit = 5,
				LastUpdated = NetworkLobby.ServerTime.ToString()
			};
			GroupsManager.Instance.AddGroup(value);
			Object.Destroy(base.gameObject);
		}
	}
}
