// Stand-in for NGUI 2.x UIButtonMessage, UIButtonActivate, UIButton, UIButtonScale, UIButtonTween, UIEventListener and UICheckbox: they react to the messages UICamera sends (OnClick, OnPress, OnHover).
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;

	void OnHover(bool isOver)
	{
		if (enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Send();
	}

	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }

	void OnDoubleClick() { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }

	// Sends functionName (with this button's GameObject) to the target, or to this object when none is set.
	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject go = target != null ? target : gameObject;
		if (includeChildren)
		{
			foreach (Transform t in go.GetComponentsInChildren<Transform>())
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
		else go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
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

// Scales the target by hover while hovered and by pressed while pressed (applied at once).
public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);

	Vector3 mScale;
	bool mStarted, mHovered;

	void Start()
	{
		if (mStarted) return;
		mStarted = true;
		if (tweenTarget == null) tweenTarget = transform;
		mScale = tweenTarget.localScale;
	}

	void OnPress(bool isPressed) { if (enabled) Apply(isPressed ? pressed : (mHovered ? hover : Vector3.one)); }

	void OnHover(bool isOver)
	{
		if (!enabled) return;
		mHovered = isOver;
		Apply(isOver ? hover : Vector3.one);
	}

	void Apply(Vector3 f)
	{
		Start();
		tweenTarget.localScale = new Vector3(mScale.x * f.x, mScale.y * f.y, mScale.z * f.z);
	}
}

// Toggled by OnClick; a change is sent as functionName(bool) to eventReceiver (this object when none).
// With a radioButtonRoot, checking one unchecks the other checkboxes under that root.
public class UICheckbox : MonoBehaviour
{
	public UISprite checkSprite;
	public bool startsChecked = true;
	public Transform radioButtonRoot;
	public bool optionCanBeNone = false;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	bool mChecked = true;
	bool mStarted;

	public bool isChecked
	{
		get { return mStarted ? mChecked : startsChecked; }
		set { if (radioButtonRoot == null || value || optionCanBeNone || !mStarted) Set(value); }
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
		if (radioButtonRoot != null && state)
		{
			foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>())
				if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
		}
		mChecked = state;
		if (checkSprite != null)
		{
			Color c = checkSprite.color;
			c.a = state ? 1f : 0f;
			checkSprite.color = c;
		}
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject go = eventReceiver != null ? eventReceiver : gameObject;
		go.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
	}
}
