using UnityEngine;

/// <summary>
/// Attaching this script to an orthographic camera will make its orthographic size be calculated from the height of the screen. It's a good way to ensure proper alignment with the screen.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Orthographic Camera")]
public class UIOrthoCamera : MonoBehaviour
{
	Camera mCam;
	Transform mTrans;

	void Start ()
	{
		mCam = camera;
		mTrans = transform;
		mCam.orthographic = true;
	}

	void Update ()
	{
		// Pixel rows covered by the viewport rect; e.g. rect 0..1 at 640 high gives 640 rows,
		// ortho size 320 at unit scale.
		float size = mCam.rect.yMin*Screen.height;
		float bottom = mCam.rect.yMax*Screen.height;
		float orthoSize = (bottom-size) * 0.5f * mTrans.lossyScale.y;
		// Assigning only on change avoids rewriting the camera every frame.
		if (!Mathf.Approximately(mCam.orthographicSize, orthoSize)) mCam.orthographicSize = orthoSize;
	}
}
