/*
 * Fills one row of a ranking list from a network player's custom properties or from an AI player
 * record. Both PhotonPlayer paths read the same keys to choose a badge, a profile picture or
 * country flag, and a platform icon. SetupWithTime shows the "rallytime" value, while Setup shows
 * and returns a score. Missing "rallytime" or "score" keys are written back into the player's
 * customProperties table with defaults before being read.
 */
using UnityEngine;

public class RankItem : MonoBehaviour
{
	public UITextureDynamic vipTexture;
	public UITextureDynamic flagTexture;
	public UITextureDynamic deviceTexture;
	public UILabel rankLabel;
	public UILabel nameLabel;
	public UILabel countLabel;
	public UISlider powerSlider;

	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Resets a row for reuse: labels blanked, all three textures emptied and hidden, and the power
	/// slider zeroed and deactivated.
	/// </summary>
	public void Clear()
	{
		vipTexture.File = string.Empty;
		vipTexture.SetEnabled(false);
		
		flagTexture.File = string.Empty;
		flagTexture.SetEnabled(false);
		
		deviceTexture.File = string.Empty;
		deviceTexture.SetEnabled(false);
		
		rankLabel.text = string.Empty;
		nameLabel.text = string.Empty;
		countLabel.text = string.Empty;
		
		powerSlider.sliderValue = 0;
		powerSlider.gameObject.SetActive(false);

	}

	public void SetupWithTime(PhotonPlayer pInfo, int rank)
	{

		// A missing time is stored as 0.0, so the double cast below finds a value, and the row
		// then shows dashes.
		if (!pInfo.customProperties.ContainsKey("rallytime")) {
			double t = 0.0;
			pInfo.customProperties["rallytime"] = t;

		}
		double rt = (double)pInfo.customProperties["rallytime"];
		// Zero or negative times show "-" for both rank and time, whatever rank was passed.
		if (rt <= 0.0) {
			rankLabel.text = "-";
			countLabel.text = "-";
		} 
		else {
			// A negative rank leaves the rank label empty.
			rankLabel.text = rank>=0?rank.ToString():string.Empty;
			// "#.#" keeps one decimal and drops a leading zero: 83.46 becomes "83.5", and 0.42
			// becomes ".4".
			countLabel.text = rt.ToString("#.#");
		}

		
		
		// In debug mode, the master client's name gets a trailing "*".
		if(ConfigFile.underDebugging)
		nameLabel.text = pInfo.name + (pInfo.isMasterClient?"*":string.Empty);
		else
			nameLabel.text = pInfo.name;;
		
		
		if (vipTexture)
		{
			// Badges are tried in fixed order: SessionVip, SessionSandKing, SessionBeast, then
			// SessionClubCar. The first key that is present and true wins; if none matches, the
			// texture is hidden.
			if (pInfo.customProperties.ContainsKey("SessionVip") && (bool)pInfo.customProperties["SessionVip"])
			{
				vipTexture.SetEnabled(true);
				vipTexture.File = "VIP_badge32X32";
			}
            else if (pInfo.customProperties.ContainsKey("SessionSandKing") && (bool)pInfo.customProperties["SessionSandKing"])
            {
                vipTexture.SetEnabled(true);
                vipTexture.File = "SK_badge32X32";
            }
            else if (pInfo.customProperties.ContainsKey("SessionBeast") && (bool)pInfo.customProperties["SessionBeast"])
            {
                vipTexture.SetEnabled(true);
                vipTexture.File = "BEAST_badge32X32";
            }
            else if (pInfo.customProperties.ContainsKey("SessionClubCar") && (bool)pInfo.customProperties["SessionClubCar"])
            {
                vipTexture.SetEnabled(true);
                vipTexture.File = "Club_badge32X32";
            }
			else
			{
				vipTexture.SetEnabled(false);
			}
		}
		
		
		if (flagTexture)
		{
			// An uploaded "Image" takes priority over "Country". The bytes are decoded only while
			// the player's NetworkRigidbody has no faceImage, and the result is cached there so
			// later rows reuse it. If no NetworkRigidbody is found, the flag texture is left as it
			// was.
			if (pInfo.customProperties.ContainsKey("Image"))
			{
				NetworkRigidbody nw = NetworkRigidbody.Get(pInfo);
				if(nw!=null)
				{
					flagTexture.SetEnabled(true);
					if(nw.faceImage!=null)
					{
						flagTexture.SetTexture(nw.faceImage);
					}
					else
					{
						byte[] pic = (byte[])pInfo.customProperties["Image"];

						// LoadImage resizes the texture to the decoded picture, so 2x2 is only a
						// starting size.
						Texture2D texture = new Texture2D(2,2);
						texture.LoadImage(pic);


						flagTexture.SetTexture(texture);
						nw.faceImage = texture;
					}
				}
				
			}
			else if (pInfo.customProperties.ContainsKey("Country"))
			{
				flagTexture.SetEnabled(true);
				string countryCode = (string)pInfo.customProperties["Country"];
				// The code is appended to a resource path, so "AE" loads "flags/flag_AE".
				flagTexture.File = "flags/flag_" + countryCode;
			}
			else
			{
				flagTexture.SetEnabled(false);
			}
		}
		
		if (deviceTexture)
		{
			if (pInfo.customProperties.ContainsKey("platform"))
			{
				string platform = (string)pInfo.customProperties["platform"];
				// A null or empty platform leaves the device texture untouched.
				if (!string.IsNullOrEmpty(platform))
				{
					string textureName = string.Empty;

					// Only "PC" maps to the PC icon here; Setup also accepts "ANY". Unrecognised
					// values give an empty name, which hides the texture.
					if (platform == "PC" )
					{
						textureName = "PCPlatfrom";
					}
					else if (platform == "ANDROID" || platform == "IOS")
					{
						textureName = "MobilePlatfrom";
					}
					
					deviceTexture.File = textureName;
					deviceTexture.SetEnabled(!string.IsNullOrEmpty(textureName)); 
				}
			}
		}
		
	}

