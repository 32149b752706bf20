// Stand-in for NGUI 2.x widgets (UIWidget, UILabel, UISprite, UISlicedSprite, UITexture, UIFont): they keep what the screens set; nothing is drawn.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] Color mColor = Color.white;
	[SerializeField] Pivot mPivot = Pivot.Center;
	[SerializeField] Material mMat;
	float mAlpha2 = 1f;

	public Color color { get { return mColor; } set { mColor = value; } }
	// Extra alpha factor the game's drag scripts fade widgets with.
	public float alpha2 { get { return mAlpha2; } set { mAlpha2 = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public Material material { get { return mMat; } set { mMat = value; } }
	public Texture mainTexture { get { return mMat != null ? mMat.mainTexture : null; } }
	public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }

	// Offset of the pivot from the top-left corner, in widget sizes.
	public Vector2 pivotOffset
	{
		get
		{
			Vector2 v = Vector2.zero;
			if (mPivot == Pivot.Top || mPivot == Pivot.Center || mPivot == Pivot.Bottom) v.x = -0.5f;
			else if (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) v.x = -1f;
			if (mPivot == Pivot.Left || mPivot == Pivot.Center || mPivot == Pivot.Right) v.y = 0.5f;
			else if (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight) v.y = 1f;
			return v;
		}
	}

	// Size relative to the transform's scale (NGUI 2.x widgets are sized by localScale).
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	public void MarkAsChanged() { }

	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		p.x = Mathf.Round(p.x);
		p.y = Mathf.Round(p.y);
		transform.localPosition = p;
	}

	// Width follows the height times the texture's aspect ratio.
	public void ChangeWidthToAspectRatio()
	{
		Texture t = mainTexture;
		if (t == null || t.height == 0) return;
		Vector3 s = transform.localScale;
		s.x = s.y * t.width / t.height;
		transform.localScale = s;
	}

	public void ChangeHeightToAspectRatio()
	{
		Texture t = mainTexture;
		if (t == null || t.width == 0) return;
		Vector3 s = transform.localScale;
		s.y = s.x * t.height / t.width;
		transform.localScale = s;
	}
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }

	const float CharWidth = 0.5f; // glyph width relative to the font size (line height 1)

	[SerializeField] string mText = "";
	[SerializeField] UIFont mFont;
	public bool mFixArabic;
	Effect mEffect;
	Color mEffectColor = Color.black;
	bool mPassword;
	float mLineWidth;
	int mMaxLines;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public UIFont font { get { return mFont; } set { mFont = value; } }
	public Effect effectStyle { get { return mEffect; } set { mEffect = value; } }
	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
	public bool password { get { return mPassword; } set { mPassword = value; } }
	public float lineWidth { get { return mLineWidth; } set { mLineWidth = value; } }
	public int maxLineCount { get { return mMaxLines; } set { mMaxLines = value; } }

	// Printed size of the text in font units: widest line x line count, wrapped at lineWidth.
	public override Vector2 relativeSize
	{
		get
		{
			if (string.IsNullOrEmpty(mText)) return Vector2.one;
			string t = Regex.Replace(mText, @"\[(#?[0-9A-Fa-f]{5,6}|-)\]", "");
			float scale = transform.localScale.x;
			int perLine = (mLineWidth > 0 && scale > 0f) ? Mathf.Max(1, (int)(mLineWidth / (scale * CharWidth))) : 0;
			int lines = 0, widest = 0;
			foreach (string line in t.Split('\n'))
			{
				int n = line.Length;
				if (perLine > 0 && n > perLine) { lines += (n + perLine - 1) / perLine; n = perLine; }
				else lines++;
				if (n > widest) widest = n;
			}
			if (mMaxLines > 0 && lines > mMaxLines) lines = mMaxLines;
			return new Vector2(widest * CharWidth, lines);
		}
	}

	// Size of the printed text in the label's parent space (relativeSize times localScale).
	public Vector3 TextSize
	{
		get
		{
			Vector2 r = relativeSize;
			Vector3 s = transform.localScale;
			return new Vector3(r.x * s.x, r.y * s.y, 0f);
		}
	}
}

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName;
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UISlicedSprite : UISprite { }

public class UITexture : UIWidget
{
	// The game's NGUI keeps the texture's corner UVs as a list.
	public List<Vector2> uv = new List<Vector2>();
}

public class UIFont : MonoBehaviour
{
	public enum SymbolStyle { None }
}
