using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;

public class InAppRecieptManager : MonoBehaviour
{
	public delegate void ListOfProductsCompleted();
	private static ListOfProductsCompleted _listOfProductsCompletedDelegate;
	public delegate void VerficationCompleted();
	private static VerficationCompleted _verficationCompletedDelegate;
	
		public static bool IsInAppVerificationEnabled = true ;

	public static InAppRecieptManager Instance;
	public static string PushToken ;
	public List<InAppRecieptV1> ProductListFromServer ;	
	public InAppReciepts reciepts ;
	
	public static void setListOfProductsCompletedDelegate(ListOfProductsCompleted action)
	{
		_listOfProductsCompletedDelegate = action; 
	}
	
	public static void setVerficationCompletedDelegate(VerficationCompleted action)
	{
		_verficationCompletedDelegate = action; 
	}
	
	void Awake()
	{
		Instance = this ;
	}
	
	void Start()
	{
		Debug.Log("InAppRecieptManager => Start");
		reciepts = GetPurchasedReciepts();		
		
		Debug.Log("InAppRecieptManager => Start finished");
	}
	
	public InAppReciepts GetPurchasedReciepts()
    {
		InAppReciepts returnInApps = new InAppReciepts();

		if (reciepts != null)
		{
			returnInApps.Reciepts = new List<InAppRecieptV1>(reciepts.Reciepts);
			return returnInApps;
		}

        var recieptStr = PlayerPrefsWrapper.GetString(ConfigFile.UserId + "_InAppReciepts", string.Empty);
        

		if (!string.IsNullOrEmpty(recieptStr))
        {
			reciepts = LitJson.JsonMapper.ToObject<InAppReciepts>(recieptStr );
		}
		else
		{
			reciepts = new InAppReciepts();
			reciepts.Reciepts = new List<InAppRecieptV1>();
		}

		
		if( reciepts == null )
		{
			Debug.LogError("GetPurchaseReciepts : NULL ");
		}

		if (reciepts != null)
		{
			returnInApps.Reciepts = new List<InAppRecieptV1>(reciepts.Reciepts);
			return returnInApps;
		}

		return null ;
    }
    
    public void SavePurchasedReciepts(InAppReciepts reciepts)
    {
		this.reciepts = reciepts ;
		var recieptStr = LitJson.JsonMapper.ToJson(reciepts);
		PlayerPrefsWrapper.SetString(ConfigFile.UserId + "_InAppReciepts", recieptStr);
		PlayerPrefsWrapper.Save();
    }
    
    public void RemoveReciepts()
    {
     	PlayerPrefsWrapper.SetString(ConfigFile.UserId + "_InAppReciepts", string.Empty);
        PlayerPrefsWrapper.Save();
    }
	    
    public InAppReciepts GetVerifiedReciepts()
    {
        var reciepts = GetPurchasedReciepts();
        
        if (reciepts != null)
        {
            List<InAppRecieptV1> verified = new List<InAppRecieptV1>();
            
	        for(int x = 0 ; x < reciepts.Reciepts.Count; x++)
			{
				if(reciepts.Reciepts[x].Status == 2)
				{
					verified.Add(reciepts.Reciepts[x]);
				}
			}

	        for(int x = 0 ; x < verified.Count; x++)
			{
				reciepts.Reciepts.Remove(verified[x]);
			}
        }

        return reciepts ;
    }

    public InAppRecieptV1 GetPurchasedItemByKey(string p_id)
	{
		if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
		{
			p_id = "DWS_" + p_id;
		}

		var reciepts = GetPurchasedReciepts();
		if(reciepts == null || reciepts.Reciepts == null)
			return null ;
		
		for(int x = 0 ; x < reciepts.Reciepts.Count; x++)
		{
            if (p_id.Equals(reciepts.Reciepts[x].ProductID, System.StringComparison.InvariantCultureIgnoreCase))
			{
				return reciepts.Reciepts[x];	
			}
		}
		
		return null; 
	}
	
