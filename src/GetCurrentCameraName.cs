/*
 * Maps the camera control's current index to a label text; index 1 depends on whether a
 * FootballGameController instance exists, and any other index or a missing camera control gives an
 * empty label.
 */
using UnityEngine;

public class GetCurrentCameraName : MonoBehaviour 
{
	public CameraControl cameraControl;

	public void GetCameraName() 
	{
		string camName = string.Empty;

		if (cameraControl != null)
		{
			if (cameraControl.m_currCamera == 0) 
				camName = "Front cam";
			else if (cameraControl.m_currCamera == 1) 
				camName = (FootballGameController.Instance != null) ? "Ball cam" : "Cone cam";
			else if (cameraControl.m_currCamera == 2) 
				camName = "Dash cam";
			else if (cameraControl.m_currCamera == 3) 
				camName = "Fixed cam";	
			else if (cameraControl.m_currCamera == 4) 
				camName = "Drift cam";	
		}

		GetComponent<UILabelAnimated>().Text = camName;
	}
}
