/*
 * Records error and exception log messages, saves them to encrypted player prefs and posts the
 * ones not yet sent to a server. Awake routes every log message to CaptureLog; Start schedules
 * DoInit 0.1 seconds later, which loads the saved entries and starts the upload coroutine.
 * CaptureLog loads the entries itself if a message arrives first. Each entry, keyed by stack
 * trace, carries a sent flag and an in-flight flag that SendCrashListToServer and CaptureLog check
 * and set so an entry is not posted twice. testType raises a test error at a chosen point to
 * exercise this path.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CrashReport : MonoBehaviour {
	public enum TestType{
		None,
		OnWake,
		OnStart,
		AfterInit,
		OnUpdate,
		InsideCaptureLog,
		InsideSendingToServer
	}
	public TestType testType;
	
	public bool logInEditor ;
	/// <summary>
	/// Joins the seven fields of one saved entry; "-crash-" joins whole entries.
	/// </summary>
	private const string sperator="-seperator-";
	private string application;
	private string version;
	/// <summary>
	/// Keyed by stack trace, so a repeated error increments count on its existing entry instead of
	/// adding another.
	/// </summary>
	private Dictionary<string,ErrorDescription> addedErrors;
	/// <summary>
	/// Caps the entries captured, loaded from prefs and saved.
	/// </summary>
	public int maxLog = 100;
	
	void Awake(){
		DontDestroyOnLoad(this);
		Application.RegisterLogCallback(CaptureLog);
		if(testType==TestType.OnWake || testType==TestType.InsideCaptureLog || testType==TestType.InsideSendingToServer )
			Debug.LogError("test crash report test type is " + testType.ToString());
	}
	void DoInit(){
		if(addedErrors==null){
			addedErrors=LoadFromPrefToMemory();
		}
		application=EncryptedPlayerPrefs.GetString("application",string.Empty);
		version=EncryptedPlayerPrefs.GetString("version",string.Empty);
		StartCoroutine(SendCrashListToServer());
		if(testType==TestType.AfterInit)
			Debug.LogError("test crash report test type is " + testType.ToString());
	}
	void Start(){
		DontDestroyOnLoad(this);
		Invoke("DoInit",0.1f);
		if(testType==TestType.OnStart)
			Debug.LogError("test crash report test type is " + testType.ToString());
	}
	IEnumerator SendCrashListToServer(){
		if(testType==TestType.InsideSendingToServer)
			Debug.LogError("test crash report test type is " + testType.ToString());
		// Keys are copied to an array under the lock so the loop can yield across web requests
		// while CaptureLog keeps adding entries.
		string[] errorKeys;
		lock(addedErrors){
			if(addedErrors.Keys.Count==0)
				yield break;
			errorKeys=new string[addedErrors.Keys.Count];
			int i=0;
			foreach(string key in addedErrors.Keys){
				errorKeys[i]=key;
				i++;
			}
		}
		foreach(string errorKey in errorKeys){
			string key=errorKey;
			int count;
			lock(addedErrors){
				count=addedErrors[key].count;
				// Skips entries already sent or in flight, so a second coroutine started by
				// CaptureLog does not post the same entry again.
				if(addedErrors[key].sendedToServer || addedErrors[key].tryingToSendToServer){
					continue;
				}
			}
			// The target is the ServerUrl pref followed by "/crashlogs/".
			string url=PlayerPrefsWrapper.GetString("ServerUrl")+"/"+"crashlogs"+"/";
			WWWForm postData=new WWWForm();
			ErrorDescription err=null;
			lock(addedErrors){
				err=addedErrors[key];
			}
			if(err==null){
				continue;
			}
			lock(addedErrors){
				// Marked in flight before the request is awaited, so CaptureLog returns early for
				// this trace instead of starting another upload.
				addedErrors[key].tryingToSendToServer=true;
			}
			string scene=err.loadedScene;
			string type=err.type.ToString();
			string clientDate=err.time.ToString();
			string condition=err.condition;
			string stacktrace=err.stacktrace;
			string count_s=err.count.ToString();
			postData.AddField("application",application);
			postData.AddField("version",version);
			postData.AddField("scene",scene);
			postData.AddField("type",type);
			postData.AddField("clientDate",clientDate);
			postData.AddField("condition",condition);
			postData.AddField("stacktrace",stacktrace);
			postData.AddField("count",count_s);
			postData.AddField("platform",Application.platform.ToString());
			postData.AddField("device_model",SystemInfo.deviceModel.ToString());
			postData.AddField("device_name",SystemInfo.deviceName.ToString());
			postData.AddField("device_type",SystemInfo.deviceType.ToString());
			
			WWW www=RequestManager.Get(url,postData);

			yield return www;
			// On success the entry is marked sent; on failure both flags are cleared so the next
			// run of this coroutine retries it.
			if(www.error==null){
				if(!Manager.Instance.Release){
					Debug.Log(www.text);
				}
				lock(addedErrors){
					addedErrors[key].sendedToServer=true;
					addedErrors[key].tryingToSendToServer=false;
				}
			}else{
				if(!Manager.Instance.Release){
					Debug.Log(www.error.ToString());
				}
				lock(addedErrors){
					if(addedErrors.ContainsKey(key)){
						addedErrors[key].sendedToServer=false;
						addedErrors[key].tryingToSendToServer=false;
					}
				}
			}

		}
		lock(addedErrors){
			// Saves the flags once every key has been tried, so entries marked sent are not
			// re-posted after a restart.
			SaveFromMemoryToPref(addedErrors);
		}
		yield break;
	}
	private void CaptureLog(string condition,string stacktrace,LogType type){
		if(type==LogType.Exception || type==LogType.Error){
			// Editor errors are ignored unless logInEditor is set.
			if(!logInEditor && Application.isEditor){
				return;
			}
			if(addedErrors==null){
				addedErrors=LoadFromPrefToMemory();
			}
			// Once maxLog distinct traces are stored, every later error is dropped, including
			// repeats of stored traces, whose counts then stop growing.
			if(addedErrors.Count>=maxLog){
				return;
			}
			if(testType == TestType.InsideCaptureLog)
				Debug.LogError("test crash report test type is " + testType.ToString());

			if(!Manager.Instance.Release){
				Debug.Log("add error" + 
				" condition : "+condition+ 
				" \n stacktrace : "+stacktrace +
				" \n type : "+type.ToString()
				);
			}
			lock(addedErrors){
				if(addedErrors.ContainsKey(stacktrace)){
					// A new entry starts at count 0, so count counts repeats; it stops rising at
					// 10000000.
					if(addedErrors[stacktrace].count<10000000)
						addedErrors[stacktrace].count++;
					// When the repeat count reaches one of these milestones the sent flag is
					// cleared, so an entry already posted is posted again with its new count; at
					// 6, for example, nothing changes and the method returns below.
					switch(addedErrors[stacktrace].count){
					case 5:
					case 10:
					case 20:
					case 50:
					case 100:
					case 500:
					case 1000:
					case 2000:
					case 5000:
					case 10000:
					case 100000:
					case 1000000:
					case 10000000:
						addedErrors[stacktrace].sendedToServer=false;
						break;
					}
				}else{
					ErrorDescription err=new ErrorDescription(type,Application.loadedLevelName,condition,stacktrace);
					// Records how many distinct entries existed before this one.
					err.totalErrorCount = addedErrors.Count;
					addedErrors[stacktrace]=err;
				}
				// Entries already sent or in flight are neither saved nor uploaded here.
				if(addedErrors[stacktrace].sendedToServer || addedErrors[stacktrace].tryingToSendToServer){
					return;
				}
				SaveFromMemoryToPref(addedErrors);
			}
			StartCoroutine(SendCrashListToServer());
		}
	}
	Dictionary<string,ErrorDescription> LoadFromPrefToMemory(){
		Dictionary<string,ErrorDescription> errors=new Dictionary<string, ErrorDescription>();
		string data=EncryptedPlayerPrefs.GetString("crash_list",string.Empty);
		if(data==string.Empty){
			return errors;
		}
		string[] errors_data=data.Split(new string[]{"-crash-"},StringSplitOptions.None);
		// Only the first maxLog saved entries are read; entries FromString rejects are skipped,
		// and a repeated stack trace adds one to the stored entry's count.
		for(int i=0;i< Math.Min(errors_data.Length,maxLog);i++){
			ErrorDescription err=new ErrorDescription();
			if(err.FromString(errors_data[i])){
				if(errors.ContainsKey(err.stacktrace)){
					errors[err.stacktrace].count++;
				}else{
					errors[err.stacktrace]=err;
				}
			}
		}
		return errors;
	}
	void SaveFromMemoryToPref(Dictionary<string,ErrorDescription> errors){
		int count=0;
		string data=string.Empty;
		// Entries are joined in dictionary order and writing stops after maxLog of them.
		foreach(string ek in errors.Keys){
			if(data==string.Empty){
				data=errors[ek].ToString();
			}else{
				data=data+"-crash-"+errors[ek].ToString();
			}
			count++;
			if(count>=maxLog){
				break;
			}
		}
		EncryptedPlayerPrefs.SetString("crash_list",data);
		EncryptedPlayerPrefs.Save();
	}
	void Update(){
		if(testType==TestType.OnUpdate)
			Debug.LogError("test crash report test type is " + testType.ToString());
	}
	void OnDestroy() {
		if(addedErrors!=null){
			// Saves the current entries and their flags as the component is destroyed.
			lock(addedErrors){
				SaveFromMemoryToPref(addedErrors);
			}
		}
	}
	/// <summary>
	/// One recorded error and its upload state; ToString and FromString use the same seven-field
	/// order.
	/// </summary>
	private class ErrorDescription{
		public string loadedScene;
		public LogType type;
		public string time,condition,stacktrace;
		public int count;
		public bool sendedToServer,tryingToSendToServer;
		public int totalErrorCount;
		public ErrorDescription(){
			this.time=string.Empty;
			this.loadedScene=string.Empty;
			this.condition=string.Empty;
			this.stacktrace=stacktrace;
			count=0;
			sendedToServer=false;
			tryingToSendToServer=false;
			totalErrorCount = 0;
		}
		public ErrorDescription(LogType type,string loadedScene,string condition,string stacktrace){
			this.type=type;
			this.time=System.DateTime.Now.ToString();
			this.loadedScene=loadedScene;
			this.condition=condition;
			this.stacktrace=stacktrace;
			count=0;
			sendedToServer=false;
			tryingToSendToServer=false;
		}
		public string ToString(){
			// The second field is the time of saving, not the stored time, and FromString reads it
			// back into time.
			return type.ToString()+sperator+
				System.DateTime.Now.ToString()+sperator+
					loadedScene+sperator+
					condition+sperator+
					stacktrace+sperator+
					count.ToString()+sperator+
					sendedToServer.ToString();
		}
		public bool FromString(string data){
			if(data==null || data==string.Empty){
				return false;
			}
			string[] props=data.Split(new string[]{sperator},StringSplitOptions.None);
			// A record must split into exactly seven parts, so a condition or stack trace
			// containing the separator text is rejected.
			if(props.Length!=7){
				return false;
			}
			// Enum.Parse, int.Parse and bool.Parse throw on text they cannot parse.
			type=(LogType)Enum.Parse(typeof(LogType),props[0]);
			time=props[1];
			loadedScene=props[2];
			condition=props[3];
			stacktrace=props[4];
			count=int.Parse(props[5]);
			sendedToServer=bool.Parse(props[6]);
			return true;

		}
	}
}
