/*
 * Shows the smoke colour in the garage. Start finds the two smoke tyre objects, assigns new
 * materials to slots 1 to 3 and applies the saved smoke colours if any exist. SettyresColor
 * recolours those slots. OnClick asks cameraObj to show the smoke purchase GUI, and UpdateLabel
 * shows the remaining smoke count.
 */
using UnityEngine;

public class BuySmoke : MonoBehaviour {
	public GameObject cameraObj;
	GameObject[] tyres;

	// Use this for initialization
	void Start () {
		tyres = new GameObject[2];
		for (int i = 0; i < tyres.Length; i++) {	
			tyres[i] = GameObject.Find ("smoke_tyre" + (i+1));
			tyres[i].renderer.materials[1] = new Material(tyres[i].renderer.materials[1]);
			tyres[i].renderer.materials[2] = new Material(tyres[i].renderer.materials[2]);
			tyres[i].renderer.materials[3] = new Material(tyres[i].renderer.materials[3]);
		}


		// Saved colours are stored as a Base64 string; an empty value leaves the materials
		// unchanged.
		string smokeSaved = EncryptedPlayerPrefs.GetString("SmokeColor", string.Empty);
		if(!string.IsNullOrEmpty(smokeSaved))
		{
			Color[] colors = utiles.DeserializeColor(System.Convert.FromBase64String(smokeSaved));
			SettyresColor(colors);
		}

	
	}
	
	/// <summary>
	/// Uses entries 0, 2 and 4 of colors for slots 1, 2 and 3, so the array needs at least five
	/// entries.
	/// </summary>
	public void SettyresColor(Color[] colors) {
		if (tyres != null) {
			for (int i = 0; i < tyres.Length; i++) {	
				if (tyres[i] != null) {
					tyres[i].renderer.materials[1].color = colors[0];
					tyres[i].renderer.materials[2].color = colors[2];
					tyres[i].renderer.materials[3].color = colors[4];
				}
			}
		}
	}

	void OnClick () {
		if (DirectorGarage.instance != null)
		return;
		
		Debug.Log("Show Buy nos gui");
		
		if(cameraObj)
		{
			cameraObj.SendMessage("ShowBuySmokeGUI");
		}
	}
	
	public void UpdateLabel() {
		int sum = PlayerPrefsWrapper.GetInt("SMOKE", 0);
		int consumed = PlayerPrefsWrapper.GetInt("ConsumedSmoke");
		// Remaining is bought minus consumed, floored at zero.
		int remaining = sum - consumed;
		if(remaining < 0)
			remaining = 0;
		GameObject obj = GameObject.Find("SmokeCount");
		if (obj != null) {
			obj.GetComponent<UILabel>().text = remaining.ToString();
		}
		
	}
}