	public IEnumerator GetListOfCars()
	{
		#if !UNITY_EDITOR
		if( IsInAppVerificationEnabled == false )
		{
			Debug.Log("Verification disable");
			yield break;
		}
		#endif

		string UserID = ConfigFile.UserId;
		var form = new WWWForm();
		form.AddField("userID", UserID);
		form.AddField("accessToken", ConfigFile.UserToken);
		form.AddField("bundle", GameConfig.bundleIdentifier);

		var platform = string.Empty; 
		
		#if UNITY_EDITOR
		platform = "android" ; 
		#elif UNITY_ANDROID
		platform = "android" ; 
		#elif UNITY_IOS
		platform = "ios" ;
		#endif

		form.AddField("platform", platform);
		
		//all user reciepts
		var reciepts = GetPurchasedReciepts();

		#region logging
		var log = new StringBuilder("User reciepts Log --- Verfied : " + reciepts.Reciepts.FindAll(x=> x.Status == 1).Count + ", Unverfied : " + reciepts.Reciepts.FindAll(x=> x.Status == 0).Count + ", Invalid : " + reciepts.Reciepts.FindAll(x=> x.Status == 2).Count + ", Gift : " + reciepts.Reciepts.FindAll(x=> x.Status == 3).Count);
		form.AddField("log", log.ToString());
		#endregion
		
		form.AddField("deviceID",ConfigFile.deviceUniqueIdentifier);
		form.AddField("email",ConfigFile.UserEmail);
		form.AddField("version",1);
		if(!string.IsNullOrEmpty( PushToken ))
			form.AddField("deviceToken",PushToken);
		
		Debug.Log("GetListOfCars UID : " + UserID );
		Debug.Log("log : " + log );
		Debug.Log("platform : " + platform );
		Debug.Log("deviceID : " + ConfigFile.deviceUniqueIdentifier );
		Debug.Log("deviceToken : " + PushToken );
		Debug.Log("email : " + ConfigFile.UserEmail );
		Debug.Log("bundleIdentifier : " + GameConfig.bundleIdentifier);

		WWW www = RequestManager.Get( ConfigFile.InAppVerificationServer + "GetListOfCars", form);
		yield return www;
		
		if( www.error == null)
		{
			try
			{
				Debug.Log("Server reply Get product list : " + www.text );		
			
				ProductListFromServer = new List<InAppRecieptV1>();
				var reply =  LitJson.JsonMapper.ToObject<VerificationReply>(www.text);
				if( string.IsNullOrEmpty(reply.Error) && reply.Products != null && reply.Products.Count > 0 )
				{								
					//local store
					var storeReciept = GetPurchasedReciepts();	
					var removedCount = storeReciept.Reciepts.RemoveAll(x=> x.Status == 3 || x.Status == 1 );
					Debug.Log("GetList of cars : removed local verified & gift reciepts count : " + removedCount );

					//get car list from online server. add check online servers verified products to local and remove the ones not in this list. if the reciepts are gift or verified dont remove.
					for(int x = 0 ; x < reply.Products.Count; x++)
					{
						if(reply.Products[x].Status == 1)
						{
							ProductListFromServer.Add(reply.Products[x]); 
						}							
					}

					for(int x = 0 ; x < reply.Products.Count; x++)
					{
						var r = storeReciept.Reciepts.Find(
							delegate(InAppRecieptV1 item) { return item.ProductID.Equals(reply.Products[x].ProductID);
						});								
						
						if (r != null)
						{
							if (reply.Products[x].Status == 1 && r.Message.Contains("Canceled Or Refunded")==false)
							{
								r.Message = reply.Products[x].Message;
								r.Status = reply.Products[x].Status;
								r.Reciept = string.Empty ;
							}
						}
						else
						{
							
							r = new InAppRecieptV1();
							r.ProductID = reply.Products[x].ProductID;
							r.Message = reply.Products[x].Message;
							r.Reciept = reply.Products[x].Reciept ;
							r.Status = reply.Products[x].Status;
							
							storeReciept.Reciepts.Add(r);
							
						}
					}
					
					SavePurchasedReciepts(storeReciept); 
				}
				else
				{
					Debug.LogError("reply error : " + reply.Error + " products : " + ((reply.Products != null) ? "product is null or empty": "product is not null"));
				}
			}
			catch(System.Exception ex)
			{
				Debug.LogException(ex);
			}
		}
		else
        {
            Debug.LogError(www.error);
        }
		
		//call in any case
		InAppRecieptManager._listOfProductsCompletedDelegate();
	}

