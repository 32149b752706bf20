/*
 * A component whose OnActivateCommand handler takes a state flag and does nothing with it.
 */
using UnityEngine;

public class ActivateCommandReceiver : MonoBehaviour
{
	void OnActivateCommand(bool state)
	{
		
	}
}
