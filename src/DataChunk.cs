using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Save/read custom data from player profile.
/// </summary>
public class DataChunk
{

	/// <summary>
	/// Listener signature used by AddValueChangeCallBack; sender is whatever object was registered
	/// with the callback, not this chunk.
	/// </summary>
	public delegate void CallBack(object sender,object val);
	/// <summary>
	/// The numeric value of each member is written into Dump output and parsed back in Set, so
	/// reordering or inserting members changes how saved dumps are read.
	/// </summary>
	public enum DataType
	{
		Unknow,
		StringType,
		IntType,
		FloatType,
		TextureType,
		SerializableObject
	};

	public enum SaveType
	{
		SaveLocally = 1,
		SaveMemory

	}

	private string dataName;
	private bool dataChanged;

	private   bool locked;
	private   Dictionary<string,DataValue> memoryData = new Dictionary<string,DataValue>();
	private   Dictionary<string,ValueChangeListeners > valueChangeListener = new Dictionary<string, ValueChangeListeners>();
	/// <summary>
	/// Every read, write, delete and dump below acts only when the type is SaveMemory; with
	/// SaveLocally they are no-ops and getters return their defaults.
	/// </summary>
	private SaveType type = SaveType.SaveLocally;
	private   int dataSize;

	public DataChunk(string name,SaveType  type)
	{
		dataName = name;
		this.type = type;

	}

	private class DataValue
	{
		public DataValue(){}
		public int type;
		public object value;

	}

	/// <summary>
	/// These three markers must never appear inside keys or string values, or Set will split the
	/// dump in the wrong place.
	/// </summary>
	private static string typedKeysSeperator = "-key-";
	private static string keyTypeSeperator = ".type.";
	private static string keyValueSeperator = "=value=";


