/// <summary>
/// Camera numbers of CameraControl used when spectating: 1 is the chase camera that looks at the
/// target, 0 the high camera behind it and 3 the fixed street camera.
/// </summary>
public static class CamSelection
{
	public const int HIGH_CHASE_CAM = 0;

	public const int CHASE_CAM = 1;

	public const int STREET_CAM = 3;
}
