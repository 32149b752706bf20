/*
 * Dresses the menu driver model. Awake picks driver1, or driver2 when the loaded level is
 * MainmenuSoccer, sets that mode's default helmet and suit, and records the mode under
 * "SelectedDriver". Start calls Reset, which spawns the saved helmet prefab from Resources under
 * the active helmet anchor, gives the body renderer a new material with the saved suit texture,
 * and starts the idle or ball animation. DriverBodyTexture keeps a separate suit preference for
 * each mode, so SelectedDriver must be written before it is read. Change cycles through the active
 * mode's colour combinations. ChangeHelmet reruns when ToggleUnlockButton's verification event
 * fires, and Reset reruns on OnUserDataChanged.
 */
using UnityEngine;

public class DriverCustomizer : MonoBehaviour {

	/// <summary>
	/// One named outfit set, edited in the inspector. Only body_texture is applied by
	/// applyColorCombo.
	/// </summary>
	[System.Serializable]
	public class Combination{
		public string name="Combo";
		public string body_texture;
		public string helmet_texture;
		public string face_texture;
	}

	public Transform driver1;
	public Transform helmet;
	public Transform body;
	/// <summary>
	/// Outfits for the racing driver. colorCombinations2 serves driver2 in the soccer menu.
	/// </summary>
	public Combination[] colorCombinations;

	
	public Transform driver2;
	public Transform helmet2;
	public Transform body2;
	public Combination[] colorCombinations2;
	/// <summary>
	/// Index of the last combo applied by Change. It starts at 0, so the first Change applies index
	/// 1 when there are two or more entries, and index 0 when there is one.
	/// </summary>
	private int currentCombination=0;

    string current_body_texture;
    string current_helmet_texture;

    SkinnedMeshRenderer  bodyMesh;
    SkinnedMeshRenderer  helmetMesh;
    scrollerNextButton snb ;
	int driverIndex;     //0 - car,1 - soccer
	BallAnimation ballAnim;
	
	string defaultHelmet = "standardhelmet";
	string defaultSuit = "Body/racerDiff1";
	
	Animation racerAnimation;
	
	/// <summary>
	/// Set once the ball's Idle clip has been started by a select or look-at call. After that,
	/// playSelectAnimation returns at once.
	/// </summary>
	bool playedSelectAnimation=false;
	
	
	void Awake(){
		// The scene name alone decides the mode. SelectedDriver is written here so that later
		// DriverBodyTexture calls read the matching preference key.
		if(Application.loadedLevelName == "MainmenuSoccer"){
			driverIndex = 1;
			
			driver1.gameObject.SetActive(false);
			driver2.gameObject.SetActive(true);
			
			defaultHelmet = "standardhelmet";
			defaultSuit = "Body/Driver_France";
			PlayerPrefsWrapper.SetInt("SelectedDriver", 1);
		}else{
			driverIndex = 0;

			driver2.gameObject.SetActive(false);
			driver1.gameObject.SetActive(true);
			
			defaultHelmet = "standardhelmet";
			defaultSuit = "Body/racerDiff1";
			
			PlayerPrefsWrapper.SetInt("SelectedDriver", 0);
		}
	}
	
	/// <summary>
	/// Mode 0 uses driver_body_texture, defaulting to Body/racerDiff1. Any other mode uses
	/// soccer_driver_body_texture, defaulting to Body/Driver_France. The setter writes to the same
	/// key and saves at once.
	/// </summary>
	public static string DriverBodyTexture{
		get{
			int mode = PlayerPrefsWrapper.GetInt("SelectedDriver",0);
			
			string Body_Tex;
			
			if(mode == 0){
				Body_Tex = PlayerPrefsWrapper.GetString("driver_body_texture","Body/racerDiff1");
			}else{
				Body_Tex = PlayerPrefsWrapper.GetString("soccer_driver_body_texture","Body/Driver_France");
			}
			
			return Body_Tex;
			
		}
		set{
			int mode = PlayerPrefsWrapper.GetInt("SelectedDriver",0);
			
			if(mode == 0){
				PlayerPrefsWrapper.SetString("driver_body_texture",value);
			}else{
				PlayerPrefsWrapper.SetString("soccer_driver_body_texture",value);
			}
			
			PlayerPrefsWrapper.Save();
		}
	}
	
	void Start () {
		// Runs after this object's Awake, so driverIndex and the defaults are already set.
		Reset();
	}
	
	void OnEnable(){
		// Subscribing in OnEnable and removing the handler in OnDisable keeps a disabled or
		// destroyed customizer from receiving the static event.
		ToggleUnlockButton.OnInAppVerificationComplete += ChangeHelmet;
	}

	void OnDisable(){
		ToggleUnlockButton.OnInAppVerificationComplete -= ChangeHelmet;
	}
	
	public void Reset(){
		ChangeHelmet();
		ChangeBody();
		playAnimation();
	}
	
