// Stand-in for Photon PUN's PhotonPlayer, RoomInfo, Room and ExitGames.Client.Photon.Hashtable: players and rooms of the in-process cloud with their custom properties.
using System.Collections.Generic;
using System.Linq;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's Hashtable: reading a missing key gives null instead of throwing.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object v; TryGetValue(key, out v); return v; }
            set { base[key] = value; }
        }

        internal void Merge(Hashtable other)
        {
            if (other == null) return;
            foreach (var kv in other)
            {
                if (kv.Value == null) Remove(kv.Key);
                else base[kv.Key] = kv.Value;
            }
        }
    }
}

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public readonly bool isLocal;
    public string name;
    readonly Hashtable properties = new Hashtable();

    internal PhotonPlayer(bool isLocal, int actorID, string name)
    {
        this.isLocal = isLocal;
        ID = actorID;
        this.name = name;
    }

    public Hashtable customProperties { get { return properties; } }

    public bool isMasterClient { get { return PhotonNetwork.inRoom && PhotonNetwork.masterClient == this; } }

    /// <summary>Merges the properties (a null value removes its key); in a room everyone gets OnPhotonPlayerPropertiesChanged.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        // expectedValues and webForward are ignored here, so the merge always goes through. In
        // PUN, expectedValues makes the server apply the change only when the current values
        // match.
        if (propertiesToSet == null) return;
        properties.Merge(propertiesToSet);
        if (PhotonNetwork.inRoom)
        {
            Hashtable copy = new Hashtable();
            copy.Merge(propertiesToSet);
            PhotonNetwork.Enqueue(() => PhotonNetwork.SendMonoMessage("OnPhotonPlayerPropertiesChanged", new object[] { this, copy }));
        }
    }

    /// <summary>The actor number, as the game parses it.</summary>
    public override string ToString()
    {
        // PUN's ToString also shows the player's name; here only the actor number comes back.
        return ID.ToString();
    }
}

public class RoomInfo
{
    readonly string roomName;
    internal int maxPlayersField;
    internal readonly Hashtable properties = new Hashtable();
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal bool open = true;
    internal bool visible = true;
    internal int nextActorNr = 1;

    internal RoomInfo(string roomName, int maxPlayers, Hashtable roomProperties)
    {
        this.roomName = roomName;
        maxPlayersField = maxPlayers;
        properties.Merge(roomProperties);
    }

    public string name { get { return roomName; } }
    public int playerCount { get { return players.Count; } }
    public int maxPlayers { get { return maxPlayersField; } }
    public Hashtable customProperties { get { return properties; } }

    internal PhotonPlayer MasterClient { get { return players.OrderBy(p => p.ID).FirstOrDefault(); } }
}

public class Room : RoomInfo
{
    internal Room(string roomName, int maxPlayers, Hashtable roomProperties) : base(roomName, maxPlayers, roomProperties) { }

    /// <summary>Merges the room's properties; everyone in the room gets OnPhotonCustomRoomPropertiesChanged.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        // expectedValues is ignored here, so the merge is never refused as a PUN compare-and-set
        // can be.
        if (propertiesToSet == null) return;
        properties.Merge(propertiesToSet);
        Hashtable copy = new Hashtable();
        copy.Merge(propertiesToSet);
        if (webForward) PhotonCloud.WebHook("GameProperties", this, PhotonNetwork.room == this ? PhotonNetwork.player : null, copy);
        if (PhotonNetwork.room == this)
            PhotonNetwork.Enqueue(() => PhotonNetwork.SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", copy));
    }
}
