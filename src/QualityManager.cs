/*
 * Computes and shares static device-quality scores. The first read of any quality property, or
 * Awake, runs CalculateQuality. It takes CPU, GPU and screen scores from the platform: constants
 * for IPhonePlayer, a model table and screen width for Android, and 100 elsewhere. DeviceQuality
 * comes from encrypted prefs, then from a QualityManagerDB lookup by model, then from 50. Awake
 * then sets the LOD bias from the screen score. Start asks the information server for this model's
 * quality; a good reply replaces and stores DeviceQuality. Unless MobileSettingApply is set, it
 * then applies the MobileSettings preset for the DeviceQuality band.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QualityManager : MonoBehaviour {
	/// <summary>
	/// Shapes of the server reply read by LitJson. Field names must match the JSON keys.
	/// </summary>
	public class DeviceDetails{
		public int DeviceQuality;

	}
	private class QualityReplay{

		public DeviceDetails Details;
		public string Error;
	}


	/// <summary>
	/// Until this is set, every quality getter triggers a full calculation.
	/// </summary>
	private static bool calculated;
	private static int deviceQuality;
	private static int cpuQuality;
	private static int gpuQuality;
	private static int screenReselutionQuality;
  
  private static QualityManagerDB db ;
  
	public static string gui_theme_reselution="HD";
	public static int DeviceQuality{
		get{
			if(!calculated){
        CalculateQuality();
      }
			return deviceQuality;
		}
    // Setting the value stores it under DeviceQuality, so the next CalculateQuality reads it back
    // instead of querying the database.
    set{
      calculated=true;
      deviceQuality=value;
      EncryptedPlayerPrefs.SetInt("DeviceQuality",deviceQuality);
    }
	}
	public static int CPUQuality{
		get{
			if(!calculated){
        CalculateQuality();
			}
			return cpuQuality;
		}
	}
	public static int GPUQuality{
		get{
			if(!calculated){
        CalculateQuality();        
			}
			return gpuQuality;
		}
	}
	public static int ScreenReselutionQuality{
		get{
			if(!calculated){
        CalculateQuality();
			}
			return screenReselutionQuality;
		}
	}

	public static void CalculateQuality(){
		setupCPUQuality();
		setupGPUQuality();
		setupScreenReselutionQuality();
		calculated = true;
    db = new QualityManagerDB();
    //recupera a qualidade da memoria
    deviceQuality = EncryptedPlayerPrefs.GetInt("DeviceQuality", -1);
    //caso nao exista nenhuma valor na memory
    if (deviceQuality == -1)
    {
      // -1 from the database means the model is unknown, and it falls back to 50, the lowest
      // preset band in DefaultMobileSettings.
      deviceQuality = db.GetDeviceQuality(SystemInfo.deviceModel);
      if(deviceQuality==-1){
        deviceQuality = 50;
      }

    }
	}

	public static void SaveQuality(){

		//IPhone4 e IPAD 1
		if (screenReselutionQuality <= 50) {
			// For example, an Android width under 1025 scores 5 or 40 and gets 0.7, while
			// IPhonePlayer scores 100 and gets 0.8.
			QualitySettings.lodBias = 0.7f;
		} else { //IPHone 4S no diante

			QualitySettings.lodBias = 0.8f;
		}
	}
	static int setupCPUIPhone(){
		// On IPhonePlayer the scores are fixed: CPU 50, GPU 50, screen 100.
		int quality = 50;
		
		return quality;

	}
	static int setupGPUIPhone(){
		int quality = 50;
		
		return quality;
		
	}
	static int setupScreenIPhone(){
		int quality = 100;
		
		return quality;
		
	}

	static int setupCPUAndroid(){
    string model = SystemInfo.deviceModel;

    if(model!=null){
        // The string switch matches SystemInfo.deviceModel exactly, letter case included. Unlisted
        // models score 100.
        switch (model){
          case "MotorolaXOOM": return 30;
          //Samsung S2 40
          case "SamsungGalaxy S II": return 40;
          case "samsung GT-N8013": return 60;
          
          //HTC One X 80
          case "HTC HTC One X": return 80;
          //Asus Nexus 7 100
          case "asus Nexus 7": return 100;
          case "samsung GT-I9100": return 100;
        }

    }
    return 100;
  }
  static int setupGPUAndroid()
  {
    string model = SystemInfo.deviceModel;
    if (model != null)
    {

        switch (model)
        {
          case "MotorolaXOOM": return 30;
          //Samsung S2 40
          case "SamsungGalaxy S II": return 40;
          case "samsung GT-N8013": return 60;

          //HTC One X 80
          case "HTC HTC One X": return 80;
          //Asus Nexus 7 100
          case "asus Nexus 7": return 100;
          case "samsung GT-I9100": return 100;
        }

    }
    return 100;
    
	}
	static int setupScreenAndroid(){
		//Smasung 5
		if (Screen.width < 640) {
			return 5;
		} else if (Screen.width < 1025) { //Motorola XOOM 40
			return 40;
		} else { // Nexus 7 HDPI
			return 60;
		}

	}
	static void setupCPUQuality () {
		// Platforms other than IPhonePlayer and Android, the editor included, score 100.
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			cpuQuality = setupCPUIPhone ();
		} else if(Application.platform == RuntimePlatform.Android) {
			cpuQuality = setupCPUAndroid ();
		} else {
			cpuQuality = 100;
		}

		
	}
	static void setupGPUQuality () {
		
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			gpuQuality = setupGPUIPhone ();
		} else if(Application.platform == RuntimePlatform.Android) {
			gpuQuality = setupGPUAndroid ();
		} else {
			gpuQuality = 100;
		}
	}
	static void setupScreenReselutionQuality () {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			screenReselutionQuality = setupScreenIPhone ();
		} else if(Application.platform == RuntimePlatform.Android) {
			screenReselutionQuality = setupScreenAndroid ();
		} else {
			screenReselutionQuality= 100;
		}
	}

	void Awake () {
		// Quality is resolved and applied at load, before Start's request can change
		// DeviceQuality.
		CalculateQuality ();
		SaveQuality ();
	}
	
	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine, which pauses at the yield until the request
	/// completes.
	/// </summary>
	IEnumerator Start ()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("deviceModel", SystemInfo.deviceModel);
		form.AddField ("deviceType", SystemInfo.deviceType.ToString());
		form.AddField ("version", 1);
		form.AddField ("bundle",GameConfig.bundleIdentifier);

		WWW www = RequestManager.Get (ConfigFile.InformationServer+"get_device_info.jsp", form);
		yield return www;

		if (string.IsNullOrEmpty (www.error) ) {

			// Only the first line of the response body is parsed. A null or empty Error counts as
			// success.
			QualityReplay response = LitJson.JsonMapper.ToObject<QualityReplay> (www.text.Split('\n')[0]);

			if (string.IsNullOrEmpty (response.Error)) {

				DeviceDetails device = response.Details;

				deviceQuality = device.DeviceQuality;
				// Stored so later launches load the server value in CalculateQuality instead of
				// the database value.
				EncryptedPlayerPrefs.SetInt("DeviceQuality",deviceQuality);

			} else {
				Debug.LogError(ConfigFile.InformationServer +"get_device_info.jsp "+response.Error);
			}
			

		}else {
			Debug.LogError(www.error);
		}

		// MobileSettingApply defaults to 0 when unset. The preset runs on the error paths too,
		// using the locally resolved DeviceQuality.
		if (PlayerPrefsWrapper.GetInt("MobileSettingApply", 0) == 0) {
			DefaultMobileSettings();
		}

	}

    void DefaultMobileSettings()
    {
        // baixa
        if (DeviceQuality <= 50) 
        {

            MobileSettings.isMotionBlur = false;
            MobileSettings.isBloom = false;
            MobileSettings.isWeather = false;
            MobileSettings.isReflections = false;
            MobileSettings.DriftSmoke = 0.0f;
            MobileSettings.CrowdDensity = 0.0f;
            MobileSettings.isDamageSpark = false;
            MobileSettings.isGrassShader = false;
            MobileSettings.isHDLightmap = false;
            MobileSettings.isSunShaft = false;

        } // media iPhone 4 deviceQuality = 60
        else if (DeviceQuality > 50 && DeviceQuality <= 100)
        {

            MobileSettings.isMotionBlur = false;
            MobileSettings.isBloom = true;
            MobileSettings.isWeather = true;
            MobileSettings.isReflections = false;
            MobileSettings.DriftSmoke = 0.5f;
            MobileSettings.CrowdDensity = 0.5f;
            MobileSettings.isDamageSpark = false;
            MobileSettings.isGrassShader = false;
            MobileSettings.isHDLightmap = false;
            MobileSettings.isSunShaft = false;


        } 
        else if (DeviceQuality > 100 && DeviceQuality <= 150 )
        {

            MobileSettings.isMotionBlur = true;
            MobileSettings.isBloom = true;
            MobileSettings.isWeather = true;
            MobileSettings.isReflections = true;
            MobileSettings.DriftSmoke = 1.0f;
            MobileSettings.CrowdDensity = 0.5f;
            MobileSettings.isDamageSpark = true;
            MobileSettings.isGrassShader = false;
            MobileSettings.isHDLightmap = false;
            MobileSettings.isSunShaft = true;

        }
        else if(DeviceQuality > 150)
        { //altas: HTC one X deviceQuality = 200
            MobileSettings.isMotionBlur = true;
            MobileSettings.isBloom = true;
            MobileSettings.isWeather = true;
            MobileSettings.isReflections = true;
            MobileSettings.DriftSmoke = 1.0f;
            MobileSettings.CrowdDensity = 1.0f;
            MobileSettings.isDamageSpark = true;
            MobileSettings.isGrassShader = true;
            MobileSettings.isHDLightmap = true;
            MobileSettings.isSunShaft = true;
        }
    }
  
}
