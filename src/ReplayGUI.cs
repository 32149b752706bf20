/*
 * Runs the replay controls. Each speed button stores its rate in selectedSpeed and writes it to
 * the shared GameSession speed; Pause sets speed to 0 and Play restores the stored rate, swapping
 * which of the two buttons shows. Update moves the slider to the current time as a fraction of the
 * last action's TimeEnd, and OnSliderChange maps a fraction back to a time and seeks to it.
 */
using UnityEngine;


public class ReplayGUI : MonoBehaviour {

	public GameObject cameObj;
	public GameObject playButton;
	public GameObject pauseButton;
	public GameObject forward1;
	public GameObject forward2;
	public GameObject forward3;
	public GameObject backward1;
	public GameObject backward2;
	public GameObject backward3;
	public UISlider slider;

	GameObject selectedButton = null;
	/// <summary>
	/// Kept across pauses so that Play and open resume at the last chosen rate.
	/// </summary>
	float selectedSpeed = 1.0f;

	GameSession session;

	internal static ReplayGUI instance;



	void Awake () {
		instance = this;
	
	}

	void Start () {
		session = GameSession.instance;
		playButton.SetActive (false);
	}

	void BackPlay () {
		// Choosing a speed while paused also resumes playback, so the pause button is shown
		// instead of play.
		if (session.speed == 0.0f) {
			pauseButton.SetActive(true);
			playButton.SetActive(false);
		}

		selectedButton = backward1;
		selectedSpeed = -0.2f;
		session.speed =selectedSpeed;
	}

	void BackPlay2 () {
		if (session.speed == 0.0f) {
			pauseButton.SetActive(true);
			playButton.SetActive(false);
		}

		selectedButton = backward2;
		selectedSpeed = -1.0f;
		session.speed = selectedSpeed;
	}

	void BackPlay3 () {
		if (session.speed == 0.0f) {
			pauseButton.SetActive(true);
			playButton.SetActive(false);
		}

		selectedButton = backward3;
		selectedSpeed = -2.0f;
		session.speed = selectedSpeed;
	}

	void Play () {
		session.speed = selectedSpeed;
		pauseButton.SetActive (true);
		playButton.SetActive (false);

	}

	void Pause () {
		session.speed = 0.0f;
		pauseButton.SetActive (false);
		playButton.SetActive (true);
	}

	void ForwardPlay () {
		if (session.speed == 0.0f) {
			pauseButton.SetActive(true);
			playButton.SetActive(false);
		}

		selectedButton = forward1;
		selectedSpeed = 0.2f;
		session.speed = selectedSpeed;
	}

	void ForwardPlay2 () {
		if (session.speed == 0.0f) {
			pauseButton.SetActive(true);
			playButton.SetActive(false);
		}

		selectedButton = backward2;
		selectedSpeed = 1.0f;
		session.speed = selectedSpeed;
	}

	void ForwardPlay3 () {
		if (session.speed == 0.0f) {
			pauseButton.SetActive(true);
			playButton.SetActive(false);
		}

		selectedButton = backward3;
		selectedSpeed = 2.0f;
		session.speed = selectedSpeed;
	}

	void toggle (GameObject obj, bool state) {
		utiles.findChildByName (obj, "icon", false).SetActive (!state);
		utiles.findChildByName (obj, "icon_d", false).SetActive (state);
	}

	internal void open() {
		cameObj.SetActive (true);
		session.speed = selectedSpeed;
	}

	internal void close() {
		cameObj.SetActive (false);
		session.speed = 1.0f;
	}




	void ToggleDirectorMode () {
		session.rlInput.ToggleDirectorMode ();
	}


	void OnSliderChange(float val)
	{
		if (session == null)
			return;
		if (session.actions == null)
			return;
		if (session.actions.Last == null)
			return;

		// With a TimeEnd of 60, a slider value of 0.25 seeks to 15.
		float nVal = val * (float) session.actions.Last.Value.TimeEnd;
		GameManager.Seek (nVal);
	}





	void Update ()
	{
		if (session == null)
			return;
		if (session.actions == null)
			return;
		if (session.actions.Last == null)
			return;	
		// Uses the same guards as OnSliderChange, so nothing runs before a session with at least
		// one action exists.
		slider.Set (session.CurrentTime / session.actions.Last.Value.TimeEnd, false);
	}
}
