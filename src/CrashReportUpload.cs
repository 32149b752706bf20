/*
 * Sends crash information from Unity's CrashReport API. UploadCrashReportToUnity starts a
 * coroutine for each report with text, then clears all stored reports; each coroutine raises an
 * exception carrying the report text. UploadReport posts a report with the user, device, build and
 * platform details to the information server, then reads the JSON reply into PostCrashReply and
 * logs the result.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;


/// <summary>
/// Shape of the server's JSON reply; an empty Error means the upload succeeded.
/// </summary>
public class PostCrashReply{
	public string Error;
	public string Message;
}


public class CrashReportUpload : MonoBehaviour {

	void Start () {

	}


	void UploadCrashReportToUnity()
	{
		Debug.Log("Uploading Crash Reports count : "+UnityEngine.CrashReport.reports.Length);
		foreach (UnityEngine.CrashReport r in UnityEngine.CrashReport.reports) {
			// Reports that are null or have no text are skipped.
			if(r!=null && !String.IsNullOrEmpty(r.text)){
				StartCoroutine(UploadReportToUnity(r));
			}
		}
		// Clears the stored reports right after the coroutines are started, whether or not they
		// have finished.
		UnityEngine.CrashReport.RemoveAll ();
	}
	IEnumerator UploadReportToUnity(UnityEngine.CrashReport r)
	{
		if(r==null)
			throw new Exception("CrashReport -- TestReport");
		else
			throw new Exception("CrashReport -- " + r.text);
		yield break;
	}
	void UploadToServers(){
		Debug.Log("UploadToServers");
		StartCoroutine(UploadCrashReports());

	
	}
	IEnumerator UploadCrashReports(){
		foreach(UnityEngine.CrashReport r in new List<UnityEngine.CrashReport>()){
			if(r!=null)
				yield return 0;
		}
		yield break;
	}
	IEnumerator UploadReport(UnityEngine.CrashReport r){
		WWWForm postData= new WWWForm();
		// "emptyId" stands in when no user id is configured.
		if(!string.IsNullOrEmpty(ConfigFile.UserId)){
			postData.AddField("userID",ConfigFile.UserId);
		}else{
			postData.AddField("userID","emptyId");
		}

		// The device_type field carries the device model.
		postData.AddField("device_type",SystemInfo.deviceModel.ToString());
		postData.AddField("text",r.text);
		postData.AddField("time",r.time.ToString());
		postData.AddField("platform",Application.platform.ToString());
		
		postData.AddField("buildVersion", GameConfig.bundleVersion);
		postData.AddField("unityVersion", Application.unityVersion);
		postData.AddField("bundle", GameConfig.bundleIdentifier);
		
		WWW www=RequestManager.Get(ConfigFile.InformationServer+"/"+ "post_crash.jsp",postData);
		
		yield return www;
		if(string.IsNullOrEmpty(www.error))
		{
			PostCrashReply reply = JsonMapper.ToObject<PostCrashReply>(www.text); 
			
													 
			// Three outcomes are logged: a reply with no error, a reply with an error, or no reply
			// at all.
			if(reply !=null && string.IsNullOrEmpty(reply.Error))
			{	
				Debug.Log("report uploaded successfully, now removing it locally");
			}
			else if(reply !=null)
			{
				Debug.LogError("CrashReportUploader : " + reply.Error);
			}else{
				Debug.LogError("CrashReportUploader : reply is null!!!");
			}
		}else{
			Debug.LogError("CrashReportUpload : "+www.error);
		}	
	}
		
}