    /// <summary>
    /// Verifies all recepits in this case unverified onse we send also to server the list of products from the store, 
	/// To prevent hacking if status is wrong and the server has the reciept, the server will update the receipt right.
    /// </summary>
    /// <returns></returns>
    public IEnumerator VerifyRecieptsToServer()
	{
		#if !UNITY_EDITOR
		if(IsInAppVerificationEnabled == false) 
		{
			InAppRecieptManager._verficationCompletedDelegate();
			Debug.Log("Verification disable");
			yield break;
		}
		#endif

		string UserID = ConfigFile.UserId;
		string serializeObject = string.Empty ;

		//all user reciepts
		var reciepts = GetPurchasedReciepts();		
		
		if (ProductListFromServer != null) 
		{
			List<InAppRecieptV1> currentReciepts = new List<InAppRecieptV1>();

			//this is for the reciepts in app and verified in server. we need to check if the reciepts exist in server.
			for (int i = 0; i < reciepts.Reciepts.Count; i++) 
			{
				if (string.IsNullOrEmpty ( reciepts.Reciepts[i].Reciept ) ) 
				{
					//is invalid (empty reciept) and needs to be verified.Let the local verification decide if its invalid or not.				
					currentReciepts.Add (reciepts.Reciepts[i] );
					continue;
				}

				if (reciepts.Reciepts[i].ProductID.Contains (InAppProducts.NosInApp) ||
				    reciepts.Reciepts[i].ProductID.Contains (InAppProducts.SmokeInApp) ||
					reciepts.Reciepts[i].ProductID.Contains (InAppProducts.EffectInApp) )
				{
					continue;
				}

				var r = ProductListFromServer.Find(delegate(InAppRecieptV1 item) { return item.ProductID.Equals( reciepts.Reciepts[i].ProductID ); } );

				if(r != null && !r.Message.Equals("Canceled Or Refunded"))
				{
					//current reciept exist in server won't be verified.
					currentReciepts.Add (reciepts.Reciepts[i]);
				} 
				else if (reciepts.Reciepts[i].Status == 3) 
				{
					//if gift wont be verified.
					currentReciepts.Add (reciepts.Reciepts[i]);
				}
				else if (reciepts.Reciepts[i].Status == 2) 
				{
					//if invalid won't be verified.
					currentReciepts.Add (reciepts.Reciepts[i]);
				}
			}			

			for (var i = 0; i < currentReciepts.Count; i++) 
			{
				//removing current verified reciepts that was validated in server
				reciepts.Reciepts.Remove ( currentReciepts[i] );	
			}

			if (reciepts.Reciepts.Count > 0) 
			{
				serializeObject = JsonMapper.ToJson ( reciepts );
			} 
			else 
			{
				InAppRecieptManager._verficationCompletedDelegate();
				Debug.Log("No unverified reciept to send to server");
				yield break;
			}

		}
		else if (reciepts.Reciepts.Count > 0)
		{
			List<InAppRecieptV1> currentReciepts = new List<InAppRecieptV1>();

			for (int i = 0; i < reciepts.Reciepts.Count; i++) 
			{
				if (string.IsNullOrEmpty (reciepts.Reciepts [i].Reciept)) 
				{
					//is invalid (empty reciept) and needs to be verified.Let the local verification decide if its invalid or not.				
					currentReciepts.Add (reciepts.Reciepts [i]);
					continue;
				}
			}

			for (var i = 0; i < currentReciepts.Count; i++) 
			{
				//removing current verified reciepts that was validated in server
				reciepts.Reciepts.Remove (currentReciepts [i]);	
			}

			if (reciepts.Reciepts.Count > 0) 
			{
				serializeObject = JsonMapper.ToJson (reciepts);
				Debug.Log ("Poduct list from server is null, sending all receipts I have : " + serializeObject );
			} 
			else 
			{
				InAppRecieptManager._verficationCompletedDelegate();
				Debug.Log("No unverified reciept to send to server");
				yield break;
			}
		}
		else
		{
			InAppRecieptManager._verficationCompletedDelegate();
			Debug.Log("No unverified reciept to send to server");
			yield break;
		}

		var form = new WWWForm();
		form.AddField("userID", UserID);
		form.AddField("accessToken", ConfigFile.UserToken);
		form.AddField("bundle", GameConfig.bundleIdentifier);

		var platform = string.Empty; 
		
		#if UNITY_EDITOR
		platform = "android" ; 
		#elif UNITY_ANDROID
		platform = "android" ; 
		#elif UNITY_IOS
		platform = "ios" ;
		#endif

		form.AddField("platform", platform);
		
		
		Debug.Log("Sending reciepts to server : " +  serializeObject );				
		form.AddField("receipts", serializeObject);

		form.AddField("version",1);

		WWW www = RequestManager.Get( ConfigFile.InAppVerificationServer + "VerifyReceipts", form);
		yield return www;


		if( www.error == null)
		{
			try
			{
				Debug.Log("Server reply after verification : " + www.text );
		    
				//temp product list for in app dict
				ProductListFromServer = new List<InAppRecieptV1>();
				var reply = JsonMapper.ToObject<VerificationReply>(www.text);
				if (string.IsNullOrEmpty(reply.Error) && reply.Products != null && reply.Products.Count > 0) 
				{
					//reply the products that are verified
					for (int i = 0; i < reply.Products.Count; i++) 
					{
						if (reply.Products [i].Status == 1) {
							ProductListFromServer.Add (reply.Products [i]);
						}
					}

					var result = GetPurchasedReciepts ();

					for (int i = 0; i < reply.Products.Count; i++) {
						var r = result.Reciepts.Find (
							delegate(InAppRecieptV1 item) { 
								return item.ProductID.Equals (reply.Products [i].ProductID);
							});


						if (r != null) {
							r.Message = reply.Products [i].Message;
							r.Status = reply.Products [i].Status;
							r.Reciept = string.Empty ;
						} else {

							r = new InAppRecieptV1 ();
							r.ProductID = reply.Products [i].ProductID;
							r.Message = reply.Products [i].Message;
							r.Reciept = reply.Products [i].Reciept;
							r.Status = reply.Products [i].Status;
							result.Reciepts.Add (r);
						}

					}
					
					
					Debug.Log ("Updated after verification reciepts locally : " + JsonMapper.ToJson ( result ));

					SavePurchasedReciepts (result);					
				} 
				else 
				{
					Debug.LogError ("reply error : " + reply.Error + " products : " + ((reply.Products != null) ? "product is null" : "product is not null"));
				}
			}
			catch(System.Exception ex)
			{
				Debug.LogException(ex);
			}
		}
		else
        {
			Invoke("SendVerifyRecieptsToServer", 6f );
            Debug.LogError(www.error);
        }
		
		//call in any case
		InAppRecieptManager._verficationCompletedDelegate();
	}

