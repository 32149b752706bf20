/*
 * Back command. It undoes the newest command on the manager's stack. With an empty stack, it asks
 * to quit in the garage scene, or loads NetworkChecker.sceneToLoad in any other scene. The other
 * Command overrides are empty, since this command leaves nothing of its own to undo. Clone places
 * copies under a shared commandsRoot object.
 */
using UnityEngine;
using ExitGames.Client.Photon;

public class PopLastCommand : Command
{
	public override void Do()
	{
		if(!Manager.Instance.Release)
			Debug.Log("PopLastCommand Do started");

		if(!manager)
			return;

		// An empty stack means there is nothing left to step back through in this scene.
		if(manager.GetStackCommandsCount() == 0)
		{
            if (NetworkChecker.IsGarage(Application.loadedLevelName))
            {
                manager.AskForQuit();
            }
            else
            {
                Application.LoadLevel(NetworkChecker.sceneToLoad);
            }
            return;
		}

		if(!Manager.Instance.Release)
			Debug.Log("Manager value is " + manager);

		if(!Manager.Instance.Release)
			Debug.Log("ManagerCount is : " + manager.GetStackCommandsCount());

		// The popped command goes into history before its UnDo runs.
		Command c = manager.PopLastCommand();
		manager.AddCommandToHistory(c);
		c.UnDo();

		if(!Manager.Instance.Release)
			Debug.Log("PopLastCommand Do Finished");
	}
	
	public override void UnDo()
	{
	}
	
	public override void OnDone()
	{
	}
	
	public override void OnUndoDone()
	{
	}

	public override void _OnLevelWasLoaded()
	{
	}
	
	public override Command Clone ()
	{
		// Reuses an existing CommandsRoot and creates one named "commandsRoot" only when none is
		// found, so all clones share one parent.
		CommandsRoot root = FindObjectOfType(typeof(CommandsRoot)) as CommandsRoot;
		
		if(root == null)
		{
			GameObject rootGO = new GameObject();
			rootGO.name = "commandsRoot";
			root = rootGO.AddComponent<CommandsRoot>();
		}
		
		GameObject newGO = new GameObject();
		newGO.name = "commandClone";
		newGO.transform.parent = root.transform;
		PopLastCommand c = newGO.AddComponent<PopLastCommand>();
		c.CloneBaseFrom(this);
		return c;
	}

	void OnPress(bool isPressed)
	{
		if(!Manager.Instance.Release)
			Debug.Log("PopLastCommand Do OnPress : is presses == " + isPressed);

		// Acts on press-down only. A release (isPressed false) does nothing.
		if(isPressed)
		{
			if(!Manager.Instance.Release)
				Debug.Log("PopLastCommand Do is pressed");
			Do();
		}
	}
   	void OnLevelWasLoaded()
    {
        // On iPhone, after a level load into the garage with an empty stack, hides this object's
        // child dynamic textures.
        if (manager && (Application.platform == RuntimePlatform.IPhonePlayer))
        {
            if (manager.GetStackCommandsCount() ==  0)
            {
                if (NetworkChecker.IsGarage(Application.loadedLevelName))
                {
                    UITextureDynamic[] uITextures = GetComponentsInChildren<UITextureDynamic>();
                    foreach(UITextureDynamic tex in uITextures)
                        tex.enabled = false;
                }
            }
        }
    }
    
   
}
