/*
 * Shows the newest support message in a label and sends what the user typed. Every updateInterval
 * seconds Update starts SendUserText, which posts the user id, the bundle and any text from
 * userInput to the information server and clears the input. It then shows the first entry of
 * SupportMessages through Text and takes NextUpdate as the next interval. DoSend forces that
 * request on the next frame when there is text to send, and the ProccesedText setter reapplies the
 * skin through Set.
 */
using System;
using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class UILabelSupport : MonoBehaviour
{
	public string text = string.Empty;

	public string DownLoadedText;

	public UIInputDynamic userInput;

	[NonSerialized]
	public bool textIsArabic;

	public UILabelSkin skin;

	private string mProccesedText = string.Empty;

	public float updateTimer;

	public float updateInterval = 5f;

	private UILabel label;

	private bool downloadingNews;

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
				this.textIsArabic = utiles.IsArabic(this.text);
				string displayText = this.Text;
				// Arabic conversion follows the current language when the skin localizes or fixes
				// Arabic, and follows the text's own characters otherwise.
				if (this.skin && (this.skin.FixArabic || this.skin.type == UILabelSkin.Type.Localization))
				{
					if (Translations.CurrentLanguage == LanguageCode.AR)
					{
						displayText = utiles.ToArabic(displayText);
					}
				}
				else if (this.textIsArabic)
				{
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
				// Reapplies the skin and writes the processed text to the label.
				this.Set();
			}
		}
	}

	private void Awake()
	{
		// Begins at the interval so the first Update sends a request at once.
		this.updateTimer = this.updateInterval;
		if (this.label == null)
		{
			this.Set();
		}
	}

	private void Set()
	{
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

	private void DoSend()
	{
		// Pushing the timer to the interval makes the next Update start SendUserText unless a
		// request is already running; with empty input nothing changes.
		if (!string.IsNullOrEmpty(this.userInput.text))
		{
			this.updateTimer = this.updateInterval;
		}
	}

	private void OnDestroy()
	{
		this.label = null;
	}

	private IEnumerator SendUserText()
	{
		WWWForm form = new WWWForm();
		form.AddField("userId", ConfigFile.UserId);
		if (!string.IsNullOrEmpty(this.userInput.text))
		{
			form.AddField("msgText", this.userInput.text);
			// The input is cleared before the answer arrives, so a failed request does not keep
			// the typed text.
			this.userInput.text = string.Empty;
		}
		form.AddField("bundle", GameConfig.bundleIdentifier);
		WWW www = RequestManager.Get(ConfigFile.InformationServer + "get_news.jsp", form);
		yield return www;
		if (www != null && www.isDone)
		{
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogError("news error " + www.error);
			}
			else if (string.IsNullOrEmpty(www.text))
			{
				Debug.LogError("news error Unexpected unswer from server!");
			}
			else if (www.text != this.DownLoadedText)
			{
				this.DownLoadedText = www.text;
				try
				{
					UILabelSupport.SupportRespond supportRespond = LitJson.JsonMapper.ToObject<UILabelSupport.SupportRespond>(this.DownLoadedText);
					if (supportRespond.SupportMessages != null && supportRespond.SupportMessages.Length > 0)
					{
						// Only the first message is shown; an empty list keeps the current text.
						this.Text = supportRespond.SupportMessages[0].Text;
					}
					this.updateInterval = (float)supportRespond.NextUpdate;
				}
				catch (Exception ex)
				{
					Debug.LogError("news error " + ex.Message);
				}
			}
		}
		// Reset on every outcome so the next request waits a full interval.
		this.downloadingNews = false;
		this.updateTimer = 0f;
		yield break;
	}

	public void Update()
	{
		if (!this.downloadingNews)
		{
			this.updateTimer += Time.deltaTime;
			if (this.updateTimer > this.updateInterval)
			{
				this.downloadingNews = true;
				base.StartCoroutine(this.SendUserText());
			}
		}
	}

	public static void Refresh()
	{
		// Reapplies the skin to every active UILabelSupport.
		UILabelSupport[] supportLabels = UnityEngine.Object.FindObjectsOfType(typeof(UILabelSupport)) as UILabelSupport[];
		for (int i = 0; i < supportLabels.Length; i++)
		{
			UILabelSupport supportLabel = supportLabels[i];
			supportLabel.Set();
		}
	}

	/// <summary>
	/// JSON shape read by LitJson; Time, IsAdmin and Error are not read in this class.
	/// </summary>
	private class SupportRespond
	{
		public UILabelSupport.SupportMessage[] SupportMessages;

		public int NextUpdate;

		public string Error;
	}

	private class SupportMessage
	{
		public string Text;

		public string Time;

		public bool IsAdmin;
	}
}
