/*
 * Shows one IMNews in a detail panel. Setup fills the labels, hides the image and toggles the link
 * button. It then starts LoadImage, which shows the image only after the download succeeds. OnView
 * opens the link, and disabling the panel cancels a pending load.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class NewsDetails : MonoBehaviour {
	public UITexture icon;
	public UITexture image;
	public UILabel subject;
	public UILabel details;
	public UILabel link;
	public UILabel time;
	
	public GameObject button;
	public UILabel linkLabel;

	public UIDraggableCamera viewCamera;
	public Vector3 viewCameraDefaultPosition;

	private string defaultLinkText;

	public int scrollTextLength = 600;
	private IMNews news;

	void Awake()
	{
		// Keeps the designer's label text so Setup can restore it for items without a linkLabel.
		defaultLinkText = linkLabel.text;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Stops a pending LoadImage so it can't show an image after the panel is closed.
	/// </summary>
	void OnDisable () {
		StopAllCoroutines ();
	}

	public void Setup(IMNews n)
	{
		news = n;

		subject.text = news.header;	

		details.text = news.detail;

		// A null createTime parses to 0, and a non-numeric one throws before the panel is
		// activated.
		long longTime = Convert.ToInt64(news.createTime);
		DateTime d = utiles.UnixTimeStampToDateTime(longTime);



		time.text = d.ToString("MMMM dd, yyyy");

		gameObject.SetActive(true);
		
		// Hidden so the previous item's image never shows while the new one loads.
		image.gameObject.SetActive(false);
		
		if(string.IsNullOrEmpty(news.link))
		{
			button.SetActive(false);
		}
		else
		{
			button.SetActive(true);
		}
		if(!string.IsNullOrEmpty(news.linkLabel))
		{
			linkLabel.text = news.linkLabel;
		}
		else
		{
			linkLabel.text = defaultLinkText;
		}

		StartCoroutine(LoadImage(news.image,image));


		// With the default 600, a 601-character detail enables scrolling, but exactly 600 does
		// not.
		if(details.text.Length > scrollTextLength)
		{
			viewCamera.GetComponent<CreditScrollUp>().enabled = true;
		}
		else
		{
			viewCamera.GetComponent<CreditScrollUp>().enabled = false;
		}
		viewCamera.transform.localPosition = viewCameraDefaultPosition;	
	}
		
	IEnumerator LoadImage(string image_url, UITexture tex)
	{ 

		WWW www = RequestManager.Get(image_url);
		yield return www;	
		if(string.IsNullOrEmpty(www.error))	
		{
			// Each successful load builds a new material around the downloaded texture.
			Material material = new Material(Shader.Find("Unlit/Transparent Colored"));
			material.mainTexture = www.texture;
			tex.material = material;				
			
			tex.gameObject.SetActive(true);
			
		}
		else
		{
			Debug.LogError(www.error);	
		}
	}

	void OnView()
	{
		if(news!=null)
		{
			if(string.IsNullOrEmpty(news.link)==false)
			{
				Application.OpenURL(news.link);
			}
		}
	}
}
