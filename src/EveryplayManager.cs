using UnityEngine;

/// <summary>
/// Gameplay video recording through Everyplay: the record button toggles it, leaving photo mode
/// or the spectator view stops it. The server's config switches it on and per mode.
/// </summary>
public class EveryplayManager : MonoBehaviour
{
	private static EveryplayManager _instance;
	public static EveryplayManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType(typeof(EveryplayManager)) as EveryplayManager;
			return _instance;
		}
	}

	public static bool EnableEveryplay = false;
	public static bool EnableInSolo = true;
	public static bool EnableInMultiplayer = false;

	void Awake()
	{
		_instance = this;
	}

	void OnDestroy()
	{
		if (_instance == this)
			_instance = null;
	}

	/// <summary>
	/// Whether recording is allowed in the current game (online or solo).
	/// </summary>
	public static bool IsEnabled
	{
		get
		{
			if (!EnableEveryplay)
				return false;
			return PhotonNetwork.connected ? EnableInMultiplayer : EnableInSolo;
		}
	}

	/// <summary>
	/// The record button: starts recording, or stops a running one.
	/// </summary>
	public void OnClick()
	{
		if (Everyplay.IsRecording())
		{
			StopRecord();
			return;
		}
		if (!IsEnabled)
		{
			Debug.Log("Everyplay recording is off");
			return;
		}
		Everyplay.StartRecording();
	}

	/// <summary>
	/// A finished recording counts towards the record-video achievement.
	/// </summary>
	public static void StopRecord()
	{
		if (Everyplay.IsRecording())
		{
			Everyplay.StopRecording();
			GameData.VideoRecorded();
		}
	}
}
