/*
 * Shows a rating by switching child textures between the "rating" and "rating_off" images.
 * SetStars(int) lights the first c stars; the string overload parses a count and acts only when
 * interactable.
 */
using UnityEngine;

public class StarsHandler : MonoBehaviour {
	
	UITextureDynamic[] stars ;
	public int starsCount;
	
	public bool interactable;
	
	// Use this for initialization
	void Start () {
	}
	
	void OnEnable(){
		
		stars = transform.GetComponentsInChildren<UITextureDynamic>();
		SetStars(0);
		
	}
	
	void SetStars(string c){
		
		if(!interactable)
			return;
		
		SetStars(int.Parse(c));
	}
	
	/// <summary>
	/// Lit stars are capped at the child count: c=7 with five stars lights all five, yet starsCount
	/// records 7.
	/// </summary>
	public void SetStars(int c){
		
		if(stars.Length==0){
			stars = transform.GetComponentsInChildren<UITextureDynamic>();
		}
		
		starsCount = c;
		
		int i = 0;
		for(;i < c;i++){
			if(i == stars.Length) {
				break;
			}
			stars[i].File = "rating";
		}
		
		for(;i < stars.Length;i++){
			stars[i].File = "rating_off";
		}
	}
	
	
}
