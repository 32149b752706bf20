/*
 * Puts the player's country flag texture on a cloth mesh and blends its idle and wave animations
 * by how fast the object moves. Awake applies the material first. Start looks up both animation
 * clips and disables the component if either is missing. Update then sets the weights and speeds
 * each frame from the change in position.
 */
using UnityEngine;

public class ClothAnimation : MonoBehaviour {

	private AnimationState flagAnimation_idle;
	private AnimationState flagAnimation_wave;
	
	private string country;
	private Vector3 oldPos;
	private float elapsed = 0;
	
	public bool loadCountryFlag= true;
	// Use this for initialization
	
	void Awake()
	{
		// Runs in Awake so that the flag material is in place before Start or the first frame.
		FixFlag();
	}
	
	void Start () 
	{
		flagAnimation_idle = animation["idle"];
		flagAnimation_wave = animation["wave2"];

		// Without both clips the weighting in Update cannot work, so the component turns itself
		// off.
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
	
	
	public void FixFlag()
	{
		
		if(!loadCountryFlag)
			return;
		
		// The car preference wins. Otherwise the encrypted "Country" value is used, falling back
		// to ConfigFile.defaultFlag.
		country = PlayerPrefsWrapper.GetString("car_CountryCode");
		if(string.IsNullOrEmpty(country))
			country =  EncryptedPlayerPrefs.GetString("Country",ConfigFile.defaultFlag);

		string flagPath = "theme1/HD/flags/flag_"+country;
		
		Material flagMaterial = new Material(Shader.Find("Mobile/Diffuse"));
		flagMaterial.color = new Color(0.6f,0.6f ,0.6f ,1f );
		flagMaterial.mainTexture  = (Texture2D) Resources.Load(TexturesReplacerListData.GetAlternativeTextureName(flagPath), typeof(Texture2D));
		
		SkinnedMeshRenderer sk = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();

		if(flagMaterial != null && sk!= null)
		{
			sk.renderer.material = flagMaterial;
		}
		
		// If the object has no skinned mesh in its children, the material goes on this object's
		// own renderer.
		if(sk==null)
		{
			Renderer r =  gameObject.renderer;
			if(flagMaterial != null && r!= null)
			{
				r.renderer.material = flagMaterial;
			}
		}
	}
	// Update is called once per frame
	
	
	void Update () {
		float d = Time.deltaTime;
		
		// Frames shorter than 0.01 s return before oldPos is refreshed, so the next frame measures
		// the movement of both frames.
		if ( d < 0.01f) return;
		// Moving 0.01 units in 0.02 s gives 0.5 / 10 = 0.05, so wave weight becomes 0.05 and idle
		// weight 0.95.
		float velocity = (transform.position - oldPos).magnitude/d / 10.0f;
		velocity = Mathf.Clamp(velocity,0,100);
		if(flagAnimation_wave)
		{
			flagAnimation_wave.weight = velocity;
			flagAnimation_wave.speed = velocity;
		}
		if(flagAnimation_idle)
		{
			flagAnimation_idle.weight = 1.0f - velocity;
			flagAnimation_idle.speed = 1;
		}
		oldPos = transform.position;
	}
}
