/*
 * Runs a five-second countdown before a playlist ad. StartTimer activates the object, resets the
 * label and progress bar to full, and shows the chosen car when the garage scene is present.
 * Update drains remainingTime every frame and calls UpdateTimer about once per interval.
 * UpdateTimer either refreshes the label or, at zero, calls FinishTimer, which shows the ad and
 * destroys the object. Close destroys it without an ad.
 */
using UnityEngine;

public class AdsPlaylist : MonoBehaviour {

	public UILabel textLabel;

    public CarButton carButton;

    public progressBarGUI progressBar;

	bool startTimer;

	float elapsed;
	
	float interval = 1;
	
	float totalTime = 5;
	
	float remainingTime = 5;

	void Start()
	{
	}

    string carId;

    public void StartTimer(string cId)
	{
        carId = cId;
		gameObject.SetActive(true);
		
		startTimer = true;

		totalTime = 5;
		remainingTime = 5;
		
		// At start the label reads "5" and progress is 5 / 5 * 100 = 100.
		textLabel.text = ((int)remainingTime).ToString();

		
		float progress = remainingTime / totalTime * 100;
		
		progressBar.progress = (int)progress;

        // display car "unmaker"
        
        GameObject LobbyScene = GameObject.Find("_Inst_GarageScene");

        if (LobbyScene != null)
        {
            GameObject _cameras = utiles.findChildByName(LobbyScene, "carView");

            // The car is shown only when both the garage scene and its camera grid are found;
            // otherwise carButton is left as it was.
            UIGridSelected grid = utiles.findChildByName<UIGridSelected>(_cameras, "camera");
            if (grid != null)
            {
                carButton.grid = grid;
                carButton.SetCar(cId);
            }
        }



	}

	public void FinishTimer()
	{

		startTimer = false;

		AdManager.ShowAdPlaylist();
		
		Destroy(gameObject);
	}

	public void Close()
	{
		Destroy(gameObject);
	}

	void Update()
	{
		if (!startTimer)
			return;
		
		remainingTime -= Time.deltaTime;


		float progress = remainingTime / totalTime * 100;
		
		progressBar.progress = (int)progress;
		
		elapsed += Time.deltaTime;
		
		// The zero check runs only on these ticks, so FinishTimer can fire up to one interval
		// after remainingTime crosses zero.
		if (elapsed >= interval)
			elapsed = 0;
		else
			return;
		
		UpdateTimer();
	}

	void UpdateTimer()
	{
		if (remainingTime <= 0)
		{
			FinishTimer();
			return;
		}

		// Ceil keeps the label from reading 0 early: 3.2 seconds left shows "4".
		textLabel.text = ((int)Mathf.Ceil(remainingTime)).ToString();
	}

	void OnDestroy()
	{
	}
}
