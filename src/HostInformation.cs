using UnityEngine;

/// <summary>
/// A legacy (Unity Network) host row: the master server's host data and the level it runs.
/// </summary>
public class HostInformation : MonoBehaviour {
	public HostData hostData;
	public string level;
}
