using UnityEngine;

/// <summary>
/// One flag of the flag picker: fileName is the flag texture ("flag_" + country code), which the
/// picker saves as the driver's flag. createContent builds the flag's picture from a template.
/// </summary>
public class flagInformation : MonoBehaviour
{
	public string fileName;

	/// <summary>Adds a copy of the template as a child showing this flag.</summary>
	public void createContent(GameObject template)
	{
		GameObject content = (GameObject)Instantiate(template);
		content.name = fileName;
		content.transform.parent = transform;
		content.transform.localPosition = Vector3.zero;
		content.transform.localRotation = Quaternion.identity;
		content.transform.localScale = template.transform.localScale;
		content.SetActive(true);
		UITextureDynamic texture = content.GetComponentInChildren<UITextureDynamic>();
		if (texture != null)
		{
			texture.File = fileName;
		}
	}
}
