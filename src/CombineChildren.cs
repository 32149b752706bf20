/*
 * Merges the meshes of enabled child renderers that have a mesh into one combined mesh per
 * distinct material, once at Start. Each child MeshFilter is visited, and its renderer's shared
 * materials become keys in a table of mesh instances whose transforms are re-expressed in this
 * object's local space. Each source renderer is then disabled. If only one material was found, the
 * result goes onto this object's own MeshFilter and renderer, which are added if absent. Otherwise
 * a "Combined mesh" child at identity local transform is created for each material.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour
{
	/// <summary>
	/// Passed unchanged to MeshCombineUtility.Combine for every combined mesh built in Start.
	/// </summary>
	public bool generateTriangleStrips = true;

	void Start ()
	{
		// GetComponentsInChildren also returns this object's own MeshFilter, so its mesh is merged
		// too and its renderer is disabled below.
		Component[] filters  = GetComponentsInChildren (typeof(MeshFilter));
		Matrix4x4 myTransform = transform.worldToLocalMatrix;
		Hashtable materialToMesh = new Hashtable();
		
		for (int i=0;i<filters.Length;i++) {
			MeshFilter filter = (MeshFilter)filters[i];
			Renderer curRenderer  = (Renderer) filters[i].renderer;
			MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance ();
			instance.mesh = filter.sharedMesh;
			if (curRenderer != null && curRenderer.enabled && instance.mesh != null) {
				// Multiplying this object's worldToLocal by the child's localToWorld maps child
				// vertices into this object's space. Meshes placed under this transform therefore
				// keep their world positions.
				instance.transform = myTransform * filter.transform.localToWorldMatrix;
				
				Material[] materials = curRenderer.sharedMaterials;
				for (int m=0;m<materials.Length;m++) {
					// Materials beyond the mesh's submesh count reuse the last submesh. For
					// example, 3 materials on a 2-submesh mesh give indexes 0, 1, 1.
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);
					
					ArrayList objects = (ArrayList)materialToMesh[materials[m]];
					if (objects != null) {
						objects.Add (instance);
					}
					else {
						objects = new ArrayList ();
						objects.Add(instance);
						materialToMesh.Add (materials[m], objects);
					}
				}
				
				// Hides the original so its geometry is not drawn twice. If this is the object's
				// own renderer, it is re-enabled in the single-material branch.
				curRenderer.enabled = false;
			}
		}
		
		foreach (DictionaryEntry de in materialToMesh) {
			ArrayList elements = (ArrayList)de.Value;
			MeshCombineUtility.MeshInstance[] instances = (MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));
			
			
			// Uses the total number of materials, not this entry, so the whole table takes either
			// the single-object path or the one-child-per-material path.
			if (materialToMesh.Count == 1){
				if (GetComponent(typeof(MeshFilter))==null) 
					gameObject.AddComponent(typeof(MeshFilter));
				
				if (!GetComponent("MeshRenderer")) 
					gameObject.AddComponent("MeshRenderer" );
				
				MeshFilter filter = (MeshFilter)  GetComponent (typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine (instances, generateTriangleStrips);
				GetComponent<Renderer>().material = (Material)de.Key;
				GetComponent<Renderer>().enabled = true;

			}
			
			else
			{
				// Identity local scale, rotation and position are needed because the instance
				// transforms are already relative to this object.
				GameObject go = new GameObject ("Combined mesh");
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localPosition = Vector3.zero;
				go.AddComponent(typeof(MeshFilter));
				go.AddComponent("MeshRenderer" );
				go.renderer.material = (Material)de.Key;
				MeshFilter filter = (MeshFilter)  go.GetComponent (typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine (instances, generateTriangleStrips);
			}
		}
	}
}
