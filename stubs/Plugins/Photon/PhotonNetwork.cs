// Stand-in for Photon PUN's PhotonNetwork: the local client of the in-process cloud (PhotonCloud); operations answer on a later frame through PUN's callbacks sent as messages.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public enum ClientState { PeerCreated, ConnectingToMasterserver, ConnectedToMaster, JoinedLobby, Joining, Joined, Leaving, Disconnecting, Disconnected }

public enum PhotonTargets { All, Others }

public enum CloudRegionCode { eu }

public static class PhotonNetwork
{
    public const int MAX_VIEW_IDS = 1000;

    static ClientState state = ClientState.PeerCreated;
    internal static Room currentRoom;
    static PhotonPlayer localPlayer = new PhotonPlayer(true, -1, string.Empty);
    internal static int levelPrefix;
    static int lastUsedViewSubId;
    internal static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    static readonly List<GameObject> instantiated = new List<GameObject>();
    static readonly List<Action> queue = new List<Action>();
    static PhotonHandler handler;

    /// <summary>While false, answers and callbacks wait (PUN pauses its incoming queue while a level loads).</summary>
    public static bool isMessageQueueRunning = true;

    public static PhotonPlayer player { get { return localPlayer; } }
    public static string playerName { get { return localPlayer.name; } set { localPlayer.name = value; } }
    public static ClientState connectionStateDetailed { get { return state; } }
    public static bool connected { get { return state == ClientState.ConnectedToMaster || state == ClientState.JoinedLobby || state == ClientState.Joining || state == ClientState.Joined || state == ClientState.Leaving; } }
    public static bool inRoom { get { return state == ClientState.Joined; } }
    public static Room room { get { return inRoom ? currentRoom : null; } }
    public static PhotonPlayer masterClient { get { return inRoom ? currentRoom.MasterClient : null; } }
    public static bool isMasterClient { get { return inRoom && currentRoom.MasterClient == localPlayer; } }
    public static PhotonPlayer[] playerList { get { return inRoom ? currentRoom.players.ToArray() : new PhotonPlayer[0]; } }
    /// <summary>Server time in seconds; the in-process server's clock is the engine's real time.</summary>
    public static double time { get { return Time.realtimeSinceStartup; } }
    public static int TimeInMilliSeconds { get { return (int)(time * 1000.0); } }

