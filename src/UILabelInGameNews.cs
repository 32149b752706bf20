/*
 * Runs a news ticker: lines downloaded from the information server scroll horizontally across a
 * label, one after another. Move is the x offset from the label's start position. The
 * ProccesedText setter places a new line just outside one edge of Range. Update slides it across
 * and moves LineIndex to the next line once it passes the far edge. Downloads are repeated every
 * updateInterval seconds. The downloaded list, the download flag and the last download time are
 * static and shared by every instance.
 */
using System;
using LitJson;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UILabelInGameNews : MonoBehaviour
{
    class NewsRespond
    {
        public string News;
        public int NextUpdate;
        public string Error;
    }

    /// <summary>
    /// News lines shared by all tickers, split from the response's News field on newlines.
    /// </summary>
    public static string[] DownLoadedList;
    public static string DownLoadedText;
    
    public GameObject loadingTextGO;
    
    
    private string mProccesedText = string.Empty;
    public bool textIsArabic = false;
    
    
    
    public float ScrollSpeed = 1f;

    /// <summary>
    /// Half-width of the scroll window, in the label's local x units around the start position.
    /// </summary>
    public float Range;

    public UILabelSkin skin;
   
    public float stepSize;
    
    /// <summary>
    /// Set in Awake, and in edit mode by OnDrawGizmos. All movement is measured from this start
    /// pose.
    /// </summary>
    private Vector3 startCenter;
    private Vector2 startOffset;
    private Matrix4x4 startLocalToWorldMatrix;
    public float outSideCounter = 0;
    public float timeToRestart = 0;
    private static float lastDownloadTime = 0;
    
    public Camera GuiCamera;
    public enum AnimationDir
    {
        Auto,
        RightToLeft,
        LeftToRight,
    }
    
    public AnimationDir AnimationDirection = AnimationDir.Auto;
    public int lineIndex = 0;
    
    private bool LeftToRight = false;
    private UILabel label = null;
   
    public string text = string.Empty;
    public float updateInterval = 5;
    
    

    
    /// <summary>
    /// Counts the text as Arabic if any char is in U+0627..U+0649.
    /// </summary>
    public bool IsArabic(string strCompare)
    {
        char[] strChar = strCompare.ToCharArray();
        
        foreach (char s1 in strChar)
        {
            if (s1 >= '\u0627' && s1 <= '\u0649')
                return true;
        }
        return false;
    }
    
    /// <summary>
    /// When the language is Arabic with a localized or Arabic-fixed skin, or when the skin allows
    /// it and the text holds Arabic letters, the text is reshaped with utiles.ToArabic. In the
    /// Arabic cases the scroll direction also becomes left to right, except for a fixed
    /// RightToLeft.
    /// </summary>
    public string Text
    {
        get { return text; }
        set
        {
            if (text != value)
            {
                text = value;
                textIsArabic = IsArabic(text);
				
				string t =Text;


				LeftToRight = AnimationDirection == AnimationDir.LeftToRight;
				if (skin && (skin.FixArabic || skin.type == UILabelSkin.Type.Localization)) {
					if (Translations.CurrentLanguage == LanguageCode.AR) {
						if (AnimationDirection == AnimationDir.Auto)
							LeftToRight = true;
						t = utiles.ToArabic(t);
					}
				} else if (textIsArabic) {
					LeftToRight = true;
					t  = utiles.ToArabic(t);
				} 
                
                ProccesedText = t;
                
                
				
				label.text= ProccesedText;
                
            }
        }
    }
    
    /// <summary>
    /// A new value resets Move to the entry edge. For example, with Range 2 and a text width of 3
    /// scrolling right to left, Move starts at 3.5. The next line starts when Move drops below
    /// -3.5, so at ScrollSpeed 1 a line takes 7 s.
    /// </summary>
    public string ProccesedText
    {
        get
        {
            return mProccesedText;
        }
        
        set
        {
            if (mProccesedText != value)
            {
                mProccesedText = value;
                label.text = mProccesedText;
                
                if(LeftToRight)
                    Move = -Range - label.relativeSize.x*0.5f;
                else
                    Move = Range + label.relativeSize.x*0.5f;
                
                Vector2 move = getLocalCenter(startOffset);
                 move.x += Move;
                 
                 movedCenter = startLocalToWorldMatrix.MultiplyPoint(move);
                transform.position = movedCenter;
                
                
                
                Set();
            }
        }
    }
    
    /// <summary>
    /// Wraps in both directions: below 0 goes to the last line and past the end goes to 0. With no
    /// list, the ticker shows empty text.
    /// </summary>
    public int LineIndex
    {
        get { return lineIndex; }
        set
        {
            lineIndex = value;
            if (DownLoadedList == null || DownLoadedList.Length == 0)
            {
                lineIndex = 0;
                Text = string.Empty;
                return;
            }
            
            if (lineIndex < 0)
                lineIndex = DownLoadedList.Length - 1;
            
            if (lineIndex >= DownLoadedList.Length)
                lineIndex = 0;
                
            // The same line again does not pass through the setters, so its start position is set here.
            if (text == DownLoadedList[lineIndex])
                Move = LeftToRight ? -Range - label.relativeSize.x*0.5f : Range + label.relativeSize.x*0.5f;
            Text = DownLoadedList[lineIndex];
        }
    }
    /// <summary>
    /// Needs a label in Awake, since its pivotOffset is recorded as the start offset.
    /// </summary>
    void Awake()
    {
        if (GuiCamera == null)
        {
            GuiCamera = GameObject.Find("MainCamera").camera;
        }
        
       
        if (label == null)
            Set();
        startCenter = transform.position;
        startOffset = label.pivotOffset;
        startLocalToWorldMatrix = transform.localToWorldMatrix;
        
    }
    
    
    void Set()
    {
        label = gameObject.GetComponent<UILabel>();
        
        if (label == null)
            label = gameObject.AddComponent<UILabel>();
     
        if (skin)
        {
            skin.AssignDataToLabel(label, ProccesedText, string.Empty);
            label.text = ProccesedText;
        }
        
    }

    void OnEnable()
    {
        
        
        if (label == null)
            Set();
        if (label)
            label.enabled = true;
    }
    
    void OnDisable()
    {
        if (label==null)
            Set();
        if(label)
            label.enabled = false;
        label = null;
        
    }
    
    void OnDestroy()
    {
        label = null;
    }
    static bool downloadingNews = false;
    
    IEnumerator DownloadTheNews()
    {
        downloadingNews=true;
		WWWForm form = new WWWForm();

		form.AddField("language",Translations.CurrentLanguage.ToString());
		form.AddField("bundle",GameConfig.bundleIdentifier);

        var ww = RequestManager.Get(ConfigFile.InformationServer + "get_news_2.jsp", form);
        yield return ww;
        
        if (ww != null && ww.isDone)
		{
            if (!string.IsNullOrEmpty(ww.error))    
			{
                Debug.LogError("news error " + ww.error);
            }
            else
            if (string.IsNullOrEmpty(ww.text))      
			{
                Debug.LogError("news error Unexpected unswer from server!");                                
            }
            else
            {
                // The first good reply removes the loading placeholder for good.
                if (loadingTextGO)
                    DestroyImmediate(loadingTextGO, true);
                
                        
                if (ww.text != DownLoadedText)
                {
                    DownLoadedText = ww.text;
                    
					NewsRespond respond = null;
					try { respond = JsonMapper.ToObject<NewsRespond>(DownLoadedText); }
					catch (Exception e) { Debug.LogError("news error " + e.Message); }
                    if (respond != null)
                    {
                    if (respond.News == null)
                        DownLoadedList = null;
                    else
                        DownLoadedList = respond.News.Split('\n');
                    LineIndex = 0;
					updateInterval = respond.NextUpdate;
                    }
                    
                }
            }
            ww = null;
        }
        // Updated on errors too, so a failed download is not retried until the interval passes
        // again.
        lastDownloadTime = Time.timeSinceLevelLoad;
        downloadingNews = false;
        
        
        
        
    }
    
     float Move = 0;
    Vector3 movedCenter;
    float move = 0;
    
    /// <summary>
    /// Does nothing outside play mode, because the class also runs in the editor.
    /// </summary>
    public void Update()
    {
        if (!Application.isPlaying)
            return;
        
        if(LeftToRight)
            Move += Time.deltaTime*ScrollSpeed;
        else
            Move -= Time.deltaTime*ScrollSpeed;
        
        // The offset is applied in the start pose's local space, so the label scrolls along its
        // original x axis.
        Vector2 moveOffset = getLocalCenter(startOffset);
        moveOffset.x +=Move;
        movedCenter = startLocalToWorldMatrix.MultiplyPoint(moveOffset);
        
        
        Vector3 textSize = getTextSize();
        Vector3 RangeSize =  startLocalToWorldMatrix.MultiplyVector(new Vector3(Range,0,0));
        Vector3 MinClampCenter = startCenter-RangeSize;
        Vector3 MaxClampCenter = startCenter+RangeSize;
        
        transform.position = movedCenter;
        
        if(LeftToRight)
        {
            if(Move>Range+label.relativeSize.x*0.5f)
               LineIndex++;
        }
        else
        {
            if(Move<-Range-label.relativeSize.x*0.5f)
                LineIndex++;
        }
        
		// download
        if (!downloadingNews && Time.timeSinceLevelLoad - lastDownloadTime > updateInterval)
        {
            downloadingNews = true;
            StartCoroutine(DownloadTheNews());
        }
        
    }
    
    /// <summary>
    /// Turns a pivot offset into a local center: x=(p.x+0.5)*width and y=(p.y-0.5)*height. For
    /// example, p=(0,0) with size 4x2 gives (2,-1).
    /// </summary>
    public Vector3 getLocalCenter(Vector2 pivot)
    {
        Vector3 center = Vector3.zero;
        
        Vector2 relative = label.relativeSize;  
        
        Vector2 p = pivot;
        
        center.x += (p.x + 0.5f) * relative.x;
        center.y += (p.y - 0.5f) * relative.y;
        return center;
    }
    
    /// <summary>
    /// Uses the start matrix, so the result ignores the current scroll.
    /// </summary>
    public Vector3 claculateCenter(Vector2 pivot)
    {
        Vector3 localCenter = getLocalCenter(pivot);
        Vector3 worldCenter = startLocalToWorldMatrix.MultiplyPoint(localCenter);
        return worldCenter;
    }
    
    public Vector3 getTextSize()
    {
        Vector3 TextSize = startLocalToWorldMatrix.MultiplyVector(new Vector3(label.relativeSize.x,label.relativeSize.y,0));
        return TextSize;
        
    }
    public static void Refresh()
    {
        
        UILabelInGameNews[] labels = UnityEngine.Object.FindObjectsOfType(typeof(UILabelInGameNews)) as UILabelInGameNews[];
        foreach(UILabelInGameNews L in labels)
            L.Set();
    }
    
    
    /// <summary>
    /// In the editor, draws a marker at the label center and two lines one unit tall at ±Range:
    /// green at the minimum and blue at the maximum.
    /// </summary>
    void OnDrawGizmos()
    {
        
        if (!Application.isPlaying && label != null)
        {
            startCenter = transform.position;
            startOffset = label.pivotOffset;
            startLocalToWorldMatrix = transform.localToWorldMatrix;
        }
        
        
        if (label == null)
            return;
        
        Vector3 offsetCenter = claculateCenter(label.pivotOffset);
        
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(offsetCenter, Vector3.one*0.01f);
        
        
        Vector3 Range = transform.localToWorldMatrix.MultiplyVector(new Vector3(this.Range,0,0));
        Vector3 MinClampCenter = offsetCenter-Range;
        Vector3 MaxClampCenter = offsetCenter+Range;
        
        Gizmos.color = Color.green;
        Gizmos.DrawLine(MinClampCenter-0.5f*Vector3.up, MinClampCenter+0.5f*Vector3.up);
        
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(MaxClampCenter-0.5f*Vector3.up, MaxClampCenter+0.5f*Vector3.up);
    }
}
