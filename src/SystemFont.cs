/*
 * Each instance creates its own material using the named shader.
 */
using UnityEngine;

public class SystemFont {
	public Material material = new Material (Shader.Find ("Unlit/Transparent Colored"));
}
