/*
 * executeClick always allows a click. clearClick empties the parent locker's lastClickedName when
 * it matches the child's name. It returns early when the MainMenuView pool has no commands, the
 * child is null (which is logged), or the parent is missing or has no locker.
 */
using UnityEngine;

public class UIClickParentLocker : MonoBehaviour
{
	private string lastClickedName = string.Empty;
	
	public static bool executeClick(UnityEngine.Component child)
	{
		return true;
	}
	
	public static void clearClick(UnityEngine.Component child)
	{
		CommandsPool commandsMainMenu = Manager.Instance.GetPool("MainMenuView");
		if (commandsMainMenu == null || commandsMainMenu.Commands == null || commandsMainMenu.Commands.Count == 0)
			return;


		if(child == null)
		{
			Debug.LogError("null child Object!");
			
			return;
		}
		
		Transform tr = child.transform.parent;
		
		if(tr == null)
			return;
		
		UIClickParentLocker locker = tr.GetComponent<UIClickParentLocker>();
		
		if(locker == null)
			return;
		
		if(locker.lastClickedName == child.name)
		{
			locker.lastClickedName = string.Empty;
		}
	}
}
