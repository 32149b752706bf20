/*
 * Shows one club row in a list. Setup fills rank, name, points, the lock icon and the join button
 * from a DriftClub, and restores the row's height. Flag and avatar come from the club's cached
 * data once it is downloaded. Otherwise LoadClubImageUrl fetches the owner's player info, then
 * LoadClubImage fetches the avatar; both write to the passed club and to the matching entry in
 * DriftClubManager.availableDriftClubs at clubIndex. The coroutines change visuals only while the
 * row still shows the club they started for. Joining goes through a password prompt or directly to
 * DriftClubManager.JoinClub.
 */
using UnityEngine;
using System;
using System.Collections;
using LitJson;

public class ClubItem : BetterListItem
{
    public UILabelDynamic rank;
    public UILabel name;
    public UILabelDynamic points;

    public GameObject avatar;
    public UITextureDynamic flag;
    public UITextureDynamic locker;
    public GameObject joinButton;

    private DriftClub club;
    /// <summary>
    /// Shared by all rows and captured from the first avatar UITexture seen, so later rows can show
    /// it while a download is running.
    /// </summary>
    private static Texture2D defaultImage;
    private string defaultFlag = ConfigFile.defaultFlag;
    GuiManager gui;
    public ClubItem()
    {
    }

    /// <summary>
    /// The base call flattens the row and sets inited, which lets Setup call this first if Unity
    /// has not run it yet.
    /// </summary>
    void Awake()
    {
        base.Awake();
        // Save the default club image. 
        if (defaultImage == null)
        {
            UITexture tex = avatar.GetComponent<UITexture>();
            if (tex)
            {
                defaultImage = (Texture2D)tex.mainTexture;
            }
        }
    }

    public void Setup(DriftClub dc, int itemIndex)
    {
        if (!inited) Awake();
        club = dc;
        if (club != null)
        {
            // The list position is stored on the club itself, and the coroutines use it to find
            // the matching entry in availableDriftClubs.
            club.clubIndex = itemIndex;
            transform.localScale = targetScale;
            name.text = club.name;
            // Rank is one-based, so clubIndex 0 shows "1".
            rank.TextKey = (club.clubIndex + 1).ToString();
            points.TextKey = (club.point).ToString();
            if (club.isPublic) locker.File = "unlock";
            else locker.File = "lock";
            // The locker is enabled only for private clubs.
            locker.SetEnabled(!club.isPublic);
            if (dc.infoDownloaded)
            {
                SetFlag(dc.country);
                SetAvatar(dc.image);
            }
            else
            {
                // A download starts only if none is running for this club. If one is already
                // running, placeholders are shown instead.
                if (!dc.infoDownloading)
                    StartCoroutine(LoadClubImageUrl(dc));
                else
                {
                    SetFlag(defaultFlag);
                    SetAvatar(defaultImage); ;
                }
            }
            // Make sure we hide join button for clubs that user is member.
            if (DriftClubManager.instance.ownedClub != null && DriftClubManager.instance.ownedClub.club_info.ID == club.ID)
            {
                // The owned club keeps its join button, the joined club hides it, and a club with
                // 1000 or more members hides it too. The checks run in this order, so ownership
                // wins over membership count.
                joinButton.SetActive(true);
            }
            else if (DriftClubManager.instance.joinedClub != null && DriftClubManager.instance.joinedClub.club_info.ID == club.ID)
            {
                joinButton.SetActive(false);
            }
            else if (club.memberCount >= 1000)
            {
                joinButton.SetActive(false);
            } else
            {
                joinButton.SetActive(true);
            }
        }
        else
        {
            // A null club flattens the row to zero height.
            transform.localScale = new Vector3(transform.localScale.x, 0f, transform.localScale.z);
        }
    }

    void OnJoinClicked()
    {        
        // The owner on one specific bundle identifier, or anyone joining another user's private
        // club, is asked for a password. The message box is created for this GameObject and pushed
        // under "(DriftClub)".
        if (club.ownerId == ConfigFile.UserId && GameConfig.bundleIdentifier == "com.norvotor.driftwars")
        {
            if (gui == null)
            {
                gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;
                
            } 
            GameObject msgbox = GuiManager.ShowEnterPasswordMessage(gameObject);
            GuiManager.PushGui(msgbox, "(DriftClub)");
        }
        else if (!club.isPublic && club.ownerId != ConfigFile.UserId)
        {
            if (gui == null) gui = FindObjectOfType(typeof(GuiManager)) as GuiManager; 
            GameObject msgbox = GuiManager.ShowEnterPasswordMessage(gameObject);
            GuiManager.PushGui(msgbox, "(DriftClub)");
        }
        else
        {
            // Otherwise the join is sent directly, passing the owned club's password when one
            // exists and an empty string if not.
            string pin = "";
            if(DriftClubManager.instance != null && DriftClubManager.instance.ownedClub != null)
                pin = !string.IsNullOrEmpty(DriftClubManager.instance.ownedClub.club_info.password)
                ? DriftClubManager.instance.ownedClub.club_info.password
                : "";
            OnPasswordSubmit(pin);
        }    
    }

