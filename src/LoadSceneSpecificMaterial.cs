/*
 * Puts the Material stored under the scene parameter FuraiMaterial into the first material slot of
 * this object's mesh renderer.
 */
using UnityEngine;

public class LoadSceneSpecificMaterial : MonoBehaviour
{
	public MeshRenderer meshRenderer;
	
	// Use this for initialization
	void Start () {
		if(meshRenderer == null)
			meshRenderer = GetComponent<MeshRenderer>();
		if(meshRenderer != null)
			if(meshRenderer.materials.Length>0)
				if(SceneParameters.ParamExist("FuraiMaterial"))
				{
					// Renderer.materials returns a copy of the array, so slot 0 is changed in the
					// copy and the whole array is assigned back.
					Material[] mats = meshRenderer.materials;
					mats[0] = SceneParameters.ParamValue("FuraiMaterial",ParamError.DebugError) as Material;
					meshRenderer.materials = mats;
				}
	}
}
