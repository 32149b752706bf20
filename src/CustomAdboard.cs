/*
 * Cycles an advert texture on this object's renderer. getRandomImage asks a server for a random
 * image path for boardID, downloads that image and applies it; if the first request fails, it
 * shows a random default image instead. Update then waits displayTime seconds before starting the
 * next fetch, so only one fetch runs at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CustomAdboard : MonoBehaviour
{
	public int
		boardID;
	
	public List<Texture2D>
		defaultImages;
	
	public float
		displayTime = 2f;

	private float
		currentDisplayTime = 0f;

	private bool
		isAdDisplaying = false;

	private Texture2D
		downloadedTexture;

	// Use this for initialization
	void Start ()
	{
		this.StartCoroutine(getRandomImage());
	}

	// Update is called once per frame
	void Update ()
	{
		if (isAdDisplaying)
		{
			currentDisplayTime += Time.deltaTime;
			if (currentDisplayTime > displayTime)
			{
				currentDisplayTime = 0f;
				isAdDisplaying = false;
				this.StartCoroutine(getRandomImage());
			}
		}
	}

	private IEnumerator getRandomImage()
	{
		string
			url = "http://lannenix.com/random_file.php?folder=adboard_images/&extensions=jpg|png&board_id=" + boardID;
		
		WWW
			www = RequestManager.Get(url);
		
		yield return www;
		
		if (www.error == null)
		{
			WWW
				getPic = RequestManager.Get("http://lannenix.com/" + www.text);

			yield return getPic;
			
			Texture2D
				tex = getPic.texture;

			// Destroys the previously downloaded texture before replacing it; default images are
			// never destroyed here.
			if (downloadedTexture != null)
			{
				Destroy(downloadedTexture);
			}
			downloadedTexture = tex;

			renderer.material.mainTexture = tex;
		}
		else
		{
			Debug.Log("Error : " + www.error);

			int
				r = UnityEngine.Random.Range(0, defaultImages.Count);

			if (defaultImages[r] != null)
			{
				renderer.material.mainTexture = defaultImages[r];
			}
		}

		isAdDisplaying = true;
	}
}
