/*
 * Shows and tints the wheel dirt projector from the scene's Snow and Sand parameters each time
 * OnGrass is set. Snow applies even on grass and takes priority, while sand applies only off
 * grass.
 */
using UnityEngine;

public class SkidChange : MonoBehaviour {
	CarVisuals carVisuals;
	bool onGrass;
	public bool OnGrass {
		set {
			// carVisuals is fetched in Start, so this setter depends on Start having run.
			carVisuals.onGrass = onGrass = value;
			ApplySandAndSnow();
		}
		get {
			return onGrass;
		}
	}
	
	void Start() {
		carVisuals = GetComponent<CarVisuals>();
	}
	
	void ApplySandAndSnow() {
		bool snow = SceneParameters.ParamExist("Snow");
		// Example: in a sand-only scene with onGrass true, both flags are false and the projector
		// is disabled.
		bool sand = SceneParameters.ParamExist("Sand") && !onGrass;
		utiles.enableChildrenByName(gameObject.transform, snow || sand ,"Projector_Dirt");
		if(snow || sand) {
			Projector wheelSkid = utiles.findChildByName<Projector>(gameObject.transform, "Projector_Dirt");
			if(wheelSkid != null && wheelSkid.material != null) {
				wheelSkid.enabled = true;
					if(snow) {
						Color snowColor = (Color)SceneParameters.ParamValue("Snow");
						wheelSkid.material.color = snowColor;
					} else if(sand){
						Color sandColor = (Color)SceneParameters.ParamValue("Sand");
						wheelSkid.material.color = sandColor;
					} else {
						wheelSkid.material.color = new Color32(204, 120, 66, 200);
					}
			}
		} else {
			Projector wheelSkid = utiles.findChildByName<Projector>(gameObject.transform, "Projector_Dirt");
			if(wheelSkid != null && wheelSkid.material != null) {
				wheelSkid.enabled = false;
			}
		}
	}
}
