/*
 * Drives the review screen. Load takes downloaded reviews, sorts them newest first, sizes the
 * recycled list and shows the write form unless the profile is the user's own, pre-filling it with
 * any review the user already left. UpdateItems binds the visible ReviewItem cells from a 1-based
 * start index. OnReviewSubmit validates input and hands a new Review to ReviewSystem, whose
 * OnPostReview event, subscribed only while enabled, clears the form on success.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ReviewPage : MonoBehaviour {
	

	public List<Review> reviews = new List<Review>();
	
	public BetterList betterList;
	public GameObject WriteAReview;
	public GameObject noReview;
	
	public StarsHandler writeReviewStars;
	public UIInput writeReviewInput;
	public UIButtonMessage submitButton;
	
	private bool update;
	
	private string currentProfileId;
	protected List<string> myReviews = new List<string>();
	
	internal static ReviewPage instance ;
	void Awake () {
		instance = this;
	}
	
	public void Load(List<Review> reviewList, string profileId) {
		
		currentProfileId = profileId;
		 
		string myID = ConfigFile.UserId;
		// For one bundle identifier the local id gets a suffix, matching the suffixed id
		// ReviewSystem requests for the user's own profile.
		if(GameConfig.bundleIdentifier == "com.norvotor.driftwars")
		{
			myID += "_#$_com.norvotor.driftwars";
			
		}
		// Descending by creationTimeInLong: times 100 and 200 put 200 first. The caller's list is
		// sorted in place and then kept.
		reviewList.Sort(delegate(Review x, Review y) {
			 return -1 * x.creationTimeInLong().CompareTo(y.creationTimeInLong());
		}
		);
		
		this.reviews = reviewList;
		Refresh();
		
		this.noReview.SetActive(reviewList.Count == 0);
		WriteAReview.SetActive(myID != currentProfileId);
		
		if(WriteAReview.activeSelf) {
			//handle submit button displaying
			
			// find my review
			Review ownReview = reviewList.Find(delegate(Review x) { 
				return x.userID.Equals(myID);
			}
			);
			
			// Find returns the first matching review or null.
			if(ownReview!=null) {
				writeReviewInput.text = ownReview.review;
				writeReviewStars.SetStars(ownReview.rating);
			}
		}
		
	}
	
	void OnEnable() {
		ReviewSystem.OnPostReview += OnSubmitDone;
	}
	
	void OnDisable() {
		currentProfileId = string.Empty;
		ReviewSystem.OnPostReview -= OnSubmitDone;
	}
	
	/// <summary>
	/// Cell i shows review index+i-1: with index 1 and three cells, reviews 0, 1 and 2. Positions
	/// outside the list get null, which collapses the cell. myReviews is rebuilt with the ids of
	/// the bound reviews.
	/// </summary>
	public void UpdateItems(int index) {
		
		List<string> myViews = new List<string>();
		
		ReviewItem[] cells = betterList.transform.GetComponentsInChildren<ReviewItem>();
		for(int i=0;i<cells.Length;i++)
		{
			int  innerIndex = i + index; 
			
			innerIndex--;
			if(reviews.Count>innerIndex && innerIndex >= 0) {
				
				Review r = reviews[innerIndex];
				cells[i].Setup(r,innerIndex);
				
				myViews.Add(r.id);
			}
			else {
				cells[i].Setup(null, -1);
			}
		}
		
		myReviews.Clear();
		myReviews.AddRange(myViews);
	}
	
	public void Refresh() {
		betterList.DoFilling(reviews.Count);
	}
	
	void OnReviewSubmit() {
		
		// A submission needs at least one star and non-blank text; otherwise a prompt is shown and
		// nothing is sent.
		if(writeReviewStars.starsCount==0) {
			//show error
			GuiManager.ShowNoRatingSelected(gameObject);
			return;
		}
		else if(writeReviewInput.text.Trim().Length==0) {

			GuiManager.ShowEnterTextToProceed(gameObject);
			return;
			}
		
		Review review = new Review();
		review.userID = ConfigFile.UserId;
		review.to = currentProfileId;
		review.rating = writeReviewStars.starsCount;
		review.review = writeReviewInput.text;
		// Ticks are set locally only; ReviewSystem's form does not send time.
		review.time = DateTime.Now.Ticks.ToString();
		
		ReviewSystem.Instance.PostReview(review);
	}
	
	void OnSubmitDone(PostReviewReply reply) {
		
		// On error the form keeps its contents, so the user can resubmit.
		if(string.IsNullOrEmpty(reply.error)) {
			writeReviewInput.text = string.Empty;
			writeReviewStars.SetStars(0);
		}
	}
	
	void OnReviewChange() {
		
	}

}
