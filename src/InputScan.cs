using UnityEngine;

/// <summary>
/// Added beside WheelCtrl: every scanInterval seconds it asks the wheel device for fresh input, so
/// a wheel plugged in later is picked up.
/// </summary>
public class InputScan : MonoBehaviour
{
	public float scanInterval = 2f;

	private float elapsed;

	void Update()
	{
		elapsed += Time.unscaledDeltaTime;
		if (elapsed < scanInterval)
		{
			return;
		}
		elapsed = 0f;
		WheelInput.Instance.GetInput();
	}
}
