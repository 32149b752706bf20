using UnityEngine;

[System.Serializable]
public class TrackData {
	public string name;
	public string readableName;
	public string icon;
	public int maxPlayers;
}

/// <summary>
/// The tracks (scenes) a game can be played on, read from Resources "tracksList".
/// </summary>
public class TrackListData : ScriptableObject {
	public TrackData[] tracks;

	public static TrackListData Instance
	{
		get { return Get(); }
	}

	public static TrackListData Get(){
		return (TrackListData) Resources.Load("tracksList", typeof(TrackListData));
	}

	/// <summary>
	/// Case-insensitive match on name; null when not found.
	/// </summary>
	public static TrackData GetDataOf(string track){
		TrackListData data = Get();
		if (data == null || track == null)
			return null;
		foreach (TrackData d in data.tracks){
			if( d.name.ToLower() == track.ToLower() )
			{
				return d;
			}
		}
		return null;
	}

	/// <summary>
	/// Negative or too-large indices log an error and return null.
	/// </summary>
	public static TrackData GetDataAt(int index){
		if(index < 0)
		{
			Debug.LogError("TrackData index less than 0");
			return null;
		}
		TrackListData data = Get();
		if( index >= data.tracks.Length )
		{
			Debug.LogError("TrackData index is out of range");
			return null;
		}
		return data.tracks[index];
	}

	/// <summary>
	/// The track after the given one, wrapping to the first; the soccer arena is skipped, since map
	/// cycling only runs between race tracks. An unknown track gives the first one.
	/// </summary>
	public static string GetNextTrack(string track){
		TrackListData data = Get();
		int start = 0;
		for (int i = 0; i < data.tracks.Length; i++)
		{
			if (data.tracks[i].name == track)
			{
				start = i + 1;
				break;
			}
		}
		for (int i = 0; i < data.tracks.Length; i++)
		{
			TrackData next = data.tracks[(start + i) % data.tracks.Length];
			if (next.name != "SoccerDrift")
				return next.name;
		}
		return track;
	}
}
