/*
 * A collectible that spins while visible and keeps its child animations and an animated material
 * in step with the session speed. On start it takes a random item type if it has no name. It also
 * aims the cone camera script at itself and the player car, and gives that camera a half-screen
 * render texture. A trigger from an object whose grandparent has a NetworkRigidbody reports that
 * rigidbody's session id to the session. A direct collision with a NetworkRigidbody goes straight
 * to ItemsDesc.captureObject.
 */
using UnityEngine;

public class pickableObject : MonoBehaviour {
	
	public ShatterScreen shatterEffect;
	[HideInInspector]
	public string itemName;
	public float hideDuration ;
	Camera coneCamera;
	float rotAngle;
	Texture2D rgb_texture;
	GameSession session;
	Animation []anims;
	Material animatedMaterial;
	float materialSpeed;
	public static Texture2D lastScreenSpace;
	
	public Vector3 rotateSpeed = Vector3.zero;

	float oldMaterialSpeed;
	
	void  Start (){
		session = GameSession.instance;
		anims =(Animation [])GetComponentsInChildren<Animation>();
		
		MeshRenderer mRend = utiles.findChildByName<MeshRenderer>(this.gameObject, "Runwaylights", false);
		if (mRend != null) {
			animatedMaterial = mRend.material;
			// This base speed is multiplied by session.speed in Update.
			materialSpeed = animatedMaterial.GetFloat("_ReplaySpeed");
		}
		
		

		
		
		// Only an empty string triggers random assignment; a null name does not equal
		// string.Empty.
		if (itemName == string.Empty){
			ItemsDesc.assignRandItem(this);
		}
		ConeCamSmoothLookAtFromPos coneCamscript = FindObjectOfType(typeof(ConeCamSmoothLookAtFromPos)) as ConeCamSmoothLookAtFromPos;
		
		if (coneCamscript){
			coneCamscript.pos = transform;
			if (session.PlayerCar != null){
				coneCamscript.target = session.PlayerCar.transform;
			}
			
			coneCamera= utiles.findChildByName<Camera>(coneCamscript.gameObject, "MainConeCamera", false);
			coneCamera.gameObject.SetActive(false);
			
			if (coneCamera.targetTexture == null){
				// Sized from the screen at start, for example 1920×1080 gives 960×540, with a
				// 16-bit depth buffer.
				coneCamera.targetTexture = new RenderTexture(Screen.width/2, Screen.height/2, 16);
			}
		}
		
		// Builds a one-pixel white texture.
		rgb_texture = new Texture2D(1,1);
		var cols2 = new Color(1,1,1);
		for( int i = 0; i < 1; i++ )
			for( int j = 0; j < 1; j++ )
				rgb_texture.SetPixel( i,j, cols2 );
		rgb_texture.Apply();
	}

	private float fadeVal = 1.0f;

	void OnCollisionEnter (Collision collision) {
		
		print(" OnCollisionEnter  "+ collision);
		var otherRb = collision.gameObject.GetComponent<NetworkRigidbody>();
		if (otherRb != null){
			ItemsDesc.captureObject(this, otherRb.gameObject);
		}
		
	}
	/// <summary>
	/// Hides this renderer, renders the cone camera and copies its target into lastScreenSpace,
	/// then captures the object. The pickup effect is requested unless a shatter effect exists and
	/// is not yet destroyed.
	/// </summary>
	public void takeScreenShot(GameObject collision){
		Debug.LogError("=============== is this used ??????");
		coneCamera.gameObject.SetActive(true);
		this.renderer.enabled = false;
		PrepareRacer rScript = collision.GetComponentInChildren<PrepareRacer>();
		rScript.showTheFlag();
		UIPanel.lateUpdates();
		coneCamera.Render();
		// ReadPixels copies from the active render texture, so this assignment must come first.
		RenderTexture.active = coneCamera.targetTexture;
		lastScreenSpace = new Texture2D(coneCamera.targetTexture.width, coneCamera.targetTexture.height, TextureFormat.RGB24, false );
		lastScreenSpace.ReadPixels( new Rect(0, 0, coneCamera.targetTexture.width, coneCamera.targetTexture.height), 0,0 );
		lastScreenSpace.Apply();
		
		coneCamera.gameObject.SetActive(false);
		
		bool shatterNeeded = true;
		if (shatterEffect != null && !shatterEffect.destroyed){
			shatterNeeded = false;
		}
		ItemsDesc.captureObject(this, collision, shatterNeeded);

	}

	public void OnTriggerEnter(Collider collision){
	
		// A disabled collider means the object is hidden, so triggers are ignored.
		if (!this.collider.enabled){
			return;
		}
		var p = collision.transform.parent;
		if (p == null){
			return;
		}
		var t = p.parent;
		if (t == null){
			
			return;
		}
		var rbody = t.GetComponent<NetworkRigidbody>();
		
		if (rbody != null){
			session.CollectCone(rbody.sessionId) ;
		}
	}
	
	void  Update (){
		
		if (visible){
			this.transform.rotation *= Quaternion.Euler(rotateSpeed * Time.deltaTime);
		}

		for (int i=0; i<anims.Length; i++) {
			
			Animation anim = (Animation)anims[i];
			if (anim == null)
				continue;
			if (anim.clip == null)
				continue;
			
			// Each child clip's speed is set to session.speed every frame.
			anim[anim.clip.name].speed = session.speed;
		}
		
		float diff =materialSpeed * session.speed ;
		// SetFloat is called only when the product changes, not every frame.
		if (animatedMaterial != null && oldMaterialSpeed != diff){
			animatedMaterial.SetFloat("_ReplaySpeed", diff);
			oldMaterialSpeed = diff;
		}
	}
	/// <summary>
	/// Reads only this object's renderer, but setting it switches all child renderers and the
	/// collider, so a hidden object cannot be picked up.
	/// </summary>
	public bool visible{
		get{
			return this.renderer.enabled;
		}set{

			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			foreach(Renderer r in renderers){
				r.enabled = value;	
			}
			this.renderer.enabled = value;
			this.collider.enabled = value;

		}
	}
	
}
