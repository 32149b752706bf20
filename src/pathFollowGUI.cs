/*
 * Drives the path-following HUD by reading a playerFollowPath every frame and reacting to calls
 * made when a path ends. Update shows the elapsed time. Once a started run leaves the path, it
 * shows a "GET BACK TO START" prompt with the start marker and restart button. When a path
 * finishes, showFinalScore stores the best score through PlayerPrefsWrapper and turns the camera.
 * unlockPath then records the next path and moves the marker and spawn point to it. enableNextPath
 * switches the player over and resets the car at that spawn point.
 */
using UnityEngine;

public class pathFollowGUI : MonoBehaviour
{
    public playerFollowPath player;
    public LookAtTheTarget smLookAt;
    public CamSmoothLookAtFromPos camLookAt;

    public UILabel finalScoreLabel;
    public UILabel currentScoreLabel;
    public UILabel currentTimeLabel;
    public UILabel isInsidePathLabel;

    public GameObject continueButton;
    public GameObject restartButton;
    public GameObject marker;
    public GameObject restartPoint;

    public UISprite pathSprite;
    public GameObject targetFSMObject;
    public GameObject targetBoard;
    public UILabel highScoreLabel;
	public float highScoreLimit = 75;
    private float finalScore;
    private float currentScore;
    private float currentTime;

    private GameSession session;


	void Start()
	{
        Debug.LogError(" ============================== is this used ================================ ");

		session = GameSession.instance;

        continueButton.SetActiveRecursively(false);
        restartButton.SetActiveRecursively(false);

        // The marker and spawn point are looked up among the direct children of the path's parent.
        // Update reads marker, so that parent needs a child named StartMarker.
        marker = getChildInParent(player.path.transform.parent.gameObject, "StartMarker");
        restartPoint = getChildInParent(player.path.transform.parent.gameObject, "SpawnPoint");

        pathSprite.spriteName = player.path.name;
        pathSprite.gameObject.SetActiveRecursively(true);

        highScoreLabel.gameObject.SetActiveRecursively(true);
        isInsidePathLabel.gameObject.SetActiveRecursively(true);
        currentTimeLabel.gameObject.SetActiveRecursively(true);
        currentScoreLabel.gameObject.SetActiveRecursively(true);
        finalScoreLabel.gameObject.SetActiveRecursively(true);
	}

    

    void Update()
    {
        if (player == null)
            return;
        // startPathTime stays above zero after the player strays off the path, because resetPPath
        // in playerFollowPath does not clear it. It returns to zero only in showFinalScore and
        // enableNextPath.
        if (player.startPathTime > 0)
            currentTimeLabel.text = "Current time: " + Mathf.Round(player.duration);

        if (player.startPathTime > 0 && !player.isInsidePath)
        {
            if (currentScoreLabel != null)
                currentScoreLabel.text = string.Empty;
            
            if (currentTimeLabel != null)
                currentTimeLabel.text = string.Empty;

            if (isInsidePathLabel != null)
            {
                isInsidePathLabel.text = "GET BACK TO START";

                // This check makes the marker and button get shown once, not every frame. They
                // stay up until the player is back inside.
                if (!marker.active) // activate mark and restart button
                {
                    marker.SetActiveRecursively(true);
                    restartButton.SetActiveRecursively(true);
                }
            }

        } else {
            if (isInsidePathLabel != null)
            {
                isInsidePathLabel.text = string.Empty;

                if (player.isInsidePath && marker.active) // deactivate marker and restart button
                {
                    marker.SetActiveRecursively(false);
                    restartButton.SetActiveRecursively(false);
                }
            }
        }


    }

    public void showFinalScore(Vector2 score, GameObject completedPath)
    {
        Debug.LogError(" ============================== is this used ================================ ");
        // Zeroing startPathTime first stops Update from showing the timer or the off-path prompt
        // once the run is over.
        player.startPathTime = 0;
        currentScoreLabel.text = string.Empty;
        currentTimeLabel.text = string.Empty;

        Debug.Log("path name: " + completedPath.name);

		// score.x arrives already multiplied by 100 and is weighted by the path's target duration
		// over the time taken, so faster runs score higher. For example, pathDuration 20, duration
		// 25 and score.x 80 give round(0.8 × 80) = 64.
		float scoreX = Mathf.Round(player.pathDuration / player.duration * score.x);

        if (finalScoreLabel != null)
        {
            if (player.startPathTime > 0 && !player.isInsidePath)
            {
                finalScoreLabel.text = string.Empty;
            }
            else
            {
				finalScoreLabel.text = "Final Score: " + scoreX;
            }

            // The best score is kept per level and path and is overwritten only by a higher value.
            // enableNextPath reads the same key for the high-score line.
            string newScoreKey = Application.loadedLevelName + "_" + completedPath.name + "_Score";
            float prevScore = PlayerPrefsWrapper.GetFloat(newScoreKey, 0);

            Debug.Log("prev score: " + prevScore);

			if (prevScore < scoreX)
            {
				PlayerPrefsWrapper.SetFloat(newScoreKey, scoreX);
            }

            
        }


        setCamToPath(scoreX);

    }

