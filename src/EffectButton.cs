/*
 * An effect choice in a selectable list. Selecting it saves the effect name under "EffectPrefab"
 * in EncryptedPlayerPrefs and passes the name to the scene's BuyEffect. Pressing or dragging the
 * button raises the CameraRotate DisableRotating value to at least 0.2 or 0.1.
 */
using UnityEngine;

public class EffectButton : MonoBehaviour {
	
	public EffectButton Left;
	public EffectButton Right;
	
	progressBarGUI ppg;
	CameraRotate r;
	
	/// <summary>
	/// Static, so all EffectButtons share one lookup; any instance's OnDestroy clears it, and the
	/// next use looks it up again.
	/// </summary>
	static BuyEffect buyButton;
	
	void Start(){
		if(ppg == null){
			ppg = GetComponent<progressBarGUI>();
		}
		if(buyButton == null){
			buyButton = FindObjectOfType(typeof(BuyEffect)) as BuyEffect;
		}
	}
	
	void OnPress(bool pressed){
		if(pressed){
			if(r == null){
				r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
			}
			
			if(r == null){
				return;
			}
			
			if(r.DisableRotating < 0.2f){
				r.DisableRotating = 0.2f;
			}
		}
	}
	
	void OnSelectItem(){
		if(ppg == null){
			ppg = GetComponent<progressBarGUI>();
		}
		
		EncryptedPlayerPrefs.SetString("EffectPrefab",effect);
		
		if(buyButton == null){
			buyButton = FindObjectOfType(typeof(BuyEffect)) as BuyEffect;
		}
		
		buyButton.SetEffect(effect);
	}

	void OnDrag(Vector2 delta){
		if(r == null){
			r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
		}
		
		if(r == null){
			return;
		}
		
		if(r.DisableRotating < 0.1f){
			r.DisableRotating = 0.1f;
		}
	}

	void OnDestroy(){
		buyButton = null;
	}

	public string effect;
}
