/*
 * Shows the hint object only while the linked input field's text is empty, rechecked every frame
 * after Update.
 */
using UnityEngine;

public class UIInputHint : MonoBehaviour {
	
	public UIInputDynamic	uiInput;
	
	public GameObject		hint;
	

	void Start () {
	
	}
	
	void LateUpdate(){
		refresh();
	}
	
	private	void	refresh(){
	
		if(uiInput==null)return;
		
		if(uiInput.text.Length>0){
			
			if(hint!=null){
				hint.SetActive(false);
			}
			
		}else{
			
			if(hint!=null){
				hint.SetActive(true);
			}
			
			
		}
	
	}
}
