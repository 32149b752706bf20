/*
 * Shows one downloaded advert on the splash screen, then hands control to NetworkChecker's scene
 * load. Setup must be given an AdInfo; it hides the texture and starts the download coroutine. The
 * coroutine either shows the image for displayTime seconds or, on error or timeout, closes at
 * once. Closing destroys the whole root object, and so does leaving the splash scene.
 */
using UnityEngine;
using System.Collections;

public class AdSplash : MonoBehaviour {

    public UITexture texture;
    public UILabel label;
    private AdInfo adInfo;
    //Time elapsed per update. 
    private float elapsed;
    // limit for error handling
    private float timeLimit = 5f;

    void Start ()
    {
    }

    public void Setup (AdInfo ad)
    {
        if (ad == null) {
            throw new System.ArgumentNullException ("ad");
        }
        adInfo = ad;

        // Display times of 1 second or less, including 0 and negative values, are replaced by 4
        // seconds.
        if (adInfo.displayTime <= 1) {
            adInfo.displayTime = 4;
        }
        texture.gameObject.SetActive (false);

        StartCoroutine (DownloadImage ());
    }

    IEnumerator DownloadImage ()
    {
        string errorString = string.Empty;
        WWW w = RequestManager.Get (adInfo.serverImageUrl);
        // Polls once per second, at most five times, since timeLimit starts at 5 and drops by one
        // per wait.
        while (timeLimit > 0f && !w.isDone) {
            timeLimit--;
            yield return new WaitForSeconds (1f);
        }
        if (timeLimit <= 0f) {
            errorString = "time limit";
        }
        else {
            errorString = w.error;
        }

        if (string.IsNullOrEmpty (errorString)) {
            Material material = new Material (Shader.Find ("Unlit/Transparent Colored"));
            material.mainTexture = w.texture;
            texture.material = material;
            texture.gameObject.SetActive (true);
            label.gameObject.SetActive (false);
            Invoke ("CloseAd", (float)adInfo.displayTime);
        }
        else {
            Debug.LogError (errorString);
            CloseAd ();
        }
    }

    private void CloseAd ()
    {
        NetworkChecker.Instance.LoadScene ();
        DestroyImmediate (transform.root.gameObject);
    }

    void OnClick ()
    {
        if (!string.IsNullOrEmpty (adInfo.url)) {
            Application.OpenURL (adInfo.url);
        }
    }

    void Update ()
    {
        elapsed += Time.deltaTime;
        // The scene check runs about once per second rather than every frame.
        if (elapsed > 1f) {
            elapsed = 0f;
        }
        else {
            return;
        }
        
        if (!Application.loadedLevelName.Equals ("SplashScene")) {
            DestroyImmediate (transform.root.gameObject);
        }
    }
}
