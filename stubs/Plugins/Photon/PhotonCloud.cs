// Stand-in for the Photon cloud (PUN and Chat servers) living in the process; its public static calls are the host's part: remote players, rooms, streams and RPCs that tests bring in.
using System.Collections.Generic;
using System.Linq;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class PhotonCloud
{
    public class SentRpc
    {
        public int viewID;
        public string methodName;
        /// <summary>A PhotonTargets value, or the PhotonPlayer it was sent to.</summary>
        public object target;
        public object[] parameters;
    }

    internal static readonly List<Room> rooms = new List<Room>();

    /// <summary>Round-trip time the cloud reports, in ms.</summary>
    public static int Ping = 30;

    /// <summary>RPCs whose targets include other players, as sent.</summary>
    public static readonly List<SentRpc> SentRPCs = new List<SentRpc>();

    /// <summary>What each local view wrote in its last OnPhotonSerializeView, by view id.</summary>
    public static readonly Dictionary<int, object[]> Written = new Dictionary<int, object[]>();

    internal static Room FindRoom(string name)
    {
        return rooms.FirstOrDefault(r => r.name == name);
    }

    /// <summary>Lists a room held by remote players in the lobby; the first of them is its master client.</summary>
    public static Room AddRemoteRoom(string name, int maxPlayers, Hashtable customProperties, int playerCount = 1)
    {
        Room r = new Room(name, maxPlayers, customProperties);
        for (int i = 0; i < playerCount; i++) r.players.Add(new PhotonPlayer(false, r.nextActorNr++, "Player" + (i + 1)));
        rooms.Add(r);
        return r;
    }

    /// <summary>A remote player joins the local player's room (or the given listed room); the local player's room gets OnPhotonPlayerConnected.</summary>
    public static PhotonPlayer AddRemotePlayer(string name, Hashtable customProperties = null, Room room = null)
    {
        Room r = room ?? PhotonNetwork.currentRoom;
        if (r == null) throw new System.InvalidOperationException("The local player is not in a room.");
        PhotonPlayer p = new PhotonPlayer(false, r.nextActorNr++, name);
        p.customProperties.Merge(customProperties);
        r.players.Add(p);
        if (r == PhotonNetwork.currentRoom) PhotonNetwork.Enqueue(() => PhotonNetwork.SendMonoMessage("OnPhotonPlayerConnected", p));
        return p;
    }

    /// <summary>A remote player leaves (or is dropped from) the local player's room.</summary>
    public static void RemovePlayer(PhotonPlayer p)
    {
        Room r = PhotonNetwork.currentRoom;
        if (r == null || !r.players.Contains(p)) return;
        bool wasMaster = r.MasterClient == p;
        r.players.Remove(p);
        PhotonNetwork.OnRemotePlayerLeft(p, wasMaster);
    }

    /// <summary>A remote view's update arrives: OnPhotonSerializeView reads these values.</summary>
    public static void FeedStream(PhotonView view, params object[] values)
    {
        view.Serialize(new PhotonStream(false, values), new PhotonMessageInfo(view.owner, PhotonNetwork.time, view));
    }

    /// <summary>An RPC from a remote player arrives on a local view.</summary>
    public static void ReceiveRPC(PhotonView view, string methodName, PhotonPlayer sender, params object[] parameters)
    {
        PhotonNetwork.ExecuteRpc(view, methodName, sender, parameters);
    }

    /// <summary>Empties the cloud and the local clients (PUN and Chat), for a fresh test.</summary>
    public static void Reset()
    {
        rooms.Clear();
        SentRPCs.Clear();
        Written.Clear();
        Ping = 30;
        PhotonNetwork.ResetClient();
        ExitGames.Client.Photon.Chat.ChatClient.ResetCloud();
    }
}
