using UnityEngine;

/// <summary>
/// Sits on a level button of a selection grid: the scene it loads, whether it is locked, and the
/// track data behind it.
/// </summary>
public class LevelInformation : MonoBehaviour {
	public string name;
	public bool isLocked = false;

	public TrackData data
	{
		get { return TrackListData.GetDataOf(name); }
	}
}
