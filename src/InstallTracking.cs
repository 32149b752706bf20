/*
 * At Start, it reads the Android advertising ID and the limit-ad-tracking flag through JNI, then
 * posts them with bundle, device and user identifiers to a tracking endpoint. The object persists
 * across scene loads so the upload coroutine keeps running. The ID is read only once,
 * synchronously in Start, before Upload begins polling.
 */
using UnityEngine;
using System.Collections;

public class InstallTracking : MonoBehaviour
{		
		private bool isLimitAdTrackingEnabled;
		private string advertisingID = string.Empty;
		// Use this for initialization
		void Start ()
		{		
				DontDestroyOnLoad (gameObject);
				GetAdvertisingID ();
				Debug.Log ("GetAdvertisingID " + advertisingID + " isLimitAdTrackingEnabled " + isLimitAdTrackingEnabled);
				StartCoroutine (Upload ());
		}

		public void GetAdvertisingID ()
		{
				Debug.Log ("Starting GetAdvertisingID....");
				// Any exception is logged and stops the remaining reads, so later values keep
				// their defaults.
				try {	
						AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
						AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
						AndroidJavaClass jclientUnity = new AndroidJavaClass ("com.google.android.gms.ads.identifier.AdvertisingIdClient");
						AndroidJavaObject jclient = jclientUnity.CallStatic<AndroidJavaObject> ("getAdvertisingIdInfo", jo);
						advertisingID = jclient.Call<string> ("getId").ToString ();
						isLimitAdTrackingEnabled = jclient.Call<bool> ("isLimitAdTrackingEnabled");
				} catch (System.Exception ex) {
						Debug.LogException (ex);			
				}
				Debug.Log ("Finished GetAdvertisingID....");
		}

		IEnumerator Upload ()
		{
				// Checks once a second, so the form is sent only after an advertising ID has been
				// stored.
				while (utiles.IsNullOrEmpty (advertisingID)) {
						yield return new WaitForSeconds (1);
				}

				WWWForm form = new WWWForm ();
				form.AddField ("bundle", GameConfig.bundleIdentifier);
				form.AddField ("android_ifa", advertisingID);
				// The boolean is sent as its C# text form, "True" or "False".
				form.AddField ("isLimitAdTrackingEnabled", isLimitAdTrackingEnabled.ToString ());
				form.AddField ("udid", ConfigFile.deviceUniqueIdentifier);
				form.AddField ("guid", ConfigFile.UserId);

				WWW www = new WWW ("https://ads.example/tracking/new_run.jsp", form);
				yield return www;

				// Either outcome only logs; a failed post is not retried.
				if (utiles.IsNullOrEmpty (www.error)) {
						Debug.Log ("Finished Upload Install Tracking....");
						Debug.Log ("Install Tracking reponse " + www.text);
				} else {
						Debug.LogError ("InstallTracking " + www.error);
				}
		}
}
