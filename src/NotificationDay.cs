using System;
using UnityEngine;

/// <summary>
/// One local notification of the weekly plan: the day of the week, the time ("hours:minutes") and
/// its text in several languages.
/// </summary>
[Serializable]
public class NotificationDay
{
	public DayOfWeek Day;
	public string Time;
	public NotificationMessages Messages;

	/// <summary>
	/// The text in the device's language, else in English, else the first one.
	/// </summary>
	public string GetMessage()
	{
		if (Messages == null || Messages.LocalizedMsg == null || Messages.LocalizedMsg.Count == 0)
			return string.Empty;
		NotificationMessage m = Messages.LocalizedMsg.Find(x => x.language == Application.systemLanguage);
		if (m == null)
			m = Messages.LocalizedMsg.Find(x => x.language == SystemLanguage.English);
		if (m == null)
			m = Messages.LocalizedMsg[0];
		return m.text ?? string.Empty;
	}
}
