/*
 * Puts the player's country flag texture on the flag and blends its idle and wave clips by how
 * fast it moves. Awake applies the texture, and Start finds both animation states and records the
 * position. Each Update turns the distance moved since the last frame into a value that sets the
 * wave's weight and speed, and the idle's remaining weight.
 */
using UnityEngine;

public class FlagAnimation : MonoBehaviour {

	public bool loadCountryFlag=true;

	private AnimationState flagAnimation_idle;
	private AnimationState flagAnimation_wave;
	private string country;
	private Vector3 oldPos;
	private float elapsed;

	void Awake()
	{
		FixFlag ();
	}

	// Use this for initialization
	void Start () 
	{
		flagAnimation_idle = animation["idle"];
		flagAnimation_wave = animation["wave2"];
		
		if(flagAnimation_idle == null || flagAnimation_wave == null)
		{
			Debug.LogError("flag animation not found", gameObject);
			enabled = false;
			return;
		}
		
		animation.Blend("idle");
		animation.Blend("wave2");
		
		oldPos = transform.position;
	}

	public void FixFlag(){
		if (!loadCountryFlag) 
			return;

		// The car's country code comes first; the encrypted stored "Country", which defaults to
		// the configured flag, is the fallback.
		country = PlayerPrefsWrapper.GetString("car_CountryCode");
		
		if (string.IsNullOrEmpty (country)) {
			country = EncryptedPlayerPrefs.GetString("Country", ConfigFile.defaultFlag);
		}
		
		string textureName = "theme1/HD/flags/flag_" + country;
		Material flagMaterial = new Material(Shader.Find("Mobile/Diffuse"));
		flagMaterial.color = new Color (0.6f,0.6f,0.6f,1);
		flagMaterial.mainTexture = Resources.Load(TexturesReplacerListData.GetAlternativeTextureName(textureName), typeof(Texture2D)) as Texture2D;
		
		SkinnedMeshRenderer flagRenderer = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();

		if(flagMaterial != null && flagRenderer != null)
			flagRenderer.renderer.material = flagMaterial;
		
		// Without a skinned child mesh, the material goes on this object's own renderer instead.
		if(flagRenderer == null) {
			var garageFlagRenderer = gameObject.renderer;
			if(flagMaterial != null && garageFlagRenderer != null)
				garageFlagRenderer.renderer.material = flagMaterial;
		}
	}
	
	void Update() 
	{
		float deltaTime = Time.deltaTime;
		
		// Very short frames are skipped, because the speed below divides by deltaTime.
		if(deltaTime < 0.01f)
			return;
		
		// Example: moving 0.1 units in a 0.02 s frame gives 0.1 / 0.02 / 10 = 0.5, so wave and
		// idle each weigh 0.5 and the wave plays at half speed.
		float magnitude = ((transform.position - oldPos).magnitude)/deltaTime/10f;
		
		magnitude = Mathf.Clamp (magnitude, 0, 100f);
		if(flagAnimation_wave)
		{
			flagAnimation_wave.weight = magnitude;
			flagAnimation_wave.speed = magnitude;
		}
		
		if(flagAnimation_idle)
		{
			flagAnimation_idle.weight = 1 - magnitude;
			flagAnimation_idle.speed = 1f;
		}
		
		oldPos = transform.position;
	}
}
