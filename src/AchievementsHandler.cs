/*
 * Reports achievement unlocks to Unity's Social API. Each Achievements value is turned into its
 * name and looked up in a static table of platform achievement ids. When the local user is
 * authenticated, the id is reported as 100 percent progress. The callback only logs whether the
 * report succeeded.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementsHandler
{
    //Names of Achievement.
    public enum Achievements
    {
        TigerHits,
        FalconSitsOnCarHood,
        HatsOff,
        SnowManBursted,
        BulbBurstSingle,
        BlownTire,
        RecordVideo,
        Doughnut,
        Wheelie,
        SideWheel,
        AirTime,
        Goal
    }


    /// <summary>
    /// Keys are the enum member names, so lookups must use ToString of the enum value; every
    /// current member has exactly one entry.
    /// </summary>
    private static Dictionary<string, string> achievementIds = new Dictionary<string, string> () {
        
        { Achievements.TigerHits.ToString (), "YOUR_ACHIEVEMENT_ID_TIGER_HITS" },
        { Achievements.FalconSitsOnCarHood.ToString (), "YOUR_ACHIEVEMENT_ID_FALCON_SITS_ON_CAR_HOOD" },
        { Achievements.HatsOff.ToString (), "YOUR_ACHIEVEMENT_ID_HATS_OFF" },
        { Achievements.SnowManBursted.ToString (), "YOUR_ACHIEVEMENT_ID_SNOW_MAN_BURSTED" },
        { Achievements.BulbBurstSingle.ToString (), "YOUR_ACHIEVEMENT_ID_BULB_BURST_SINGLE" },
        { Achievements.BlownTire.ToString (), "YOUR_ACHIEVEMENT_ID_BLOWN_TIRE" },
        { Achievements.RecordVideo.ToString (), "YOUR_ACHIEVEMENT_ID_RECORD_VIDEO" },
        { Achievements.Doughnut.ToString (), "YOUR_ACHIEVEMENT_ID_DOUGHNUT" },
        { Achievements.Wheelie.ToString (), "YOUR_ACHIEVEMENT_ID_WHEELIE" },
        { Achievements.SideWheel.ToString (), "YOUR_ACHIEVEMENT_ID_SIDE_WHEEL" },
        { Achievements.AirTime.ToString (), "YOUR_ACHIEVEMENT_ID_AIR_TIME" },
        { Achievements.Goal.ToString (), "YOUR_ACHIEVEMENT_ID_GOAL" },
    };


    //To show Unlock achieve event from plugin.
    public static void Unlock (Achievements achievementName)
    {
        string id;
        string name = achievementName.ToString ();
        // A lookup miss logs an error and stops; an entry whose id is null or empty falls to the
        // else branch below and is only logged.
        if (!achievementIds.TryGetValue (name, out id)) {
            Debug.LogError ("Can not find achievementName : " + name);
            return;
        }

        if (!string.IsNullOrEmpty (id)) {
            // When the user is not authenticated, the unlock is dropped with no log and no retry.
            if (Social.localUser.authenticated) {
                Social.ReportProgress (id, 100, UnlockCallBack);
            }
        } else {
            Debug.Log ("Achievement Id not found -- name : " + achievementName.ToString () + "  -- id : " + id);
        }
    }

    // After unlock achieve event its call for CallBack.
    private static void UnlockCallBack (bool success)
    {
        Debug.Log ("Achievement Unlocked -- Status : " + success);
    }
}
