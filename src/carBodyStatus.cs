/*
 * Shows the state of the four wheels on a car body display. Each frame it reads wheel health from
 * GameSession.instance.carControl, holds each wheel's Animation clip at a frame matching its
 * damage, and writes the health percentage to the wheel's label. When a wheel's percentage reaches
 * zero, it sets that wheel's tyreBurst flag on the session and calls GameData.TyreBurst once. The
 * flag is cleared when the percentage rises above zero again. Start needs the four named wheel
 * children and the session, and calls session.InitTyreBurst before the first Update.
 */
using UnityEngine;

public class carBodyStatus : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it points to whichever instance woke last.
	/// </summary>
	internal static carBodyStatus instance;

	public Transform wfl, wfr, wrl, wrr;

	UILabel wfl_label, wfr_label, wrl_label, wrr_label;
	GameSession session;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		session = GameSession.instance;

		wfl = utiles.findChildByName<Transform> (transform, "WheelFL");
		wfr = utiles.findChildByName<Transform> (transform, "WheelFR");
		wrl = utiles.findChildByName<Transform> (transform, "WheelRL");
		wrr = utiles.findChildByName<Transform> (transform, "WheelRR");

		// Labels are looked up under each wheel and may be absent, which is why every label use
		// checks for null.
		wfl_label = utiles.findChildByName<UILabel> (wfl.transform, "Label");
		wfr_label = utiles.findChildByName<UILabel> (wfr.transform, "Label");
		wrl_label = utiles.findChildByName<UILabel> (wrl.transform, "Label");
		wrr_label = utiles.findChildByName<UILabel> (wrr.transform, "Label");

		if (wfl_label) wfl_label.text = string.Empty;
		if (wfr_label) wfr_label.text = string.Empty;
		if (wrl_label) wrl_label.text = string.Empty;
		if (wrr_label) wrr_label.text = string.Empty;

		session.InitTyreBurst ();
	}

	/// <summary>
	/// h is the damage fraction from 0 to 1. Below 1, the default clip is frozen at normalizedTime
	/// h with speed 0, and ClampForever keeps it from rewinding at the end. At exactly 1, which
	/// happens once health is zero or less, the default clip stops and "Blink" plays instead.
	/// </summary>
	void setWheelHealth(Animation animation, float h)
	{
		string clipName;

		if (h == 1)
		{
			clipName = animation.clip.name;
			if (animation.IsPlaying (clipName))
				animation.Stop (clipName);

			clipName = "Blink";
			if (!animation.IsPlaying (clipName))
				animation.Play (clipName);

			return;
		}

		animation.clip.wrapMode = WrapMode.ClampForever;

		clipName = animation.clip.name;
		if (!animation.IsPlaying (clipName))
			animation.Play (clipName);

		animation [clipName].normalizedTime = Mathf.Clamp (h, 0, 1);
		animation [clipName].speed = 0;
	}

	// Update is called once per frame
	public float oldV1, oldV2, oldV3, oldV4;
	void Update ()
	{
		if (session.carControl == null) {
			return;
		}

		float wheelMaxHealth = session.wheelMaxHealth;
		
		// Damage fraction, for example health 30 with wheelMaxHealth 120: 1 - 30/120 = 0.75.
		setWheelHealth (wfl.animation, 1 - Mathf.Clamp (session.carControl.WheelFL.health, 0, wheelMaxHealth) / wheelMaxHealth);
		setWheelHealth (wfr.animation, 1 - Mathf.Clamp (session.carControl.WheelFR.health, 0, wheelMaxHealth) / wheelMaxHealth);
		setWheelHealth (wrl.animation, 1 - Mathf.Clamp (session.carControl.WheelRL.health, 0, wheelMaxHealth) / wheelMaxHealth);
		setWheelHealth (wrr.animation, 1 - Mathf.Clamp (session.carControl.WheelRR.health, 0, wheelMaxHealth) / wheelMaxHealth);


		// Percentages divide by each wheel's own max from the session rather than wheelMaxHealth;
		// for example, 45 of 60 gives 75.
		float v1 = ( session.carControl.WheelFL.health / session.wfl_maxHealth ) * 100f;
		float v2 = ( session.carControl.WheelFR.health / session.wfr_maxHealth ) * 100f;
		float v3 = ( session.carControl.WheelRL.health / session.wrl_maxHealth ) * 100f;
		float v4 = ( session.carControl.WheelRR.health / session.wrr_maxHealth ) * 100f;

		v1 = Mathf.Clamp (v1, 0, 100f);
		v2 = Mathf.Clamp (v2, 0, 100f);
		v3 = Mathf.Clamp (v3, 0, 100f);
		v4 = Mathf.Clamp (v4, 0, 100f);

		if (wfl_label && v1 != oldV1) {
			// The format is the literal "#.#", so 75 shows "75", 12.34 shows "12.3", 0.5 shows
			// ".5", and 0 shows an empty label. A label is rewritten only when its value differs
			// from the previous frame.
			wfl_label.text = v1.ToString (string.Format ("#.#", 0));
		}
		if (wfr_label && v2 != oldV2) {
			wfr_label.text = v2.ToString (string.Format ("#.#", 0));
		}
		if (wrl_label && v3 != oldV3) {
			wrl_label.text = v3.ToString (string.Format ("#.#", 0));
		}
		if (wrr_label && v4 != oldV4) {
			wrr_label.text = v4.ToString (string.Format ("#.#", 0));
		}

		oldV1 = v1;
		oldV2 = v2;
		oldV3 = v3;
		oldV4 = v4;

		// oldV1 now equals v1, so this fires only on the first frame at zero. The flag blocks
		// repeats until the percentage is above zero again.
		if (oldV1 <= 0 && !session.tyreBurst1) {
			session.tyreBurst1 = true;
			GameData.TyreBurst();
		} else if (v1 > 0) {
			session.tyreBurst1 = false;
		}

		if (oldV2 <= 0 && !session.tyreBurst2) {
			session.tyreBurst2 = true;
			GameData.TyreBurst();
		} else if (v2 > 0) {
			session.tyreBurst2 = false;
		}

		if (oldV3 <= 0 && !session.tyreBurst3) {
			session.tyreBurst3 = true;
			GameData.TyreBurst();
		} else if (v3 > 0) {
			session.tyreBurst3 = false;
		}

		if (oldV4 <= 0 && !session.tyreBurst4) {
			session.tyreBurst4 = true;
			GameData.TyreBurst();
		} else if (v4 > 0) {
			session.tyreBurst4 = false;
		}
	}
}
