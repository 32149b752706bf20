/*
 * Schedules a set of Android local notifications from a LocalNotifications asset and keeps their
 * ids so that the next launch can cancel them first. Start loads the asset and, three seconds
 * later, _Start loads the saved ids, cancels those notifications and schedules new ones for three
 * passes one month apart, then saves the new ids. Load must run before
 * AndroidCancelAllNotifications, which throws when the id list is null. The cancel empties the
 * list, so Save stores only the ids that ScheduleNotification appended during this run. The object
 * survives scene loads and is reachable through the static Instance that Awake sets.
 */
using UnityEngine;
using System;
using Prime31;
using System.Collections.Generic;
using LitJson;

public class LocalNotificationWrapper : MonoBehaviour
{
    static LocalNotificationWrapper()
    {
    }

    void Awake()
    {
        // Each instance overwrites Instance, so if several exist, the one that woke last is the
        // one other scripts reach.
        Instance = this;
    }
    public static LocalNotificationWrapper Instance;
    /// <summary>
    /// Ids returned by EtceteraAndroid.scheduleNotification, kept as strings so they serialize as a
    /// JSON string array; Load and AndroidCancelAllNotifications both replace the list.
    /// </summary>
    public List<string> scheduledNotifications;
    private LocalNotifications notifications;
    /// <summary>
    /// EncryptedPlayerPrefs key under which Save writes the JSON id list and Load reads it back.
    /// </summary>
    string PrefsKey = "scheduledNotificationsV2";

    void Start()
    {
        DontDestroyOnLoad(gameObject);
        ClearBadge();

        // Resources.Load gives null when no asset named notifications exists; _Start then
        // schedules nothing but still cancels the old ids and saves an empty list.
        notifications = (LocalNotifications)Resources.Load("notifications", typeof(LocalNotifications));

        Invoke("_Start", 3);
    }

    void _Start()
    {
        try
        {
            // Load has to come first, because AndroidCancelAllNotifications throws on a null list.
            Load();

            AndroidCancelAllNotifications();
            ClearBadge();
            // dt anchors the current pass; each pass moves it one month ahead.
            DateTime dt = DateTime.Now;
            DateTime currentWeek = DateTime.Now;


            if (notifications != null && notifications.AllLocalNotifications != null)
            {
                // Three passes give offsets of now, one month and two months, and the inner loops
                // run again in each pass.
                for (int i = 0; i < 3; i++)
                {
                    foreach (var n in notifications.AllLocalNotifications)
                    {
                        if (n == null)
                        {
                            continue;
                        }

                        // Week must contain an underscore followed by an integer, e.g. "W_3" gives
                        // 3 and moves currentWeek 14 days past dt; for week 1 or lower,
                        // currentWeek keeps its current value.
                        string[] resultW = n.Week.Split('_');
                        int weeknum = int.Parse(resultW[1].Trim());
                        if (weeknum > 1)
                        {
                            currentWeek = dt.AddDays((weeknum - 1) * 7);
                        }


                        foreach (var day in n.Days)
                        {
                            if (day == null) continue;

                            // The day is found from currentWeek: for example, if currentWeek is a
                            // Wednesday and day.Day is Monday, triggerTime lands five days later.
                            DateTime triggerTime = NextDayOfWeek(currentWeek, day.Day);
                            // Time is read as hours and minutes split by a colon, e.g. "18:30"; a
                            // value that doesn't parse throws, which ends the whole run in the
                            // catch below.
                            string[] result = day.Time.Split(':');
                            triggerTime = ChangeTime(triggerTime, int.Parse(result[0]), int.Parse(result[1]), 0, 0);

                            // This type string is used only in the log line that
                            // ScheduleNotification writes for an expired time.
                            string type = day.Day + "_" + n.Week;

                            // The app name is the title, the same message serves as both body and
                            // ticker text, and no extra data is sent.
                            ScheduleNotification(type, triggerTime,
                                ConfigFile.AppName,
                                day.GetMessage(),
                                day.GetMessage(),
                                string.Empty);
                        }
                    }
                    // The next pass starts one month later, and currentWeek is reset to that new
                    // anchor.
                    dt = dt.AddMonths(1);
                    currentWeek = dt;
                }
            }

            // Save runs only after every pass has completed.
            Save();
        }
        catch(Exception ex)
        {
            // Any exception above skips Save, so ids already scheduled in this run are not stored
            // for the next launch to cancel.
            Debug.LogException(ex);
        }
    }