    void OnPasswordSubmit(string password)
    {
        if (DriftClubManager.instance != null)
        {
            // Joins by club name, not by ID.
            DriftClubManager.instance.JoinClub(club.name, (password));
        }        
    }

    void OnPasswordCancel(string password)
    {
    }

    // Club information is incomplete because we don't wanna download all clubs info at once.
    // When we need another detail of club, can use this function.
    IEnumerator LoadClubImageUrl(DriftClub _club)
    {
        // Marks both this club and the manager's list entry as downloading, so Setup does not
        // start a second request for it.
        _club.infoDownloading = true;
        DriftClubManager.instance.availableDriftClubs[_club.clubIndex].infoDownloading = true;
        WWWForm form = new WWWForm();
        form.AddField("userID", _club.ownerId);
        form.AddField("bundle", GameConfig.bundleIdentifier);
        WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "get_player_info.jsp", form);
        yield return www;
        // If the request fails or the reply carries an error, infoDownloading stays set and
        // infoDownloaded stays clear, so later Setup calls show placeholders without retrying.
        if (string.IsNullOrEmpty(www.error))
        {
            PlayerInfoReply reply = JsonMapper.ToObject<PlayerInfoReply>(www.text);
            if (string.IsNullOrEmpty(reply.error))
            {
                // The row may show a different club by now, so the flag is applied only if it
                // still shows _club.
                if (club == _club)
                    SetFlag(reply.country_code);
                StartCoroutine(LoadClubImage(_club, reply.avatar_url, reply.country_code));
            }
        }
    }

    IEnumerator LoadClubImage(DriftClub _club, string image_url, string country)
    {
        _club.country = country;
        if (club == _club)
        {
            SetFlag(country);
        }        
        // clubIndex is checked against the list bounds before the country is written to the
        // manager's entry.
        if (_club.clubIndex >= 0 && _club.clubIndex < DriftClubManager.instance.availableDriftClubs.Count)
        {            
            DriftClubManager.instance.availableDriftClubs[_club.clubIndex].country = country;
        }

        if (!string.IsNullOrEmpty(image_url))
        {

            WWW www = RequestManager.Get(image_url);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                if (club == _club)
                    SetAvatar(www.texture);
                _club.image = www.texture;
                if (_club.clubIndex >= 0 && _club.clubIndex < DriftClubManager.instance.availableDriftClubs.Count)
                {
                    DriftClubManager.instance.availableDriftClubs[_club.clubIndex].image = www.texture;
                }
                _club.country = country;
                // After a successful image download the club counts as downloaded, so later Setup
                // calls use the cached image and country.
                _club.infoDownloaded = true;
                if (_club.clubIndex >= 0 && _club.clubIndex < DriftClubManager.instance.availableDriftClubs.Count)
                {
                    DriftClubManager.instance.availableDriftClubs[_club.clubIndex].image = www.texture;
                    DriftClubManager.instance.availableDriftClubs[_club.clubIndex].country = country;
                    DriftClubManager.instance.availableDriftClubs[_club.clubIndex].infoDownloaded = true;
                }                    
            }
            else
            {
                // A failed download, like a missing avatar URL below, also marks the club as
                // downloaded with no image. Later Setup calls then fall back to the "Profile"
                // texture through SetAvatar instead of retrying.
                DriftClubManager.instance.availableDriftClubs[_club.clubIndex].infoDownloading = false;
                DriftClubManager.instance.availableDriftClubs[_club.clubIndex].infoDownloaded = true;
                    _club.infoDownloading = false;
                    _club.infoDownloaded = true;
            }
        }
        else
        {
            DriftClubManager.instance.availableDriftClubs[_club.clubIndex].infoDownloading = false;
            DriftClubManager.instance.availableDriftClubs[_club.clubIndex].infoDownloaded = true;
            _club.infoDownloading = false;
            _club.infoDownloaded = true;
        }
        
    }

    /// <summary>
    /// A texture removes any UITextureDynamic and shows the texture through a UITexture with a new
    /// Unlit/Transparent Colored material. Null adds or reuses a UITextureDynamic set to "Profile".
    /// </summary>
    private void SetAvatar(Texture2D texture)
    {
        if (texture != null)
        {
            UITextureDynamic dyn = avatar.GetComponent<UITextureDynamic>();
            if (dyn != null) DestroyObject(dyn);

            UITexture tex = avatar.GetComponent<UITexture>();
            if (tex == null)
            {
                tex = avatar.AddComponent<UITexture>();
            }
            Material material = new Material(Shader.Find("Unlit/Transparent Colored"));
            material.mainTexture = texture;
            tex.material = material;
            tex.enabled = true;
        }
        else
        {
            // Load default image.
            UITextureDynamic dyn = avatar.GetComponent<UITextureDynamic>();
            if (dyn == null) dyn = avatar.AddComponent<UITextureDynamic>();
            dyn.File = "Profile";
            dyn.enabled = true;
        }

    }

    private void SetFlag(string country_code)
    {
        // Empty codes are skipped, and so are codes already contained in the current file name;
        // for example, "de" while showing "flags/flag_de" causes no reload.
        if (!string.IsNullOrEmpty(country_code) && !flag.File.Contains(country_code)) flag.File = "flags/flag_" + country_code;
    }
}
