using UnityEngine;

public class GarageFlag : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Logs an error and keeps the current texture if the flag is not in Resources. Setting
	/// sharedMaterial changes every renderer that uses that material.
	/// </summary>
	public void ChangeFlagTo(string country)
	{
		string textureName = "theme1/HD/flags/flag_" + country;
		Texture2D retrievedTexture = (Texture2D)Resources.Load(textureName, typeof(Texture2D));
		
		if(retrievedTexture==null) {
			Debug.LogError("Can not find flag "+country);
			return;
		}
	
		renderer.sharedMaterial.mainTexture = retrievedTexture;
	}
}