	public void ChangeHelmet(){	
		
		// The helmet preference has one key for both modes, unlike the suit, so both drivers read
		// the same saved helmet.
		current_helmet_texture=PlayerPrefsWrapper.GetString("driver_helmet_texture",defaultHelmet);
		
		//Check if the equipped helmet is locked, change it to the default helmet if it is.
		string key = current_helmet_texture + "_locked_status";
		// A helmet whose _locked_status key holds the string "true" is replaced by the default and
		// the replacement is saved. For example, a saved helmetX with helmetX_locked_status =
		// "true" becomes standardhelmet.
		if(PlayerPrefsWrapper.GetString(key).Equals("true"))
		{
			current_helmet_texture = defaultHelmet;
			PlayerPrefsWrapper.SetString("driver_helmet_texture", current_helmet_texture);
		}
		

		// Clearing happens before the load check, so a missing prefab still removes the previous
		// helmet.
		if(driverIndex != 1){
			utiles.ClearChildren(helmet);
		}else{
			utiles.ClearChildren(helmet2);
		}
		
		// The preference value is used directly as a Resources path, and below it also becomes the
		// spawned object's name.
		GameObject helmetPrefab=Resources.Load<GameObject>(current_helmet_texture);
		if(helmetPrefab==null)
		{
			Debug.LogError("Can not find prefab "+current_helmet_texture);
			return;
		}
		
		GameObject helmetObj=(GameObject)Instantiate(helmetPrefab);
		
		utiles.ExecludeFromBlur(helmetObj);
		
		// Any GhutraAnimation is removed from the spawned copy only; the prefab itself is not
		// changed.
		GhutraAnimation _ghutraAnimation = helmetObj.GetComponent<GhutraAnimation>();
		if(_ghutraAnimation != null){
			Destroy(_ghutraAnimation);
		}

		helmetObj.name = current_helmet_texture;
		if(driverIndex != 1){
			helmetObj.transform.parent = helmet;
		}else{
			helmetObj.transform.parent = helmet2;
		}
		// After parenting, the helmet is placed at the anchor's origin with the prefab's own local
		// scale and rotation, so it sits the same way on either driver.
		helmetObj.transform.localPosition =Vector3.zero;
		helmetObj.transform.localScale = helmetPrefab.transform.localScale;
		helmetObj.transform.localRotation = helmetPrefab.transform.localRotation;
	}
	
	public void ChangeBody(){
			
		// bodyMesh is looked up once and then cached. Because driverIndex is set only in Awake,
		// the cached renderer belongs to the active driver.
		if(bodyMesh == null){
			if(driverIndex != 1){
				bodyMesh = (body != null) ?body.GetComponent<SkinnedMeshRenderer>() : null;
			}else{
				bodyMesh = (body2 != null) ?body2.GetComponent<SkinnedMeshRenderer>() : null;
			}
		}
		
		if(bodyMesh!=null){
			Material bodymat = new Material(bodyMesh.renderer.material);
			// The saved suit name goes through TexturesReplacerListData.GetAlternativeTextureName
			// before it is loaded as a Texture2D. If no texture loads, mainTexture becomes null.
			bodymat.mainTexture = Resources.Load(TexturesReplacerListData.GetAlternativeTextureName(DriverBodyTexture),typeof(Texture2D)) as Texture2D;
			bodyMesh.renderer.material = bodymat;
			
			utiles.ExecludeFromBlur(bodyMesh.gameObject);
		}
			
			
		
	}
	//  get a call when selecting a new helmet
	void OnUserDataChanged(){
		Reset();
	}
	
	/// <summary>
	/// If the active driver's Animation has a BallPlay clip, the racer crossfades to it over 0.5 s,
	/// and so does the ball when it has that clip. Otherwise the racer crossfades to idleStanding.
	/// </summary>
	void playAnimation(){
		
		if(ballAnim == null){
			// The ball is always searched under driver2, whichever driver is active.
			ballAnim = driver2.GetComponentInChildren<BallAnimation>();
		}

		if(driverIndex == 1){
			
			racerAnimation = driver2.GetComponent<Animation>();
		}else{
			
			racerAnimation = driver1.GetComponent<Animation>();	
		}
		
		
		if(racerAnimation){

			if(racerAnimation["BallPlay"] != null)
			{
				racerAnimation.CrossFade("BallPlay",0.5f);
				if(ballAnim != null && ballAnim.ballAnimation != null && ballAnim.ballAnimation["BallPlay"])
					ballAnim.ballAnimation.CrossFade("BallPlay",0.5f);
			}else{
				racerAnimation.CrossFade("idleStanding",0.5f);	
			}
			
			
		}
	}
	
