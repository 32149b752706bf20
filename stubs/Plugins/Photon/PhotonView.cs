// Stand-in for Photon PUN's PhotonView, Photon.MonoBehaviour, PhotonStream, PhotonMessageInfo, PunRPC, PhotonPingManager and the GetPhotonView() extension.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

/// <summary>Declared by the lobby's region search; the in-process cloud has no regions to ping.</summary>
public class PhotonPingManager { }

public class PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly PhotonView photonView;

    internal PhotonMessageInfo(PhotonPlayer sender, PhotonView view)
    {
        this.sender = sender;
        photonView = view;
    }
}

public class PhotonStream
{
    readonly bool write;
    readonly List<object> data = new List<object>();
    int readPos;

    internal PhotonStream(bool write, object[] incomingData)
    {
        this.write = write;
        if (incomingData != null) data.AddRange(incomingData);
    }

    public bool isWriting { get { return write; } }
    public bool isReading { get { return !write; } }
    public int Count { get { return data.Count; } }

    public object[] ToArray() { return data.ToArray(); }

    public void Serialize(ref Vector3 obj) { if (write) data.Add(obj); else obj = (Vector3)data[readPos++]; }
    public void Serialize(ref int obj) { if (write) data.Add(obj); else obj = (int)data[readPos++]; }
    public void Serialize(ref float obj) { if (write) data.Add(obj); else obj = (float)data[readPos++]; }
}

public class PhotonView : Photon.MonoBehaviour
{
    int viewIdField;
    internal int ownerId;
    public int group;
    int prefixField = -1;

    public int viewID
    {
        get { return viewIdField; }
        set
        {
            if (viewIdField != 0 && PhotonNetwork.views.TryGetValue(viewIdField, out PhotonView old) && (object)old == this) PhotonNetwork.views.Remove(viewIdField);
            SetIdWithoutRegistering(value);
            if (value != 0) PhotonNetwork.views[value] = this;
        }
    }

    internal void SetIdWithoutRegistering(int id)
    {
        viewIdField = id;
        ownerId = id / PhotonNetwork.MAX_VIEW_IDS;
    }

    public int prefix
    {
        get { return prefixField == -1 ? PhotonNetwork.levelPrefix : prefixField; }
        set { prefixField = value; }
    }

    public bool isMine
    {
        get { return (ownerId == PhotonNetwork.player.ID) || (ownerId == 0 && PhotonNetwork.isMasterClient); }
    }

    public PhotonPlayer owner
    {
        get
        {
            if (PhotonNetwork.room == null) return null;
            foreach (PhotonPlayer p in PhotonNetwork.room.players) if (p.ID == ownerId) return p;
            return null;
        }
    }

    void Awake()
    {
        if (viewIdField != 0) viewID = viewIdField;
    }

    void OnDestroy()
    {
        if (PhotonNetwork.views.TryGetValue(viewIdField, out PhotonView v) && (object)v == this) PhotonNetwork.views.Remove(viewIdField);
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.RPC(this, methodName, target, null, parameters);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        PhotonNetwork.RPC(this, methodName, PhotonTargets.Others, targetPlayer, parameters);
    }

    /// <summary>Calls OnPhotonSerializeView on every component of the object that has one.</summary>
    internal void Serialize(PhotonStream stream, PhotonMessageInfo info)
    {
        // PUN calls only the view's observed components, and only when its synchronization is not
        // off. This stub has no observed list, so every component with the method writes.
        foreach (UnityEngine.MonoBehaviour mb in GetComponents<UnityEngine.MonoBehaviour>()) CallSerialize(mb, stream, info);
    }

    static void CallSerialize(Component c, PhotonStream stream, PhotonMessageInfo info)
    {
        var m = c.GetType().GetMethod("OnPhotonSerializeView", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
        if (m != null) m.Invoke(c, new object[] { stream, info });
    }
}

public static class GameObjectExtensions
{
    public static PhotonView GetPhotonView(this GameObject go)
    {
        return go.GetComponent<PhotonView>();
    }
}
