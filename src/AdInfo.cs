/*
 * Serializable record for one advert; AdSplash downloads serverImageUrl, opens url on click and
 * uses displayTime as seconds.
 */
using UnityEngine;

[System.Serializable]
public class AdInfo
{
    public string name;
    public bool release;
    public string version;
    public string url;
    public string text;
    public string serverImageUrl;
    public string serverImageUrl_thumbnail;
    public string cdnImageUrl;
    public int width;
    public int height;
    public int displayTime;
    public string timeStamp;
    public string error;
}
