using UnityEngine;

/// <summary>
/// Countdown shown to the players while the host starts the game; hidden when the host changes.
/// </summary>
public class ServerCountStart : MonoBehaviour {
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
