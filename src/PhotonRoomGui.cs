/*
 * Drives one room entry in a lobby list: it shows or hides itself depending on whether the room it
 * holds can be joined, picks between a join label and a watch label, and hands a click to
 * RoomJoiner.Join. Each check reads either the Photon room or the web room, chosen by
 * NetworkLobby.UseWebRooms. The matching property must therefore be set before CheckVisibility
 * runs, and before fixLabel runs for entries that are neither hangout nor soccer.
 */
using System.Linq;
using UnityEngine;

public class PhotonRoomGui : MonoBehaviour
{
    private RoomInfo _room;
    private WebRoomInfo _webRoom;
    public bool started;
    public Camera cam;
    public string level = string.Empty;
    public string mode = string.Empty;
    public string difficulty = string.Empty;
    public string gameLogicType = string.Empty;
    public UILabel joinMe;
    public UILabel watchMe;
    public bool isHangout;
    public bool isSoccer;
    public int playerCount;
    public int maxPlayers;
    /// <summary>
    /// Summed vertical drag since the last press: OnPress resets it to zero at the start of each
    /// touch and OnDrag adds each delta's y.
    /// </summary>
    private float dragDelta;

    public RoomInfo room
    {
        get
        {
            return _room;
        }
        set
        {
            _room = value;
        }
    }

    public WebRoomInfo WebRoom
    {
        get
        {
            return _webRoom;
        }
        set
        {
            _webRoom = value;
        }
    }

    private void Start()
    {
    }

    private void logFlurry()
    {
    }

    private void OnDrag(Vector2 delta)
    {
        this.dragDelta += delta.y;
    }

    private void OnPress(bool press)
    {
        if (press)
        {
            this.dragDelta = 0f;
        }
    }

    public void CheckVisibility()
    {
        bool wasActive = base.gameObject.activeSelf;
        bool isJoinable = !NetworkLobby.UseWebRooms ? this.roomIsJoinable() : this.webRoomIsJoinable();
        base.gameObject.SetActive(isJoinable);
        // The parent UIPanel is refreshed only on an inactive-to-active change, not when the entry
        // was already shown or is being hidden.
        if (base.gameObject.activeSelf && !wasActive)
        {
            base.gameObject.GetComponentInParent<UIPanel>().Refresh();
        }
    }

    public void fixLabel()
    {
        // Hangout and soccer entries never show the watch label; the join label is hidden once the
        // count reaches the limit, e.g. 8 of 8.
        if (this.isHangout)
        {
            bool isFull = this.playerCount >= this.maxPlayers;
            this.joinMe.gameObject.SetActive(!isFull);
            this.watchMe.gameObject.SetActive(false);
        }
        else if (this.isSoccer)
        {
            bool isFull = this.playerCount >= this.maxPlayers;
            this.joinMe.gameObject.SetActive(!isFull);
            this.watchMe.gameObject.SetActive(false);
        }
        else
        {
            bool isFull = false;
            // A "Full" custom property, when present, decides fullness on its own and the player
            // counts are ignored; only without it does playerCount >= maxPlayers apply. A full
            // entry swaps the join label for the watch label.
            bool hasFullProperty = !NetworkLobby.UseWebRooms ? this.room.customProperties.ContainsKey("Full") : this.WebRoom.CreateOptions.CustomProperties.ContainsKey("Full");
            if (hasFullProperty)
            {
                isFull = (!NetworkLobby.UseWebRooms ? ((bool)this.room.customProperties["Full"]) : ((bool)this.WebRoom.CreateOptions.CustomProperties["Full"]));
            }
            else
            {
                isFull = (this.playerCount >= this.maxPlayers);
            }
            this.joinMe.gameObject.SetActive(!isFull);
            this.watchMe.gameObject.SetActive(isFull);
        }
    }

    private bool roomIsJoinable()
    {
        if (this.room == null)
        {
            return false;
        }
        // The room's version must equal NetworkLobby.version exactly, so an older room and a newer
        // room are both rejected. The cast assumes the "version" key exists and holds a double.
        double roomVersion = (double)this.room.customProperties["version"];
        if (roomVersion < NetworkLobby.version)
        {
            return false;
        }
        if (roomVersion > NetworkLobby.version)
        {
            return false;
        }
        if (this.room.playerCount >= this.room.maxPlayers)
        {
            return false;
        }
        // A missing "sessionIsBlocked" key is written into the room's own property table as false,
        // so later reads, including those in RoomJoiner, find it set.
        if (!this.room.customProperties.ContainsKey("sessionIsBlocked"))
        {
            this.room.customProperties["sessionIsBlocked"] = false;
        }
        bool sessionIsBlocked = (bool)this.room.customProperties["sessionIsBlocked"];
        return !sessionIsBlocked;
    }

    private bool webRoomIsJoinable()
    {
        if (this.WebRoom == null)
        {
            return false;
        }
        // Same rules as roomIsJoinable, but occupancy is WebRoom.ActorNr compared with
        // CreateOptions.MaxPlayers.
        double roomVersion = (double)this.WebRoom.CreateOptions.CustomProperties["version"];
        if (roomVersion < NetworkLobby.version)
        {
            return false;
        }
        if (roomVersion > NetworkLobby.version)
        {
            return false;
        }
        if (this.WebRoom.ActorNr >= this.WebRoom.CreateOptions.MaxPlayers)
        {
            return false;
        }
        if (!this.WebRoom.CreateOptions.CustomProperties.ContainsKey("sessionIsBlocked"))
        {
            this.WebRoom.CreateOptions.CustomProperties["sessionIsBlocked"] = false;
        }
        bool sessionIsBlocked = (bool)this.WebRoom.CreateOptions.CustomProperties["sessionIsBlocked"];
        return !sessionIsBlocked;
    }

    private void OnClick()
    {
        // Always asks to join as a player; RoomJoiner can still make this a watcher join when the
        // room's counts say it is full.
        RoomJoiner.Join(this.room, this.WebRoom, false);
    }
}
