using UnityEngine;

/// <summary>
/// The race screen's GUI: the player's controls, the spectator controls, the pause menu, the XP
/// popup, the chat window and the leaderboard button. The menus' GuiManager is another class.
/// </summary>
public class GUIManager : MonoBehaviour
{
	private static GUIManager _instance;
	public static GUIManager instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType(typeof(GUIManager)) as GUIManager;
			return _instance;
		}
	}

	// Controls shown while the player drives.
	public GameObject[] playerGUI;
	// Controls shown to a spectator.
	public GameObject[] watcherGUI;
	// Controls the photo mode hides and shows again (pause and director buttons first).
	public GameObject[] restoreObjects;

	public GameObject pauseMenu;
	public GameObject everyplayButton;
	public GameObject leaderboardButton;
	// The leaderboard opened from the game-over screen, closed on Reset.
	public GameObject leaderboardMenuObject;
	public GameObject xpAnimation;
	public GameObject chat;

	public ChangeTarget ChangeTargetButton;
	public UILabel acceleratePowerLabel;

	private bool chatWasActive;

	void Awake()
	{
		_instance = this;
	}

	void OnDestroy()
	{
		if (_instance == this)
			_instance = null;
	}

	private static void SetActive(GameObject[] objects, bool active)
	{
		if (objects == null)
			return;
		for (int i = 0; i < objects.Length; i++)
		{
			if (objects[i] != null)
				objects[i].SetActive(active);
		}
	}

	public void showGUI(bool show)
	{
		SetActive(playerGUI, show);
		if (!show)
			showEverPlay(false);
	}

	public void showWatcherGUI(bool show)
	{
		SetActive(playerGUI, false);
		SetActive(watcherGUI, show);
	}

	public void showEverPlay(bool show)
	{
		if (everyplayButton != null)
			everyplayButton.SetActive(show);
	}

	public void ShowHidePauseMenu(bool show)
	{
		if (pauseMenu != null)
			pauseMenu.SetActive(show);
	}

	/// <summary>
	/// Hides the chat window while the big chat (inbox) is open.
	/// </summary>
	public void DisableChat()
	{
		if (chat == null)
			return;
		chatWasActive = chat.activeSelf;
		chat.SetActive(false);
	}

	public void EnableChat()
	{
		if (chat != null && chatWasActive)
			chat.SetActive(true);
	}

	/// <summary>
	/// Back to the start of a race: no pause menu, XP popup or game-over leaderboard.
	/// </summary>
	public void Reset()
	{
		ShowHidePauseMenu(false);
		if (xpAnimation != null)
			xpAnimation.SetActive(false);
		if (leaderboardMenuObject != null)
		{
			leaderboardMenuObject.SetActive(false);
			leaderboardMenuObject = null;
		}
	}
}
