/*
 * Game action with type id 26 and no data or behaviour of its own.
 */
using UnityEngine;

public class TiggerCarAction : GameAction
{
	public TiggerCarAction()
	{
		TypeId = 26;
	}
}
