using UnityEngine;

/// <summary>
/// Shows on a car part (body, rims) the texture named in a profile setting. doSet shows a given
/// texture and keeps it in the setting; LoadLocal shows the saved one. A name "color_RRGGBB" paints
/// the part with that colour instead, read like CarInformations does (first digit of each pair).
/// </summary>
public class SetTextureFromPlayerPref : MonoBehaviour
{
	/// <summary>The setting holding the texture name, e.g. "LandCruiser_bodyTexture".</summary>
	public string prefKey;

	public string defaultTexture = string.Empty;

	public int materialIndex;

	public void LoadLocal()
	{
		string texture = string.IsNullOrEmpty(prefKey) ? defaultTexture : PlayerPrefsWrapper.GetString(prefKey, defaultTexture);
		Apply(texture);
	}

	public void doSet(string texture)
	{
		if (!string.IsNullOrEmpty(prefKey))
		{
			PlayerPrefsWrapper.SetString(prefKey, texture);
		}
		Apply(texture);
	}

	private void Apply(string texture)
	{
		if (string.IsNullOrEmpty(texture) || renderer == null)
		{
			return;
		}
		Material[] materials = renderer.materials;
		if (materials == null || materialIndex >= materials.Length)
		{
			return;
		}
		Material mat = materials[materialIndex];
		if (texture.StartsWith("color_") && texture.Length >= 11)
		{
			string hex = texture.Substring(6);
			float r = System.Convert.ToInt32(hex.Substring(0, 1), 16) / 16f;
			float g = System.Convert.ToInt32(hex.Substring(2, 1), 16) / 16f;
			float b = System.Convert.ToInt32(hex.Substring(4, 1), 16) / 16f;
			mat.color = new Color(r, g, b);
			return;
		}
		mat.mainTexture = Resources.Load(TexturesReplacerListData.GetAlternativeTextureName(texture), typeof(Texture2D)) as Texture2D;
	}
}
