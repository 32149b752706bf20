/*
 * Keeps inspector fields for body textures and a loading label, but Start logs an error and
 * destroys its game object.
 */
using UnityEngine;

public class DriverSelector : MonoBehaviour {

	public Texture2D[] body_textures;
	public string[] body_textures_names;
	
	string current_body_texture;
	
	public GameObject bodyMesh;
	
	public UILabel loadingLabel;
	
	private string extension;
	
	void Start () {
		Debug.LogError("Is this used ---------------------");
		
		Destroy(this.gameObject);
	}
}
