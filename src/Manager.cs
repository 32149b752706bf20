using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The one menu manager, made in the splash scene and kept across scenes. It holds the stack of
/// commands that Back undoes, the history of everything done, the named view pools that
/// CreatePrefabCommand fills, and the loading indicator.
/// </summary>
public class Manager : MonoBehaviour
{
	private static Manager _instance;
	public static Manager Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType(typeof(Manager)) as Manager;
			return _instance;
		}
	}

	// A release build keeps the diagnostic logs quiet.
	public bool Release = false;

	// View pools, named in the inspector (e.g. "MainMenuView").
	public List<CommandsPool> pools = new List<CommandsPool>();

	// The loading indicator, shown while any wait is marked.
	public GameObject loadingView;

	private class StackEntry
	{
		public Command command;
		public string scene;
	}

	private List<StackEntry> stack = new List<StackEntry>();
	private List<Command> history = new List<Command>();

	private List<string> loadings = new List<string>();
	private List<UICamera> frozenCameras = new List<UICamera>();

	void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		if (_instance == this)
			_instance = null;
	}

	void OnLevelWasLoaded(int level)
	{
		for (int i = 0; i < stack.Count; i++)
		{
			if (stack[i].command != null)
				stack[i].command._OnLevelWasLoaded();
		}
	}

	#region commands

	public void AddCommandToStack(Command command)
	{
		if (command == null)
			return;
		StackEntry e = new StackEntry();
		e.command = command;
		e.scene = Application.loadedLevelName;
		stack.Add(e);
	}

	public void AddCommandToHistory(Command command)
	{
		if (command != null)
			history.Add(command);
	}

	/// <summary>
	/// The newest command, taken off the stack, or null when the stack is empty.
	/// </summary>
	public Command PopLastCommand()
	{
		if (stack.Count == 0)
			return null;
		Command c = stack[stack.Count - 1].command;
		stack.RemoveAt(stack.Count - 1);
		return c;
	}

	public int GetStackCommandsCount()
	{
		return stack.Count;
	}

	/// <summary>
	/// Forgets the commands done in the named scene, so Back no longer walks through them.
	/// </summary>
	public void RemoveAllCommandsAfterScene(string scene)
	{
		stack.RemoveAll(e => e.scene == scene);
	}

	public void DoingCommand(Command command)
	{
		command.state = Command.CommandState.IsDoing;
		PlayClip(command.doAudio);
	}

	/// <summary>
	/// A command being undone leaves the stack wherever it is.
	/// </summary>
	public void UnDoingCommand(Command command)
	{
		command.state = Command.CommandState.IsUndoing;
		stack.RemoveAll(e => e.command == command);
		PlayClip(command.undoAudio);
	}

	private void PlayClip(AudioClip clip)
	{
		if (clip == null)
			return;
		AudioSource source = GetComponent<AudioSource>();
		if (source != null)
			source.PlayOneShot(clip);
	}

	#endregion

	#region pools

	/// <summary>
	/// The pool with this name, or null.
	/// </summary>
	public CommandsPool GetPool(string poolName)
	{
		for (int i = 0; i < pools.Count; i++)
		{
			if (pools[i] != null && pools[i].name == poolName)
				return pools[i];
		}
		return null;
	}

	public void ClearPool(string poolName, bool undo)
	{
		CommandsPool p = GetPool(poolName);
		if (p != null)
			p.Clear(undo);
	}

	#endregion

	#region loading

	public void ShowLoading(string message)
	{
		ShowLoading(message, true, true, true);
	}

	/// <summary>
	/// Marks a wait by its message. showView shows the loading view, showMessage writes the message
	/// into its "Label", freezeUser switches off the UI cameras until every wait is hidden.
	/// </summary>
	public void ShowLoading(string message, bool showView, bool showMessage, bool freezeUser)
	{
		if (!Release)
			Debug.Log("ShowLoading : " + message);
		if (!loadings.Contains(message))
			loadings.Add(message);

		if (showView && loadingView != null)
		{
			loadingView.SetActive(true);
			if (showMessage)
			{
				UILabel label = utiles.findChildByName<UILabel>(loadingView, "Label", false);
				if (label != null)
					label.text = message;
			}
		}

		if (freezeUser)
		{
			UICamera[] cameras = FindObjectsOfType<UICamera>();
			if (cameras != null)
			{
				foreach (UICamera c in cameras)
				{
					if (c.enabled)
					{
						c.enabled = false;
						frozenCameras.Add(c);
					}
				}
			}
		}
	}

	/// <summary>
	/// Ends the wait with this message; the view goes and the UI wakes once no wait is left.
	/// </summary>
	public void HideLoading(string message)
	{
		if (!Release)
			Debug.Log("HideLoading : " + message);
		loadings.Remove(message);
		if (loadings.Count > 0)
			return;

		if (loadingView != null)
			loadingView.SetActive(false);
		foreach (UICamera c in frozenCameras)
		{
			if (c != null)
				c.enabled = true;
		}
		frozenCameras.Clear();
	}

	#endregion

	#region quit

	/// <summary>
	/// Asks the player whether to leave the game.
	/// </summary>
	public void AskForQuit()
	{
		GameObject m = GuiManager.ShowApplicationQuitConfirmation(gameObject);
		if (m != null)
			GuiManager.SetGui(m);
	}

	private void onQuitApplication()
	{
		Application.Quit();
	}

	private void ignoreQuitApplication()
	{
	}

	#endregion
}
