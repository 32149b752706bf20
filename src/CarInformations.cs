using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class CarInformations : MonoBehaviour {
	public string 		carID;
	public int			IconIndex = 0;
	
	public string coloredName;
	public string carName;
	[HideInInspector]
	public bool isLocked = true;

	[System.NonSerialized]
	public GameObject carModelHI;

	[System.NonSerialized]
	public GameObject carModelLOW;
	public GameObject bodyMesh;


	public string carModelHIAsset;
 	public string carModelLOWAsset;
 	 	 	 	 
	public int handling;
	public int topSpeed;
	public int acceleration;

	public bool unlockAtStart = false;
	public bool defaultHidden = false;
	public int bodyMaterialIndex;
	public bool rewardCar = false;
	public bool burjArabCar = false;
	public bool airplaneGarageCar = false;
	public bool soccerGarageCar = false;
	public bool InterstellarGarageCar = false;

	public string[] allBodyTexturesNames; //Names Only if they on Resources
	
	private Texture2D[] allBodyTextures ;
	private Shader orginalShader;

	private string carBodyTexture ;
	
	public Vector3 pos;
	public Quaternion rot;
	public Vector3 scale;
	
	public string bodyMeshName;
	public Vector3[] tirePos;
	public Quaternion[] tireRot;
	public Vector3[] tireScale;
	
	
	
	public static ToggleUnlockButton UnlockButton;
	
	
	//this we'll refuse we not creating instances yet; just a reference!
	public GameObject carInstance;
	
	public static GameObject garageCar;
	public GameObject[] HideGuiObjectsIfLocked;
	
	public object Data;

	private static CameraRotate cameraRotate;
	private static NumbersPlatesPrefabs npp;
	
	public  bool unlocked {
		get {
			string s = PlayerPrefsWrapper.GetString(carName + "_locked_status", "true"); 
			return s != "true";
		}
	}
	
	IEnumerator setTexture()
	{
		if(orginalShader == null && bodyMesh){
			orginalShader = bodyMesh.renderer.materials[bodyMaterialIndex].shader;
		}
		
		carBodyTexture = PlayerPrefsWrapper.GetString(carName+"_bodyTexture",string.Empty);
		
		
		if (allBodyTexturesNames.Length > 0) {
			allBodyTextures = new Texture2D[allBodyTexturesNames.Length];
			if(string.IsNullOrEmpty(carBodyTexture))
				allBodyTextures[0] = (Texture2D) Resources.Load(TexturesReplacerListData.GetAlternativeTextureName(allBodyTexturesNames[0]), typeof(Texture2D));
			else
			{
				int textureindex = Mathf.Max(getTextureIndex(carBodyTexture),0);
				allBodyTextures[textureindex] = (Texture2D) Resources.Load(TexturesReplacerListData.GetAlternativeTextureName(allBodyTexturesNames[textureindex]), typeof(Texture2D));
			}
		}
		
		if(carBodyTexture == string.Empty && allBodyTexturesNames.Length>0)
		{
			carBodyTexture = allBodyTexturesNames[0];
			PlayerPrefsWrapper.SetString(carName+"_bodyTexture", allBodyTexturesNames[0]);
			
		}
		
		if(carBodyTexture != string.Empty && allBodyTexturesNames.Length>0)
		{
			if(carBodyTexture.StartsWith("color_"))
			{
				Color c = GetColorFromString(carBodyTexture.Substring(6));
				if(bodyMesh.renderer && bodyMesh.renderer.materials!=null && bodyMesh.renderer.materials.Length > bodyMaterialIndex)
				{
					bodyMesh.renderer.materials[bodyMaterialIndex].color = c;
				}
			}
			else
			{
				int textureindex = Mathf.Max(getTextureIndex(carBodyTexture) ,0);
				if(bodyMesh)
				{
					yield return null;
					bodyMesh.renderer.materials[bodyMaterialIndex].mainTexture = allBodyTextures[textureindex];
				}
			}
		}
	}
	
	Color GetColorFromString(string input)
	{
		Color c = new Color(0,0,0,0);
		try {
			float r = System.Convert.ToInt32(input.Substring(0,1), 16 ) / 16.0f;
			float g = System.Convert.ToInt32(input.Substring(2,1), 16 ) / 16.0f;
			float b = System.Convert.ToInt32(input.Substring(4,1), 16 ) / 16.0f;
			c = new Color (r, g, b);
		} catch {
			Debug.LogError("Invalid Color value provided");
		}
		return c;
	}

	void Start () {
		if(!enabled)
			return;

		if(carBodyTexture == null)
			carBodyTexture = string.Empty;
		
		if (UnlockButton == null) 
			UnlockButton = FindObjectOfType(typeof(ToggleUnlockButton)) as ToggleUnlockButton;
		
		doUnlocking();
	}

	void OnEnable()
	{
		if(carBodyTexture == null)
			carBodyTexture = string.Empty;
		
		doUnlocking();
	}

	public void doUnlocking()
	{
		string key = carName + "_locked_status";
		if (unlockAtStart) {
			isLocked = false;
			PlayerPrefsWrapper.SetString(key, "false");
		} else if (PlayerPrefsWrapper.GetString(key, "true") == "true") {
			isLocked = false;
		} else {
			#if UNITY_EDITOR
			isLocked = false;
			#else
			isLocked = false;
			#endif
		}
		for(int i = 0 ; i < HideGuiObjectsIfLocked.Length ; ++i)
		{
			if(HideGuiObjectsIfLocked[i] != null)
			{
				HideGuiObjectsIfLocked[i].SetActive(!isLocked);
			}
		}
		if(UnlockButton == null)
			UnlockButton = FindObjectOfType(typeof(ToggleUnlockButton)) as ToggleUnlockButton;
		if(UnlockButton != null)
			UnlockButton.ShowLock(isLocked);
	}

	int getTextureIndex(string textureName)
	{
		for (int i = 0; i < allBodyTexturesNames.Length; i++) {
			if (textureName == allBodyTexturesNames[i]) {
				return i;
			}
		}
		return -1;
	}
	
	void NextBodyTexture()
	{
		Debug.Log("NextBodyTexture");
		for (int i = 0; i < allBodyTexturesNames.Length; i++) {
			string s = allBodyTexturesNames[i];

			string s1 = carBodyTexture.Replace("\\","/");

			if(s == s1)
			{
				int next = i+1;
				if(next > allBodyTexturesNames.Length-1)
					next = 0;
				carBodyTexture = allBodyTexturesNames[next];
				
				
				PlayerPrefsWrapper.SetString(carName+"_bodyTexture", carBodyTexture);
				SetTextureFromPlayerPref[] sets = carInstance.GetComponentsInChildren<SetTextureFromPlayerPref>();
				foreach(SetTextureFromPlayerPref x in sets)
				{
					x.doSet(carBodyTexture);	
				}
				break;
			}
		}
	}

	void ToggleGUI() {
		for(int i = 0 ; i < HideGuiObjectsIfLocked.Length ; ++i)
		{
			HideGuiObjectsIfLocked[i].SetActive(!isLocked);
		}
	}
	
	public string GetCarName()
	{
		string name = string.Empty;
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
			name = carModelLOW ? carModelLOW.name : carModelLOWAsset;
		}else{
			name = carModelHI ? carModelHI.name : carModelHIAsset;
		}
		return name;
	}

	void OnSelectItem()
	{
		Debug.Log("on select item: " + isLocked);
		StartCoroutine(checkifLoadingIsRequired());
	}
	
	void OnUnSelectItem()
	{
		for (int i = transform.childCount - 1; i >= 0; i--) {
			Transform t = transform.GetChild(i);
			string name = t.name.ToLower();
			if (name == "label")
				continue;
			if (name == "locklabel")
				continue;

			DestroyImmediate(t.gameObject);

		}
	}
	
	public static string GetSelectedCarID()
	{
		string name = PlayerPrefsWrapper.GetString("car_body_model" , string.Empty);
		if (!string.IsNullOrEmpty(name)) {
			CarInformations[] infos = FindObjectsOfType(typeof(CarInformations)) as CarInformations[];
			foreach (CarInformations info in infos) {
				if (info.carModelHIAsset.Equals(name)) {
					return info.carID;
				}
			}
		}
		return null;
	}
}
