using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// One list row; a null entry collapses the row to zero height.
/// </summary>
public class NewsItem: BetterListItem {
	public UITexture icon;
	public UITextureDynamic unreadBg;
	public UILabel subject;
	public UILabel time;
	public IMNews news;
	
	static Material defaultAvatar;

	int index=-1;


	void Awake()
	{
		base.Awake();
		if(defaultAvatar == null)
		{
			// The first row's material becomes the shared placeholder for all rows.
			defaultAvatar = icon.material;
		}
	}

	void OnEnable()
	{
		// A download cut off by disabling leaves the flag set; clearing it lets Setup retry.
		if(news!=null && news.imageDownloading && !news.imageDownloaded)
		{
			news.imageDownloading=false;	
		}
		if(news!=null && news.imageDownloaded)
		{
			SetAvatar(news.getImageTexture());
		}
	}

	
	void OnDisable()
	{
		// Coroutines stop on disable, so the in-flight download is marked abandoned.
		if(news!=null && news.imageDownloading && !news.imageDownloaded)
		{
			news.imageDownloading=false;	
		}	
	}

	void OnPress(bool pressed)
	{
		if(pressed)
		{
			CameraRotate cameraRotate = CameraRotate.instance;
			if(cameraRotate == null)
			{
				cameraRotate = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
			}
			if(cameraRotate == null)
			{
				return;
			}

			// Keeps touches on the list from rotating the camera; only raised, never lowered.
			if(cameraRotate.DisableRotating<0.2f)
			{
				cameraRotate.DisableRotating = 0.2f;
			}

		}
	}
	
	void OnDrag(Vector2 delta)
	{
		CameraRotate cameraRotate = CameraRotate.instance;
		if(cameraRotate == null)
		{
			cameraRotate = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
		}
		
		if(cameraRotate == null)
		{
			return;
		}	

		if(cameraRotate.DisableRotating<0.1f)
		{
			cameraRotate.DisableRotating = 0.1f; 
		}


	}	
	void OnClick()
	{
		Debug.Log("OnClick");
	}

	public void Setup(IMNews n,int itemIndex)
	{
		// Setup can run before Unity calls Awake, so the placeholder is captured first.
		if(inited==false)Awake();
		news = n;
		index= itemIndex;
		
		if(news != null)
		{
			transform.localScale = targetScale;
			
			subject.text = (news.header);
			
			long longTime = Convert.ToInt64(news.createTime);
			DateTime d = utiles.UnixTimeStampToDateTime(longTime);			
			
			time.text = d.ToString("MMMM dd, yyyy");

			
			unreadBg.gameObject.SetActive(!news.read);
			

			// A cached texture is reused; otherwise a download starts unless one is already
			// running.
			if(news.imageDownloaded && news.getImageTexture()!=null)
			{
				SetAvatar(news.getImageTexture());	
			}
			else
			if(news.imageDownloading == false)
			{	
				SetAvatar(null);	
				// imageDownloading is never set to true in this class.
				StartCoroutine(LoadImage(news.icon,icon,news));	
			}
			else
			{
				SetAvatar(null);
			}		
		}
		else
		{
			transform.localScale = new Vector3(transform.localScale.x,0,transform.localScale.z);
		}
	}

	void OnView()
	{		
		InboxUIHandler.instance.OpenNews(news);	
	}
	
	IEnumerator LoadImage(string image_url, UITexture tex, IMNews newsItem)
	{ 
		if(string.IsNullOrEmpty((image_url))==false)
		{
			WWW www = RequestManager.Get(image_url);
			yield return www;	
			if(string.IsNullOrEmpty(www.error))	
			{
				Material material = new Material(Shader.Find("Unlit/Transparent Colored"));
				material.mainTexture = www.texture;
				
				// Rows are recycled; the texture is applied only if this row still shows the same
				// entry.
				if(newsItem==news)
				{
					tex.material = material;
					SetAvatar(www.texture);
				}
				
				// Cached on the entry so a recycled row can show it without downloading again.
				newsItem.setImageTexture(www.texture);	
				newsItem.imageDownloaded = true;
				
			}
			else
			{
				Debug.LogError(www.error);	
				if(newsItem==news)
				{
					// Only the placeholder is restored; imageDownloaded stays false, so a later
					// Setup retries.
					icon.material = defaultAvatar;	
				}
			}
		}
	}
	
	void SetAvatar(Texture2D texture)
	{
		if(texture!=null)
		{
			Material material = new Material(Shader.Find("Unlit/Transparent Colored"));
			material.mainTexture = texture;
			icon.material = material;
		}
		else
		{
			icon.material = defaultAvatar;
		}
	}
}
