using UnityEngine;

/// <summary>
/// Textures to load under another name (e.g. a lighter copy for this build), kept in the
/// "texturesReplacerList" asset.
/// </summary>
public class TexturesReplacerListData : ScriptableObject
{
	[System.Serializable]
	public class Replacement
	{
		public string name;
		public string alternative;
	}

	public Replacement[] textures;

	private static TexturesReplacerListData data;

	private static bool loaded;

	/// <summary>The texture's replacement, or the name itself when it has none (or no list exists).</summary>
	public static string GetAlternativeTextureName(string name)
	{
		if (!loaded)
		{
			data = (TexturesReplacerListData)Resources.Load("texturesReplacerList", typeof(TexturesReplacerListData));
			loaded = true;
		}
		if (data == null || data.textures == null || string.IsNullOrEmpty(name))
		{
			return name;
		}
		foreach (Replacement r in data.textures)
		{
			if (r.name == name && !string.IsNullOrEmpty(r.alternative))
			{
				return r.alternative;
			}
		}
		return name;
	}
}
