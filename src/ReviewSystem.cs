/*
 * Defines the review record and the reply shapes parsed with LitJson, plus a singleton that
 * downloads and posts reviews. Load starts a coroutine that fetches reviews for a profile and
 * passes them to the ReviewPage it shows. PostReview sends a form and on success reloads the
 * reviewed profile; in every case where the request completes it raises the static OnPostReview
 * event with the reply, which ReviewPage uses to clear its form.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;


public class Review {
	
	public string userID;
	public string to;
	public string time;
	public string avatarURL;
	public string name;
	public string review;
	public string badge;
	
	public int rating;
	
	private Texture2D _texture;
	public bool imageDownloaded;
	public bool imageDownloading;
	
	private long _creationTime = -1;
	
	/// <summary>
	/// The id is the time string, so myReviews in ReviewPage tracks reviews by time.
	/// </summary>
	public string id {
		get {
			return time;
		}
	}
	
	public Texture2D getImageTexture() {
		return _texture;
	}
	
	public void setImageTexture(Texture2D texture) {
		_texture = texture;
	}
	
	/// <summary>
	/// Parses time once and caches it, with -1 meaning not yet parsed; a null time parses to 0 and
	/// a non-numeric one throws.
	/// </summary>
	public long creationTimeInLong() {
		
		if(_creationTime == -1) {
			_creationTime = Convert.ToInt64(time);
		}
		
		return _creationTime;
	}
	
	public string ToJson() {
		return JsonMapper.ToJson(this);
	}
	
}

public class ReviewReply {
	public List<Review> reviews;
	public string error;
}

public class PostReviewReply {
	public string message;
	public string error;
	public double rating;
	public int rating_count;	
}

public class ReviewSystem : MonoBehaviour {
	
	public static ReviewSystem Instance;
	
	public ReviewPage gui;
	
	public List<Review> allReviews = new List<Review>();
	
	// Use this for initialization
	void Awake () {
		Instance = this;
	}
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void Show() {
		gui.gameObject.SetActive(true);	
	}
	
	public void Hide() {
		gui.gameObject.SetActive(false);
	}
	
	public void Load(string profileId) {
		StartCoroutine(_DownloadReviews(profileId));
		Show();
		
	}
	
	/// <summary>
	/// The please-wait indicator stays up until the request finishes, then DestroyLastProgress
	/// removes it.
	/// </summary>
	private IEnumerator _DownloadReviews(string profileId) {
		
		GuiManager.ShowPleaseWait(gameObject);	
		
		// Only the user's own profile under one bundle identifier gets the suffix; ReviewPage.Load
		// adds the same suffix to recognise that id.
		if(ConfigFile.UserId == profileId && GameConfig.bundleIdentifier == "com.norvotor.driftwars")
		{
			profileId += "_#$_com.norvotor.driftwars";
		}
		
		WWWForm form = new WWWForm();
		form.AddField("userID", profileId);
		
		WWW www = RequestManager.Get(ConfigFile.REVIEW_SERVER_URL+"get_review.jsp", form);
		yield return www;
		
		GuiManager.DestroyLastProgress();
		
		// Transport and reply errors are only logged; the page keeps whatever it showed before.
		if(www.error == null) {
			Debug.Log("Download Reviews for : "+profileId+"---"+www.text);
			ReviewReply reply = JsonMapper.ToObject<ReviewReply>(www.text);
			if(string.IsNullOrEmpty(reply.error)) {
				// The list is copied from the reply and then sorted in place by ReviewPage; a null
				// reviews field would throw here.
				this.allReviews = new List<Review>(reply.reviews);
				gui.Load(allReviews, profileId);
			}
			else {
				Debug.LogError(reply.error);
			}
			
		}
		else {
			Debug.LogError(www.error);
		}
	}
	
	public void PostReview(Review review) {
		StartCoroutine(_PostReview(review));
	}
	
	private IEnumerator _PostReview(Review review) {	
		
		GuiManager.ShowPleaseWait(gameObject);
		
		WWWForm form = new WWWForm();
		// The time field of the review is not part of this form.
		form.AddField("userID", review.userID);
		form.AddField("bundle",GameConfig.bundleIdentifier);
		form.AddField("token",ConfigFile.UserToken);
		form.AddField("name", PlayerPrefsWrapper.GetString("playerName", string.Empty));
		form.AddField("to", review.to);
		form.AddField("review", review.review);
		form.AddField("rating", review.rating);
		
		WWW www = RequestManager.Get(ConfigFile.REVIEW_SERVER_URL+"add_review.jsp", form);
		yield return www;
		
		GuiManager.DestroyLastProgress();
		
		PostReviewReply reply = null;
		
		if(www.error == null) {
			
			reply = JsonMapper.ToObject<PostReviewReply>(www.text);
			if(string.IsNullOrEmpty(reply.error)) {
				Debug.Log(reply.message);
				
				// Success reloads the reviewed profile, restarting the download and showing the
				// page again.
				Load(review.to);
				
			}
			else {
				Debug.LogError(reply.error);
			}
		}
		else {
			// A transport failure builds a reply carrying the error, so subscribers still receive
			// a non-null reply.
			reply = new PostReviewReply();
			reply.error = www.error;
			
			Debug.LogError(www.error);
		}
		
		if(OnPostReview!=null) {
			OnPostReview(reply);
		}
	}
	
	/// <summary>
	/// The event is static, so handlers stay attached until removed, as ReviewPage does in
	/// OnDisable.
	/// </summary>
	public delegate void _OnPostReview(PostReviewReply r);
	public static _OnPostReview OnPostReview;
	
}
