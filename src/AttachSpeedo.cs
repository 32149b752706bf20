using UnityEngine;

/// <summary>The car's speedometer: its speed in km/h, shown on speedLabel when one is set.</summary>
public class AttachSpeedo : MonoBehaviour
{
	public UILabel speedLabel;

	/// <summary>Speed in km/h.</summary>
	public float speed;

	void FixedUpdate()
	{
		if (rigidbody == null)
		{
			return;
		}
		speed = rigidbody.velocity.magnitude * 3.6f;
		if (speedLabel != null)
		{
			speedLabel.text = ((int)speed).ToString();
		}
	}
}