	public bool Locked {
		get {
			return locked;
		}
		set {
			locked = value;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this instance is changed.
	/// </summary>
	/// <value><c>true</c> if this instance is changed; otherwise, <c>false</c>.</value>
	public  bool DataChanged{ get{return dataChanged;}}

	/// <summary>
	/// Sets an integer value to a key
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public   void SetInt(string key,int value){
		SetValue(key,DataType.IntType,value);
	}
	/// <summary>
	/// Gets an int value for a key.
	/// If key does not exist, default value parameter is returned.
	/// </summary>
	/// <returns>The int value stored for key</returns>
	/// <param name="key">Key</param>
	/// <param name="defaultValue">Default value.</param>
	public   int GetInt(string key,int defaultValue){

		// The cast throws if the stored value is not a boxed int, for example after the key was
		// set as float.
		return (int)GetValue(key,defaultValue);

	}
	/// <summary>
	/// Not implemented yet, only logs an error.
	/// </summary>
	/// <param name="key">Key</param>
	/// <param name="value">Value.</param>
	public   void SetDefaultInt(string key,int value)
	{
		Debug.LogError("not implementet");
	}

	/// <summary>
	/// Gets an int value for a key.
	/// Key must be defined earlier. otherwise you get 0
	/// </summary>
	/// <returns>The int value stored for key</returns>
	/// <param name="key">Key</param>
	public   int GetInt(string key){
		return (int)GetValue(key,0);
	}

	/// <summary>
	/// Sets a float value to a key
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public   void SetFloat(string key,float value){
		SetValue(key,DataType.FloatType,value);
	}
	/// <summary>
	/// Gets a float value for a key.
	/// Key must be defined earlier. otherwise you get 0
	/// </summary>
	/// <returns>The float value stored for key</returns>
	/// <param name="key">Key</param>
	public   float GetFloat(string key){
		return (float)GetValue(key,0f);
	}
	/// <summary>
	/// Gets a float value for a key.
	/// If key does not exist, default value parameter is returned.
	/// </summary>
	/// <returns>The float value stored for key</returns>
	/// <param name="key">Key</param>
	/// <param name="defaultValue">Default value.</param>
	public   float GetFloat(string key,float defaultValue){
		return (float)GetValue(key,defaultValue);
	}
	/// <summary>
	/// Sets the string.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public   void SetString(string key,string value){
		SetValue(key,DataType.StringType,value);
	}
	/// <summary>
	/// Gets the string value for a key.
	/// Key must be defined earlier. otherwise you get string.empty
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="key">Key.</param>
	public   string GetString(string key){
		string ret = (string)GetValue(key,string.Empty);
		return ret;
	}

	/// <summary>
	/// Gets a string value for a key.
	/// If key does not exist, default value parameter is returned.
	/// </summary>
	/// <returns>The string value stored for key</returns>
	/// <param name="key">Key</param>
	/// <param name="defaultValue">Default value.</param>
	public   string GetString(string key,string defaultValue){
		return (string)GetValue(key,defaultValue);
	}

	public   void SetIcon(string key,Texture2D image)
	{
		SetValue(key,DataType.TextureType,image);
	}
	
	public   void SetIcon(string key,string imageData)
	{
		SetValue(key,DataType.TextureType,imageData);
	}
	
	public   Texture2D GetIcon(string key)
	{
		// Texture entries are stored as encoded strings, so the string default marks a missing
		// key.
		string ret = (string)GetValue(key,string.Empty);

		if(ret == string.Empty)
		{
			// A missing icon yields a fresh 2x2 texture, never null.
			return new Texture2D(2,2);
		}
		
		Texture2D retTexture = new Texture2D(1, 1);
		utiles.setFromStringData(retTexture ,ret);
		
		return retTexture;
	}
	
	public   string GetIconAsString(string key){
		string ret = (string)GetValue(key,string.Empty);
		return ret;
	}

	public   Texture2D GetIcon(string key,Texture2D defaultValue){
		// Stored icons are strings, so an existing key is decoded through GetIcon; only a missing
		// key returns the default.
		return HasKey(key) ? GetIcon(key) : defaultValue;
	}

	/// <summary>
	/// Determines whether this instance has key the specified key
	/// </summary>
	/// <returns><c>true</c> if this instance has key the specified key; otherwise, <c>false</c>.</returns>
	/// <param name="key">Key.</param>
	public   bool  HasKey(string key){
		if(type==SaveType.SaveMemory &&memoryData.ContainsKey(key)){
			return true;
		}

		return false;
	}

	/// <summary>
	/// Deletes a key
	/// </summary>
	/// <param name="key">Key.</param>
	public   void DeleteKey(string key){
		// Removing works, but the error is logged on every call, found or not.
		if(type==SaveType.SaveMemory && memoryData.ContainsKey(key)){
			memoryData.Remove(key);
		}
		Debug.LogError("not implementet");
	}
/// <summary>
/// Deletes everything in this instance
/// </summary>
	public   void DeleteAll(){
		if(type==SaveType.SaveMemory){
			 memoryData.Clear();
		}
	}
	/// <summary>
	/// Not implemented yet, only logs an error.
	/// </summary>
	public   void Save(){
		Debug.LogError("not implementet");
	}
	/// <summary>
	/// Dumps all data in one string
	/// </summary>
	/// <returns>The dump.</returns>
	public   string Dump(){
		string dump = string.Empty;
		if(type==SaveType.SaveMemory){
			foreach (string key in memoryData.Keys) {
				DataValue val = memoryData[key];
				// Format per entry: key + ".type." + type number + "=value=" + value + "-key-",
				// e.g. "score.type.2=value=10-key-". Each entry ends with the separator, so a dump
				// ends with one too.
				dump+= key+keyTypeSeperator+val.type+keyValueSeperator+System.Convert.ToString(val.value, System.Globalization.CultureInfo.InvariantCulture)+typedKeysSeperator;
			}
		}

		if(!Manager.Instance.Release)
			Debug.Log(" dump = " + dump);

		return dump;
	}


	public   bool Validate(string data)
	{
		Debug.LogError("not implementet");
		return false;
	}

	/// <summary>
	/// Sets the data from dump string
	/// </summary>
	/// <param name="data">Data.</param>
	public   void Set(string data)
	{
		// Because every entry ends with the separator, the split gives an empty last element,
		// which the loop skips.
		string[] strArray = data.Split(new string[] { typedKeysSeperator  }, System.StringSplitOptions.None);
		for(int i=0 ;i<strArray.Length;i++)
		{
			// Only the trailing empty piece is skipped; an empty piece elsewhere has no value
			// marker and stops parsing.
			if(strArray[i]==string.Empty && i==strArray.Length-1 ){
				continue;
			}

			int index = strArray[i].IndexOf (keyValueSeperator);
			// Parsing stops at the first bad entry; entries before it are already applied.
			if (index == -1) {
				Debug.LogError("Profile : pair key is not correct : data is "+ data );
				return;
			}
			
			string[] valueArray = new string[2];
			valueArray[0] = strArray[i].Substring(0, index);
			// Only the first value marker splits, so a value may itself contain "=value=".
			valueArray[1] = strArray[i].Substring(index+keyValueSeperator.Length);

			if(valueArray.Length!=2){
				Debug.LogError("Profile : pair key is not correct : data is "+ data );
				return;
			}
			
			string[] typeKeyArray = valueArray[0].Split(new string[] {keyTypeSeperator}, System.StringSplitOptions.None);

			if(typeKeyArray.Length!=2){
				Debug.LogError("Profile : incorrect typed key "+typeKeyArray);
				return;
			}
			
			string key = typeKeyArray[0];
			// int.Parse throws on a non-numeric type part; Unknow and SerializableObject reach the
			// string overload, which logs and skips them.
			int dataType = int.Parse(typeKeyArray[1]);
			// Calls the string overload, which converts int and float text with int.Parse and
			// float.Parse, floats in the invariant culture that Dump writes them in.
			SetValue(key,(DataType)dataType,valueArray[1]);
		}
	}

	/// <summary>
	/// Not implemented yet, only logs an error.
	/// </summary>
	/// <param name="data">Data.</param>
	public   void Merge(string data)
	{
		Debug.LogError("not implementet");
	}

	/// <summary>
	/// Gets the value from data with out conversion of data type
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="key">Key.</param>
	public   object GetValue(string key,object defaultValue){

		if(type==SaveType.SaveMemory && memoryData.ContainsKey(key)){
			return memoryData[key].value;
		}

		return defaultValue;
	}
	public   object GetValue(string key){
		return GetValue(key,null);
	}


	/// <summary>
	/// Texture values are encoded to strings before storing, so listeners get the Texture2D while
	/// memory holds its string form.
	/// </summary>
	public  void SetValue(string key,DataType dataType,object val)
	{
		if(type==SaveType.SaveMemory)
		{
			if(memoryData.ContainsKey(key)){
				if(dataType==DataType.TextureType){
					Texture2D newTexture = (Texture2D)val;
					
					string newTextureString =  utiles.getStringData(newTexture);
					// These are reference comparisons, so a freshly encoded string or a boxed
					// number almost always counts as changed and fires listeners.
					if(memoryData[key].value!=(object)newTextureString){
						memoryData[key].value = newTextureString;

						dataChanged=true;
						NotifyListeners(key,val);
					}
					
				}else{
					if(memoryData[key].value!=val){
						memoryData[key].value = val;

						dataChanged=true;
						NotifyListeners(key,val);
					}
				}
				// The stored type is updated even when the value was seen as unchanged.
				memoryData[key].type = (int)dataType;
			}else{
				
				DataValue dv =  new DataValue();
				if(dataType==DataType.TextureType){
					Texture2D newTexture = (Texture2D)val;
					
					string newTextureString =  utiles.getStringData(newTexture);
					dv.value =newTextureString ;
					dv.type = (int)dataType;
					
				}else{
					dv.value = val;
					dv.type = (int)dataType;
				}
				memoryData[key] =dv;
				dataChanged=true;
				NotifyListeners(key,val);
			}
		}


	}
	/// <summary>
	/// Picked over the object overload whenever val is statically a string; the stored value is
	/// converted by dataType, but listeners get the raw text.
	/// </summary>
	public   void SetValue(string key,DataType dataType,string val)
	{
		if(type==SaveType.SaveMemory)
		{
			if(memoryData.ContainsKey(key)){
				
				if(dataType == DataType.StringType){
					if(memoryData[key].value!=(object)val){
					memoryData[key].value = val;
						dataChanged=true;
						NotifyListeners(key,val);
					}
				}else if(dataType == DataType.IntType){
					if(memoryData[key].value!=(object)val){
						memoryData[key].value = int.Parse(val);
						dataChanged=true;
						NotifyListeners(key,val);
						
					}
				}else if(dataType == DataType.FloatType){
					if(memoryData[key].value!=(object)val){
					memoryData[key].value = float.Parse(val, System.Globalization.CultureInfo.InvariantCulture);
						dataChanged=true;
						NotifyListeners(key,val);
						
					}
				}else if(dataType == DataType.TextureType){
					if(memoryData[key].value!=(object)val){
					memoryData[key].value = val;
						dataChanged=true;
						NotifyListeners(key,val);
						
					}
				}else{
					Debug.LogError("Profile : Unknow key type "+key+" "+type);
					return;
				}
				memoryData[key].type = (int)dataType;
			}else{
				
				DataValue dv =  new DataValue();
				if(dataType == DataType.StringType){
					dv.value = val;
				}else if(dataType == DataType.IntType){
					dv.value = int.Parse(val);
				}else if(dataType == DataType.FloatType){
					dv.value = float.Parse(val, System.Globalization.CultureInfo.InvariantCulture);
				}else if(dataType == DataType.TextureType){
					dv.value = val;
				}else{
					Debug.LogError("Profile : Unknow key type "+key+" "+type);
					return;
				}
				dv.type = (int)dataType;
				memoryData[key] =dv;
				dataChanged=true;
				NotifyListeners(key,val);
				
			}
		}

	   
	}



	public class ValueChangeCallBack{
		public ValueChangeCallBack(){}
		public string key;
		public object sender;
		public    object call;

		public void Call(object val) 
		{
			// SendMessage is used only when sender is a GameObject and call is a method-name
			// string; otherwise call must be a CallBack delegate or the cast throws.
			bool isSendMessageCallBack =sender!=null && sender.GetType() == typeof(GameObject);
			bool isStringCallBack = call!=null && call.GetType() == typeof(string) && call.GetType() == typeof(string);

			if(isSendMessageCallBack && isStringCallBack!=false){

				GameObject rec = (GameObject)sender;
				string s = (string)call;
				rec.SendMessage(s,val);
			}else
			{
				CallBack c = (CallBack)call;
				c(sender,val);
			}



	    }
	}


	/// <summary>
	/// Value change listeners.
	/// In lists
	/// </summary>
	public class ValueChangeListeners{
		private List<ValueChangeCallBack> listeners = new List<ValueChangeCallBack>();

		/// <summary>
		/// Private so lists are only built through the implicit conversion from a single callback.
		/// </summary>
		private  ValueChangeListeners(ValueChangeCallBack callback){
			listeners.Clear();
			listeners.Add(callback);
		}
		public void Add(ValueChangeCallBack call){
			listeners.Add(call);
		}
		public void Remove(ValueChangeCallBack call){
			listeners.Remove(call);
		}
		public void Call(object val)
		{
			for (int i = 0; i < listeners.Count; i++) {
				listeners[i].Call(val);
			}
		}

		public static implicit operator ValueChangeListeners(ValueChangeCallBack call){
			return new ValueChangeListeners(call);
		}

	}

	/// <summary>
	/// Sets the value change call back.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="sender">Sender.</param>
	/// <param name="call">Call.</param>
	public  void SetValueChangeCallBack(string key,object sender,object call)
	{
		// Replaces every listener on this key with this one.
		valueChangeListener[key] =  new ValueChangeCallBack(){call = call,sender = sender,key = key};
	}

	/// <summary>
	/// Adds the value change call back.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="call">Call.</param>
	/// <param name="sender">Sender.</param>
	public  void AddValueChangeCallBack(string key,CallBack call,object sender)
	{

		ValueChangeCallBack newcb = new ValueChangeCallBack(){call = call,sender = sender,key = key};

		if(!valueChangeListener.ContainsKey(key)){
			// The first callback becomes a new list through the implicit conversion; later ones
			// are appended.
			valueChangeListener[key] = newcb;
		}else{
			valueChangeListener[key].Add(newcb);
		}

	}


	/// <summary>
	/// Notifies the listeners.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="val">Value.</param>
	public    void NotifyListeners(string key,object val)
	{
		if(valueChangeListener.ContainsKey(key))
		{
			valueChangeListener[key].Call(val);
		}
	}
}
