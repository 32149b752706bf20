/*
 * Holds inspector lists of body, face, helmet and flag texture names with their targets, but Start
 * only logs an error and destroys the whole game object, so none of it is applied.
 */
using UnityEngine;

public class DriverSelector2 : MonoBehaviour {
	
	public Transform body;
	public string[] body_textures;

	
	public Transform face;
	public string[] face_textures;
	
	public Transform helmet;
	public string[] helmet_textures;

	public Transform flag;
	public string[] flag_textures;
	
	string current_body_texture;	
	string current_face_texture;
	string current_helmet_texture;
	string current_flag_texture;

    SkinnedMeshRenderer  bodyMesh;
    SkinnedMeshRenderer  faceMesh;
    SkinnedMeshRenderer  helmetMesh;
    SkinnedMeshRenderer  flagMesh;
	
	void Start () {
		Debug.LogError("Is this used ---------------------");
		Destroy(gameObject);
	}
}
