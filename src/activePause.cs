using UnityEngine;

public class activePause : MonoBehaviour {
	[SerializeField]
	private GameObject pauseMenu;
	// Use this for initialization
	void Awake () {
	
				}
	void Start () {
	}
	/// <summary>
	/// Each click flips the pause menu between shown and hidden.
	/// </summary>
	void OnClick(){
		pauseMenu.SetActive(!pauseMenu.activeSelf);
		
	}
	// Update is called once per frame
	void Update () {
	
	}
}
