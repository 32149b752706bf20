/*
 * Polls a support server for chat messages on a timer and shows them in a scrolling list built
 * from a small pool of reused icons. Update counts up to updateInterval and then starts
 * SendUserText. SendUserText posts the player's details, the number of messages held and any text
 * queued by DoSend, then merges the reply into supportMessages. Each message is preceded by null
 * slots for its extra lines, so list positions stand for display rows. Drag turns scroll movement
 * into the first shown index and rotates the icon pool, and updateMessagesList then fills and
 * places the icons from that index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SupportChatView : MonoBehaviour
{
		/// <summary>
		/// Assigned in Awake, so it refers to the most recently awakened view.
		/// </summary>
		public static SupportChatView instance;

		public string DownLoadedText;

		private GuiManager gui;
		public class SupportMessage
		{
				public string Message;
				public string Time;
				public string AdminName;
				/// <summary>
				/// Time from the reply read as milliseconds and divided by 1000; it is 0 when the
				/// text does not parse.
				/// </summary>
				public long TimeInSeconds;
				/// <summary>
				/// Extra rows this message takes, measured by rendering it into the first icon and
				/// subtracting one.
				/// </summary>
				public int linesCount;
				/// <summary>
				/// Sum of linesCount over every earlier message, used to push this icon down past
				/// their extra rows.
				/// </summary>
				public int previewsLines;
		}

		/// <summary>
		/// Shape of the server's JSON reply; LitJson fills these public fields by matching key
		/// names.
		/// </summary>
		private class SupportRespond
		{
				public SupportMessage[] Messages;
				public int NextUpdate;
				public bool Reset;
				public string Error;
		}

		public List<SupportChatIcon> children = new List<SupportChatIcon> ();
		private string userInputMsg = string.Empty;

		/// <summary>
		/// Each message comes after linesCount null slots, so count includes this padding while
		/// realCount does not.
		/// </summary>
		public List<SupportMessage> supportMessages = new List<SupportMessage> ();
		public UIInputDynamic userInput;
		public int count = 100;
		/// <summary>
		/// First list position shown; Drag keeps it between 0 and count - rowsCount.
		/// </summary>
		public int index = 0;
		public int realCount;
		public int rowsCount = 5;
		public float updateTimer = 0.0f;
		public float updateInterval = 5.0f;
		public GameObject iconPrefab;
		public Vector3 cellSize;
		public Vector2 uiScale = Vector2.one;
		/// <summary>
		/// True while a request runs; Update starts no new one until SendUserText clears it.
		/// </summary>
		private bool downloadingNews = false;

		private void Awake ()
		{
				instance = this;
				// Starting at the interval makes the first Update poll at once.
				updateTimer = updateInterval;
				StartCoroutine (NetworkLobby.getServerTime ());
		}

		private void Start ()
		{
				foreach (SupportChatIcon tr in GetComponentsInChildren<SupportChatIcon>()) {
						DestroyImmediate (tr.gameObject, true);
				}
				children.Clear ();

				// Two more icons than visible rows are made, and every icon's UIPanel is removed.
				for (int i = 0; i < rowsCount + 2; i++) {
						GameObject go = Instantiate (iconPrefab) as GameObject;
						go.name = iconPrefab.name + (i + 1).ToString ();
						go.transform.parent = transform;
						go.transform.localPosition = new Vector3 (cellSize.x, -cellSize.y * i, 0);
						children.Add (go.GetComponent<SupportChatIcon> ());
						UIPanel panel = go.GetComponent<UIPanel> ();
						if (panel) {
								DestroyImmediate (go.GetComponent<UIPanel> (), true);
						}
				}
		}

		private void OnEnable ()
		{
				updateTimer = updateInterval;
				// Cleared so that polling resumes even if an earlier request never reached the end
				// of SendUserText.
				downloadingNews = false;
		}

		private void OnDisable ()
		{
				StopCoroutine ("SendUserText");
		}

		private void DoSend ()
		{
				if (!string.IsNullOrEmpty (userInput.text)) {
						userInputMsg = userInput.text;
						userInput.text = string.Empty;
						// Forces the next Update to post, and that request carries userInputMsg.
						updateTimer = updateInterval;

				}
		}

		private void updateMessagesList ()
		{
				int selectedIndexOffset = 0;
				// Starts one slot above index, matching childNewIndex -1, so the first icon sits
				// above the visible rows.
				int selectedIndex = index - 1;
				int childNewIndex = -1;
				for (int i = 0; i < children.Count; i++) {
						if (supportMessages.Count > selectedIndex && selectedIndex >= 0) {
								SupportMessage sm = supportMessages [selectedIndex];
								if (sm == null) {
										// On a padding slot, i is stepped back so the same icon
										// takes the next position, while selectedIndex and
										// childNewIndex still advance.
										i--;
								} else {
										children [i].setSupportMessage (sm, selectedIndex + 1, false);
										// With cellSize (0, 40, 10), childNewIndex 1, linesCount 2
										// and previewsLines 0, shift is 10 and y is -40 * (1 - 1)
										// + 10 = 10.
										float shift = ((float)sm.linesCount * 0.5f + (float)sm.previewsLines) * cellSize.z;
										children [i].transform.localPosition = new Vector3 (cellSize.x,
												-cellSize.y * (childNewIndex - ((float)sm.linesCount * 0.5f)) + shift,
												children [i].transform.localPosition.z);
								}

						} else {
								// Past either end of the list, the icon is given no message.
								children [i].setSupportMessage (null, selectedIndex + 1, false);
						}
						selectedIndex++;
						childNewIndex++;
				}
		}

		private void DoFilling ()
		{
				realCount = 0;
				for (int i = 0; i < supportMessages.Count; i++) {
						if (supportMessages [i] != null) {
								realCount++;
						}
				}
				count = supportMessages.Count;
				// A zero drag reapplies the clamping for the new count and refreshes the icons.
				Drag (Vector2.zero);
		}

		IEnumerator SendUserText ()
		{
				WWWForm form = new WWWForm ();
				string playerName = PlayerPrefsWrapper.GetString ("playerName", "NoName!!");
				string playerEmail = PlayerPrefsWrapper.GetString ("playerEmail", "NoEmail!!");

				string userID = ConfigFile.UserId;
				form.AddField ("userID", userID);
				form.AddField ("playerName", playerName);
				form.AddField ("playerEmail", playerEmail);
				// The number of real messages held, not the padded count.
				form.AddField ("from", realCount);
				if (!string.IsNullOrEmpty (userInputMsg)) {
						form.AddField ("message", userInputMsg);
						// Cleared once it is in the form, so each typed text goes out with only
						// one request.
						userInputMsg = string.Empty;
				}
				form.AddField ("bundle", GameConfig.bundleIdentifier);
				WWW www = RequestManager.Get (ConfigFile.InformationServer + "PostSupport", form);

				yield return www;

				if (www != null && www.isDone) {
						if (!string.IsNullOrEmpty (www.error)) {
								Debug.LogError ("news error " + www.error);

						} else if (string.IsNullOrEmpty (www.text)) {
								Debug.LogError ("error Unexpected unswer from server!");
						} else {
								DownLoadedText = www.text;
								SupportRespond respond = null;
								try { respond = LitJson.JsonMapper.ToObject<SupportRespond> (DownLoadedText); }
								catch (System.Exception e) { Debug.LogError ("news error " + e.Message); }
								if (respond != null) {
								updateInterval = respond.NextUpdate;

								if (respond.Reset) {
										supportMessages.Clear ();
										DoFilling ();
										index = count - rowsCount;
										Drag (new Vector2 (1000, 1000));
								}
								if (respond.Messages != null && respond.Messages.Length > 0) {
										for (int i = 0; i < respond.Messages.Length; i++) {
												long timeMs;
												long.TryParse (respond.Messages [i].Time, out timeMs);
												respond.Messages [i].TimeInSeconds = timeMs / 1000;

												// The first icon serves only to measure line counts;
												// updateMessagesList places it again later.
												children [0].setSupportMessage (respond.Messages [i], i, false);
												respond.Messages [i].linesCount = mathUtiles.ToInt (children [0].linesCount - 1f);
										}
										supportMessages.AddRange (respond.Messages);
										List<SupportMessage> temp = new List<SupportMessage> ();
										int previewsLines = 0;
										// Nulls already in the list are skipped, so old padding is
										// rebuilt rather than doubled: A with 2 extra lines and B
										// with 0 become [null, null, A, B], and B.previewsLines is
										// 2.
										for (int i = 0; i < supportMessages.Count; i++) {
												if (supportMessages [i] != null) {
														for (int j = 0; j < supportMessages [i].linesCount; j++) {
																temp.Add (null);
														}
														temp.Add (supportMessages [i]);
														supportMessages [i].previewsLines = previewsLines;
														previewsLines += supportMessages [i].linesCount;
												}
										}
										supportMessages.Clear ();
										supportMessages.AddRange (temp);
										DoFilling ();
										// Jumps to the newest messages: the large drag pushes
										// index to its maximum, and the final clamp zeroes the
										// height.
										index = count - rowsCount;
										Drag (new Vector2 (1000, 1000));
								}
								}
						}
						www = null;
				}
				downloadingNews = false;
				// The next poll comes updateInterval after this reply, whatever the outcome.
				updateTimer = 0.0f;
		}

		public void Update ()
		{
				if (!downloadingNews) {
						updateTimer += Time.deltaTime;
						if (updateTimer > updateInterval) {
								downloadingNews = true;
								StartCoroutine (SendUserText ());
						}
				}
		}

		public void Drag (Vector2 delta)
		{
				Vector2 realDelta = Vector2.Scale (delta, uiScale);
				float height = transform.localPosition.y + realDelta.y;

				if (count > rowsCount) {

						// Each pass moves one row and takes cellSize.y off the height; the
						// positive check stops an endless loop when cellSize.y is zero. With
						// cellSize.y 40 and height 95, index steps twice and height is left at 15.
						while (cellSize.y > 0f && Mathf.Abs (height) > cellSize.y) {
								int prevIndex = index;
								index = Mathf.Clamp (index + (height > 0.0f ? 1 : -1), 0, count - rowsCount);
								int diff = index - prevIndex;
								if (diff != 0) {
										int selectedIndex = Mathf.Clamp (index, 0, count - rowsCount);

										// Icons rotate only when the new first position holds a
										// message rather than a padding slot.
										selectedIsNull = selectedIndex >= supportMessages.Count || supportMessages [selectedIndex] == null;
										if (!selectedIsNull) {
												if (diff > 0) {
														// Moving down sends the top icon to the end of the
														// pool; moving up brings the last icon to the front.
														SupportChatIcon t = children [0];
														children.Remove (t);
														children.Add (t);
												} else {
														SupportChatIcon b = children [children.Count - 1];
														children.Remove (b);
														children.Insert (0, b);
												}
										}
								}
								height = Mathf.MoveTowards (height, 0, cellSize.y);
						}
						// At either end, the leftover offset is clamped so the list cannot be
						// dragged past its first or last row.
						if (index == 0) {
								height = Mathf.Max (height, 0.0f);
						}
						if (index >= count - rowsCount) {
								height = Mathf.Min (height, 0.0f);
						}
				} else {

						// When every row fits, the list stays at its start.
						index = 0;
						height = 0.0f;

				}
				transform.localPosition = new Vector3 (transform.localPosition.x, height, transform.localPosition.z);
				updateMessagesList ();
		}
		public bool selectedIsNull = false;

		public void Scroll (float delta)
		{
		}
}
