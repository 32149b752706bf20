/*
 * Leaderboard screen that tracks chosen time, arena, level and mode filters and lays out score
 * rows as label columns. Each filter callback copies its array into a list and starts DoRequest. A
 * mode change goes through changeModeLabels first, which shows either the levels or the times
 * selector. DoRequest clears the rows, waits two frames, stops other coroutines and starts
 * Request. AddRecord places one row of labels under the column anchors, and its last column
 * depends on the first selected mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class telvabex_leaderBoard : MonoBehaviour
{
		WWW www;

		/// <summary>
		/// Filter lists are created in OnEnable or by their callbacks, then refilled on each
		/// change.
		/// </summary>
		List<string> selectedTime;
		List<string> selectedArena;
		List<string> selectedLevel;
		List<string> selectedMode;
		public GameObject loading;

		public GameObject levels;
		public GameObject times;
		public float cellHeight;
		/// <summary>
		/// Row anchors: AddRecord reads indices 0 through 5, so six entries are needed.
		/// </summary>
		public Transform[] colomns;
		/// <summary>
		/// Rows added since the last ClearRecords; this sets the rank text and the vertical offset.
		/// </summary>
		private int recordsCount;
		/// <summary>
		/// One leaderboard row: player name, score and the filter values it was set under.
		/// </summary>
		public class ScoreRecord
		{
				public string name;
				public float score;
				public string mode;
				public string arena;
				public string level;
				public string time;
		}

		/// <summary>
		/// Reply holding a success flag and the score rows.
		/// </summary>
		public class ScoreReplay
		{
				public bool succeed;
				public ScoreRecord[] scores;
		}

		// Use this for initialization
		void Start ()
		{
				loading.SetActiveRecursively (false);
		}

		void OnEnable ()
		{
				if (selectedTime == null) {
						selectedTime = new List<string> ();			
				}
				if (selectedArena == null) {
						selectedArena = new List<string> ();			
				}
				if (selectedLevel == null) {
						selectedLevel = new List<string> ();			
				}
				if (selectedMode == null) {
						selectedMode = new List<string> ();			
				}
		}

		void onTimeChanged (string[] times)
		{
				// Ignored while changeModeLabels is swapping the selectors.
				if (isChangeModeLabels) {
						return;
				}
				Debug.Log ("onTimeChanged to " + times);
				if (selectedTime == null) {
						selectedTime = new List<string> ();
				}
				selectedTime.Clear ();
				foreach (string temp in times) {
						selectedTime.Add (temp);
				}
				StartCoroutine ("DoRequest");
		}

		void onArenaChanged (string[] arenas)
		{
				Debug.Log ("onArenaChanged to " + arenas);
				if (selectedArena == null) {
						selectedArena = new List<string> ();
				}
				selectedArena.Clear ();
				foreach (string temp in arenas) {
						selectedArena.Add (temp);
				}
				// Not guarded by isChangeModeLabels, unlike the time and level callbacks.
				StartCoroutine ("DoRequest");
		}

		void onLevelChanged (string[] levels)
		{
				if (isChangeModeLabels) {
						return;
				}
				Debug.Log ("onLevelChanged to " + levels);
				if (selectedLevel == null) {
						selectedLevel = new List<string> ();
				}
				selectedLevel.Clear ();
				foreach (string temp in levels) {
						selectedLevel.Add (temp);
				}
				StartCoroutine ("DoRequest");
		}

		bool isChangeModeLabels=false;
		IEnumerator changeModeLabels ()
		{
				// While set, time and level callbacks return early.
				isChangeModeLabels = true;
				yield return new WaitForEndOfFrame ();
				// Reads the first mode only, so selectedMode must not be empty. Any mode other
				// than path or time leaves both selectors as they were.
				if (selectedMode [0].ToLower ()== "path") {
						levels.SetActiveRecursively (true);
						times.SetActiveRecursively (false);
				} else if (selectedMode [0].ToLower ()== "time") {
						levels.SetActiveRecursively (false);
						times.SetActiveRecursively (true);

				}
				isChangeModeLabels = false;
				StartCoroutine ("DoRequest");
		}

		void onModeChanged (string[] modes)
		{
				Debug.Log ("onModeChanged to " + modes);

				if (selectedMode == null) {
						selectedMode = new List<string> ();
				}
				selectedMode.Clear ();
				foreach (string temp in modes) {
						selectedMode.Add (temp);
				}
				StartCoroutine ("changeModeLabels");
		}

		IEnumerator DoRequest ()
		{
				ClearRecords ();
				// Destroy takes effect later in the frame, so these waits let the old rows go
				// before new ones arrive.
				yield return new WaitForEndOfFrame ();
				yield return new WaitForEndOfFrame ();
				// Stops every coroutine started before this point, including other waiting
				// DoRequest runs, so rapid filter changes collapse into one Request.
				StopAllCoroutines ();

				StartCoroutine ("Request");

		}

		IEnumerator Request ()
		{
				yield break;
	}

	private void ClearRecords()
	{
				// Rows are created under this fixed child path; a missing path leaves players
				// null.
				Transform players = base.transform.Find ("Camera/Anchor/Panel/window/playersView/Anchor/players");
		foreach (Transform child in players)
		{
			UnityEngine.Object.Destroy(child.gameObject);
		}
		this.recordsCount = 0;
	}

	private void AddRecord(Transform parent, ScoreRecord sr)
	{
		// The prefab is loaded from Resources on every call.
		GameObject labelPrefab = Resources.Load("leaderBoardLabel") as GameObject;
		this.recordsCount++;
		Vector3 labelPosition = this.colomns[0].position;
		Vector3 localScale = labelPrefab.transform.localScale;
		// recordsCount is already incremented, so row n sits (n - 1) * cellHeight below the
		// anchor; with cellHeight 30, the third row is 60 lower.
		labelPosition.y -= (float)(this.recordsCount - 1) * this.cellHeight;
		GameObject rankLabel = (GameObject)UnityEngine.Object.Instantiate(labelPrefab, labelPosition, Quaternion.identity);
		rankLabel.GetComponent<UILabel>().text = this.recordsCount.ToString();
		rankLabel.transform.parent = parent;
		// Setting parent keeps the world scale, so the prefab's scale is applied again as the
		// local scale.
		rankLabel.transform.localScale = localScale;

				 labelPosition = this.colomns[1].position;
				 localScale = labelPrefab.transform.localScale;
				labelPosition.y -= (float)(this.recordsCount - 1) * this.cellHeight;
				GameObject nameLabel = (GameObject)UnityEngine.Object.Instantiate(labelPrefab, labelPosition, Quaternion.identity);
			
				nameLabel.GetComponent<UILabel>().text = sr.name;
				nameLabel.transform.parent = parent;
				nameLabel.transform.localScale = localScale;
				 labelPosition = this.colomns[2].position;
				 localScale = labelPrefab.transform.localScale;
				labelPosition.y -= (float)(this.recordsCount - 1) * this.cellHeight;
			
				GameObject scoreLabel = (GameObject)UnityEngine.Object.Instantiate(labelPrefab, labelPosition, Quaternion.identity);
				scoreLabel.GetComponent<UILabel>().text = sr.score.ToString();
				scoreLabel.transform.parent = parent;
				scoreLabel.transform.localScale = localScale;
				 labelPosition = this.colomns[3].position;
				 localScale = labelPrefab.transform.localScale;
				labelPosition.y -= (float)(this.recordsCount - 1) * this.cellHeight;
			
				GameObject modeLabel = (GameObject)UnityEngine.Object.Instantiate(labelPrefab, labelPosition, Quaternion.identity);
				modeLabel.GetComponent<UILabel>().text = sr.mode;
				modeLabel.transform.parent = parent;
				modeLabel.transform.localScale = localScale;
				 labelPosition = this.colomns[4].position;
				 localScale = labelPrefab.transform.localScale;
				labelPosition.y -= (float)(this.recordsCount - 1) * this.cellHeight;
				GameObject arenaLabel = (GameObject)UnityEngine.Object.Instantiate(labelPrefab, labelPosition, Quaternion.identity);
			
				arenaLabel.GetComponent<UILabel>().text = sr.arena;
				arenaLabel.transform.parent = parent;
				arenaLabel.transform.localScale = localScale;
				labelPosition = this.colomns[5].position;
		localScale = labelPrefab.transform.localScale;
		labelPosition.y -= (float)(this.recordsCount - 1) * this.cellHeight;
			
		// Compared exactly, without lowercasing; any other mode gets no sixth label.
		if (this.selectedMode[0] == "path")
		{
						GameObject levelLabel = (GameObject)UnityEngine.Object.Instantiate(labelPrefab, labelPosition, Quaternion.identity);
			
			levelLabel.GetComponent<UILabel>().text = sr.level;
			levelLabel.transform.parent = parent;
			levelLabel.transform.localScale = localScale;
		}
		else if (this.selectedMode[0] == "time")
		{
						GameObject timeLabel = (GameObject)UnityEngine.Object.Instantiate(labelPrefab, labelPosition, Quaternion.identity);
			
			timeLabel.GetComponent<UILabel>().text = sr.time;
			timeLabel.transform.parent = parent;
			timeLabel.transform.localScale = localScale;
		}

	}

		/// <summary>
		/// Orders rows by descending score for sorting: for scores 10 and 20, Compare(10, 20) is 1,
		/// so 20 comes first.
		/// </summary>
		public static int Compare (ScoreRecord x, ScoreRecord y)
		{
				int result = y.score.CompareTo (x.score);
				return result;
		}
}
