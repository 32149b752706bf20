/*
 * Sets the transform's local scale from a table keyed by the label's text length, and Save records
 * the current scale for the current length from the Inspector context menu. OnEnable and Refresh
 * look up the entry; when none matches, play mode falls back to the length-4 entry while the
 * editor leaves the scale alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LabelData
{
	public int length;

	public Vector3 scale;
}

[ExecuteInEditMode]
public class UILabelRankScale : MonoBehaviour
{
	public List<LabelData> data;

	private UILabel defaultLabel;

	private void OnEnable()
	{
		if (this.defaultLabel == null)
		{
			this.defaultLabel = base.GetComponent<UILabel>();
		}
		if (this.defaultLabel == null)
		{
			throw new Exception("UILabel Not found on " + base.gameObject.name);
		}
		this.SwitchToLength(this.defaultLabel.text.Length);
	}

	public void Refresh()
	{
		this.SwitchToLength(this.defaultLabel.text.Length);
	}

	public void Refresh(int length)
	{
		this.SwitchToLength(length);
	}

	public void SwitchToLength(int length)
	{
		// In the editor a root object retries a tenth of a second later through swtchAfter instead
		// of applying now.
		if (!Application.isPlaying && base.transform.parent == null)
		{
			base.StartCoroutine(this.swtchAfter(0.1f, length));
			return;
		}
		if (this.data == null)
		{
			return;
		}
		if (this.defaultLabel == null)
		{
			this.defaultLabel = base.GetComponent<UILabel>();
		}
		if (this.defaultLabel == null)
		{
			throw new Exception("UILabel Not found on " + base.gameObject.name);
		}
		// Takes the first entry with exactly this length; text "12345" needs an entry with length
		// 5.
		LabelData labelData = this.data.Find((LabelData x) => x.length == length);
		if (labelData == null)
		{
			Debug.LogError(" Not found on " + base.gameObject.name);
			if (Application.isPlaying)
			{
				labelData = this.data.Find((LabelData x) => x.length == 4);
				if (labelData == null)
				{
					return;
				}
			}
			else
			{
				return;
			}
		}
		base.transform.localScale = labelData.scale;
	}

	private IEnumerator swtchAfter(float sec, int length)
	{
		yield return new WaitForSeconds(0.1f);
		this.SwitchToLength(length);
		yield break;
	}

	[ContextMenu("Save")]
	public void Save()
	{
		if (this.defaultLabel == null)
		{
			this.defaultLabel = base.GetComponent<UILabel>();
		}
		if (this.defaultLabel == null)
		{
			throw new Exception("UILabel Not found on " + base.gameObject.name);
		}
		if (this.data == null)
		{
			this.data = new List<LabelData>();
		}
		int textLength = this.defaultLabel.text.Length;
		// An existing entry for this length is updated in place, so each length keeps a single
		// entry.
		LabelData labelData = this.data.Find((LabelData x) => x.length == textLength);
		if (labelData == null)
		{
			labelData = new LabelData();
		}
		labelData.length = textLength;
		labelData.scale = base.transform.localScale;
		if (!this.data.Contains(labelData))
		{
			this.data.Add(labelData);
		}
	}
}
