using UnityEngine;

using LitJson;


/// <summary>
/// Popup that closes itself when OK is pressed.
/// </summary>
public class GetWeeklyReturnRewards : MonoBehaviour {

	/**
	Called from OK button
	**/
	public void OnOk(){
		DestroyImmediate (this.gameObject);		
	}
}
