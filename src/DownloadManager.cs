using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One request and its result: the manager fills in state, text, texture, error and failsCount,
/// then passes the task to onDone.
/// </summary>
public class DownloadTask
{
    public DownloadTaskState state;
    public string id;
    public string url;
    public object userData;
    public Texture2D texture;
    public string text;
    public string error;
    public int failsCount;
    public System.Action<DownloadTask> onDone;
}

public class DownloadManager : MonoBehaviour {
	/// <summary>
	/// Update starts no new coroutine while downloading.Count is at or above this value.
	/// </summary>
	public static int MaxDownload = 5;
	public static DownloadManager instance = null;
 
    /// <summary>
    /// Running totals over successful downloads: bytes received, and width*height*4 for each
    /// texture, so a 256x256 texture adds 262144.
    /// </summary>
    public static float DownloadSize;
    public static float TextureSize;
	
	public static List<DownloadTask> succeed = new List<DownloadTask>();
	public static List<DownloadTask> retry = new List<DownloadTask>();
	public static List<DownloadTask> faild = new List<DownloadTask>();
	public static List<DownloadTask> toDownload = new List<DownloadTask>();
	public static List<DownloadTask> downloading = new List<DownloadTask>();
 	
	/// <summary>
	/// If instance is already set, this object is destroyed; the destruction is deferred, so
	/// DontDestroyOnLoad below still runs on it.
	/// </summary>
	void Awake()
	{	
		if(instance!=null)
		{
			Destroy(this.gameObject);	
		}
		
		DontDestroyOnLoad(gameObject);
	}
	
	void OnDestroy()
	{
        
	}
	
