/*
 * Cycles a game length through the minute values in times. The value is shown in timeLabel and
 * stored in seconds under gameTime.
 */
using UnityEngine;

public class telvabex_changeTimeButton : MonoBehaviour
{
		public int[] times;

		public UILabel timeLabel;
		// Use this for initialization
		void Start ()
		{
	
		}

		void OnEnable ()
		{
				if (times.Length > 0) {
						bool found = false;
						int currentTime = (PlayerPrefsWrapper.GetInt ("gameTime", -1));
						// A missing preference defaults to 300 seconds, which is shown as 5.
						if (currentTime == -1) {
								currentTime = 300;
								PlayerPrefsWrapper.SetInt ("gameTime", 300);
						}

						// Integer division, so 330 seconds counts as 5 minutes.
						int timeInMin = (currentTime / 60);
						foreach (int t in times) {
								if (t == timeInMin) {
										found = true;
										break;
								}
						}
						if (found) {
								timeLabel.text = (currentTime / 60).ToString ();
						} else {
								// A stored length not in the list is replaced by the first entry.
								timeLabel.text = times [0].ToString ();
								PlayerPrefsWrapper.SetInt ("gameTime", times [0] * 60);
						}
				}
		}

		void OnClick ()
		{
				for (int i = 0; i<times.Length; i++) {
						// Matched by label text; if the text equals no entry, the click does
						// nothing.
						if (times [i].ToString () == timeLabel.text) {
								int next = i + 1;
								if (next >= times.Length) {
										// Wraps from the last entry back to the first.
										next = 0;
								}
								timeLabel.text = times [next].ToString ();
								PlayerPrefsWrapper.SetInt ("gameTime", times [next] * 60);
								break;
						}
				}
		}
}
