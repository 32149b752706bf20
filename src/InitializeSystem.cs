/*
 * Chooses which path the path follower uses, keeps the on-screen labels, marker and restart button
 * in step with whether the follower is on the path, hands it the session's car and aims the
 * session's look-at camera. OnEnable picks the path from a saved preference. Start caches
 * GameSession.instance, which setCamToPath needs. StartPathMode must set the follower's
 * playerTransform before setCamToPath reads it as the camera position. Update polls the follower's
 * startPathTime and isInsidePath every frame.
 */
using UnityEngine;
using SAFERSystem;

public class InitializeSystem : MonoBehaviour {

    public string defaultPath = "Curve";
    public playerFollowPath pfPathScript;
    public LookAtTarget[] laserLookAtTarget;
    public string current_body_model;
    public LookAtTheTarget smLookAt;
    public GameObject targetFSMObject;
    public float highScoreLimit = 75f;

    public UILabel highScoreLabel;
    public UILabel finalScoreLabel;
    public UILabel currentScoreLabel;
    public UILabel currentTimeLabel;
    public UILabel isInsidePathLabel;
    public UIImageButton continueButton;
    public UIImageButton restartButton;
    public UISprite pathSprite;
    public GameObject marker;
    public GameObject restartPoint;
    public GameObject targetBoard;
    private float finalScore;
    private float currentScore;
    private float currentTime;

    private GameSession session;

    // The follower starts on the path picked in the path menu (LoadTrack saves it), else on the default one.
    void OnEnable() {
        string pathName = PlayerPrefsWrapper.GetString("PathToLoad", defaultPath);
        // If several entries share the saved name the last match wins. If none match, the path is
        // left as it was. The first wayPointsPath found, inactive children included, becomes the
        // path.
        foreach (GameObject entry in pfPathScript.paths)
            if (entry.name == pathName) pfPathScript.path = entry.GetComponentsInChildren<wayPointsPath>(true)[0].gameObject;
    }

    // Use this for initialization
    void Start() {
        // When the component starts disabled, session stays unset, so setCamToPath only works if
        // Start ran while enabled.
        if (!enabled) return;

        Debug.LogError("====================== is this used ======================== ", this.gameObject);
        session = GameSession.instance;
    }
	
	// Update is called once per frame
	void Update () {
		if (pfPathScript == null) return;

        if (pfPathScript.startPathTime > 0) {
            // Mathf.Round gives the nearest whole second, so a duration of 12.6 shows "Current
            // time: 13".
            currentTimeLabel.text = "Current time: " + Mathf.Round(pfPathScript.duration);
        }
        // Once the run has started and the follower is off the path, the score and time are
        // cleared and a return prompt is shown.
        if (pfPathScript.startPathTime > 0 && !pfPathScript.isInsidePath) {
            if (currentScoreLabel != null) currentScoreLabel.text = string.Empty;
            if (currentTimeLabel != null) currentTimeLabel.text = string.Empty;
            if (isInsidePathLabel != null) {
                isInsidePathLabel.text = "GET BACK TO START";
                // Checking marker.active first means the marker and restart button are switched on
                // once, not every frame.
                if (!marker.active) {
                       marker.SetActiveRecursively(true);
                       restartButton.gameObject.SetActiveRecursively(true);
                    }

            }
        } else {
            if (isInsidePathLabel != null) {
                isInsidePathLabel.text = string.Empty;
                // This branch also runs before the start, but the marker is hidden only when the
                // follower is actually inside the path.
                if (pfPathScript.isInsidePath && marker.active) {
                    marker.SetActiveRecursively(false);
                    restartButton.gameObject.SetActiveRecursively(false);
                }
            }

        }
	}

    public void StartPathMode() {
        if (!enabled) return;
        Debug.Log("Calling StartGame from " + this.name);
        InitCar();
    }

#region InitCar
    // The session's car, once it exists, is the one the follower scores.
    private void InitCar() {
        // GameSession must already have a PlayerCar here.
        pfPathScript.playerTransform = GameSession.instance.PlayerCar.transform;
    }
#endregion
#region SHOW_FINAL
    public void showFinalScore(Vector2 score, GameObject completedPath) {
        Debug.LogError("====================== is this used ======================== ", this.gameObject);
    }
#endregion
#region SHOW_SCORE
    public void showCurrentScore(Vector2 score) {
        Debug.LogError("====================== is this used ======================== ", this.gameObject);
    }
#endregion
#region UNLOCK
    public void unlockPath(GameObject nextPath) {
        Debug.LogError("====================== is this used ======================== ", this.gameObject);
    }

    public void enableNextPath() {
        Debug.LogError("====================== is this used ======================== ", this.gameObject);
    }
#endregion
    public void setCamToPath(float scoreX) {
        session.camLookAt.pos = pfPathScript.playerTransform;

        // The comparison is strict, so with the default limit of 75 a score of 80 aims at the
        // board and exactly 75 aims at the path's parent.
        if (scoreX > highScoreLimit) {
            session.camLookAt.SetTarget(targetBoard.transform);
        } else {
            session.camLookAt.SetTarget(pfPathScript.path.transform.parent.transform);
        }

        // DontRequireReceiver avoids an error if nothing on interiorCam handles the message.
        session.interiorCam.SendMessage("SwitchToPathLook", SendMessageOptions.DontRequireReceiver);
    }

    public void resetCarToMarker() {
        Debug.LogError("====================== is this used ======================== ", this.gameObject);
    }

    private GameObject getChildInParent(GameObject parent, string childName) {
        Debug.LogError("====================== is this used ======================== ", this.gameObject);

        return null;
    }
}
