/*
 * Lets a club pick an event tier to buy. OnEnable reads the joined club's current event type and
 * preselects the tier above it: no event or None gives Premium, Premium gives Gold, and anything
 * else gives Platinum. Each On* handler stores the in-app product id, highlights that tier's
 * button and reward through Enable, and sets up the buy button through LoadEventInfo. BuyEvent
 * then either creates a free event directly when id is empty or passes the product id to
 * CreateEvent for purchase.
 */
using UnityEngine;

public class BuyEventPage : MonoBehaviour {

    public GameObject free;
    public GameObject premium;
    public GameObject gold;
    public GameObject platinum;

    public GameObject buyButton;

    public UITextureDynamic eventInfoImage;

    public GameObject freeReward;
    public GameObject premiumReward;
    public GameObject goldReward;
    public GameObject platinumReward;

    string id;
    int type;
    void Start()
    {
        
    }

    void OnEnable()
    {
        // joinedClub is dereferenced here, so it must be set before this page is enabled.
        if (DriftClubManager.instance.joinedClub.club_event == null) OnPremium();
        else
        {
            type = (int)DriftClubManager.instance.joinedClub.club_event.type;
            if (DriftClubManager.instance.joinedClub.club_event.type == DriftClubEventType.None) OnPremium();
            else if (DriftClubManager.instance.joinedClub.club_event.type == DriftClubEventType.Premium) OnGold();
            else if (DriftClubManager.instance.joinedClub.club_event.type == DriftClubEventType.Gold) OnPlatinum();
            else OnPlatinum();
        }
    }

    void OnFree()
    {
        id = "";
        Enable(free);
        LoadEventInfo(DriftClubEventType.Free);
    }

    void OnPremium()
    {
        id = InAppProducts.premiumEventInApp;
        Enable(premium);
        LoadEventInfo(DriftClubEventType.Premium);
    }

    void OnGold()
    {
        id = InAppProducts.goldEventInApp;
        Enable(gold);
        LoadEventInfo(DriftClubEventType.Gold);
    }

    void OnPlatinum()
    {
        id = InAppProducts.platinumEventInApp;
        Enable(platinum);
        LoadEventInfo(DriftClubEventType.Platinum);
    }    

    /// <summary>
    /// Resets all four tier buttons to the "buycar_d" texture and hides every reward, then
    /// highlights the chosen tier. The reward is picked by the GameObject's name, so the buttons
    /// must be named Free, Premium, Gold and Platinum.
    /// </summary>
    void Enable(GameObject go)
    {
        Disable(free);
        Disable(premium);
        Disable(gold);
        Disable(platinum);

        freeReward.SetActive(false);
        premiumReward.SetActive(false);
        goldReward.SetActive(false);
        platinumReward.SetActive(false);
        if (go.name == "Free") freeReward.SetActive(true);
        else if (go.name == "Premium") premiumReward.SetActive(true);
        else if (go.name == "Gold") goldReward.SetActive(true);
        else if (go.name == "Platinum") platinumReward.SetActive(true);

        // This runs after the four Disable calls, so only the selected button ends up with the
        // "buycar" texture.
        go.GetComponentInChildren<UITextureDynamic>().File = "buycar";
    }

    void Disable(GameObject go)
    {
        go.GetComponentInChildren<UITextureDynamic>().File = "buycar_d";
    }

    void BuyEvent()
    {
        // An id that was never set is treated the same as the empty id from OnFree, so it creates
        // a free event instead of starting a purchase.
        if (string.IsNullOrEmpty(id))
        {
            DriftClubEvent e = new DriftClubEvent { clubID = DriftClubManager.instance.ownedClub.club_info.ID, title = "Free Event", description = "" };
            DriftClubManager.instance.CreateEvent(e, null);
        }
        else
        {
            CreateEvent.instance.buyEvent(id);
        }
    }

    void LoadEventInfo(DriftClubEventType type)
    {
        if (DriftClubManager.instance.joinedClub.club_event != null)
        {
            // The buy button hides when the current event's tier is at or above the tier shown.
            // Because this compares enum values, the declaration order of DriftClubEventType sets
            // the ranking; for example, a current Gold event viewing Premium hides the button.
            if (DriftClubManager.instance.joinedClub.club_event.type >= type) buyButton.SetActive(false);
            else buyButton.SetActive(true);
        }
        else
        {
            buyButton.SetActive(true);
            // With no event yet, the label key becomes "BUY", or "Start" for the None tier.
            buyButton.GetComponentInChildren<UILabelDynamic>().TextKey = "BUY";
            if (type == DriftClubEventType.None) buyButton.GetComponentInChildren<UILabelDynamic>().TextKey = "Start";
        }
        
        
        string url = "";
        if(type==DriftClubEventType.None) url = "free_event_info";
        else if (type == DriftClubEventType.Premium) url = "premium_event_info";
        else if (type == DriftClubEventType.Gold) url = "gold_event_info";
        else if (type == DriftClubEventType.Platinum) url = "platinum_event_info";
    }
}