	public void SendVerifyRecieptsToServer()
	{
		StartCoroutine(VerifyRecieptsToServer() );
	}
	
	
	static GameObject inAppServerIsOnMessage ;
	internal static bool inAppServerIsReachable = true ;
	private bool inProgress ;
	
	public static void GiveMeToken(GameObject go, string callback, string arena = "" )
	{				
		Instance.StartCoroutine( Instance.GetTokenRoutine(go, callback, arena ) );
	}
	
	IEnumerator GetTokenRoutine(GameObject go, string callback, string arena)
	{		
		TokenReply _tokenReply = null; 
		
	 	yield return StartCoroutine( GetToken(t => 
		{ 
			_tokenReply = t;							
		}
		, arena ));
		
		go.SendMessage(callback, _tokenReply , SendMessageOptions.RequireReceiver);
	}
	
	public IEnumerator GetToken(System.Action<TokenReply> tokenCallback, string arena)
	{	
		// id of the car selected
		string p_car = CarInformations.GetSelectedCarID();
		
		if( IsInAppVerificationEnabled == true )
		{
			var recieptReference = GetPurchasedItemByKey(p_car);
			if(recieptReference != null)
			{
				if(recieptReference.Status == (int) VerificationStatus.Unverified)
				{
			
					yield return StartCoroutine(VerifyRecieptsToServer());			
				}
				
				if(recieptReference.Status == (int) VerificationStatus.Invalid)
				{
					tokenCallback( new TokenReply(){ Error = "Car is invalid!" } );
					yield break;
				}
				
				if(recieptReference.Status == (int) VerificationStatus.Unverified 
					&& string.IsNullOrEmpty(recieptReference.Reciept) )
				{
					tokenCallback( new TokenReply(){ Error = "This car is unverified and reciept is empty! IOS : Please restore purchases, Android : Restart game" });
					yield break;
				}
			}
		}
		
		// id of the current user
		string p_user = ConfigFile.UserId;
		
		var form = new WWWForm();
		form.AddField("userID", p_user);
		form.AddField("accessToken", ConfigFile.UserToken);
		string p_carRel = p_car ;
        if (GameConfig.bundleIdentifier == "com.norvotor.driftwars") 
		{
			p_carRel = "DWS_" + p_car ;
        }
       

		form.AddField("car", p_carRel);
		form.AddField("arena", arena);
		form.AddField("version", 4);
		form.AddField("bundle", GameConfig.bundleIdentifier);

		WWW www = RequestManager.Get( ConfigFile.InAppVerificationServer + "token_request_3.jsp", form);
			
		yield return www;
		
		if(string.IsNullOrEmpty(www.error))
		{			
			Debug.Log( "Token : " + www.text );
			try
			{
				var tokenResult = JsonMapper.ToObject<TokenReply>(www.text );
					
				if(tokenResult.Error == null)
				{		
					tokenCallback( tokenResult );
				}
				else
				{
					tokenCallback( tokenResult );
				}
			}
			catch(System.Exception ex)
			{
				Debug.LogException(ex);
				tokenCallback( new TokenReply(){ Error = ex.Message } );
			}
		}
		else
		{
			Debug.LogError(www.error);
			tokenCallback( new TokenReply(){ Error = "offline" } );
		
			
			if(InternetReachableChecker.internetIsReachable)
				GuiManager.ShowServerIsUnderMaintenance();
		}
	}
	
