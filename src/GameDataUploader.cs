/*
 * Uploads a profile's recorded action file to the server and applies the totals that come back. A
 * GameDataUploader needs Profile set, and its Start coroutine waits for any other upload and any
 * write in progress. It then flushes the profile, reads the whole .data file into memory and posts
 * it along with the user's credentials. On an empty file, a read error, a transport error or a
 * reply it cannot parse, it calls OnFailed and destroys itself; after a transport or parse error
 * it also saves the current profile. On success it deletes the file, passes the parsed
 * PostGameDataReturn to GameData, starts the dune and race highscore fetchers and calls OnSucceed.
 */
using UnityEngine;

using System;
using System.IO;

using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Shape of the first JSON line of the PostGameData reply. LitJson fills it by field name, so the
/// fields must keep the server's key spelling.
/// </summary>
public class PostGameDataReturn
{
    public int score;
    public int day_score;
    public int week_score;
    public int month_score;
    public int easy_score;
    public int hard_score;
    public int medium_score;
    public int multi_score;

    public int competition_score;
	
	public Achivements achivements;

    public bool need_avatar;

    public int gold_medals;
    public int silver_medals;
    public int bronze_medals;

    public int ad_video_watched_max;

    public int rank;
    /// <summary>
    /// A non-empty Error makes Start skip SetData, but the upload still counts as succeeded.
    /// </summary>
    public string Error;
}
/// <summary>
/// Achievement counters nested in the reply, filled by field name, so names such as _360_1 and
/// done_Wheelie must match the JSON keys exactly.
/// </summary>
public class Achivements
{
    public Dictionary<string, int> car_ad_video_watched = new Dictionary<string, int>();
    public Dictionary<string, int> share_clicked = new Dictionary<string, int>();

    public string userID = string.Empty;

    public bool done_goal;

    public int goal_count;
    public int easy_cones;
    public int medium_cones;
    public int hard_cones;
    public int multi_cones;
    public int fire_drift_solo;
    public int fire_drift_multi;
    public int fire_drift_multi_5;
    public int _360_1;
    public int _360_10;
    public int _360_20;
    public int _360_50;
    public int wheelie_v1;
    public double wheelie;
    public int wheelie_1;
    public int wheelie_2;
    public int wheelie_3;
    public int wheelie_4;
    public int wheelie_front;
    public int wheelie_rear;
    public int wheelie_side;
    public int one_tyres_burst;
    public int two_tyres_burst;
    public int four_tyres_burst;
    public int airport_burst_1;
    public int airport_burst_5;
    public int airport_burst_20;
    public int airport_burst_200;
    public int video_recorded;
    public int credit_visit;
    public int nos_used;
    public double dune;
    public int smoke_used;
    public int effect_used;
    public int ad_video_watched;
    public int ad_video_watched_v1;
    public int profile_page_visited;
    public int application_started;
    public bool failed;
    public int snowman_hit;
    public int snowman_hat_off;
    public int dune_5_seconds;
    public int dune_4_seconds;
    public int dune_3_seconds;
    public int dune_2_seconds;
    public int dune_1_seconds;
    public int falcon_sits_on_car_hood;
    public int tiger_hits;
    public double race;
    public double race2;
    public double air_time_best;
    public double air_time_total;
    public int supply_used;
    public int moga_play;

    public bool done_TigerHits;
    public bool done_FalconSitsOnCarHood;
    public bool done_HatsOff;
    public bool done_SnowManBursted;
    public bool done_BulbBurstSingle;
    public bool done_BlownTire;
    public bool done_RecordVideo;
    public bool done_Doughnut;
    public bool done_AirTime;
    public bool done_Wheelie;
    public bool done_SideWheel;
	
	public Dictionary<string,int> items;

	public SessionAchivements session;
}

public class SessionAchivements
{
}

public class GameDataUploader : MonoBehaviour
{
    /// <summary>
    /// Start invokes one of these on each of its exit paths without a null check, so both must be
    /// assigned before Start runs.
    /// </summary>
    public Action OnSucceed;
    public Action OnFailed;

    /// <summary>
    /// Must be set before Start runs. It supplies the Uploading and Writing flags, the Guid used in
    /// the file name and the FileSize and TotalUploaded counters.
    /// </summary>
    public GameData Profile;

    // Use this for initialization
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(0.2f);

        // Uploading serves as a lock shared between uploaders. The final check and the assignment
        // below happen in the same frame, so two coroutines on the main thread cannot both take
        // it.
        while (Profile.Uploading)
            yield return new WaitForSeconds(1f);

        Profile.Uploading = true;

        // Waits until no write is in progress, so the file is flushed and closed only between
        // writes.
        while(Profile.Writing)
            yield return new WaitForSeconds(0.1f);

        Profile.FlushAndClose();

        string url = ConfigFile.SERVER_URL + "PostGameData";
        byte[] bytes = null;

        BinaryReader reader = null;

        try
        {
            // The file is persistentDataPath/Guid.data. FileMode.Open throws if the file is
            // missing, and the catch below treats that as a failed upload.
            var df = new FileStream(Application.persistentDataPath + "/" + Profile.Guid + ".data", FileMode.Open);

            Profile.FileSize = df.Length;

            // An empty file fails without sending anything. The stream is closed directly because
            // reader has not been created yet.
            if (Profile.FileSize == 0)
            {
                df.Close();
                Debug.LogError("Empty File");
                OnFailed();
                Destroy(gameObject);
                yield break;
            }

            reader = new BinaryReader(df);

            // Reads the whole file in one call. The int cast limits this to files under 2 GB.
            bytes = reader.ReadBytes((int)df.Length);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);

