/*
 * Replaces the assigned font's material shader with the named shader on Awake, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode] 
public class ChangeTTFontShader : MonoBehaviour
{
	public Font font;
	public string shader = "Unlit/Alpha Colored";

	void Awake()
	{
		if (font != null)
		{
			font.material.shader = Shader.Find(shader);
		}
	}
}
