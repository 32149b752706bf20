/*
 * Shows one review as a row in a recycled list. Setup fills the name, text, date, stars, badge and
 * avatar from a Review, and collapses the row when given null. Avatars are fetched by the
 * LoadImage coroutine and cached on the Review through its texture and download flags, so a row
 * bound to that review later reuses the finished texture. Press and drag raise CameraRotate's
 * DisableRotating to at least 0.2 and 0.1.
 */
using UnityEngine;
using System.Collections;
using System;

public class ReviewItem : BetterListItem {
	
	public UITexture icon;
	public UILabel name;
	public UILabel reviewText;
	public UILabel time;
	public StarsHandler stars;
	public UITextureDynamic badge;
	
	public Review review;
	
	public Material defaultAvatar;
	private int index = -1;
	
	
	protected new void Awake() {
		base.Awake();
	}
	
	/// <summary>
	/// Deactivation stops this row's coroutines, so a download still marked in progress is
	/// unmarked; a later Setup can then start a new one.
	/// </summary>
	protected void OnEnable() {
		
		if(review!=null) {
			if(review.imageDownloading && !review.imageDownloaded) {
				review.imageDownloading = false;
			}
			
			if(review.imageDownloaded) {
				SetAvatar(review.getImageTexture());
			}
		}
	}
	
	protected void OnDisable() {
		
		if(review!=null) {
			if(review.imageDownloading && !review.imageDownloaded) {
				review.imageDownloading = false;
			}
		}
	}
	
	/// <summary>
	/// Only the press-down edge acts, and the value is only ever raised, so a larger value already
	/// set survives.
	/// </summary>
	private void OnPress(bool pressed){
		
		if(pressed){
			
			CameraRotate cameraRotate = CameraRotate.instance;
			if(cameraRotate==null){
				cameraRotate = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
			}
			
			if(cameraRotate==null){
				
				return;
			}
			
			if(cameraRotate.DisableRotating < 0.2f) {
				cameraRotate.DisableRotating = 0.2f;
			}
		}
	}
	
	void OnDrag(Vector2 delta){
		
		CameraRotate cameraRotate = CameraRotate.instance;
		if(cameraRotate==null){
			cameraRotate = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
		}
		
		if(cameraRotate==null){
			
			return;
		}
		
		if(cameraRotate.DisableRotating < 0.1f) {
			cameraRotate.DisableRotating = 0.1f;
		}
	}
	
	void OnClick() {
		Debug.Log("OnClick");
	}
	
	/// <summary>
	/// A row can be set up before Awake has run, so base initialisation is forced first.
	/// </summary>
	public void Setup(Review n, int itemIndex) {
		
		if(!inited) {
			Awake();
		}
		
		review = n;
		index = itemIndex;
		
		if(review!=null) {
			
			transform.localScale = targetScale;
			name.text = review.name;
			reviewText.text = review.review;
			
			// review.time must be a numeric Unix timestamp string; the date is shown as full month
			// name, two-digit day and four-digit year.
			long t = Convert.ToInt64(review.time);
			DateTime time = utiles.UnixTimeStampToDateTime(t);
			this.time.text = time.ToString("MMMM dd, yyyy");
			
			stars.SetStars(review.rating);
			
			if(string.IsNullOrEmpty(review.badge)){
				badge.enabled = false;
			}else{
				badge.enabled = true;
				badge.File = review.badge;
			}
			if(review.imageDownloaded && review.getImageTexture()!=null) {
				SetAvatar(review.getImageTexture());
			}
			else{
				
				// No cached texture: the default avatar shows meanwhile, and a download starts
				// unless one is already marked as running.
				if(!review.imageDownloading) {
					SetAvatar(null);
					StartCoroutine(LoadImage(review.avatarURL, icon, review));
				}
				else
				{
					SetAvatar(null);
					
				}
			}
		}
		else {
			// A null review hides the row by flattening its Y scale while keeping the object
			// active.
			transform.localScale = new Vector3(transform.localScale.x, 0, transform.localScale.z);
		}
	}
	
	private IEnumerator LoadImage(string image_url, UITexture tex, Review r) {
	
		if(string.IsNullOrEmpty(image_url))
			yield break;
		
		// The size parameter is appended with '&', so the result presumes avatarURL already
		// carries a query part.
		WWW wwwImage = RequestManager.Get(image_url +"&size=64");
		yield return wwwImage;
		
		if(string.IsNullOrEmpty(wwwImage.error))
		{
			Material mtrl = new Material(Shader.Find("Unlit/Transparent Colored"));
			mtrl.mainTexture = wwwImage.texture;
			// The row may have been rebound to another review during the wait, so the texture is
			// applied only while it still shows r; it is cached on r either way.
			if(r== review) {
				tex.material = mtrl;
			}
			if(r== review) {
				SetAvatar(wwwImage.texture);
			}
			
			r.setImageTexture(wwwImage.texture);
			r.imageDownloaded = true;
		}
		else
		{
			// On failure imageDownloaded stays false, so a later Setup for r tries again.
			Debug.LogError(wwwImage.error);
			if(r==review) { 
				icon.material = defaultAvatar;
			}
			
		}
		
	}

	/// <summary>
	/// Null selects defaultAvatar; otherwise a new unlit transparent material wraps the texture.
	/// </summary>
	private void SetAvatar(Texture2D texture) {
		
		if(texture!=null) {
			Material mtrl = new Material(Shader.Find("Unlit/Transparent Colored"));
			mtrl.mainTexture = texture;
			icon.material = mtrl;
		}
		else {
			icon.material = defaultAvatar;
		}
	}
}
