/*
 * Serializable data for the notifications asset: each LocalNotificationData names a week, whose
 * number after an underscore LocalNotificationWrapper reads, and lists the days it schedules.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class NotificationMessage
{
    public SystemLanguage language;
    public string text;
}

[System.Serializable]
public class NotificationMessages
{
    public List<NotificationMessage> LocalizedMsg;
}

[System.Serializable]
public class LocalNotificationData
{
    public string Week;
    public List<NotificationDay> Days;
}

public class LocalNotifications : ScriptableObject
{
    public List<LocalNotificationData> AllLocalNotifications;
}
