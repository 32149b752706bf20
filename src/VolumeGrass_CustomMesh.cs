using UnityEngine;

/// <summary>
/// Unity adds a MeshFilter when this is attached and will not remove it while this component
/// remains.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
[AddComponentMenu("Volume Grass/Components for grass/Volume Grass on custom mesh")]
public class VolumeGrass_CustomMesh : MonoBehaviour
{
	
	public  Mesh            originalMesh;													// mesh for etalon
	
	public int				slices_num	= 4;												// Number of slices in vertical direction. 4 - by default.
	
	public float			plane_num	= 8.0f;												// Number of planes in horizontal direction. 8 - by default.
	
	public float			extrudeHeight =0.15f;												// Height of slices.
	
	public bool 			init_colors = true;

	public 	string			save_path_material = string.Empty;									// path for saving generated material.
}