            OnFailed();
            Destroy(gameObject);

            // reader is non-null only when the failure came after it was created, so closing it is
            // conditional.
            if (reader != null)
                reader.Close();
            yield break;
        }
        try
        {
            // Closing the BinaryReader also closes the FileStream. A failure here is only logged
            // because the bytes are already in memory.
            reader.Close();
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
        WWWForm form = new WWWForm();
        // A failure while building the form is logged, and the request is still sent with whatever
        // fields were added.
        try
        {
            form.AddField("user", ConfigFile.UserId);
            form.AddField("accessToken", ConfigFile.UserToken);
            form.AddField("userName", PlayerPrefsWrapper.GetString("playerName", string.Empty));
            form.AddField("guid", PlayerPrefsWrapper.GetString("GUI", string.Empty));
            form.AddField("version", 20);
            form.AddField("bundle", GameConfig.bundleIdentifier);
            form.AddField("deviceModel", SystemInfo.deviceModel);

            form.AddBinaryData("actions", bytes);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }

        WWW w = RequestManager.Get(url, form);

        // Yielding on the WWW resumes this coroutine once the request has completed.
        yield return w;
        
        // On a transport error the .data file is left in place and the current profile is saved
        // before exiting.
        if (!string.IsNullOrEmpty(w.error))
        {
            Debug.LogError("Game data uploader error : " + w.error);

            OnFailed();
            Destroy(gameObject);

            GameData.Current.SaveProfile();
            yield break;
        }
        else
        {
            try
            {
                // The file is deleted as soon as the server reports no error and before the reply
                // is parsed, so these actions are removed even if parsing below fails.
                File.Delete(Application.persistentDataPath + "/" + Profile.Guid + ".data");
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        PostGameDataReturn D = null;
        try
        {
            // Only the first line of the reply is parsed. For example, a body of '{...}' followed
            // by a newline and more text yields just '{...}'.
            D = LitJson.JsonMapper.ToObject<PostGameDataReturn>(w.text.Split(new char[] { '\n' })[0]);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);

            OnFailed();
            Destroy(gameObject);

            GameData.Current.SaveProfile();
            yield break;
        }

        if (string.IsNullOrEmpty(D.Error))
        {
            GameData.Current.SetData(D);
        }

        // These helper objects are not stored anywhere here; their GetDuneHighscore and
        // GetRaceHighscore components run on their own.
        GameObject raceScoreGetter = new GameObject();
        GameObject duneScoreGetter = new GameObject();
        duneScoreGetter.name = "(selfdestruct)dunescoregetter";
        raceScoreGetter.name = "(selfdestruct)racescoregetter";
        duneScoreGetter.AddComponent<GetDuneHighscore>();
        raceScoreGetter.AddComponent<GetRaceHighscore>();

        // Adds the byte count of this successful upload to the running total.
        Profile.TotalUploaded += bytes.Length;
        OnSucceed();
        Destroy(gameObject);
        Debug.Log("Uploading Data Succeed");
    }

    /// <summary>
    /// Shape of the first JSON line of the avatar endpoint's reply.
    /// </summary>
    private class UploadAvaterReturn
    {
        public string Message;
        public string Error;
    }
	
    /// <summary>
    /// Posts the signed-in player's avatar as a JPEG. It runs only when a local user is
    /// authenticated and has an image.
    /// </summary>
    IEnumerator uploadImage()
    {
        if (Social.localUser.authenticated)
        {
            if (Social.localUser.image != null)
            {
                string url = ConfigFile.SERVER_URL + "post_avatar.jsp";

                WWWForm form = new WWWForm();
                form.AddField("userID", ConfigFile.UserId);
                form.AddField("accessToken", ConfigFile.UserToken);
				form.AddField("bundle", GameConfig.bundleIdentifier);
                Debug.Log("GAMEDATAUPLOADER : POSTING AVATAR");

                // Images 76 pixels or smaller in either dimension are not attached, and the
                // request below is then sent without an image.
                if( Social.localUser.image != null && Social.localUser.image.width > 76 && Social.localUser.image.height > 76)
                {
                    Debug.Log("Posting avatar : width = " + Social.localUser.image.width + " height = " + Social.localUser.image.height);

                    byte[] image = Social.localUser.image.EncodeToJPG();

                    // The stored byte length of the last JPEG acts as a change check. An equal
                    // length skips the upload entirely, so a new avatar that encodes to the same
                    // size is not sent.
                    int savedAvatarSize = EncryptedPlayerPrefs.GetInt("AvatarSize");

                    if (savedAvatarSize == image.Length)
                        yield break;

                    form.AddBinaryData("image", image);
                    EncryptedPlayerPrefs.SetInt("AvatarSize", image.Length);
                }
                else {
                    Debug.Log("Posting avatar : NOT UPLOADING EITHER IMAGE IS NULL OR LESS THAN 76");
                }
                

                WWW w = RequestManager.Get(url, form);

                yield return w;

                if (!string.IsNullOrEmpty(w.error))
                {
                    Debug.LogError(w.error);
                }
                else
                {
                    // Parses only the first reply line; a returned Error is logged and otherwise
                    // ignored.
                    var obj = LitJson.JsonMapper.ToObject<UploadAvaterReturn>(w.text.Split(new char[] { '\n' })[0]);

                    if (!string.IsNullOrEmpty(obj.Error))
                    {
                        Debug.LogError(obj.Error);
                    }
                }

                yield return null;
            }
        }
    }
}
