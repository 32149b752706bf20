// Stand-in for NGUI 2.x UIButtonMessage, UIButtonActivate, UIButton, UIButtonScale, UIButtonTween, UIEventListener and UICheckbox: they react to the messages UICamera sends (OnClick, OnPress).
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress, OnRelease }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }

	// Sends functionName (with this button's GameObject) to the target, or to this object when none is set.
	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject go = target != null ? target : gameObject;
		go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

// Activates (or deactivates, state false) the target when clicked.
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;

	void OnClick() { if (target != null) NGUITools.SetActive(target, state); }
}

public class UIButton : MonoBehaviour { }

public class UIButtonTween : MonoBehaviour { }

public class UIEventListener : MonoBehaviour { }

// Scales this object by pressed while pressed (applied at once).
public class UIButtonScale : MonoBehaviour
{
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);

	Vector3 mScale;
	bool mStarted;

	void Start()
	{
		if (mStarted) return;
		mStarted = true;
		mScale = transform.localScale;
	}

	void OnPress(bool isPressed) { if (enabled) Apply(isPressed ? pressed : Vector3.one); }

	void Apply(Vector3 f)
	{
		Start();
		transform.localScale = new Vector3(mScale.x * f.x, mScale.y * f.y, mScale.z * f.z);
	}
}

// Toggled by OnClick; a change is sent as functionName(bool) to eventReceiver (this object when none).
public class UICheckbox : MonoBehaviour
{
	public bool startsChecked = true;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	bool mChecked = true;
	bool mStarted;

	public bool isChecked
	{
		get { return mStarted ? mChecked : startsChecked; }
		set { Set(value); }
	}

	void Start()
	{
		mStarted = true;
		mChecked = !startsChecked;
		Set(startsChecked);
	}

	void OnClick() { if (enabled) isChecked = !isChecked; }

	void Set(bool state)
	{
		if (!mStarted) { startsChecked = state; return; }
		if (mChecked == state) return;
		mChecked = state;
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject go = eventReceiver != null ? eventReceiver : gameObject;
		go.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
	}
}
