/*
 * Gates level 1 behind a key typed into a label. Awake checks the key stored in
 * EncryptedPlayerPrefs and loads level 1 at once on a match. OnClick checks the label text and
 * saves it on success.
 */
using UnityEngine;

public class enterCDKey : MonoBehaviour {

	private bool userHasHitReturn = false;
	private string cdkeyvalue = string.Empty;
	public UILabel cdkeylabel;
	public UILabel wrongAnswer;
	private string checkvalue = string.Empty;
	private string keyValue = "502468382216";
	private bool checkCDKeyValue(bool saveit)
	{
		bool has_key = false;
		if(cdkeyvalue == keyValue)
		{
			has_key = true;
		}

		if(has_key)
		{
			if(saveit)
			{
				EncryptedPlayerPrefs.SetString("CDKey",cdkeyvalue);
			}
			Application.LoadLevel(1);
		}
		return has_key;
	}
	void Start() {

	}
	void Awake()
	{
		wrongAnswer.gameObject.GetComponent<UILabelDynamic>().enabled = false;
		wrongAnswer.enabled = false;

		cdkeyvalue = EncryptedPlayerPrefs.GetString("CDKey");
		checkCDKeyValue(false);
		cdkeyvalue = string.Empty;
	}
	void OnClick()
	{
		cdkeyvalue = cdkeylabel.text;
		bool hasKey = checkCDKeyValue(true);
		if(!hasKey)
		{
			checkvalue = cdkeyvalue;
		}
		// checkvalue was just set to the entry, so every wrong non-empty entry plays the
		// wrong-answer animation, and an empty entry plays nothing.
		if(checkvalue != string.Empty)
		{
			if(checkvalue == cdkeyvalue)
			{
				wrongAnswer.animation.Play();
			}
			else
			{
				checkvalue = string.Empty;
			}
		}
		
	}
}
