/*
 * Writes PixelIndex into the "_PixelIndex" shader property every frame, in edit mode as well. The
 * material is found lazily from a Renderer, or else from a UITexture. In play mode a per-object
 * copy is used, so other users of the shared material are unaffected; in edit mode the shared
 * material itself is changed.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SoccerProgressiveImage : MonoBehaviour
{
	public float PixelIndex;

	private Material material
	{
		get
		{
			if(_material == null)
			{
				if(renderer)
				{
					if(Application.isPlaying)
						_material = renderer.material;
					else
						_material = renderer.sharedMaterial;
				}
				
				else
				{
					UITexture tex = GetComponent<UITexture>();
					if(tex)
					{
						if(Application.isPlaying)
						{
							_material = Instantiate(tex.material) as Material;
							tex.material = _material;
						}
						
						else
						{
							_material = tex.material;
						}
					}
				}
			}
			
			return _material;
		}
	}

	Material _material;

	void Reset()
	{
		// Clearing the cache makes the next Update look the material up again.
		_material = null;
	}

	void Update()
	{
		material.SetFloat("_PixelIndex", PixelIndex);
	}
}
