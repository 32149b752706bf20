/*
 * Picks one drift smoke tier at start from the stored DriftSmoke setting. When no setting is
 * stored, it falls back to a default derived from device quality. Each tier enables one named
 * child group and disables the others.
 */
using UnityEngine;

public class SmokeQualitySetter : MonoBehaviour {
	void Start() {
		// Quality maps to thirds: up to 50 gives 0, up to 100 gives 1/3, up to 151 gives 2/3, and
		// above that gives 1. For example, a quality of 120 yields 2/3.
		float defaultValue = 0.5f;
		if(QualityManager.DeviceQuality <= 50) {
			defaultValue = 0f;
		} else if(QualityManager.DeviceQuality > 50 && QualityManager.DeviceQuality <= 100) {
			defaultValue = 1/3f;
		} else if(QualityManager.DeviceQuality > 100 && QualityManager.DeviceQuality <= 151) {
			defaultValue = 2/3f;
		} else if(QualityManager.DeviceQuality > 151) {
			defaultValue = 1f;
		}
		// The stored setting overrides the default. At 0 or below Low is used, up to 1/3 Medium,
		// up to 2/3 High, and at 1 or more Ultra.
		float smoke = PlayerPrefsWrapper.GetFloat("DriftSmoke", defaultValue);
		if(smoke <= 0) {
			utiles.enableChildrenByName(transform, false, "SkidSmokeUltra");
			utiles.enableChildrenByName(transform, false, "SkidSmokeHigh");
			utiles.enableChildrenByName(transform, false, "SkidSmokeMedium");
			utiles.enableChildrenByName(transform, true, "SkidSmokeLow");
		} else if(smoke <= 1/3f) {
			utiles.enableChildrenByName(transform, false, "SkidSmokeUltra");
			utiles.enableChildrenByName(transform, false, "SkidSmokeHigh");
			utiles.enableChildrenByName(transform, true, "SkidSmokeMedium");
			utiles.enableChildrenByName(transform, false, "SkidSmokeLow");
		} else if(smoke <= 2f/3) {
			utiles.enableChildrenByName(transform, false, "SkidSmokeUltra");
			utiles.enableChildrenByName(transform, true, "SkidSmokeHigh");
			utiles.enableChildrenByName(transform, false, "SkidSmokeMedium");
			utiles.enableChildrenByName(transform, false, "SkidSmokeLow");
		} else if(smoke >= 1f) {
			utiles.enableChildrenByName(transform, true, "SkidSmokeUltra");
			utiles.enableChildrenByName(transform, false, "SkidSmokeHigh");
			utiles.enableChildrenByName(transform, false, "SkidSmokeMedium");
			utiles.enableChildrenByName(transform, false, "SkidSmokeLow");
		} else {
			utiles.enableChildrenByName(transform, false, "SkidSmokeUltra");
			utiles.enableChildrenByName(transform, false, "SkidSmokeHigh");
			utiles.enableChildrenByName(transform, false, "SkidSmokeMedium");
			utiles.enableChildrenByName(transform, false, "SkidSmokeLow");
		}
	}
}
