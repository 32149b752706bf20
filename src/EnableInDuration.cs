/*
 * Shows a GameObject only during a daily local-time window given as "HH:mm" strings. Start parses
 * both bounds, hides the object and shows it if now lies inside. Update rechecks every three
 * seconds but only ever turns it on.
 */
using UnityEngine;
using System;

public class EnableInDuration : MonoBehaviour {
    public GameObject go;

    public string from;
    public string to;

    private TimeSpan fromTime;
    private TimeSpan toTime;

    float elapsed = 0.0f;
    
	void Start () {
        try
        {
            from = from.Trim();
            // For "09:30" this gives 09:30:00. A missing colon or a non-number throws and skips
            // the rest.
            string[] fromTimes = from.Split(':');
            int fromhour = int.Parse(fromTimes[0]);
            int frommins = int.Parse(fromTimes[1]);

            fromTime = new TimeSpan(fromhour, frommins, 0);

            to = to.Trim();            
            string[] toTimes = to.Split(':');
            int tohour = int.Parse(toTimes[0]);
            int tomins = int.Parse(toTimes[1]);

            toTime = new TimeSpan(tohour, tomins, 0);

            go.SetActive(false);

            // Both bounds are inclusive. A window crossing midnight, like 22:00 to 02:00, never
            // matches.
            if (DateTime.Now.TimeOfDay.CompareTo(fromTime) >= 0)
            {
                if(DateTime.Now.TimeOfDay.CompareTo(toTime) <= 0)
                {
                    go.SetActive(true);
                }
            }
        }
        catch(Exception e)
        {
            Debug.LogException(e);
        }
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < 3.0f)
        {
            return;
        }
        else
        {
            elapsed = 0.0f;
        }

        if(go != null && !go.activeSelf)
        {
            DateTime now = DateTime.Now;
            TimeSpan nowTime = now.TimeOfDay;
            if(nowTime.CompareTo(fromTime) >= 0)
            {
                if (DateTime.Now.TimeOfDay.CompareTo(toTime) <= 0)
                {
                    go.SetActive(true);
                }
            }
        }
    }
}