	//use this to verify token and check if its still valid. It gives a reponse if the car should be available for race based on current receipt.
	public static void VerifyThisToken(GameObject go, string callback, object param, TokenInput tokenToVerify)
	{
		Instance.StartCoroutine( Instance.VerifyTokenRoutine( go, callback, param, tokenToVerify) );
	}
	
	public IEnumerator VerifyTokenRoutine(GameObject go, string callback, object param, TokenInput tokenToVerify)
	{		
		TokenVerify _tokenReply = null; 
		
	 	yield return StartCoroutine( VerifyToken(tokenToVerify, t => 
		{ 
			_tokenReply = t;							
		}
		));
		
		go.SendMessage(callback, new TokenVerifyReply( ){ param = param, Token = _tokenReply } , SendMessageOptions.RequireReceiver);		
	}
	
	public IEnumerator VerifyToken(TokenInput tokenInput, System.Action<TokenVerify> tokenVerify)
	{
		var form = new WWWForm();
		form.AddField("token", JsonMapper.ToJson(tokenInput) );
		form.AddField("bundle", GameConfig.bundleIdentifier);

		WWW www = RequestManager.Get(ConfigFile.InAppVerificationServer + "TokenCheck", form);
		yield return www;
				
		if( string.IsNullOrEmpty( www.error) )
		{				
			try
			{
				var tokenResult = JsonMapper.ToObject<TokenVerify>( www.text );
				if(tokenResult.Error == null)
				{							
					tokenVerify( tokenResult );
				}
				else
				{							
					tokenVerify( new TokenVerify(){ Token = tokenInput.Token, Error = tokenResult.Error});
				}
			}
			catch(System.Exception ex)
			{							
				tokenVerify( new TokenVerify(){ Token = tokenInput.Token, Error = ex.Message } );
			}
		}
		else
        {
            Debug.LogError(www.error);
			tokenVerify( new TokenVerify(){ Token = tokenInput.Token, Error = www.error} );
        }
	}		
	
