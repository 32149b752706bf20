/*
 * Swaps between two objects by connectivity. On enable and about every pingTime seconds it asks
 * NetworkChecker, then shows enable (and this object's collider) when online, or disable when
 * offline.
 */
using UnityEngine;

public class EnableWhenOnline : MonoBehaviour {

    public GameObject enable;
    public GameObject disable;

    float elapsed = 0.0f;
    public float pingTime = 1.0f;

	// Use this for initialization
	void Start () {
        if(enable == null || disable == null)
        {
            Debug.LogError("enable or disable objects must be assigned gameobject : " + gameObject.name, gameObject);
        }	
	}

    void OnEnable()
    {
        CheckForInternet();
    }

	// Update is called once per frame
	void Update () {
        elapsed += Time.deltaTime;

        // The check runs on the first frame after elapsed exceeds pingTime, then the timer
        // restarts at zero.
        if (elapsed > pingTime)
        {
            elapsed = 0.0f;
        }
        else
        {
            return;
        }

        CheckForInternet();
	}

    private void CheckForInternet()
    {
        if (NetworkChecker.CheckInternetConnection())
        {
            Enable();
        }
        else
        {
            Disable();
        }
    }

    private void Disable()
    {
        enable.SetActive(false);
        // The object's own collider is toggled together with enable.
        if (collider != null) collider.enabled = false;
        if (disable != null) disable.SetActive(true);
    }

    private void Enable()
    {
        enable.SetActive(true);
        if (collider != null) collider.enabled = true;
        if (disable != null) disable.SetActive(false);
    }
}
