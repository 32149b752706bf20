using System;
using UnityEngine;

public partial class XKeyboard
{
	/// <summary>
	/// The key pressed down this frame, or None. Mouse buttons are skipped, so clicking the screen's
	/// own buttons does not bind them.
	/// </summary>
	KeyCode FetchKey()
	{
		foreach (KeyCode kcode in Enum.GetValues(typeof(KeyCode)))
		{
			if (kcode == KeyCode.None || kcode.ToString().StartsWith("Mouse"))
				continue;
			if (Input.GetKeyDown(kcode))
				return kcode;
		}
		return KeyCode.None;
	}
}
