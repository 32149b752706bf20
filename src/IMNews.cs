/*
 * Holds one news item whose timestamps arrive as strings, and keeps its downloaded image texture
 * plus download and read flags. The id property reuses createTime as the item's key. The two time
 * accessors parse lazily and cache the result. ToJson serializes the object with LitJson.
 */
using UnityEngine;
using System;
using LitJson;

public class IMNews
{
	public string createTime;
	public string updateTime;
	public string expireTime;
	
	public string header;
	public string icon;
	public string detail;
	public string image;
	public string link;
	public string linkLabel;
	private Texture2D _texture;

	public bool imageDownloaded = false;
	public bool imageDownloading = false;

	public bool read = false;

	public Texture2D getImageTexture()
	{
		return _texture;
	}
	
	public void setImageTexture(Texture2D texture)
	{
		_texture = texture;
	}


	public string id
	{
		get{return createTime;}
	}

	/// <summary>
	/// A value of -1 marks "not parsed yet", so a time string that parses to -1 is parsed again on
	/// each call. A null string gives 0, and a non-numeric one throws.
	/// </summary>
	private long _creationTime = -1;
	public long creationTimeInLong()
	{
		if(_creationTime == -1)
		{
			_creationTime = Convert.ToInt64(createTime);
		}
		return _creationTime;
	}


	private long _updateTime = -1;
	public long updateTimeInLong()
	{
		if(_updateTime == -1)
		{
			_updateTime = Convert.ToInt64(updateTime);
		}
		return _updateTime;
	}

	public string ToJson()
	{
		return JsonMapper.ToJson(this);
	}
	
}
