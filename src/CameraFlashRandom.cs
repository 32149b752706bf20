/*
 * Toggles the LensFlare if one exists, otherwise the light, at random intervals. An on spell lasts
 * OnStart to OnStart+OnLength seconds, and an off spell lasts OffStart to OffStart+OffLength.
 * nextSoundChange starts at 0, so the first toggle happens on the first frame.
 */
using UnityEngine;

//random toggle object
public class CameraFlashRandom : MonoBehaviour 
{
    public float OffStart = 10;
    public float OffLength = 10;
    public float OnStart = 1;
    public float OnLength = 1;

    float nextSoundChange = 0;
    void Start()
    {

    }

    void Update()
    {
        if (Time.time > nextSoundChange)
        {
            LensFlare lensFlare = GetComponent<LensFlare>();
            if (lensFlare)
            {
                lensFlare.enabled = !lensFlare.enabled;

                if (lensFlare.enabled)
                    nextSoundChange = Time.time + Random.Range(OnStart, OnStart + OnLength);
                else
                    nextSoundChange = Time.time + Random.Range(OffStart, OffStart + OffLength);
                // Returning here keeps the light from also toggling when a flare is present.
                return;
            }
            
            gameObject.light.enabled = !gameObject.light.enabled;

            if (gameObject.light.enabled)
                nextSoundChange = Time.time + Random.Range(OnStart, OnStart + OnLength);
            else
                nextSoundChange = Time.time + Random.Range(OffStart, OffStart + OffLength);

        }


    }
}
