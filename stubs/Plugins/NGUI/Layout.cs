// Stand-in for NGUI 2.x UIGrid, UITable, UIDraggablePanel, UIDraggableCamera (with the game's bounds additions), SpringPosition and IgnoreTimeScale.
using System.Collections.Generic;
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour { }

// Places the active children in one line, cells of CellWidth.
public class UIGrid : MonoBehaviour
{
	const float CellWidth = 200f;

	void Start()
	{
		int x = 0;
		foreach (Transform t in transform)
			if (t.gameObject.activeSelf) t.localPosition = new Vector3(CellWidth * x++, 0f, t.localPosition.z);
	}
}

// Lays the active children out in one row, each cell as wide as its child's widgets
// (relativeSize x localScale).
public class UITable : MonoBehaviour
{
	public bool repositionNow = false;

	List<Transform> mChildren = new List<Transform>();

	public List<Transform> children
	{
		get
		{
			if (mChildren.Count == 0)
			{
				foreach (Transform t in transform)
					if (t && t.gameObject.activeSelf) mChildren.Add(t);
			}
			return mChildren;
		}
	}

	void Start() { Reposition(); }

	void LateUpdate() { if (repositionNow) { repositionNow = false; Reposition(); } }

	public void Reposition()
	{
		mChildren.Clear();
		float x = 0f;
		foreach (Transform t in children)
		{
			float width = 0f;
			foreach (UIWidget w in t.GetComponentsInChildren<UIWidget>())
				width = Mathf.Max(width, Mathf.Abs(w.relativeSize.x * w.transform.localScale.x));
			t.localPosition = new Vector3(x, 0f, t.localPosition.z);
			x += width;
		}
	}
}

// Drags move the panel's transform by the delta.
public class UIDraggablePanel : MonoBehaviour
{
	public void Press(bool pressed) { }

	public void Drag(Vector2 delta) { Move(delta.x, delta.y); }

	public void Scroll(float delta) { Move(0f, delta); }

	void Move(float x, float y)
	{
		if (!enabled) return;
		Vector3 p = transform.localPosition;
		p.x += x;
		p.y += y;
		transform.localPosition = p;
	}
}

// The game's axis choice for UIDraggableCamera.IsOutOfBounds.
public enum ConstraintAxis { Y_AXIS }

// Drags move the camera against the delta; with constrainToBounds the camera's view is kept inside
// the world bounds of the widgets under rootForBounds.
public class UIDraggableCamera : MonoBehaviour
{
	public Transform rootForBounds;
	public bool constrainToBounds = true;
	public bool fadeEnabled = false;

	bool mHasBounds;
	Vector2 mMin, mMax;

	public void Press(bool isPressed)
	{
		if (!isPressed && constrainToBounds) ConstrainToBounds(false);
	}

	// False when the move had to be pulled back inside the bounds.
	public bool Drag(Vector2 delta)
	{
		Vector3 p = transform.localPosition;
		p.x -= delta.x;
		p.y -= delta.y;
		transform.localPosition = p;
		return !(constrainToBounds && ConstrainToBounds(true));
	}

	public void Scroll(float delta) { Drag(new Vector2(0f, delta)); }

	public void calculateBounds()
	{
		mHasBounds = false;
		if (rootForBounds == null) return;
		foreach (UIWidget w in rootForBounds.GetComponentsInChildren<UIWidget>())
		{
			Vector3 c = w.transform.position, s = w.transform.lossyScale;
			Vector2 r = w.relativeSize;
			float hx = Mathf.Abs(s.x * r.x) * 0.5f, hy = Mathf.Abs(s.y * r.y) * 0.5f;
			if (!mHasBounds) { mMin = new Vector2(c.x - hx, c.y - hy); mMax = new Vector2(c.x + hx, c.y + hy); mHasBounds = true; continue; }
			mMin = new Vector2(Mathf.Min(mMin.x, c.x - hx), Mathf.Min(mMin.y, c.y - hy));
			mMax = new Vector2(Mathf.Max(mMax.x, c.x + hx), Mathf.Max(mMax.y, c.y + hy));
		}
	}

	// True when the view pokes out of the bounds on the axis; nearly adds a margin of a tenth of the view.
	public bool IsOutOfBounds(ConstraintAxis axis, bool nearly = false)
	{
		if (!mHasBounds) calculateBounds();
		if (!mHasBounds) return false;
		float h = ViewHalf().y, m = nearly ? h * 0.1f : 0f, y = transform.position.y;
		return y + h > mMax.y - m || y - h < mMin.y + m;
	}

	// Moves the camera back inside the bounds; true when it had to move.
	public bool ConstrainToBounds(bool immediate)
	{
		if (!mHasBounds) calculateBounds();
		if (!mHasBounds) return false;
		Vector2 half = ViewHalf();
		Vector3 p = transform.position, o = p;
		if (p.x + half.x > mMax.x) p.x = mMax.x - half.x;
		if (p.x - half.x < mMin.x) p.x = mMin.x + half.x;
		if (p.y - half.y < mMin.y) p.y = mMin.y + half.y;
		if (p.y + half.y > mMax.y) p.y = mMax.y - half.y;
		if (p == o) return false;
		transform.position = p;
		return true;
	}

	// Half the camera's view in world units (orthographic size and the screen's aspect).
	Vector2 ViewHalf()
	{
		Camera cam = GetComponent<Camera>();
		float hy = cam != null ? cam.orthographicSize : 1f;
		float hx = Screen.height > 0 ? hy * Screen.width / Screen.height : hy;
		return new Vector2(hx, hy);
	}
}

// Each frame moves toward target (world or local), closing the gap by strength per second; it
// disables itself once there.
public class SpringPosition : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public bool worldSpace = false;
	public bool ignoreTimeScale = false;

	void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		Vector3 pos = worldSpace ? transform.position : transform.localPosition;
		pos = Vector3.Lerp(pos, target, 1f - (float)System.Math.Exp(-strength * delta));
		if ((pos - target).sqrMagnitude < 0.0001f) { pos = target; enabled = false; }
		if (worldSpace) transform.position = pos; else transform.localPosition = pos;
	}
}