	void OnApplicationQuit()
	{
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Runs once, on first use of the type. It reuses a manager already in the scene, or in play
	/// mode creates an object named DownloadManager to host one, so Update runs without scene
	/// setup.
	/// </summary>
	static DownloadManager()
	{
		instance = GameObject.FindObjectOfType<DownloadManager>();
		if(instance == null && Application.isPlaying)
		{
			GameObject obj = new GameObject();
			obj.name = "DownloadManager";
			instance = obj.AddComponent<DownloadManager>();
		}
		
		if(instance!=null)
		{
			instance.Init();
		}
	}

	public void Init()
	{
        
	}

	public static DownloadTask Download(string url, object userData, System.Action<DownloadTask> onDone)
	{
        DownloadTask d = succeed.Find(delegate(DownloadTask x)
        {
            return x.url == url;
        });

        if (d != null)
        {
            if (onDone != null)
            {
                onDone(d);
            }

            return d;
        }
        d = downloading.Find(delegate(DownloadTask x)
        {
            return x.url == url;
        });
        if (d != null)
        {
            Debug.LogError("please wait already downloading...");
            return d;
        }


        d = toDownload.Find(delegate(DownloadTask x)
        {
            return x.url == url;
        });

        if (d != null)
        {
            Debug.LogError("please wait, will download this...");
            return d;
        }


        d = retry.Find(delegate(DownloadTask x)
        {
            return x.url == url;
        });

        if (d != null)
        {
            Debug.LogError("will try download automaticly");
            return d;
        }

        d = faild.Find(delegate(DownloadTask x)
        {
            return x.url == url;
        });
        if (d != null)
        {
            Debug.LogError("can not download this " + url);
            return d;
        }

        d = new DownloadTask();
        d.url = url;
        d.userData = userData;
        d.onDone = onDone;
        toDownload.Add(d);

        return d;
	}


    /// <summary>
    /// Uses the same lookup as the url overload, but a succeed hit clears the stored task's error
    /// and calls that stored task's own onDone, not d's; when nothing matches, d itself is queued.
    /// </summary>
    public static DownloadTask Download(DownloadTask d)
    {
        DownloadTask dt = succeed.Find(delegate(DownloadTask x)
        {
            return x.url == d.url;
        });

        if (dt != null)
        {
            Debug.LogError("donload already done");
            dt.error = string.Empty;
            if (dt.onDone != null)
            {
                dt.onDone(dt);
            }

            return dt;
        }
        dt = downloading.Find(delegate(DownloadTask x)
        {
            return x.url == d.url;
        });
        if (dt != null)
        {
            Debug.LogError("please wait already downloading...");
            return dt;
        }


        dt = toDownload.Find(delegate(DownloadTask x)
        {
            return x.url == d.url;
        });

        if (dt != null)
        {
            Debug.LogError("please wait, will download this...");
            return dt;
        }


        dt = retry.Find(delegate(DownloadTask x)
        {
            return x.url == d.url;
        });

        if (dt != null)
        {
            Debug.LogError("will try download automaticly");
            return dt;
        }

        dt = faild.Find(delegate(DownloadTask x)
        {
            return x.url == d.url;
        });
        if (dt != null)
        {
            Debug.LogError("can not download this");
            return dt;
        }

        toDownload.Add(d);

        return d;
    }

    /// <summary>
    /// Differs from Download(DownloadTask) only on a succeed hit: d's error is cleared, d's onDone
    /// receives the stored task dt, and d is returned without being added to succeed.
    /// </summary>
    public static DownloadTask MyDownload(DownloadTask d)
    {
        DownloadTask dt = succeed.Find(delegate(DownloadTask x)
        {
            return x.url == d.url;
        });

        if (dt != null)
        {
            Debug.LogError("donload already done");
            d.error = string.Empty;
            if (d.onDone != null)
            {
                d.onDone(dt);
            }

            return d;
        }

        dt = downloading.Find(delegate(DownloadTask x) 
        {
            return x.url == d.url;
        });   
        if (dt != null)
        {
            Debug.LogError("please wait already downloading...");
            return dt;
        }


        dt = toDownload.Find(delegate(DownloadTask x)
        {
            return x.url == d.url;
        });

        if (dt != null)
        {
            Debug.LogError("please wait, will download this...");
            return dt;
        }


        dt = retry.Find(delegate(DownloadTask x)
        {
            return x.url == d.url;
        });

        if (dt != null)
        {
            Debug.LogError("will try download automaticly");
            return dt;
        }

        dt = faild.Find(delegate(DownloadTask x)
        {
            return x.url == d.url;
        });
        if (dt != null)
        {
            Debug.LogError("can not download this");
            return dt;
        }

        toDownload.Add(d);

        return d;
    }

    public void SetHighstPriority(string url)
    {
    }


    IEnumerator download(DownloadTask d)
    {
        if (string.IsNullOrEmpty(d.url))
        {
            Debug.LogError("url is null for " + d.userData);
            toDownload.Remove(d);
            yield break;
        }

        downloading.Add(d);
        d.state = DownloadTaskState.Downloading;
        toDownload.Remove(d);
        WWW www = RequestManager.Get(d.url);

        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            d.text = www.text;
            d.error = string.Empty;
            d.texture = www.texture;
            DownloadSize += www.bytesDownloaded;
            if (d.texture != null)
            {
                TextureSize += d.texture.width * d.texture.height * 4;
            }
        }
        else
        {
            // Update reads failsCount to choose between requeueing the task and moving it to
            // faild.
            d.failsCount++;
            d.text = string.Empty;
            d.error = www.error;
        }

        // Done marks both outcomes; error tells success from failure.
        d.state = DownloadTaskState.Done;

        downloading.Remove(d);

        // onDone is called on both paths, so a callback must check error; a failed task may later
        // call it again after a retry.
        if (string.IsNullOrEmpty(www.error))
        {
            succeed.Add(d);
            if (d.onDone != null)
            {
                d.onDone(d);
            }
        }
        else
        {
            Debug.LogError("download fail " + d.url + " error => " + d.error + " failsCount " + d.failsCount);
            retry.Add(d);
            if (d.onDone != null)
            {
                d.onDone(d);
            }
        }
    }

	/// <summary>
	/// Each frame does at most one thing: it starts one coroutine or moves one retry task, and new
	/// work comes before retries. A failing URL gets three attempts: failsCount 1 and 2 are
	/// requeued, and 3 goes to faild.
	/// </summary>
	void Update()
	{
		if(toDownload.Count>0 && downloading.Count<MaxDownload)
		{
			StartCoroutine(download(toDownload[0]));
		}
        else if (retry.Count > 0 && downloading.Count < MaxDownload)
        {
            DownloadTask d = retry[0];
            retry.Remove(d);
            if (d.failsCount < 3)
            {
                d.error = string.Empty;
                // Resets the task so it looks fresh when requeued; failsCount is kept so the
                // attempts add up.
                d.state = DownloadTaskState.None;
                toDownload.Add(d);
            }
            else
            {
                faild.Add(d);
            }
        }
	}
}
