/*
 * Scrolls one line of downloaded news across the screen as a ticker. A coroutine posts the
 * language and bundle to the information server whenever updateTimer passes updateInterval, then
 * splits the JSON News field on newlines into DownLoadedList and resets LineIndex. LineIndex wraps
 * around and feeds Text, which reshapes Arabic and picks the scroll Direction. ProccesedText works
 * out the off-screen start and end x and places the label at its entry edge. Update moves the
 * label, follows drags and swipes, and advances to the next line after the label has waited past
 * the far edge.
 */
using System;
using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class UILabelNews : MonoBehaviour
{
	public string text = string.Empty;

	public string[] DownLoadedList;
	public string DownLoadedText;

	public float ScrollSpeed = 1f;

	public GameObject loadingTextGO;

	[NonSerialized]
	public bool textIsArabic;

	public UILabelSkin skin;

	/// <summary>
	/// startPos and endPos are world x positions just beyond the left and right screen edges; the
	/// label travels between them in the way Direction selects.
	/// </summary>
	private float startPos;

	private float endPos = 1f;

	/// <summary>
	/// Minimum movement, in screen pixels, that MoveStack must collect before the label actually
	/// moves.
	/// </summary>
	public float stepSize;

	public float outSideCounter;

	public float timeToRestart;

	private string mProccesedText = string.Empty;

	public float updateTimer;

	public float updateInterval = 5f;

	public Camera GuiCamera;

	public UILabelNews.AnimationDir AnimationDirection;

	public int lineIndex;

	/// <summary>
	/// True moves toward positive x, from startPos to endPos; false moves the other way. Only the
	/// Text setter assigns it.
	/// </summary>
	private bool Direction;

	private UILabel label;

	private Vector2 mPressPos = Vector2.zero;

	private float swipeVelocity;

	private bool pressed;

	private bool downloadingNews;

	private float MoveStack;

	/// <summary>
	/// World units per screen pixel, recomputed from GuiCamera whenever ProccesedText changes.
	/// </summary>
	private float pixelSize = 0.001f;

	/// <summary>
	/// Returns true as soon as one character lies between U+0627 and U+0649, so a single such
	/// character in Latin text is enough; an empty string gives false.
	/// </summary>
	public bool IsArabic(string strCompare)
	{
		char[] characters = strCompare.ToCharArray();
		for (int i = 0; i < characters.Length; i++)
		{
			char c = characters[i];
			if (c >= '\u0627' && c <= '\u0649')
			{
				return true;
			}
		}
		return false;
	}

	public string Text
	{
		get
		{
			return this.text;
		}
		set
		{
			if (this.text != value)
			{
				this.text = value;
				this.textIsArabic = this.IsArabic(this.text);
				string displayText = this.Text;
				// Only LeftToRight starts out true; Auto and RightToLeft move toward negative x
				// unless an Arabic case below overrides that.
				this.Direction = (this.AnimationDirection == UILabelNews.AnimationDir.LeftToRight);
				// When the skin localizes or fixes Arabic, the current language decides; otherwise
				// the text's own characters decide, and Arabic text then moves toward positive x
				// whatever AnimationDirection says.
				if (this.skin && (this.skin.FixArabic || this.skin.type == UILabelSkin.Type.Localization))
				{
					if (Translations.CurrentLanguage == LanguageCode.AR)
					{
						if (this.AnimationDirection == UILabelNews.AnimationDir.Auto)
						{
							this.Direction = true;
						}
						displayText = utiles.ToArabic(displayText);
					}
				}
				else if (this.textIsArabic)
				{
					this.Direction = true;
					displayText = utiles.ToArabic(displayText);
				}
				this.ProccesedText = displayText;
				this.label.text = this.ProccesedText;
			}
		}
	}

	public string ProccesedText
	{
		get
		{
			return this.mProccesedText;
		}
		set
		{
			if (this.mProccesedText != value)
			{
				this.mProccesedText = value;
				this.label.text = this.mProccesedText;
				Vector3 screenPoint = this.GuiCamera.WorldToScreenPoint(base.transform.position);
				// Maps the label's relativeSize through the transform to its opposite corner, so
				// the difference of the two screen points is the label's size in pixels.
				Vector3 cornerPoint = this.GuiCamera.WorldToScreenPoint(base.transform.position + base.transform.localToWorldMatrix.MultiplyVector(new Vector3(this.label.relativeSize.x, this.label.relativeSize.y, 0f)));
				screenPoint.y = (float)Screen.height - screenPoint.y;
				cornerPoint.y = (float)Screen.height - cornerPoint.y;
				Vector2 labelSize = new Vector2(Mathf.Abs(screenPoint.x - cornerPoint.x), Mathf.Abs(screenPoint.y - cornerPoint.y));
				// Example: a 400 px wide label on a 1280 px screen starts at screen x -220 and
				// ends at 1280 + 220 = 1500, so it is fully hidden at either end.
				screenPoint.x = -labelSize.x * 0.55f;
				screenPoint.y -= labelSize.y / 2f;
				Vector3 worldPoint = this.GuiCamera.ScreenToWorldPoint(screenPoint);
				this.startPos = worldPoint.x;
				screenPoint.x = (float)Screen.width + labelSize.x * 0.55f;
				worldPoint = this.GuiCamera.ScreenToWorldPoint(screenPoint);
				this.endPos = worldPoint.x;
				// Screen width in world units divided by screen width in pixels; turns pixel
				// drags, swipes and speeds into world movement.
				this.pixelSize = (this.GuiCamera.ScreenToWorldPoint(new Vector3((float)Screen.width, 0f, 0f)).x - this.GuiCamera.ScreenToWorldPoint(Vector3.zero).x) / (float)Screen.width;
				if (this.Direction)
				{
					base.transform.position = new Vector3(this.startPos, base.transform.position.y, base.transform.position.z);
				}
				else
				{
					base.transform.position = new Vector3(this.endPos, base.transform.position.y, base.transform.position.z);
				}
				this.Set();
			}
		}
	}

	public int LineIndex
	{
		get
		{
			return this.lineIndex;
		}
		set
		{
			this.lineIndex = value;
			if (this.DownLoadedList == null || this.DownLoadedList.Length == 0)
			{
				this.lineIndex = 0;
				this.Text = string.Empty;
				return;
			}
			// Wraps both ways: with three lines, -1 becomes 2 and 3 becomes 0.
			if (this.lineIndex < 0)
			{
				this.lineIndex = this.DownLoadedList.Length - 1;
			}
			if (this.lineIndex >= this.DownLoadedList.Length)
			{
				this.lineIndex = 0;
			}
			this.Text = this.DownLoadedList[this.lineIndex];
		}
	}

	private void Awake()
	{
		if (this.GuiCamera == null)
		{
			this.GuiCamera = utiles.GetComponetInParent<Camera>(base.transform);
		}
		// Starting the timer at the interval makes the first Update with a nonzero deltaTime begin
		// a download.
		this.updateTimer = this.updateInterval;
		if (this.label == null)
		{
			this.Set();
		}
	}

	private void Set()
	{
		// Reuses or adds the UILabel, lets the skin load font and style, then writes the processed
		// text again so it replaces whatever the skin put there.
		this.label = base.gameObject.GetComponent<UILabel>();
		if (this.label == null)
		{
			this.label = base.gameObject.AddComponent<UILabel>();
		}
		if (this.skin)
		{
			this.skin.AssignDataToLabel(this.label, this.ProccesedText, string.Empty);
			this.label.text = this.ProccesedText;
		}
	}

	private void OnEnable()
	{
		this.updateTimer = this.updateInterval;
		this.downloadingNews = false;
		if (this.label == null)
		{
			this.Set();
		}
		if (this.label)
		{
			this.label.enabled = true;
		}
	}

	private void OnDisable()
	{
		// Set runs here only to find the label so it can be disabled; dropping the reference makes
		// the next OnEnable look it up again.
		this.updateTimer = this.updateInterval;
		this.downloadingNews = false;
		if (this.label == null)
		{
			this.Set();
		}
		if (this.label)
		{
			this.label.enabled = false;
		}
		this.label = null;
	}

	private void OnDestroy()
	{
		this.label = null;
	}

	private IEnumerator DownloadTheNews()
	{
		WWWForm form = new WWWForm();
		form.AddField("language", Translations.CurrentLanguage.ToString());
		form.AddField("bundle", GameConfig.bundleIdentifier);
		WWW www = RequestManager.Get(ConfigFile.InformationServer + "get_news.jsp", form);
		yield return www;
		if (www != null && www.isDone)
		{
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogError(ConfigFile.InformationServer + "get_news.jsp : " + www.error);
			}
			else if (string.IsNullOrEmpty(www.text))
			{
				Debug.LogError("news error Unexpected unswer from server!");
			}
			else
			{
				if (this.loadingTextGO)
				{
					UnityEngine.Object.DestroyImmediate(this.loadingTextGO, true);
				}
				// An identical answer is not parsed again, so the current line and position are
				// kept.
				if (www.text != this.DownLoadedText)
				{
					this.DownLoadedText = www.text;
					try
					{
						UILabelNews.NewsRespond newsRespond = LitJson.JsonMapper.ToObject<UILabelNews.NewsRespond>(this.DownLoadedText);
						this.DownLoadedList = ((newsRespond.News == null) ? null : newsRespond.News.Split(new char[]
						{
							'\n'
						}));
						// Jumps back to the first line; a null News field empties the label
						// through the LineIndex setter.
						this.LineIndex = 0;
						this.updateInterval = (float)newsRespond.NextUpdate;
					}
					catch (Exception ex)
					{
						Debug.LogError("news error " + ex.Message);
					}
				}
			}
		}
		// Runs on every outcome, errors included, so Update counts a full interval before the next
		// request.
		this.downloadingNews = false;
		this.updateTimer = 0f;
	}

	public void OnPress(bool isPressed)
	{
		this.pressed = isPressed;
		this.mPressPos = Input.mousePosition;
	}

	public void OnSwipe(float velocity)
	{
		// Stored negated when Direction is true; Update adds it to each step in the current
		// direction and lets it decay.
		this.swipeVelocity = ((!this.Direction) ? velocity : (-velocity));
	}

	public void Update()
	{
		float swipeStep = 0f;
		if (this.pressed)
		{
			// While pressed, the label follows the pointer in x and the rest of Update, including
			// the download timer, is skipped.
			base.transform.position += new Vector3((Input.mousePosition.x - this.mPressPos.x) * this.pixelSize, 0f, 0f);
			this.mPressPos = Input.mousePosition;
			return;
		}
		if (Mathf.Abs(this.swipeVelocity) > 0.1f)
		{
			// Swipe speed falls toward zero by 50 per second, so 200 dies out after about 4 s.
			this.swipeVelocity = Mathf.MoveTowards(this.swipeVelocity, 0f, Time.deltaTime * 50f);
			swipeStep = this.swipeVelocity * this.pixelSize;
		}
		// Example: ScrollSpeed 60 at 60 fps adds one pixel's worth per frame; with stepSize 2 the
		// label jumps 3 pixels every third frame.
		this.MoveStack += this.pixelSize * Time.deltaTime * this.ScrollSpeed;
		if (this.Direction)
		{
			if (this.MoveStack > this.stepSize * this.pixelSize)
			{
				base.transform.position += new Vector3(this.MoveStack + swipeStep, 0f, 0f);
				// A backward swipe past the entry edge pins the label there; if the swipe is still
				// strong, the previous line is shown and the label is placed at the exit edge.
				if (base.transform.position.x < this.startPos)
				{
					base.transform.position = new Vector3(this.startPos, base.transform.position.y, base.transform.position.z);
					if (Mathf.Abs(this.swipeVelocity) > 0.1f)
					{
						this.LineIndex--;
						base.transform.position = new Vector3(this.endPos, base.transform.position.y, base.transform.position.z);
					}
				}
				this.MoveStack = 0f;
			}
			// Past the exit edge the label waits timeToRestart seconds, then returns to the entry
			// edge with the next line.
			if (base.transform.position.x > this.endPos)
			{
				this.outSideCounter += Time.deltaTime;
				if (this.outSideCounter > this.timeToRestart)
				{
					base.transform.position = new Vector3(this.startPos, base.transform.position.y, base.transform.position.z);
					this.LineIndex++;
				}
			}
			else
			{
				this.outSideCounter = 0f;
			}
		}
		else
		{
			// Mirror of the branch above for movement toward negative x, with the two edges
			// swapped.
			if (this.MoveStack > this.stepSize * this.pixelSize)
			{
				base.transform.position -= new Vector3(this.MoveStack + swipeStep, 0f, 0f);
				if (base.transform.position.x > this.endPos)
				{
					base.transform.position = new Vector3(this.endPos, base.transform.position.y, base.transform.position.z);
					if (Mathf.Abs(this.swipeVelocity) > 0.1f)
					{
						this.LineIndex--;
						base.transform.position = new Vector3(this.startPos, base.transform.position.y, base.transform.position.z);
					}
				}
				this.MoveStack = 0f;
			}
			if (base.transform.position.x < this.startPos)
			{
				this.outSideCounter += Time.deltaTime;
				if (this.outSideCounter > this.timeToRestart)
				{
					base.transform.position = new Vector3(this.endPos, base.transform.position.y, base.transform.position.z);
					this.LineIndex++;
				}
			}
			else
			{
				this.outSideCounter = 0f;
			}
		}
		// downloadingNews keeps a second request from starting until the coroutine finishes.
		if (!this.downloadingNews)
		{
			this.updateTimer += Time.deltaTime;
			if (this.updateTimer > this.updateInterval)
			{
				this.downloadingNews = true;
				base.StartCoroutine(this.DownloadTheNews());
			}
		}
	}

	public static void Refresh()
	{
		// Reapplies the skin to every active UILabelNews so each one picks up the font for the
		// current theme and language.
		UILabelNews[] newsLabels = UnityEngine.Object.FindObjectsOfType(typeof(UILabelNews)) as UILabelNews[];
		for (int i = 0; i < newsLabels.Length; i++)
		{
			UILabelNews newsLabel = newsLabels[i];
			newsLabel.Set();
		}
	}

	/// <summary>
	/// Auto and RightToLeft behave alike except for localized Arabic, where Auto moves toward
	/// positive x.
	/// </summary>
	public enum AnimationDir
	{
		Auto,
		RightToLeft,
		LeftToRight
	}

	private class NewsRespond
	{
		public string News;

		public int NextUpdate;

		public string Error;
	}
}
