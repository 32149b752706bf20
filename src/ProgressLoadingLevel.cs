/*
 * Loads scenes behind a shutter animation and keeps a stack of visited levels. Static loadLevel
 * reuses or creates one persistent progress object from Resources, pushes the level and calls
 * ShowHide(true). ShowHide finds or spawns a shutter and turns off widgets and every UI camera
 * except its own. Update waits until the shutter finishes, or until a shutter was already present.
 * It then re-enables the widgets, loads EmptyScene and then the top of the stack. When an async
 * load completes, ShowHide(false) plays the shutter back and restores the cameras.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProgressLoadingLevel : MonoBehaviour
{
	[System.Serializable]
	public class LevelLoadInfo
	{
		public string name ;
		public bool sync ;
		public LevelLoadInfo( string LevelName , bool Sync )
		{
			name = LevelName ;
			sync = Sync ;
		}
	}
	
	public List< LevelLoadInfo > levelList = new List<LevelLoadInfo>() ;
	private void addLevelInfo( string levelName , bool sync  )
	{
		levelList.Add( new LevelLoadInfo( levelName , sync  ) ) ;
	}
	
	private AsyncOperation LoadPrevLevel()
	{
		string levelName = "mainMenu" ;
		bool sync = false ;
		// The top entry is the current level. For example, with [A,B,C] and lastIndex 2, C is
		// removed, B is read and removed, and loadLevel pushes B again, leaving [A,B]. With one
		// entry or none, an error is logged and "mainMenu" is loaded.
		int lastIndex = levelList.Count - 1 ;
		if ( levelList.Count > 1 )
		{
			levelList.RemoveAt( lastIndex ) ;
			levelName = levelList[ lastIndex - 1 ].name ;
			sync = levelList[ lastIndex - 1 ].sync ;
			levelList.RemoveAt( lastIndex - 1 ) ;
		}
		else
		{
			Debug.LogError( "no load stack" ) ;
		}
		return loadLevel( levelName , sync ) ;
	}
	
	IEnumerator waitForEnd()
	{
		yield return new WaitForEndOfFrame() ;
	}
	
	void screenShot()
	{
		StartCoroutine( waitForEnd() );
		lastScreenSpace = new Texture2D( Screen.width, Screen.height, TextureFormat.RGB24, false );
		lastScreenSpace.ReadPixels( new Rect( 0 , 0 , Screen.width , Screen.height ) , 0 , 0 , false );
		lastScreenSpace.Apply();
		
		Application.LoadLevel( "EmptyScene" );
	}
	void Start ()
	{
		DontDestroyOnLoad( gameObject ) ;
	}
	
	public static Texture2D lastScreenSpace;
	
	private AsyncOperation asyncOperation ;
	
	private void ShowHide( bool val )
	{
		gameObject.SetActiveRecursively( val ) ;
		if( val )
		{
			asyncOperation = null ;
			shutterObject = FindObjectOfType( typeof( ShutterClass ) ) as ShutterClass;
			// Records whether a shutter was already in the scene. If so, Update loads without
			// waiting for the animation and ShowHide(false) skips the back animation.
			shutterAlreadyApplied = shutterObject != null ;
			if(!shutterAlreadyApplied)
			{
				GameObject shutterGO = Resources.Load("prefs/UI Root (2D) (Shutter2)", typeof(GameObject)) as GameObject;
				shutterGO = Instantiate(shutterGO) as GameObject;
				shutterObject = shutterGO.GetComponentInChildren<ShutterClass>();
				shutterObject.back_Anim = true;
				DontDestroyOnLoad(shutterGO);
			}
			
			// These widgets stay off until Update re-enables them. Setting the array to null
			// afterwards guards Update so the load runs only once.
			AllMyRenderers = gameObject.GetComponentsInChildren<UIWidget>();
			
			if(AllMyRenderers != null)
			{
				utiles.SetEnabled(AllMyRenderers,false,"Tip");
			}
			else
			{
				AllMyRenderers = new UIWidget[0];
			}
			allUIcameras = FindObjectsOfType( typeof( UICamera ) ) as UICamera[] ;
			if(allUIcameras != null)
			{
				utiles.SetEnabled(allUIcameras,false,"Tip");
			}
			// Its own camera is re-enabled after the blanket disable so this loader's UI still
			// gets input.
			UICamera lastCamera = gameObject.GetComponentInChildren<UICamera>();
			if( lastCamera )
			{
				lastCamera.enabled = true;
			}
		}
		else
		{
			if(!shutterAlreadyApplied)
			{
				ShutterClass tempShutterObject = shutterObject;
				
				if(tempShutterObject == null)
				{
					GameObject shutterGO = Resources.Load("prefs/UI Root (2D) (Shutter2)", typeof(GameObject)) as GameObject;
					shutterGO = Instantiate(shutterGO) as GameObject;
					tempShutterObject = shutterGO.GetComponentInChildren<ShutterClass>();
					DontDestroyOnLoad(shutterGO);
				}
				tempShutterObject.back_Anim = false;
				tempShutterObject.backAnim();
			}
			shutterAlreadyApplied = false;
			if(allUIcameras != null)
			{
				utiles.SetEnabled(allUIcameras,true,string.Empty);
			}
		}
	}
	private bool shutterAlreadyApplied = false;
	
	private bool called = false;

	UICamera[] allUIcameras;
	UIWidget[] AllMyRenderers;
	
	ShutterClass shutterObject;
	void Update()
	{
		// shutterObject must be set, which ShowHide(true) ensures before this first runs.
		if(shutterObject.animFinished || shutterAlreadyApplied)
		{
			if(AllMyRenderers != null)
			{
				utiles.SetEnabled(AllMyRenderers,true,"Tip");
				AllMyRenderers = null;
				int lastIndex = levelList.Count - 1 ;
				
				// EmptyScene loads synchronously first, then the pushed level loads either
				// synchronously or through LoadLevelAsync.
				Application.LoadLevel( "EmptyScene" ) ;
				LoadLevel( levelList[ lastIndex ].name , levelList[ lastIndex ].sync ) ;
			}
		}
		// Only async loads set asyncOperation. After a sync load, ShowHide(false) is never called
		// from here, so the cameras stay disabled.
		if( asyncOperation != null )
		{
			if( asyncOperation.isDone )
			{
				ShowHide( false ) ;
			}
		}
	}
	public static string sceneToBeLoaded = string.Empty;
	public static AsyncOperation loadLevel( string levelName , bool sync )
	{
		if( progressBar == null )
		{
			GameObject progressBarObject = Resources.Load("prefs/progressBarMeshed", typeof(GameObject)) as GameObject;
			progressBar = Instantiate(progressBarObject) as GameObject;					
		}
		ProgressLoadingLevel progressCom = progressBar.GetComponent<ProgressLoadingLevel>() ;
		progressCom.addLevelInfo( levelName , sync ) ;
		progressCom.ShowHide( true );
		
		// Always returns null. The actual load happens later in Update, once the shutter allows
		// it.
		return null;
		
	}
	
	public static AsyncOperation loadPrevLevel()
	{
		if( progressBar == null )
		{
			GameObject progressBarObject = Resources.Load("prefs/progressBarMeshed", typeof(GameObject)) as GameObject;
			progressBar = Instantiate(progressBarObject) as GameObject;					
		}
		ProgressLoadingLevel progressCom = progressBar.GetComponent<ProgressLoadingLevel>() ;
		return progressCom.LoadPrevLevel();
	}
	
	private AsyncOperation LoadLevel( string levelName , bool sync )
	{
		if( sync )
		{
			Application.LoadLevel( levelName ) ;
			return null ;
		}
		// HACK: if un-syncronous load and connected to photon, just disconnect
		if (PhotonNetwork.connected)
		{
			Debug.Log("Disconnecting from Server");
			PhotonNetwork.Disconnect();
		}

		asyncOperation = Application.LoadLevelAsync( levelName ) ;
		return asyncOperation ;
	}
	
	public static GameObject progressBar ;
	
	void OnDestroy()
	{
		// The static is cleared only when it points at this object, so destroying a second copy
		// keeps the shared reference.
		if( progressBar == this.gameObject )
		{
			progressBar = null ;
		}
	}
}