    public void showCurrentScore(Vector2 score)
    {
        Debug.LogError(" ============================== is this used ================================ ");
        // Uses the same duration weighting as the final score, applied to a range result that
        // checkScore has already scaled by 100.
        float tempScore = Mathf.Round(player.pathDuration / player.duration * score.x);
        if (currentScoreLabel != null)
        {
            currentScoreLabel.text = "Current Score: " + tempScore;
        }
        

    }

    public void unlockPath(GameObject nextPath)
    {
        Debug.LogError(" ============================== is this used ================================ ");
        string pathName = Application.loadedLevelName + "_" + nextPath.name + "_Status";

        Debug.Log("pathtoUnlock: " + pathName);
        PlayerProgress.UnlockLevel(pathName);

        continueButton.SetActiveRecursively(true);

        // marker and restartPoint now belong to the next path. This call must come before
        // enableNextPath so that resetCarToMarker uses the new spawn point.
        marker = getChildInParent(nextPath.transform.parent.gameObject, "StartMarker");
        restartPoint = getChildInParent(nextPath.transform.parent.gameObject, "SpawnPoint");
        if (marker != null)
        {
            marker.SetActiveRecursively(true);
        }
    }

    public void enableNextPath()
    {
        Debug.LogError(" ============================== is this used ================================ ");
        player.switchToNextPath();
        

        continueButton.SetActiveRecursively(false);

        player.startPathTime = 0;

        pathSprite.spriteName = player.path.name;
        pathSprite.gameObject.SetActiveRecursively(true);

        //Show High Score
        string newScoreKeyKey = Application.loadedLevelName + "_" + player.path.name + "_Score";
       float highestScore = PlayerPrefsWrapper.GetFloat(newScoreKeyKey, 0);
        highScoreLabel.text = "Highest Score: " + highestScore;
        
        currentScoreLabel.text = string.Empty;
        currentTimeLabel.text = string.Empty;
        finalScoreLabel.text = string.Empty;

        resetCarToMarker();


		// With no PlayMakerProxy in the scene, the method stops here, leaving smLookAt's target
		// unchanged and skipping the fly-by.
		PlayMakerProxy playmakerProxy = GameObject.FindObjectOfType<PlayMakerProxy>();

		if(playmakerProxy == null)
		{
			return;
		}

        smLookAt.target = player.path.transform.parent;
       playmakerProxy.StartFlyBy();
    }
    
    public void setCamToPath(float scoreX )
    {
        Debug.LogError(" ============================== is this used ================================ ");
        camLookAt.pos = player.playerTransform;
		
        // The comparison is strict: with the default limit of 75, a score of 80 looks at
        // targetBoard, while exactly 75 looks at the path's parent.
        if (scoreX > highScoreLimit)
        {
            camLookAt.SetTarget(targetBoard.transform);
        }
        else
        {
            camLookAt.SetTarget(player.path.transform.parent.transform);
        }
        // DontRequireReceiver lets the message go out without an error when nothing on interiorCam
        // handles SwitchToPathLook.
        session.interiorCam.SendMessage("SwitchToPathLook", SendMessageOptions.DontRequireReceiver);

    }

    public void resetCarToMarker()
    {
        session.carMain.resetCar(restartPoint.transform);
    }

    /// <summary>
    /// Only direct children are searched. The first name match is returned, or null when none
    /// matches.
    /// </summary>
    private GameObject getChildInParent(GameObject parent, string childName)
    {
        Debug.LogError(" ============================== is this used ================================ ");
        GameObject currentChild = null;
        foreach (Transform tr in parent.transform)
        {
            if (tr.gameObject.name == childName)
            {
                currentChild = tr.gameObject;
                break;
            }
        }
        return currentChild;
    }
}
