/*
 * Backs a mobile options screen whose graphics switches and sliders are saved through
 * PlayerPrefsWrapper. The static properties store each switch as the lowercase text "true" or
 * "false" and each slider as a float. OnEnable loads the volume, drift smoke and crowd density
 * into the shared Settings, using fallback values, and sets the sliders. It then schedules
 * GetSettings 0.1 s later to push the saved switches into the checkboxes. Each checkbox callback
 * saves its value and sets the "MobileSettingApply" int to 1. Motion blur, sun shaft and bloom
 * also call SettingsApply.Instance.ApplyNow when an instance exists.
 */
using System;
using Engine.Utility;
using UnityEngine;

public class MobileSettings : MonoBehaviour
{
	public UICheckboxDynamic motionBlur;
	public UICheckboxDynamic bloom;
	public UICheckboxDynamic weather;
	public UICheckboxDynamic reflections;
	public UICheckboxDynamic damageSparks;
	public UICheckboxDynamic grassShader;
	public UICheckboxDynamic hdLightmap;
	public UICheckboxDynamic sunShaft;
	public UISlider musicVolume;
	public UISlider sfxVolume;
	public UISlider driftSmoke;
	public UISlider crowdDensity;
	
	public static bool isMotionBlur 
	{
		get {
			// A value reads true only when the stored text is exactly "true". The setter
			// lowercases bool.ToString(), so true is stored as "true" and round-trips. Any other
			// stored text, including "True", reads as false.
			bool val = PlayerPrefsWrapper.GetString("MotionBlur")=="true";
			Debug.Log("Get motion blur " + val);
			return val;
		}
		set {
			Debug.Log("Set motion blur to " + value);
			PlayerPrefsWrapper.SetString("MotionBlur",value.ToString().ToLower());
		}
	}
	
	public static bool isBloom 
	{
		get {
			return PlayerPrefsWrapper.GetString("BloomBokeh")=="true";
		}
		set {
			PlayerPrefsWrapper.SetString("BloomBokeh",value.ToString().ToLower());
		}
	}
	
	public static bool isWeather 
	{
		get {
			return PlayerPrefsWrapper.GetString("OnWeather")=="true";
		}
		set {
			PlayerPrefsWrapper.SetString("OnWeather",value.ToString().ToLower());
		}
	}
	
	public static bool isReflections
	{
		get {
			return PlayerPrefsWrapper.GetString("Reflections")=="true";
		}
		set {
			PlayerPrefsWrapper.SetString("Reflections",value.ToString().ToLower());
		}
	}
	
	public static bool isDamageSpark
	{
		get {
			return PlayerPrefsWrapper.GetString("DamageSpark")=="true";
		}
		set {
			PlayerPrefsWrapper.SetString("DamageSpark",value.ToString().ToLower());
		}
	}
	
	public static bool isGrassShader
	{
		get {
			return PlayerPrefsWrapper.GetString("GrassShader")=="true";
		}
		set {
			PlayerPrefsWrapper.SetString("GrassShader",value.ToString().ToLower());
		}
	}
	
	public static bool isHDLightmap
	{
		get {
			return PlayerPrefsWrapper.GetString("HDLightmap")=="true";
		}
		set {
			PlayerPrefsWrapper.SetString("HDLightmap",value.ToString().ToLower());
		}
	}
	
	public static float DriftSmoke
	{
		get {
			// This getter passes no fallback, unlike OnEnable, which passes 0.3333333f for the
			// same key. GetSettings reads through this getter and so can overwrite the slider with
			// a different value.
			return PlayerPrefsWrapper.GetFloat("DriftSmoke");
		}
		set {
			PlayerPrefsWrapper.SetFloat("DriftSmoke",(float)value);
		}
	}	
	
	public static float CrowdDensity
	{
		get {
			return PlayerPrefsWrapper.GetFloat("CrowdDensity");
		}
		set {
			PlayerPrefsWrapper.SetFloat("CrowdDensity",(float)value);
		}
	}	
	public static bool isSunShaft
	{
		get {
			bool val = PlayerPrefsWrapper.GetString("SunShaft")=="true";
			Debug.Log("Get SunShaft " + val);
			return val;
		}
		set {
			Debug.Log("Set SunShaft to " + value);
			PlayerPrefsWrapper.SetString("SunShaft",value.ToString().ToLower());
		}
	}
	
	// Use this for initialization
	void Start ()
	{	 
		
	}
	