	//STORE
	/// <summary>
    /// Sends the consumed amounts and gets the currency values.
    /// </summary>
    public IEnumerator GetConsumable()
    {        
        if(inProgress)
		{
			Debug.Log("Request is in progress");
			yield break;
		}
		
		string p_user = ConfigFile.UserId;
		
		var form = new WWWForm();
		form.AddField("userID", p_user );
		form.AddField("accessToken", ConfigFile.UserToken);
		int p_nos = PlayerPrefsWrapper.GetInt("ConsumedNos" , 0);
		int p_smoke = PlayerPrefsWrapper.GetInt("ConsumedSmoke", 0 );
		int p_effect = PlayerPrefsWrapper.GetInt("ConsumedEffect", 0);
		
		form.AddField("consumedNos", p_nos );
		form.AddField("consumedSmoke", p_smoke );
		form.AddField("consumedEffect", p_effect );	
		form.AddField("version", 4);
		form.AddField("bundle", GameConfig.bundleIdentifier);	
		
		inProgress = true;
		
		WWW www = RequestManager.Get( ConfigFile.InAppVerificationServer + "get_consumable.jsp", form);
						
		yield return www;
		
		if( string.IsNullOrEmpty( www.error ))
		{
			inAppServerIsReachable = true;
			EncryptedPlayerPrefs.SetString("IsServerOn", "true");
			EncryptedPlayerPrefs.Save();
			
			try
			{
				Debug.Log("Server reply Get Consumable : " + www.text );
				
				var reply =  JsonMapper.ToObject<ConsumableReturn>(www.text);
				if( string.IsNullOrEmpty(reply.Error))
				{	
					PlayerPrefsWrapper.SetInt("NOS", reply.Nos );
					PlayerPrefsWrapper.SetInt("ConsumedNos", 0 );
					PlayerPrefsWrapper.SetInt("SMOKE", reply.Smoke );
					PlayerPrefsWrapper.SetInt("ConsumedSmoke", 0 );
					PlayerPrefsWrapper.SetInt("EFFECT", reply.Effect );
					PlayerPrefsWrapper.SetInt("ConsumedEffect", 0 );
					
					var disableAds = reply.EnableAds ? "false" : "true";
					PlayerPrefsWrapper.SetString("RemoveAds" , disableAds ); 
					PlayerPrefsWrapper.Save();
					
					ToggleUnlockButton.SoccerArena = true ; 
					
					DriftClubManager.boughtClub = reply.DriftClub == 1 ; 
					DriftClubManager.boughtEventPremium = reply.EventPremium == 1 ; 
					DriftClubManager.boughtEventGold = reply.EventGold == 1 ; 
					DriftClubManager.boughtEventPlatinum = reply.EventPlatium == 1 ; 
					
					var buyNos = FindObjectOfType<BuyNos>();
					if(buyNos != null)
					{
						buyNos.UpdateLabel();
					}
					
					var buySmoke = FindObjectOfType<BuySmoke>();
					if(buySmoke != null)
					{
						buySmoke.UpdateLabel();
					}
					
					var buyEffect = FindObjectOfType<BuyEffect>();
					if(buyEffect != null)
					{
						buyEffect.UpdateLabel();
					}	
				}
				else
				{
					Debug.LogError("reply error : " + reply.Error);
				}
			}
			catch(System.Exception ex)
			{
				Debug.LogException( ex );
			}
		}
		else
		{
			
			inAppServerIsReachable = false;
			GuiManager.ShowServerIsUnderMaintenance();
			
			//reset
			EncryptedPlayerPrefs.SetString("IsServerOn", "false");
			EncryptedPlayerPrefs.Save();
			
			Debug.LogError(www.error);	
		}
		
		inProgress = false;
    }
		
}
