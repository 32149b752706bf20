/*
 * Shows a leaderboard that polls a server for score JSON, caches the reply text in
 * PlayerPrefsWrapper and keeps one child row object per score for the selected difficulty.
 * OnEnable starts the DoFill coroutine, which posts the locally stored counts and calls DoFilling
 * when a new reply arrives. DoFilling parses the reply into ScoreReplay, picks the array for
 * Difficulty and creates, reuses or destroys child rows to match it. Each frame, Update rewrites
 * the labels from the shared scores array and slides each row toward its slot. Setting Difficulty
 * or HideRows to a different value also re-runs DoFilling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class LeaderBoardView : MonoBehaviour {
    public GameObject leaderBoardItemIcon;
    public UIGridSelected grid;
    public UIDraggableCamera viewCamera;
    public UILabel rankLabel;
    public Vector3 scale = Vector3.one;

    public Transform rootForBounds;

    public bool hideRows;
    /// <summary>
    /// Offset between rows: row i targets local position (-i * cellSize.x, -i * cellSize.y).
    /// </summary>
    public Vector2 cellSize;

    public Color playerEasyItemColor = Color.green;
    public Color playerMediumItemColor = Color.yellow;
    public Color playerHardItemColor = Color.red;
    public Color notPlayerItemColor = Color.white;

    /// <summary>
    /// Sent to the server as the "limit" form field.
    /// </summary>
    public int rowsCount = 10;

    private string difficulty = "Easy";
    /// <summary>
    /// "Easy" and "Medium" pick their own arrays; DoFilling treats any other value as hard.
    /// </summary>
    public string Difficulty {
        get { return difficulty; }
        set {
            if(difficulty != value) {
                difficulty = value;
                DoFilling();
            }
        }
    }

    GuiManager gui;
    string downloadedScoresText = string.Empty;
    string downloadedDifficultyText = string.Empty;

    /// <summary>
    /// When true, DoFilling updates only rankLabel and removes every child row.
    /// </summary>
    public bool HideRows {
        get { return hideRows; }
        set {
            if(hideRows != value) {
                hideRows = value;
                DoFilling();
            }
        }
    }

    /// <summary>
    /// Assigned at the end of Start, after the cached reply has been used to build rows.
    /// </summary>
    internal static LeaderBoardView instance;

    void Start () {
        Debug.LogError("============================ not used ============================= ???");

        Difficulty = difficulty;

        // Restores the last cached reply, so rows can be built before the first download finishes.
        downloadedScoresText = PlayerPrefsWrapper.GetString("DownloadedScoresText", string.Empty);
        downloadedDifficultyText = PlayerPrefsWrapper.GetString("DownloadedDifficultyText", string.Empty);

        utiles.ClearChildren(transform);
        if(!string.IsNullOrEmpty(downloadedScoresText)) {
            DoFilling();
        }

        instance = this;
    }

    void OnEnable() {
        // Started by name so that StopCoroutine("DoFill") can stop it; DoFill restarts itself the
        // same way.
        StartCoroutine("DoFill");
    }

    void OnDisable() {
        StopCoroutine("DoFill");
    }

    bool hostsAreChanged(NetworkLobby lobby) {
        return true;
    }

    void Update () {
        for(int i = 0; i < transform.childCount; i++) {
            GameObject item = transform.GetChild(i).gameObject;

            ScoreRecord record;
            UILabel label;

            // Only rows that have a matching score get their labels rewritten; names over 10
            // characters are cut in the stored record.
            if(scores != null && scores.Length > i) {
                record = scores[i];
                if(record.name.Length > 10)
                    record.name = record.name.Remove(10);

                label = utiles.findChildByName<UILabel>(item, "scoreLabel", false);
                label.text = "" + record.score;

                label = utiles.findChildByName<UILabel>(item, "playerlabel", false);
                label.text = "" + record.name;

                label = utiles.findChildByName<UILabel>(item, "idLabel", false);
                label.text = "" + (i + 1);
            }

            // With i = 2 and cellSize (0, 40), the target is (0, -80); MoveTowards moves at most
            // Time.deltaTime units per frame, which is about one unit per second.
            Vector3 toPosition = Vector3.zero;
            toPosition.x -= i * cellSize.x;
            toPosition.y -= i * cellSize.y;
            item.transform.localPosition = Vector3.MoveTowards(item.transform.localPosition, toPosition, Time.deltaTime);

            UIDragCamera drag = item.GetComponent<UIDragCamera>();
            if(drag) {
                drag.draggableCamera = viewCamera;
                drag.draggableCamera.rootForBounds = rootForBounds;
            }
        }
    }

    IEnumerator DoFill() {
        int easyCount = PlayerPrefsWrapper.GetInt("ConeEasyCount", 0);
        int mediumCount = PlayerPrefsWrapper.GetInt("ConeMediumCount", 0);
        int hardCount = PlayerPrefsWrapper.GetInt("ConeHardCount", 0);
        int multiCount = PlayerPrefsWrapper.GetInt("ConeMultiCount", 0);

        // Uses integer division: easy 25, medium 12, hard 7, multi 3 gives 2 + 2 + 2 + 1 = 7.
        int score = easyCount / 10 + mediumCount / 5 + hardCount / 3 + multiCount / 2;

        WWWForm form = new WWWForm();

        form.AddField("app", "Telvabex");
        form.AddField("score", score);

        form.AddField("easy_score", easyCount);
        form.AddField("medium_score", mediumCount);
        form.AddField("hard_score", hardCount);
        form.AddField("multi_score", multiCount);

        form.AddField("limit", rowsCount);

        form.AddField("bundle", GameConfig.bundleIdentifier);
        form.AddField("version", 3);
        www = RequestManager.Get(ConfigFile.SERVER_URL + "GetScore5", form);

        yield return www;

        // A reply is used only if it finished without error and is non-empty. It must also differ
        // from the cached text, or the difficulty must have changed since the last fill.
        if(www != null && www.isDone && string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text) && (!www.text.Equals(downloadedScoresText) || downloadedDifficultyText != difficulty)) {
            downloadedScoresText = www.text;
            PlayerPrefsWrapper.SetString("DownloadedScoresText", downloadedScoresText);
            PlayerPrefsWrapper.SetString("DownloadedDifficultyText", downloadedDifficultyText);

            downloadedDifficultyText = difficulty;
            DoFilling();
            // Waits until the end of the frame before the request field is cleared and the pause
            // begins.
            yield return new WaitForEndOfFrame();
        }

        www = null;

        // After a two-second pause the coroutine starts a new copy of itself, so polling continues
        // until OnDisable stops it.
        yield return new WaitForSeconds(2.0f);

        StartCoroutine("DoFill");
    }

    /// <summary>
    /// JsonMapper fills these fields by name from the reply's first line; DoFilling reads only the
    /// easy, medium and hard ranks and arrays.
    /// </summary>
    public class ScoreReplay
    {
        public bool succeed;
        public int rank;
        public int easy_rank;
        public int medium_rank;
        public int hard_rank;
        public int multi_rank;
        public int overall_rank;
        public int country_rank;
        public int day_rank;
        public int week_rank;
        public int month_rank;
        public int competition_rank;
        public string country_code;
        public ScoreRecord[] easy_scores;
        public ScoreRecord[] medium_scores;
        public ScoreRecord[] hard_scores;
        public ScoreRecord[] multi_scores;
        public ScoreRecord[] overall_scores;
        public ScoreRecord[] country_scores;
        public ScoreRecord[] day_scores;
        public ScoreRecord[] week_scores;
        public ScoreRecord[] month_scores;
        public ScoreRecord[] competition_scores;
    }


    /// <summary>
    /// One leaderboard row; guid is compared with ConfigFile.UserId to colour the player's own row.
    /// </summary>
    public class ScoreRecord
    {
        public string name;
        public int score;
        public string guid;
        public string country_code;
    }

    private WWW www;

    /// <summary>
    /// Shared between DoFilling, which sets it, and Update, which rewrites labels from it every
    /// frame.
    /// </summary>
    private ScoreRecord[] scores;

    void DoFilling() {
        leaderBoardDifficultyButton.DoSelect();

        // With no reply yet, the loading indicator is shown unless rows are hidden, and nothing
        // else changes.
        if(string.IsNullOrEmpty(downloadedScoresText)) {
            if(!HideRows)
                GuiManager.ShowLoadingTopPlayers(gameObject);

            return;
        }

        GuiManager.DestroyLastProgress();

        downloadedDifficultyText = difficulty;
        try {

            string player_uid = ConfigFile.UserId;

            // Only the text before the first newline is parsed.
            string[] lines = downloadedScoresText.Split('\n');
            ScoreReplay replay = JsonMapper.ToObject<ScoreReplay>(lines[0]);

            scores = replay.easy_scores;
            int rank = replay.easy_rank;
            Color playerItemColor = playerEasyItemColor;
            if(difficulty != "Easy") {
                if(difficulty == "Medium") {
                    scores = replay.medium_scores;
                    playerItemColor = playerMediumItemColor;
                    rank = replay.medium_rank;
                } else {
                    scores = replay.hard_scores;
                    playerItemColor = playerHardItemColor;
                    rank = replay.hard_rank;
                }
            }

            if(rankLabel) {
                rankLabel.text = "Your Rank: " + rank ;
                rankLabel.color = playerItemColor;
            }

            if(hideRows) {
                utiles.ClearChildren(transform);
                return;
            }

            // Rows are matched to children by index: existing children are reused, and the prefab
            // is instantiated only when there are more scores than children.
            for(int i = 0; i < scores.Length; i++) {
                ScoreRecord record = scores[i];
                bool isPlayer = player_uid == record.guid;
                if(record.name.Length > 10)
                    record.name = record.name.Remove(10);

                Vector3 toPosition = Vector3.zero;
                // Each row gets the prefab's scale, whether the row is new or reused.
                Vector3 toScale = leaderBoardItemIcon.transform.localScale;

                GameObject item = null;
                if(i >= transform.childCount)
                    item = (GameObject)Instantiate(leaderBoardItemIcon, toPosition, Quaternion.identity);
                else
                    item = transform.GetChild(i).gameObject;

                UILabel label = utiles.findChildByName<UILabel>(item, "scoreLabel", false);
                label.text = "" + record.score;
                label.color = isPlayer ? playerItemColor : notPlayerItemColor;

                label = utiles.findChildByName<UILabel>(item, "playerlabel", false);
                label.text = "" + record.name;
                label.color = isPlayer ? playerItemColor : notPlayerItemColor;

                label = utiles.findChildByName<UILabel>(item, "idLabel", false);
                label.text = "" + (i + 1);
                label.color = isPlayer ? playerItemColor : notPlayerItemColor;

                UITextureDynamic texture = utiles.findChildByName<UITextureDynamic>(item, "flag", false);

                // Sets the default flag first, then replaces it when the record has a country
                // code.
                texture.File = "flags/flag_" + ConfigFile.defaultFlag;

                if(!string.IsNullOrEmpty(record.country_code))
                    texture.File = "flags/flag_" + record.country_code;

                item.name = "player_" + i;
                item.transform.parent = this.transform;

                // The row starts at the local origin; Update then slides it toward its offset
                // slot.
                item.transform.localPosition = toPosition;
                item.transform.localScale = toScale;

                UIDragCamera drag = item.GetComponent<UIDragCamera>();
                if(drag) {
                    drag.draggableCamera = viewCamera;
                    drag.draggableCamera.rootForBounds = rootForBounds;
                }
            }
            // Removes surplus rows from the end: with 10 children and 7 scores, the children at
            // indices 9, 8 and 7 are destroyed.
            while(transform.childCount > scores.Length)
                DestroyImmediate(transform.GetChild(transform.childCount - 1).gameObject, true);
        } catch(Exception e) {
            Debug.LogError(e.Message);
        }
    }
}
