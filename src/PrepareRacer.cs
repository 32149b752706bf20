using UnityEngine;

/// <summary>
/// Dresses the driver sitting in a car: suit texture, helmet, and the flag the driver waves (the
/// country flag, or the team flag in football).
/// </summary>
public class PrepareRacer : MonoBehaviour
{
	public Renderer bodyRenderer;

	/// <summary>Renderer of the second texture of the driver (face or gloves), when one is given.</summary>
	public Renderer extraRenderer;

	public Transform helmetMount;

	public Renderer flagRenderer;

	/// <summary>The flag the driver holds out; hidden until showTheFlag.</summary>
	public GameObject flagObject;

	/// <summary>Team flags are flagFolder + "flag_RED" / "flag_BLUE".</summary>
	public string flagFolder = "theme1/HD/flags/";

	/// <summary>Textures and the helmet prefab are named as in Resources; empty names are skipped.</summary>
	public void Init(string bodyTexture, string extraTexture, string helmet, string flagTexture)
	{
		SetTexture(bodyRenderer, bodyTexture);
		SetTexture(extraRenderer, extraTexture);
		SetTexture(flagRenderer, flagTexture);
		if (helmetMount != null && !string.IsNullOrEmpty(helmet))
		{
			GameObject prefab = Resources.Load<GameObject>(helmet);
			if (prefab == null)
			{
				Debug.LogError("Can not find prefab " + helmet);
				return;
			}
			utiles.ClearChildren(helmetMount);
			GameObject helmetObj = (GameObject)Instantiate(prefab);
			helmetObj.name = helmet;
			helmetObj.transform.parent = helmetMount;
			helmetObj.transform.localPosition = Vector3.zero;
			helmetObj.transform.localRotation = prefab.transform.localRotation;
			helmetObj.transform.localScale = prefab.transform.localScale;
		}
	}

	/// <summary>"RED" or "BLUE".</summary>
	public void SetTeamFlag(string team)
	{
		SetTexture(flagRenderer, flagFolder + "flag_" + team);
	}

	public void showTheFlag()
	{
		if (flagObject != null)
		{
			flagObject.SetActive(true);
		}
	}

	private static void SetTexture(Renderer r, string texture)
	{
		if (r == null || string.IsNullOrEmpty(texture))
		{
			return;
		}
		// A copy of the material, so other drivers sharing it keep their look.
		Material mat = new Material(r.material);
		mat.mainTexture = Resources.Load(TexturesReplacerListData.GetAlternativeTextureName(texture), typeof(Texture2D)) as Texture2D;
		r.material = mat;
	}
}