	/// <summary>
	/// The racer crossfades to idleStanding. The ball's Idle clip starts only once: when the racer
	/// has BallPlay and Idle is not already playing.
	/// </summary>
	void playSelectAnimation(){
		
		if(playedSelectAnimation){
			return;
		}
		
		/* 
		*DriverCustomizer.change will be called also when the selection pane opened
	    *so, optimization done by "playedSelectAnimation" boolean flag
		*will allow the first change only to play the select animation
		*/
		
		
		if(driverIndex == 1){
			
			racerAnimation = driver2.GetComponent<Animation>();
		}else{
			
			racerAnimation = driver1.GetComponent<Animation>();	
		}
		
		
		if(racerAnimation){
			
			racerAnimation.CrossFade("idleStanding",0.5f);	
			
			if(racerAnimation["BallPlay"] != null)
			{
				if(ballAnim == null){
					ballAnim = driver2.GetComponentInChildren<BallAnimation>();
				}

				if(ballAnim!=null && ballAnim.ballAnimation != null && ballAnim.ballAnimation["Idle"] && !ballAnim.ballAnimation.IsPlaying("Idle") && !playedSelectAnimation){
					ballAnim.ballAnimation.CrossFade("Idle",0.5f);
					playedSelectAnimation = true;
				}
			}
		}
		
	}
	/// <summary>
	/// Plays LookAtCar, then idleStanding queued to start after the other animations finish. The
	/// ball handling matches playSelectAnimation and shares its once-only flag.
	/// </summary>
	void playLookAtAnimation(){
		
			
		if(driverIndex == 1){
			
			racerAnimation = driver2.GetComponent<Animation>();
		}else{
			
			racerAnimation = driver1.GetComponent<Animation>();	
		}
		
		
		if(racerAnimation){
			
			if(racerAnimation["LookAtCar"] != null)
			{
				racerAnimation.CrossFade("LookAtCar",0.3f);
				racerAnimation.CrossFadeQueued("idleStanding",0.3f,QueueMode.CompleteOthers);
			}
			
			if(racerAnimation["BallPlay"] != null)
			{
				if(ballAnim == null){
					ballAnim = driver2.GetComponentInChildren<BallAnimation>();
				}
				
				if(ballAnim!=null && ballAnim.ballAnimation != null && ballAnim.ballAnimation["Idle"] && !ballAnim.ballAnimation.IsPlaying("Idle") && !playedSelectAnimation){
					ballAnim.ballAnimation.CrossFade("Idle",0.5f);
					playedSelectAnimation = true;
				}
			}
		}
		
	}
	
	void applyColorCombo(int index){
		int length = colorCombinations.Length - 1;
		if(driverIndex == 1){
			length = colorCombinations2.Length - 1;
		}
		
		// Out-of-range indices are ignored. With 4 combos, index 4 or -1 changes nothing.
		if(index<0  || index > length){
			return;
		}
		
		Combination selectedSuit = null;
		
		
		if(driverIndex != 1){
			selectedSuit = colorCombinations[index];
		}else{
			selectedSuit = colorCombinations2[index];
		}
		
		// The suit is stored through DriverBodyTexture first, so the texture load below and any
		// later ChangeBody read the new value.
		DriverBodyTexture = selectedSuit.body_texture;
		
		if(bodyMesh == null){
			if(driverIndex != 1){
				bodyMesh = (body != null) ?body.GetComponent<SkinnedMeshRenderer>() : null;
			}else{
				bodyMesh = (body2 != null) ?body2.GetComponent<SkinnedMeshRenderer>() : null;
			}
		}
		
		if(bodyMesh!=null){
			//this material causes players' body to be automatically replaced in cars sync because it calls setTexture("_MainTex")
			//instead we should create new material and assign it to renderer !!
			Material bodymat = new Material(bodyMesh.renderer.material);
			bodymat.mainTexture = Resources.Load(TexturesReplacerListData.GetAlternativeTextureName(DriverBodyTexture),typeof(Texture2D)) as Texture2D;
			bodyMesh.renderer.material = bodymat;
		}
		
		// currentCombination is not restored from this key, so Change starts counting from 0 after
		// each load.
		PlayerPrefsWrapper.SetInt("driver_color_combo",index);
	}
	
	public void Change(){
	
		// scrollerNextButton is found once and cached. If none exists, the lock check below is
		// skipped.
		if(snb == null){
				snb = FindObjectOfType(typeof(scrollerNextButton)) as scrollerNextButton;
			}
		
		// The select animation runs even when the change is then refused for a locked car.
		playSelectAnimation();
		//buying helmets can change current driver dress, check for that
		if( snb != null && snb.IsSelectedCarLocked() ){
			// A locked selected car stops here, leaving the combo index and the suit unchanged.
			return;
		}
		
		int length = colorCombinations.Length - 1;
		if(driverIndex == 1){
			length = colorCombinations2.Length - 1;
		}
		
		// Cycles with wrap-around: with 3 combos, starting from 0 the sequence is 1, 2, 0, 1 and
		// so on.
		if(currentCombination < length){
			currentCombination++;
		}else{
			currentCombination = 0;
		}

		applyColorCombo(currentCombination);
	}
}
