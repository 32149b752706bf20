// Stand-in for the Photon cloud (PUN and Chat servers) living in the process; its public static calls are the host's part: remote players, rooms, streams and RPCs that tests bring in.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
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

    /// <summary>Base URL of the app's webhooks (a setting of the Photon app, the host's part). When set, the cloud posts
    /// GameCreate, GameJoin, GameLeave, GameClose and webForward GameProperties there in the shape Photon posts them.</summary>
    public static string WebHooksUrl;

    static readonly System.Net.Http.HttpClient webHooks = new System.Net.Http.HttpClient();

    // Photon's JSON keeps a double a double ("1.0"), as the game's casts of the forwarded properties expect.
    class DoubleAsDouble : System.Text.Json.Serialization.JsonConverter<double>
    {
        public override double Read(ref System.Text.Json.Utf8JsonReader reader, Type type, System.Text.Json.JsonSerializerOptions options) { return reader.GetDouble(); }
        public override void Write(System.Text.Json.Utf8JsonWriter writer, double value, System.Text.Json.JsonSerializerOptions options)
        {
            string text = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
            writer.WriteRawValue(text.Contains('.') || text.Contains('E') ? text : text + ".0");
        }
    }

    static readonly System.Text.Json.JsonSerializerOptions webHookJson = new System.Text.Json.JsonSerializerOptions { Converters = { new DoubleAsDouble() } };

    internal static void WebHook(string path, RoomInfo r, PhotonPlayer actor, Hashtable properties = null)
    {
        if (string.IsNullOrEmpty(WebHooksUrl)) return;
        Func<Hashtable, Dictionary<string, object>> plain = h => h.ToDictionary(kv => kv.Key.ToString(), kv => kv.Value);
        var body = new Dictionary<string, object> { ["AppId"] = "", ["AppVersion"] = "", ["Region"] = "eu", ["GameId"] = r.name, ["Type"] = path.Substring(4) };
        if (actor != null) { body["ActorNr"] = actor.ID; body["UserId"] = actor.name; body["Nickname"] = actor.name; }
        if (path == "GameCreate") body["CreateOptions"] = new Dictionary<string, object> { ["MaxPlayers"] = r.maxPlayers, ["LobbyType"] = 0, ["CustomProperties"] = plain(r.customProperties) };
        if (path == "GameProperties") { body["Type"] = "Game"; body["Properties"] = plain(properties); }
        if (path == "GameClose") body["ActorCount"] = r.playerCount;
        try { webHooks.PostAsync(WebHooksUrl.TrimEnd('/') + "/" + path, new System.Net.Http.StringContent(System.Text.Json.JsonSerializer.Serialize(body, webHookJson), System.Text.Encoding.UTF8, "application/json")).Wait(); }
        catch (AggregateException e) { Debug.LogWarning("webhook " + path + " failed: " + e.InnerException?.Message); }
    }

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
        for (int i = 0; i < playerCount; i++) WebHook(i == 0 ? "GameCreate" : "GameJoin", r, r.players[i]);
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
        WebHook("GameJoin", r, p);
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
        WebHook("GameLeave", r, p);
        PhotonNetwork.OnRemotePlayerLeft(p, wasMaster);
    }

    /// <summary>A remote view's update arrives: OnPhotonSerializeView reads these values.</summary>
    public static void FeedStream(PhotonView view, params object[] values)
    {
        view.Serialize(new PhotonStream(false, values), new PhotonMessageInfo(view.owner, view));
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
        WebHooksUrl = null;
        PhotonNetwork.ResetClient();
        ExitGames.Client.Photon.Chat.ChatClient.ResetCloud();
    }
}
