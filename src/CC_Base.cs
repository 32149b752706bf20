/*
 * Base for camera image effects that turns itself off in Start when image effects or the assigned
 * shader are unsupported.
 */
using UnityEngine;

[AddComponentMenu ("")]
[RequireComponent (typeof(Camera))]
public class CC_Base : MonoBehaviour {

	public Shader shader;

	protected Material _material = null;
	protected Material material
	{
		get
		{
			// Built from shader on first access and hidden from saving; OnDisable destroys it, and
			// the next access builds a new one.
			if(_material == null)
			{
				_material = new Material(shader);
				_material.hideFlags = HideFlags.HideAndDontSave;
			}

			return _material;
		}
	}

	public static bool IsLinear(){
		return QualitySettings.activeColorSpace == ColorSpace.Linear;
	}

	protected virtual void Start() {
		if(!SystemInfo.supportsImageEffects) {
			enabled = false;
			return;
		}
		
		if(!shader || !shader.isSupported) {
			enabled = false;
		}
	}

	protected virtual void OnDisable(){
		if(_material)
		{
			DestroyImmediate(_material);
		}
	}
}