    public DateTime NextDayOfWeek(DateTime from, DayOfWeek dayOfWeek)
    {
        // The result is on or after from: if from is a Wednesday (3) and the target is Monday (1),
        // target becomes 8 and 5 days are added; the same weekday adds 0 days.
        int start = (int)from.DayOfWeek;
        int target = (int)dayOfWeek;
        if (target < start)
            target += 7;
        return from.AddDays(target - start);
    }

    public DateTime ChangeTime(DateTime dateTime, int hours, int minutes, int seconds, int milliseconds)
    {
        // Keeps the date and Kind and replaces the time of day; the DateTime constructor throws
        // ArgumentOutOfRangeException for hours outside 0 to 23 or minutes outside 0 to 59.
        return new DateTime(
            dateTime.Year,
            dateTime.Month,
            dateTime.Day,
            hours,
            minutes,
            seconds,
            milliseconds,
            dateTime.Kind);
    }


    void OnEnable()
    {
        // Subscribed while enabled and removed in OnDisable, so the static event holds no handler
        // of a disabled or destroyed object.
        EtceteraAndroidManager.notificationReceivedEvent += notificationReceivedEvent;
    }

    void OnDisable()
    {
        EtceteraAndroidManager.notificationReceivedEvent -= notificationReceivedEvent;
    }


    #region local notifications

    public void ScheduleNotification(string type, DateTime triggerTime, string title, string msg, string tickerText = "", string extraData = "")
    {
        // A time already past is logged and dropped, so it gets no id and the list has no entry
        // for it.
        if (triggerTime < DateTime.Now)
        {
            Debug.Log("Time Expired " + triggerTime.ToString() + " type : " + type + " Msg : " + msg);
            return;
        }

        try
        {
            // The delay is truncated to whole seconds, e.g. 90.7 seconds becomes 90.
            var triggerInterval = (long)(triggerTime.Subtract(DateTime.Now).TotalSeconds);

            int id = EtceteraAndroid.scheduleNotification(triggerInterval, title, msg, tickerText, extraData, "pw_notification", "pw_notificationlarge", -1);

            // The returned id is the only handle kept for cancelling this notification later.
            scheduledNotifications.Add(id.ToString());
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    // example payload that gets passed from Android scheduled notifications and will be passed back here
    private void notificationReceivedEvent(string extraData)
    {
        Debug.Log("notificationReceivedEvent: " + extraData);
    }



    #endregion


    void ClearBadge()
    {
    }

    void Load()
    {
        // A fresh list replaces any ids held in memory, so only what was saved gets cancelled.
        scheduledNotifications = new List<string>();

        // The stored value is a JSON array of id strings; an empty or missing value leaves the
        // list empty.
        string notifications = EncryptedPlayerPrefs.GetString(PrefsKey, string.Empty);

        if (!string.IsNullOrEmpty(notifications))
        {
            List<string> list = LitJson.JsonMapper.ToObject<List<string>>(notifications);
            if (list != null)
            {
                foreach (var n in list)
                {
                    // Empty entries are dropped; the ids that remain are parsed later, in
                    // AndroidCancelAllNotifications.
                    if (!string.IsNullOrEmpty(n))
                    {
                        scheduledNotifications.Add(n);
                    }
                }
            }
        }
    }

    void Save()
    {
        string notifications = LitJson.JsonMapper.ToJson(scheduledNotifications);
        // Only a non-empty JSON string is written, and EncryptedPlayerPrefs.Save then flushes it
        // to storage.
        if (!string.IsNullOrEmpty(notifications))
        {
            EncryptedPlayerPrefs.SetString(PrefsKey, notifications);
            EncryptedPlayerPrefs.Save();
        }
    }


    void OnApplicationPause(bool paused)
    {
        ClearBadge();
    }

    void AndroidCancelAllNotifications()
    {
        // Precondition: Load must have run, since the list is null until something assigns it.
        if (scheduledNotifications == null)
        {
            throw new ArgumentNullException("AndroidCancelAllNotifications scheduled notifications list is null");
        }

        if (scheduledNotifications != null)
        {
            foreach (var n in scheduledNotifications)
            {
                int notId = -1;
                // Entries that are not integers are skipped without cancelling anything.
                if (int.TryParse(n, out notId))
                {
                    EtceteraAndroid.cancelNotification(notId);
                }
            }
        }

        // After cancelling, the list is emptied so that Save stores only ids scheduled afterwards.
        scheduledNotifications = new List<string>();
    }
}
