/*
 * At Start, gives every material on this object and its children that has a "_Cube" property the
 * scene's cubemap from SceneParameters, logging an error when no cubemap is set.
 */
using UnityEngine;

public class CubemapSetter : MonoBehaviour {
	
	private void Start()
	{
		AssignCubemap();
	}
	
	public void AssignCubemap()
	{   
		if (SceneParameters.Instance.cubmap)
		{
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			
		    foreach (Renderer rend in renderers)
	        {
		        // Renderer.materials returns per-renderer material instances, so shared material
		        // assets are left unchanged.
		        foreach (Material tmpMat in rend.materials)
				{
			        if (tmpMat.HasProperty("_Cube"))
					{
		                tmpMat.SetTexture("_Cube", SceneParameters.Instance.cubmap);
			        }
				}
			}
		}
		else
		{
		    Debug.LogError("cubmap is null", gameObject);
		}
	}
}
