using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Simple class to deal with asset bundles (actually: caching WWW for future requests).
/// </summary>
public class AssetBundleManager
{
    public static Dictionary<string, WWW> bundles = new Dictionary<string, WWW>();

    /// <summary>
    /// Get the URL path of the AssetBundle to retrieve using the current platform and the base file name
    /// </summary>
    public static string GetPath(string file)
    {
        string path = Application.platform.ToString();
        // Editor platforms load the Android bundle files.
        if (path.Contains("Editor")) path = "Android";
        string url = System.IO.Path.Combine(Application.streamingAssetsPath, file + "_" + path.ToLower() + ".assetbundle");
        if (Application.platform != RuntimePlatform.OSXWebPlayer && Application.platform != RuntimePlatform.WindowsWebPlayer && !url.Contains("://")) url = "file://" + url;   
        return url;
    }

    /// <summary>
    /// Load and cache an AssetBundle
    /// </summary>
    static public WWW Get (string file)
    {
        // Repeated requests for one file share a single WWW, even one still downloading or one
        // that failed.
        if (bundles.ContainsKey(file)) return bundles[file];
        string url = GetPath(file);
        if (!Manager.Instance.Release) Debug.Log("Loading " + url + " ...");
        WWW www = RequestManager.Get(url);
        bundles[file] = www;
        return www;
    }
    /// <summary>
    /// Destroy a cached AssetBundle
    /// </summary>
    static public void Unload (string file)
    {
        if (bundles.ContainsKey(file))
        {
            // Unload(true) also destroys objects already loaded from the bundle.
            bundles[file].assetBundle.Unload(true);
            bundles.Remove(file);
        }
    }
}