	/// <summary>
	/// Returns the score shown in the row, or 0 when the player is a watcher.
	/// </summary>
	public int Setup (PhotonPlayer pInfo, int rank)
	{
		rankLabel.text = rank>=0?rank.ToString():string.Empty;
		
		if(ConfigFile.underDebugging)
		nameLabel.text = pInfo.name + (pInfo.isMasterClient?"*":string.Empty);
		else
			nameLabel.text = pInfo.name;

		
		// A watcher's score is forced to -1 in the property table, which blanks the count label
		// and makes the method return 0. A missing score defaults to 0.
		if(pInfo.customProperties.ContainsKey("watcher")&&(bool)pInfo.customProperties["watcher"])
		{
			pInfo.customProperties["score"] = -1;
		}
		else if(!pInfo.customProperties.ContainsKey("score"))
		{
			pInfo.customProperties["score"] = 0;
		}

		int score = (int)pInfo.customProperties["score"];
		if(score == -1)
		{
			countLabel.text = string.Empty;
		}
		else
		{
			countLabel.text = score.ToString();

		}

		if (vipTexture)
		{
				// Watchers get the eye icon instead of any session badge.
				if(pInfo.customProperties.ContainsKey("watcher")&&(bool)pInfo.customProperties["watcher"])
				{
					vipTexture.SetEnabled(true);
					vipTexture.File = "eye_icon";
				}
				else
				{
						if (pInfo.customProperties.ContainsKey("SessionVip") && (bool)pInfo.customProperties["SessionVip"])
						{
							vipTexture.SetEnabled(true);
							vipTexture.File = "VIP_badge32X32";
						}
             				else if (pInfo.customProperties.ContainsKey("SessionSandKing") && (bool)pInfo.customProperties["SessionSandKing"])
             				{
                 					vipTexture.SetEnabled(true);
                 					vipTexture.File = "SK_badge32X32";
             				}
             				else if (pInfo.customProperties.ContainsKey("SessionBeast") && (bool)pInfo.customProperties["SessionBeast"])
             				{
                 					vipTexture.SetEnabled(true);
                 					vipTexture.File = "BEAST_badge32X32";
             				}
					else if (pInfo.customProperties.ContainsKey("SessionClubCar") && (bool)pInfo.customProperties["SessionClubCar"])
            				{
                 					vipTexture.SetEnabled(true);
                 					vipTexture.File = "Club_badge32X32";
             				}
						else
						{
							vipTexture.SetEnabled(false);
						}
						
				}
			
		}

		if (flagTexture)
		{
            if (pInfo.customProperties.ContainsKey("Image"))
            {
                NetworkRigidbody nw = NetworkRigidbody.Get(pInfo);
                if (nw != null)
                {
                    flagTexture.SetEnabled(true);
                    if(nw.faceImage!=null)
                    {
                        flagTexture.SetTexture(nw.faceImage);
                    }
                    else
                    {
                        byte[] pic = (byte[])pInfo.customProperties["Image"];

                        Texture2D texture = new Texture2D(2, 2);
                        texture.LoadImage(pic);


                        flagTexture.SetTexture(texture);
                        nw.faceImage = texture;
                    }
                }

            }
            else if (pInfo.customProperties.ContainsKey("Country"))
			{
				flagTexture.SetEnabled(true);
				string countryCode = (string)pInfo.customProperties["Country"];
				flagTexture.File = "flags/flag_" + countryCode;
			}
			else
			{
				flagTexture.SetEnabled(false);
			}
		}

		if (deviceTexture)
		{
			if (pInfo.customProperties.ContainsKey("platform"))
			{
				string platform = (string)pInfo.customProperties["platform"];
				if (!string.IsNullOrEmpty(platform))
				{
					string textureName = string.Empty;

					if (platform == "PC" || platform == "ANY")
					{
						textureName = "PCPlatfrom";
					}
					else if (platform == "ANDROID" || platform == "IOS")
					{
						textureName = "MobilePlatfrom";
					}
					
					deviceTexture.File = textureName;
					deviceTexture.SetEnabled(!string.IsNullOrEmpty(textureName)); 
				}
			}
		}

        if (score == -1)
        {
            return 0;
        }
        else
        {
            return score;
        }
	}

	/// <summary>
	/// An AI player has no badge, picture or platform, so all three textures and the slider are
	/// hidden. Unlike the PhotonPlayer paths, a negative rank is printed as is.
	/// </summary>
	public int Setup (FollowCone.AIPlayerInfo pInfo, int rank)
	{
		rankLabel.text = rank.ToString();
		nameLabel.text = pInfo.name;
		countLabel.text = pInfo.score.ToString();
		vipTexture.SetEnabled(false);
		flagTexture.SetEnabled(false);
		deviceTexture.SetEnabled(false);
		powerSlider.gameObject.SetActive(false);
        return pInfo.score;
	}

}