	void OnEnable()
	{
		// Each pair copies the stored value, or the given fallback (0.5 for both volumes), into
		// the shared Settings and then mirrors it on the slider.
		Settings.MusicVolume = PlayerPrefsWrapper.GetFloat("MusicVolume",0.5f);
		musicVolume.sliderValue = (float)Settings.MusicVolume;
			
		Settings.SFXVolume = PlayerPrefsWrapper.GetFloat("SFXVolume",0.5f);
		sfxVolume.sliderValue = (float)Settings.SFXVolume;

		Settings.DriftSmoke = PlayerPrefsWrapper.GetFloat("DriftSmoke",0.3333333f);
		driftSmoke.sliderValue = Settings.DriftSmoke;

		Settings.CrowdDensity = PlayerPrefsWrapper.GetFloat("CrowdDensity",0.0f);
		crowdDensity.sliderValue = Settings.CrowdDensity;
			
		
		// Invoke looks up GetSettings by its string name, so renaming that method stops the
		// checkboxes from being filled without any compile error.
		Invoke("GetSettings", 0.1f);
	}

	/// <summary>
	/// Slider callback found by name. It updates the live Settings value and saves under the same
	/// "DriftSmoke" key that the DriftSmoke property reads.
	/// </summary>
	void OnDriftSmokeChange(Single val)
	{
		Settings.DriftSmoke = val;
		PlayerPrefsWrapper.SetFloat("DriftSmoke", val);
	}
	
	void OnCrowdDensityChange(Single val)
	{
		Settings.CrowdDensity = val;
		PlayerPrefsWrapper.SetFloat("CrowdDensity", val);
	}

	void SelectDefault()
	{
		Debug.LogError("========================================== ????");
	}
	
	/// <summary>
	/// Runs after OnEnable has set the sliders and sets the drift smoke and crowd density sliders
	/// again, this time through the properties that pass no fallback.
	/// </summary>
	void GetSettings()
	{
		motionBlur.SetValue(isMotionBlur);
		bloom.SetValue(isBloom);
		weather.SetValue(isWeather);
		reflections.SetValue(isReflections);
		driftSmoke.sliderValue = DriftSmoke;
		crowdDensity.sliderValue = CrowdDensity;
		damageSparks.SetValue(isDamageSpark);
		grassShader.SetValue(isGrassShader);
		hdLightmap.SetValue(isHDLightmap);
		sunShaft.SetValue(isSunShaft);
	}
		
	/// <summary>
	/// Saves the switch and raises the apply flag. The change is applied at once only when a
	/// SettingsApply instance exists.
	/// </summary>
	void OnMotionBlur(Boolean val)
	{
		isMotionBlur = val;
		PlayerPrefsWrapper.SetInt("MobileSettingApply",1);
		if (SettingsApply.Instance != null)
		{
			SettingsApply.Instance.ApplyNow();
		}
	}
	void OnSunShaft(Boolean val)
	{
		isSunShaft = val;
		PlayerPrefsWrapper.SetInt("MobileSettingApply",1);
		if (SettingsApply.Instance != null)
		{
			SettingsApply.Instance.ApplyNow();
		}
	}
	void OnBloom(Boolean val)
	{
		isBloom = val;
		PlayerPrefsWrapper.SetInt("MobileSettingApply",1);
		if (SettingsApply.Instance != null)
		{
			SettingsApply.Instance.ApplyNow();
		}
	}
	/// <summary>
	/// Only saves the value and raises the "MobileSettingApply" flag. No ApplyNow call is made
	/// here, so nothing is applied immediately.
	/// </summary>
	void OnWeather(Boolean val)
	{
		isWeather = val;
		PlayerPrefsWrapper.SetInt("MobileSettingApply",1);
	}
	void OnReflections(Boolean val)
	{
		isReflections = val;
		PlayerPrefsWrapper.SetInt("MobileSettingApply",1);
	}
	void OnDamageSpark(Boolean val)
	{
		isDamageSpark = val;
		PlayerPrefsWrapper.SetInt("MobileSettingApply",1);
	}
	void OnGrassShader(Boolean val)
	{
		isGrassShader = val;
		PlayerPrefsWrapper.SetInt("MobileSettingApply",1);
	}
	void OnHDLightmap(Boolean val)
	{
		isHDLightmap = val;
		PlayerPrefsWrapper.SetInt("MobileSettingApply",1);
	}
}
