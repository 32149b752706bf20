/*
 * Renders a UI label through this object's camera into a new render texture sized from the label's
 * size times its scale.
 */
using UnityEngine;

public class DecalLabelRenderer : MonoBehaviour
{
	public UILabel Label;
	private static DecalLabelRenderer self;

	public delegate void LabelTextureReady(RenderTexture texture);

	private DecalLabelRenderer ()
	{
		self = null;
	}

	public static DecalLabelRenderer Instance()
	{
		return self;
	}

	void Start()
	{
		self=null;
	}

	void OnDestroy()
	{
		self=null;
	}

		void Update()
		{
				// The static instance is set only here, so Instance() returns null until this
				// object's first Update and again after OnDestroy.
				self = this;
		}



	public void RenderText(string text, LabelTextureReady callback)
	{
		if (Label == null) return;

		

				Label.text = text;
				Label.MakePixelPerfect ();

		UIPanel.lateUpdates();
				int width = (int)Mathf.Round (Label.relativeSize.x*Label.transform.localScale.x);
				int height = (int)Mathf.Round (Label.relativeSize.y*Label.transform.localScale.y);
				Debug.Log ("width:"+width+",height:"+height);
				RenderTexture texture = new RenderTexture(width,height,24,RenderTextureFormat.ARGB32);


		this.camera.enabled = true;
		this.camera.targetTexture = texture;
		this.camera.pixelRect = new Rect (0, 0, width, height);
		this.camera.Render ();

		// The callback runs synchronously and the texture is destroyed right after it, so the
		// callback must copy the pixels before returning.
		callback (texture);
		Destroy(texture);

		this.camera.enabled = false;
	}
}
