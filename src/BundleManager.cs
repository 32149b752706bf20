/*
 * Fetches the list of product bundles from the in-app verification server when the scene starts
 * and keeps it in AllBundles for other scripts to read. Start hides any BundleIcon, then posts the
 * user id, bundle identifier, platform and bundle version. On a reply with no error it replaces
 * the list and shows the icon only if at least one bundle came back. On a network or server error
 * it waits three seconds and starts itself again, so requests repeat until one succeeds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

public class BundleManager : MonoBehaviour
{
    private static BundleManager _instance;

    public List<BundleItem> AllBundles = new List<BundleItem>();

    public static BundleManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // Falls back to a scene search when Awake has not run yet; the result stays null
                // if no BundleManager exists.
                _instance = FindObjectOfType(typeof(BundleManager)) as BundleManager;
            }

            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    private IEnumerator Start()
    {
        BundleIcon bundleIcon = FindObjectOfType(typeof(BundleIcon)) as BundleIcon;
        if(bundleIcon)
            bundleIcon.gameObject.SetActive(false);
        string platform = "pc";
        platform = "android";
        WWWForm form = new WWWForm();
        form.AddField("userID", ConfigFile.UserId);
        form.AddField("bundle", GameConfig.bundleIdentifier);
        form.AddField("platform", platform);
        form.AddField("bundle_version", GameConfig.bundleVersion);
        WWW www = RequestManager.Get(ConfigFile.InAppVerificationServer + "get_product_bundles.jsp", form);
        yield return www;

        bool success = false;
        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log("get_product_bundles : "+ www.text);
            BundleReply listBundle = JsonMapper.ToObject<BundleReply>(www.text);
            if (string.IsNullOrEmpty(listBundle.error))
            {
                AllBundles = new List<BundleItem>(listBundle.bundles.ToList());
                if (bundleIcon)
                    bundleIcon.gameObject.SetActive(AllBundles.Count > 0);
                success = true;
            }
            else
            {
                Debug.LogError("Error get_product_bundles : " + listBundle.error);
                success = false;
            }
        }
        else
        {
            Debug.LogError("Error get_product_bundles : " + www.error);
            success = false;
        }

        if (!success)
        {
            // Each failed attempt waits three seconds before the next request, so a server that
            // stays down is polled at that rate.
            yield return new WaitForSeconds(3f);
            StopCoroutine("Start");
            StartCoroutine("Start");
        }
    }

    public BundleItem GetBundleByItemId(string id)
    {
        // Returns the first bundle whose items contain the id, or null when no bundle does.
        return AllBundles.Find(x => x.items.Contains(id));
    }
}
