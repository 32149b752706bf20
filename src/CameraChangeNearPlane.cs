/*
 * Start waits each frame until the session has a player car. Update then maps the camera's height
 * above the car to a reflection colour and a near-clip distance.
 */
using UnityEngine;
using System.Collections;

public class CameraChangeNearPlane : MonoBehaviour
{
    public Color MaxColor = Color.black;
    public Color MinColor = Color.white;
    public int MaxHeight = 20;
    public int MinHeight = 5;
    public float MaxNearClip = 1f;

    public MeshRenderer meshRenderer;
    float oldNearClip;
    Camera cam;
    GameObject carObj;
    RelayGUIInput rInput;
    GameSession session;
	IEnumerator Start()
	{
	    session = GameSession.instance;
        rInput = RelayGUIInput.instance;
        cam = GetComponent<Camera>();
        oldNearClip = cam.nearClipPlane;

        while (session.PlayerCar == null)
            yield return null;

        carObj = session.PlayerCar;
	}

    float elapsed;
    int oldHeight;

	// Update is called once per frame
	void Update () 
    {
        if (carObj == null)
            return;



	    int delta;
	    // Camera 17 above the car with MinHeight 5 gives delta 12, then clamped to 0..MaxHeight.
	    delta = (int) (cam.transform.position.y - carObj.transform.position.y - MinHeight);

	    delta = Mathf.Clamp(delta, 0, MaxHeight);

	    float max = Mathf.Abs(MaxHeight - MinHeight);
	    
        // With defaults max is 15, so delta 20 gives t above 1, which Lerp clamps to MaxColor.
        Color cc = Color.Lerp(MinColor, MaxColor, delta/max);

        if (meshRenderer)
            meshRenderer.sharedMaterial.SetColor("_ReflectColor", cc);

	    // Near clip changes only when the whole-unit delta changes: 12 / 20 = 0.6 moves it 60%
	    // from the original value toward MaxNearClip.
	    if (oldHeight != delta)
	    {
	        float per = (float) delta/MaxHeight;

	        cam.nearClipPlane = oldNearClip + (MaxNearClip - oldNearClip)*per;

	        oldHeight = delta;
	    }
	}
}
