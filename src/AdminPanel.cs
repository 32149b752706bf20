/*
 * Admin tool that loads one player's record from the verification server, shows it, and lets the
 * admin toggle four bans or send a warning. getInfo fills player from the JSON reply, and Setup
 * copies its ban flags into local fields. Each toggle flips a local field, updates its button and
 * runs postInfo. postInfo sends only the flags that differ from player, and copies them into
 * player once the server answers without error. The toggle handlers read player, so they rely on a
 * successful GetPlayerInfo first.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Mapped by LitJson from the player_inspect.jsp reply; a non-empty error means the lookup failed.
/// </summary>
public class PlayerInspect
{
    public string name;
    public string playerId;
    public string countryCode;
    public string ip;
    public string device;
    public bool reviewBan;
    public bool avatarBan;
    public bool giftBan;
    public bool pmBan;
    public string timeRemaining;
    public string reason;
    public string error;
}

public class AdminPanel : MonoBehaviour
{
    public UILabel name;
    public UILabel playerId;
    public UILabel country;
    public UILabel ip;
    public UILabel device;

    public GameObject reviewBanBtn;
    public GameObject avatarBanBtn;
    public GameObject giftBanBtn;
    public GameObject pmBanBtn;
    public GameObject warningBtn;

    /// <summary>
    /// player holds the last ban state the server confirmed, while the four flags below hold the
    /// state chosen in the panel.
    /// </summary>
    private PlayerInspect player;
    private bool reviewBan;
    private bool avatarBan;
    private bool giftBan;
    private bool pmBan;

    /// <summary>
    /// Filled only from the ban dialog, with the period in days, and sent only when the pm ban is
    /// being switched on.
    /// </summary>
    private string pmBanReason;
    private int pmBanPeriod;

    // Use this for initialization
    void Start ()
    {
    }

    private void Setup ()
    {
        name.gameObject.SetActive (true);
        playerId.gameObject.SetActive (true);
        country.gameObject.SetActive (true);
        ip.gameObject.SetActive (true);
        device.gameObject.SetActive (true);
        reviewBanBtn.SetActive (true);
        avatarBanBtn.SetActive (true);
        giftBanBtn.SetActive (true);
        warningBtn.SetActive (true);
        pmBanBtn.SetActive (true);

        name.text = player.name;
        playerId.text = player.playerId;
        country.text = player.countryCode;
        ip.text = player.ip;
        device.text = player.device;

        SetActive (reviewBanBtn, player.reviewBan);
        SetActive (avatarBanBtn, player.avatarBan);
        SetActive (giftBanBtn, player.giftBan);
        SetActive (pmBanBtn, player.pmBan);

        // Seeding the local flags from player leaves no difference for postInfo to send until a
        // button is pressed.
        reviewBan = player.reviewBan;
        avatarBan = player.avatarBan;
        giftBan = player.giftBan;
        pmBan = player.pmBan;
    }

    private void NoPlayerFound ()
    {
        name.gameObject.SetActive (false);
        playerId.gameObject.SetActive (false);
        country.gameObject.SetActive (false);
        ip.gameObject.SetActive (false);
        device.gameObject.SetActive (false);
        reviewBanBtn.SetActive (false);
        avatarBanBtn.SetActive (false);
        giftBanBtn.SetActive (false);
        warningBtn.SetActive (false);
        pmBanBtn.SetActive (false);
    }

    private void OnReviewBan ()
    {
        reviewBan = !reviewBan;
        SetActive (reviewBanBtn, reviewBan);
        StartCoroutine (postInfo (player.playerId));
    }

    private void OnAvatarBan ()
    {
        avatarBan = !avatarBan;
        SetActive (avatarBanBtn, avatarBan);
        StartCoroutine (postInfo (player.playerId));
    }

    private void OnGiftingBan ()
    {
        giftBan = !giftBan;
        SetActive (giftBanBtn, giftBan);
        StartCoroutine (postInfo (player.playerId));
    }

    private void OnPMBan ()
    {
        // Switching the pm ban on first asks for a reason and period; switching it off skips the
        // dialog.
        if (!pmBan) {
            GuiManager.ShowAdminBanMessage (onAdminPanDone);
        }
        else {
            doPMBan ();
        }
    }

    /// <summary>
    /// Called by the ban dialog with the reason and period, then performs the toggle the same way
    /// as the other bans.
    /// </summary>
    private void onAdminPanDone (string message, int period)
    {
        pmBanReason = message;
        pmBanPeriod = period;
        doPMBan ();
    }

    private void doPMBan ()
    {
        pmBan = !pmBan;
        SetActive (pmBanBtn, pmBan);
        StartCoroutine (postInfo (player.playerId));
    }

    private void OnWarning ()
    {
        GuiManager.ShowSendWarningMessage (onSendWarningDone);
    }

    private void onSendWarningDone (string message)
    {
        // The warning goes to the inspected player's inbox, tagged banWarning.
        InboxManager.instance.SendIMessage (player.playerId, player.name, message, "banWarning");
    }

    private void SetActive (GameObject go, bool state)
    {
        // Each ban button has children named enable and disable, and exactly one of them is shown.
        utiles.findChildByName (go, "enable", false).SetActive (state);
        utiles.findChildByName (go, "disable", false).SetActive (!state);
    }

    public void GetPlayerInfo (string id)
    {
        StartCoroutine (getInfo (id));
    }

    IEnumerator getInfo (string id)
    {
        GuiManager.ShowPleaseWait (gameObject);

        WWWForm wf = new WWWForm ();
        wf.AddField ("userID", ConfigFile.UserId);
        wf.AddField ("accessToken", ConfigFile.UserToken);
        wf.AddField ("bundle", GameConfig.bundleIdentifier);
        wf.AddField ("playerID", id);

        WWW w = RequestManager.Get (ConfigFile.InAppVerificationServer + "player_inspect.jsp", wf);
        yield return w;
        GuiManager.DestroyLastProgress ();
        // A transport error, a reply that maps to null, or a reply with an error field all hide
        // the panel through NoPlayerFound.
        if (string.IsNullOrEmpty (w.error)) {
            Debug.Log ("Got player inspect " + w.text);
            this.player = LitJson.JsonMapper.ToObject<PlayerInspect> (w.text);
            if (this.player != null && string.IsNullOrEmpty (this.player.error)) {
                Setup (); 
            }
            else {
                NoPlayerFound ();
                Debug.LogError (this.player != null ? this.player.error : w.text);
            }
        }
        else {
            NoPlayerFound ();
            Debug.LogError (w.error);
        }
    }

    IEnumerator postInfo (string id)
    {
        string postString = string.Empty;

        GuiManager.ShowPleaseWait (gameObject);

        WWWForm wf = new WWWForm ();
        wf.AddField ("userID", ConfigFile.UserId);
        wf.AddField ("accessToken", ConfigFile.UserToken);
        wf.AddField ("bundle", GameConfig.bundleIdentifier);
        wf.AddField ("playerID", id);

        // Only changed flags are added, so the server receives a partial update; postString only
        // logs the changes.
        if (avatarBan != player.avatarBan) {
            postString += "avatar ban changet to " + avatarBan + System.Environment.NewLine;
            wf.AddField ("avatarBan", avatarBan.ToString ().ToLower ());
        }
        if (reviewBan != player.reviewBan) {
            postString += "reviewBan ban changet to " + reviewBan + System.Environment.NewLine;
            wf.AddField ("reviewBan", reviewBan.ToString ().ToLower ());
        }
        if (giftBan != player.giftBan) {
            postString += "giftBan ban changet to " + giftBan + System.Environment.NewLine;
            wf.AddField ("giftBan", giftBan.ToString ().ToLower ());
        }
        if (pmBan != player.pmBan) {
            postString += "pmBan ban changet to " + pmBan + System.Environment.NewLine;
            wf.AddField ("pmBan", pmBan.ToString ().ToLower ());
            if (pmBan) {
                // Days become milliseconds, and the cast to long keeps the product from
                // overflowing int; 3 days gives 259200000.
                wf.AddField ("period", ((long)pmBanPeriod * 1000 * 60 * 60 * 24).ToString ());
                wf.AddField ("reason", pmBanReason.ToString ().ToLower ());
            }
        }
        Debug.Log (postString);

        WWW w = RequestManager.Get (ConfigFile.InAppVerificationServer + "player_inspect_action.jsp", wf);
        yield return w;
        GuiManager.DestroyLastProgress ();
        // player changes only after a successful reply, so after a failed request the flags still
        // differ and the next post resends them.
        if (string.IsNullOrEmpty (w.error)) {
            if (avatarBan != player.avatarBan) {
                player.avatarBan = avatarBan;
            }
            if (reviewBan != player.reviewBan) {
                player.reviewBan = reviewBan;
            }
            if (giftBan != player.giftBan) {
                player.giftBan = giftBan;
            }
            if (pmBan != player.pmBan) {
                player.pmBan = pmBan;
            }
            Debug.Log (w.text);
        }
        else {
            Debug.LogError (w.error);
        }
    }
}
