// Stand-in for NGUI 2.x UIGrid, UITable, UIDraggablePanel, UIDraggableCamera (with the game's bounds additions), SpringPosition and IgnoreTimeScale.
using System.Collections.Generic;
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour { }

// Places the active children in cells of cellWidth x cellHeight, maxPerLine to a line (0: one line).
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow = false;
	public bool sorted = false;
	public bool hideInactive = true;

	void Start() { Reposition(); }

	void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }

	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform t in transform)
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

// Lays the active children out in rows of `columns` (0: one row), each cell as large as its
// child's widgets (relativeSize x localScale), with padding around it.
public class UITable : MonoBehaviour
{
	public int columns = 0;
	public Vector2 padding = Vector2.zero;
	public bool sorted = false;
	public bool hideInactive = true;
	public bool repositionNow = false;

	List<Transform> mChildren = new List<Transform>();

	public List<Transform> children
	{
		get
		{
			if (mChildren.Count == 0)
			{
				foreach (Transform t in transform)
					if (t && (!hideInactive || t.gameObject.activeSelf)) mChildren.Add(t);
				if (sorted) mChildren.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
			}
			return mChildren;
		}
	}

	void Start() { Reposition(); }

	void LateUpdate() { if (repositionNow) { repositionNow = false; Reposition(); } }

	public void Reposition()
	{
		mChildren.Clear();
		List<Transform> list = children;
		int n = list.Count, cols = columns > 0 ? columns : Mathf.Max(1, n);
		Vector2[] size = new Vector2[n];
		float[] colW = new float[cols], rowH = new float[(n + cols - 1) / cols + 1];
		for (int i = 0; i < n; ++i)
		{
			foreach (UIWidget w in list[i].GetComponentsInChildren<UIWidget>())
			{
				Vector2 r = w.relativeSize;
				Vector3 s = w.transform.localScale;
				size[i].x = Mathf.Max(size[i].x, Mathf.Abs(r.x * s.x));
				size[i].y = Mathf.Max(size[i].y, Mathf.Abs(r.y * s.y));
			}
			colW[i % cols] = Mathf.Max(colW[i % cols], size[i].x);
			rowH[i / cols] = Mathf.Max(rowH[i / cols], size[i].y);
		}
		for (int i = 0; i < n; ++i)
		{
			float x = padding.x, y = padding.y;
			for (int c = 0; c < i % cols; ++c) x += colW[c] + padding.x * 2f;
			for (int r = 0; r < i / cols; ++r) y += rowH[r] + padding.y * 2f;
			list[i].localPosition = new Vector3(x, -y, list[i].localPosition.z);
		}
	}
}

// Drags move the panel's transform by the delta times scale.
public class UIDraggablePanel : MonoBehaviour
{
	public Vector3 scale = Vector3.one;

	bool mPressed;

	public void Press(bool pressed) { mPressed = pressed; }

	public void Drag(Vector2 delta) { Move(delta.x * scale.x, delta.y * scale.y); }

	public void Scroll(float delta) { Move(0f, delta * scale.y); }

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
	public Vector2 scale = Vector2.one;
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
		p.x -= delta.x * scale.x;
		p.y -= delta.y * scale.y;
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
