/*
 * Keeps one snapshot per language of this object's local transform and of its UITextureDynamic
 * file, pivot and color, and reapplies the matching snapshot on enable. Save, run from the
 * component's context menu, writes the current state into the entry for
 * Translations.CurrentLanguage and reuses that entry if one exists. SwitchLanguage reads the entry
 * back. In play mode it falls back to the EN entry, and in edit mode it first waits for the object
 * to have a parent.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

[System.Serializable]
public class TextureContainer
{
	public string             language;
	public LanguageCode       languageCode;
	public Vector3            position;
	public Quaternion         rotation;
	public Vector3            scale;
	public string             file;
	public UITextureDynamic.Pivot pivot;
	public Color              color;
}

[ExecuteInEditMode]
public class TextureLocalizeContainer : MonoBehaviour
{
	public System.Collections.Generic.List<TextureContainer> containers;
	
	private UITextureDynamic defaultTexture = null;

	void Awake()
	{
	}

	void Start()
	{
	}

	void OnEnable()
	{
		SwitchLanguage(Translations.CurrentLanguage);
	}

	[ContextMenu("Save")]
	public void Save()
	{
		// we have to have the data component
		if(defaultTexture == null)
		{
			defaultTexture = GetComponent<UITextureDynamic>();
		}

		if(defaultTexture == null)
		{
			throw new System.Exception("UITextureDynamic Not found on " + gameObject.name);
		}

		if(containers == null)
		{
			containers = new System.Collections.Generic.List<TextureContainer>();
		}

		// Find returns the first match, so if two entries share a language only the first one is
		// ever updated or restored.
		TextureContainer ct = containers.Find(x => { return x.languageCode == Translations.CurrentLanguage; } );
		if(ct == null)
		{
			ct = new TextureContainer();
		}


		ct.language          = Translations.CurrentLanguage.ToString();
		ct.languageCode      = Translations.CurrentLanguage;
		ct.position          = transform.localPosition;
		ct.rotation          = transform.localRotation;
		ct.scale             = transform.localScale;
		ct.file              = defaultTexture.File;
		ct.pivot             = defaultTexture.pivot;
		ct.color             = defaultTexture.TextureColor;

		// TextureContainer does not override Equals, so Contains compares references: an entry
		// found above is updated in place and not added a second time.
		if(!containers.Contains(ct))
		{
			containers.Add(ct);
		}
	}

	public void SwitchLanguage(LanguageCode code)
	{
		if(!Application.isPlaying)
		{
			// In edit mode an object without a parent is retried through swtchAfter, which calls
			// back into this method, so the parent check runs again each time.
			if(transform.parent == null)
			{
				StartCoroutine(swtchAfter(0.1f, code));
				return;
			}
		}

		if(containers == null)
		{
			return;
		}				

		// we have to have the data component
		if(defaultTexture == null)
		{
			defaultTexture = GetComponent<UITextureDynamic>();
		}

		if(defaultTexture == null)
		{
			throw new System.Exception("UITextureDynamic Not found on " + gameObject.name);
		}

		TextureContainer ct = containers.Find(x => { return x.languageCode == Translations.CurrentLanguage; } );
		if(ct == null)
		{
			// With no entry for the current language, play mode restores the EN entry instead and
			// edit mode leaves the object unchanged; the error is logged in both cases.
			Debug.LogError(" Not found on " + gameObject.name);
			if(Application.isPlaying)
			{
				ct = containers.Find(x => { return x.languageCode == LanguageCode.EN; } );
				if(ct == null)
				{
					return;
				}
			}
			else
			{
				return;
			}
		}

		transform.localPosition = ct.position;
		transform.localRotation = ct.rotation;
		transform.localScale    = ct.scale;

		defaultTexture.File              = ct.file;
		defaultTexture.pivot             = ct.pivot;
		defaultTexture.TextureColor      = ct.color;
	}

	IEnumerator swtchAfter(float sec, LanguageCode code)
	{
		yield return new WaitForSeconds(0.1f);
		
		SwitchLanguage(code);
	}

}


public class IThreadTask
{
	public virtual void DoThreadJob()
	{
	}
}