    public static int GetPing() { return connected ? PhotonCloud.Ping : 0; }
    public static void SetLevelPrefix(int prefix) { levelPrefix = prefix; }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (state != ClientState.PeerCreated && state != ClientState.Disconnected)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + state);
            return false;
        }
        state = ClientState.ConnectingToMasterserver;
        // This stub has no autoJoinLobby switch. It always sends OnConnectedToMaster and then
        // joins the lobby. In PUN, with autoJoinLobby on (its default), the lobby is joined
        // without OnConnectedToMaster. With it off, PUN sends OnConnectedToMaster and stays on the
        // master server.
        Enqueue(() =>
        {
            state = ClientState.ConnectedToMaster;
            SendMonoMessage("OnConnectedToPhoton");
            SendMonoMessage("OnConnectedToMaster");
            EnqueueJoinLobby();
        });
        return true;
    }

    static void EnqueueJoinLobby()
    {
        Enqueue(() =>
        {
            if (state != ClientState.ConnectedToMaster) return;
            state = ClientState.JoinedLobby;
            SendMonoMessage("OnJoinedLobby");
            SendMonoMessage("OnReceivedRoomListUpdate");
        });
    }

    public static void Disconnect()
    {
        if (state == ClientState.PeerCreated || state == ClientState.Disconnected || state == ClientState.Disconnecting) return;
        bool wasInRoom = currentRoom != null;
        state = ClientState.Disconnecting;
        Enqueue(() =>
        {
            if (wasInRoom) LeaveCurrentRoom();
            state = ClientState.Disconnected;
            if (wasInRoom) SendMonoMessage("OnLeftRoom");
            SendMonoMessage("OnDisconnectedFromPhoton");
        });
    }

    public static RoomInfo[] GetRoomList()
    {
        if (state != ClientState.JoinedLobby) return new RoomInfo[0];
        return PhotonCloud.rooms.Where(r => r.visible).Cast<RoomInfo>().ToArray();
    }

    /// <summary>
    /// propsToListInLobby is ignored here, so every custom room property shows in GetRoomList. In
    /// PUN only the listed keys reach the lobby's room list.
    /// </summary>
    public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
    {
        if (state != ClientState.JoinedLobby && state != ClientState.ConnectedToMaster)
        {
            Debug.LogError("CreateRoom failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
            return false;
        }
        if (string.IsNullOrEmpty(roomName)) roomName = Guid.NewGuid().ToString();
        ClientState back = state;
        state = ClientState.Joining;
        EnqueueAfterRoundTrip(() =>
        {
            if (PhotonCloud.FindRoom(roomName) != null)
            {
                state = back;
                SendMonoMessage("OnPhotonCreateRoomFailed", new object[] { (short)32766, "A game with the specified id already exist." });
                return;
            }
            Room r = new Room(roomName, maxPlayers, customRoomProperties) { visible = isVisible, open = isOpen };
            PhotonCloud.rooms.Add(r);
            EnterRoom(r);
            PhotonCloud.WebHook("GameCreate", r, localPlayer);
            SendMonoMessage("OnCreatedRoom");
            SendMonoMessage("OnJoinedRoom");
        });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (state != ClientState.JoinedLobby && state != ClientState.ConnectedToMaster)
        {
            Debug.LogError("JoinRoom failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
            return false;
        }
        ClientState back = state;
        state = ClientState.Joining;
        EnqueueAfterRoundTrip(() =>
        {
            Room r = PhotonCloud.FindRoom(roomName);
            string error = r == null ? "Game does not exist" : !r.open ? "Game closed" : r.playerCount >= r.maxPlayers && r.maxPlayers > 0 ? "Game full" : null;
            if (error != null)
            {
                state = back;
                SendMonoMessage("OnPhotonJoinRoomFailed", new object[] { (short)(r == null ? 32758 : 32764), error });
                return;
            }
            EnterRoom(r);
            PhotonCloud.WebHook("GameJoin", r, localPlayer);
            SendMonoMessage("OnJoinedRoom");
        });
        return true;
    }

    static void EnterRoom(Room r)
    {
        localPlayer.ID = r.nextActorNr++;
        r.players.Add(localPlayer);
        currentRoom = r;
        lastUsedViewSubId = 0;
        state = ClientState.Joined;
    }

    public static bool LeaveRoom()
    {
        if (!inRoom)
        {
            Debug.LogWarning("PhotonNetwork.LeaveRoom() failed: not in a room.");
            return false;
        }
        state = ClientState.Leaving;
        Enqueue(() =>
        {
            LeaveCurrentRoom();
            state = ClientState.ConnectedToMaster;
            SendMonoMessage("OnLeftRoom");
            EnqueueJoinLobby();
        });
        return true;
    }

    static void LeaveCurrentRoom()
    {
        if (currentRoom == null) return;
        currentRoom.players.Remove(localPlayer);
        PhotonCloud.WebHook("GameLeave", currentRoom, localPlayer);
        if (!currentRoom.players.Any()) { PhotonCloud.rooms.Remove(currentRoom); PhotonCloud.WebHook("GameClose", currentRoom, null); }
        currentRoom = null;
        localPlayer.ID = -1;
        foreach (GameObject go in instantiated.ToArray()) if (go != null) UnityEngine.Object.Destroy(go);
        instantiated.Clear();
    }

    /// <summary>The master client drops a player from the room; its networked objects go with it.</summary>
    public static bool CloseConnection(PhotonPlayer kickPlayer)
    {
        if (!isMasterClient) { Debug.LogError("CloseConnection: Only the masterclient can kick another player."); return false; }
        if (kickPlayer == null || kickPlayer.isLocal) return false;
        PhotonCloud.RemovePlayer(kickPlayer);
        return true;
    }

    internal static void OnRemotePlayerLeft(PhotonPlayer p, bool wasMaster)
    {
        foreach (PhotonView v in views.Values.ToArray())
            if (v != null && v.ownerId == p.ID) Destroy(v.gameObject);
        Enqueue(() =>
        {
            SendMonoMessage("OnPhotonPlayerDisconnected", p);
            if (wasMaster && inRoom) SendMonoMessage("OnMasterClientSwitched", currentRoom.MasterClient);
        });
    }

    public static int AllocateViewID()
    {
        int owner = localPlayer.ID < 0 ? 0 : localPlayer.ID;
        for (int i = 0; i < MAX_VIEW_IDS - 1; i++)
        {
            lastUsedViewSubId = lastUsedViewSubId % (MAX_VIEW_IDS - 1) + 1;
            int id = owner * MAX_VIEW_IDS + lastUsedViewSubId;
            PhotonView v;
            if (!views.TryGetValue(id, out v) || ((object)v != null && v == null)) return id;
        }
        throw new Exception("AllocateViewID() failed. User " + owner + " is out of subIds, as all viewIDs are used.");
    }

    /// <summary>Loads the prefab from Resources, gives its PhotonViews ids owned by the local player and sends OnPhotonInstantiate.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        if (!inRoom)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + state);
            return null;
        }
        GameObject prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("PhotonNetwork error: Could not Instantiate the prefab [" + prefabName + "]. Please verify you have this gameobject in a Resources folder.");
            return null;
        }
        PhotonView[] prefabViews = prefab.GetComponentsInChildren<PhotonView>(true);
        int[] ids = prefabViews.Select(v => AllocateViewIDFor(v)).ToArray();
        int[] old = prefabViews.Select(v => v.viewID).ToArray();
        for (int i = 0; i < prefabViews.Length; i++) prefabViews[i].SetIdWithoutRegistering(ids[i]);
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
        for (int i = 0; i < prefabViews.Length; i++) prefabViews[i].SetIdWithoutRegistering(old[i]);
        PhotonView[] goViews = go.GetComponentsInChildren<PhotonView>(true);
        for (int i = 0; i < goViews.Length && i < ids.Length; i++) { goViews[i].viewID = ids[i]; goViews[i].group = group; }
        instantiated.Add(go);
        go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(localPlayer, goViews.FirstOrDefault()), SendMessageOptions.DontRequireReceiver);
        return go;
    }

    static int AllocateViewIDFor(PhotonView v)
    {
        int id = AllocateViewID();
        views[id] = null; // reserved until the instance registers it
        return id;
    }

    public static void Destroy(PhotonView targetView)
    {
        if (targetView != null) Destroy(targetView.gameObject);
    }

    public static void Destroy(GameObject targetGo)
    {
        if (targetGo == null) return;
        foreach (PhotonView v in targetGo.GetComponentsInChildren<PhotonView>(true)) views.Remove(v.viewID);
        instantiated.Remove(targetGo);
        UnityEngine.Object.Destroy(targetGo);
    }

    /// <summary>Removes the buffered RPCs of a player. The targets used here (All, Others) are never buffered, so there is nothing to remove.</summary>
    public static void RemoveRPCs(PhotonPlayer targetPlayer)
    {
    }

    // ---- RPCs ----

    internal static void RPC(PhotonView view, string methodName, PhotonTargets target, PhotonPlayer targetPlayer, object[] parameters)
    {
        if (!inRoom)
        {
            Debug.LogError("RPC method '" + methodName + "' can't be sent: client is not in a room.");
            return;
        }
        bool local = targetPlayer != null ? targetPlayer.isLocal : target == PhotonTargets.All;
        bool others = targetPlayer != null ? !targetPlayer.isLocal : true;
        if (others)
            PhotonCloud.SentRPCs.Add(new PhotonCloud.SentRpc { viewID = view.viewID, methodName = methodName, target = targetPlayer != null ? (object)targetPlayer : target, parameters = parameters });
        if (local) ExecuteRpc(view, methodName, localPlayer, parameters);
    }

    internal static void ExecuteRpc(PhotonView view, string methodName, PhotonPlayer sender, object[] parameters)
    {
        parameters = parameters ?? new object[0];
        bool found = false;
        foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>())
        {
            for (Type t = mb.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName || !m.GetCustomAttributes(true).Any(a => a.GetType().Name == "PunRPC" || a.GetType().Name == "RPC" || a.GetType().Name == "RPCAttribute")) continue;
                    var ps = m.GetParameters();
                    bool withInfo = ps.Length == parameters.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
                    if (ps.Length != parameters.Length && !withInfo) continue;
                    bool match = true;
                    for (int i = 0; i < parameters.Length; i++)
                        if (parameters[i] != null ? !ps[i].ParameterType.IsInstanceOfType(parameters[i]) : ps[i].ParameterType.IsValueType) match = false;
                    if (!match) continue;
                    object[] args = withInfo ? parameters.Concat(new object[] { new PhotonMessageInfo(sender, view) }).ToArray() : parameters;
                    // As PUN does, an RPC that returns an IEnumerator runs as a coroutine of its component.
                    if (m.Invoke(mb, args) is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
                    found = true;
                }
            }
        }
        if (!found) Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) or @RPC(JS) property! Args: " + string.Join(", ", parameters.Select(p => p == null ? "null" : p.GetType().Name).ToArray()));
    }

    // ---- serialization: the local views' OnPhotonSerializeView writes at PUN's default 10 per second ----

    internal static void SerializeLocalViews()
    {
        if (!inRoom) return;
        foreach (PhotonView v in views.Values.ToArray())
        {
            if (v == null || !v.isMine || !v.gameObject.activeInHierarchy) continue;
            PhotonStream stream = new PhotonStream(true, null);
            v.Serialize(stream, new PhotonMessageInfo(localPlayer, v));
            if (stream.Count > 0) PhotonCloud.Written[v.viewID] = stream.ToArray();
        }
    }

    // ---- callbacks and the frame pump ----

    internal static void Enqueue(Action a)
    {
        if (handler == null)
        {
            GameObject go = new GameObject("PhotonMono");
            UnityEngine.Object.DontDestroyOnLoad(go);
            handler = go.AddComponent<PhotonHandler>();
        }
        queue.Add(a);
    }

    /// <summary>Room operations go on to the game server and back: they answer after two round trips (PhotonCloud.Ping).</summary>
    static void EnqueueAfterRoundTrip(Action a)
    {
        float due = Time.realtimeSinceStartup + 2 * PhotonCloud.Ping / 1000f;
        Action wait = null;
        wait = () => { if (Time.realtimeSinceStartup >= due) a(); else queue.Add(wait); };
        Enqueue(wait);
    }

    internal static void Dispatch()
    {
        if (!isMessageQueueRunning) return;
        Action[] batch = queue.ToArray();
        queue.Clear();
        foreach (Action a in batch) a();
    }

    /// <summary>Sends a PUN callback to every GameObject that has an active MonoBehaviour, as PUN does.</summary>
    internal static void SendMonoMessage(string methodName, params object[] parameters)
    {
        var targets = new HashSet<GameObject>();
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour)))
        {
            GameObject go = ((UnityEngine.MonoBehaviour)o).gameObject;
            if (!targets.Add(go)) continue;
            if (parameters != null && parameters.Length > 0) go.SendMessage(methodName, parameters.Length == 1 ? parameters[0] : parameters, SendMessageOptions.DontRequireReceiver);
            else go.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
        }
    }

    internal static void ResetClient()
    {
        state = ClientState.PeerCreated;
        currentRoom = null;
        localPlayer = new PhotonPlayer(true, -1, string.Empty);
        levelPrefix = 0;
        lastUsedViewSubId = 0;
        views.Clear();
        instantiated.Clear();
        queue.Clear();
        isMessageQueueRunning = true;
    }
}

/// <summary>PUN's per-frame pump: answers operations, delivers callbacks and serializes the local views.</summary>
public class PhotonHandler : UnityEngine.MonoBehaviour
{
    float nextSerialize;

    void Update()
    {
        PhotonNetwork.Dispatch();
        if (PhotonNetwork.isMessageQueueRunning && Time.realtimeSinceStartup >= nextSerialize)
        {
            nextSerialize = Time.realtimeSinceStartup + 0.1f;
            PhotonNetwork.SerializeLocalViews();
        }
    }
}
