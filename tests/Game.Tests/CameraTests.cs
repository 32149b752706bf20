using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

// Job J39 (cameras): the camera button, the nitro's camera, spectating other cars (ChangeTarget).
public class CameraTests : GameTest
{
    readonly List<string> log = new List<string>();

    public CameraTests()
    {
        GameManager.IsFullReplay = false;
        Application.logMessageReceived += (c, st, t) => { if (t == LogType.Exception) log.Add(c + "\n" + st); };
    }

    string Errors => string.Join("\n---\n", log.Distinct().TakeLast(8));

    static bool On(Behaviour b) => b.enabled;

    [Fact]
    public void J39_Cameras_ButtonCyclesNitroPullsBackSpectateFollowsOtherCars()
    {
        PlayerPrefs.SetInt("NOS", 1);
        PlayerPrefs.SetInt("ConsumedNos", 0);
        RaceTest.InARoom(new Hashtable { ["RoomType"] = "Free" });   // a hangout
        var scene = new RaceScene("Free Mode", main =>
        {
            new GameObject("NetworkLobby").AddComponent<NetworkLobby>();   // kept from the lobby scene
        }, "cams");
        GameSession s = scene.Session;
        CameraControl control = scene.Control;
        Assert.True(RunUntil(() => s.gameStarted && s.PlayerCar != null && control.Target == s.PlayerCar.transform, 30), Errors);

        // the intro hands the camera to the player's car, on the default camera
        Assert.Equal(s.PlayerCar.transform, control.Target);
        Assert.Equal(0, control.m_currCamera);
        Assert.Equal(new[] { true, false, false, false }, control.cameras.Select(On));

        // the camera button (NGUI button message to the camera rig) goes to the next camera
        GameObject button = scene.CameraButton;
        Assert.True(button.activeInHierarchy);
        button.SendMessage("OnClick");
        Assert.Equal(1, control.m_currCamera);
        Assert.Equal(new[] { false, true, false, false }, control.cameras.Select(On));
        button.SendMessage("OnClick");
        Assert.Equal(new[] { false, false, true, false }, control.cameras.Select(On));

        // the nitro pulls the camera back while it burns and lets it return
        scene.Main.SendMessage("NosButtonClicked");
        PlayerLoop.Run(0.5f);
        float early = scene.Cam.transform.localPosition.z;
        PlayerLoop.Run(1.45f);                               // the tank runs dry after 2 s: full pull
        Assert.InRange(early, -0.3f, -0.05f);
        Assert.InRange(scene.Cam.transform.localPosition.z, -0.6f, -0.5f);
        PlayerLoop.Run(5f);
        Assert.Equal(0f, scene.Cam.transform.localPosition.z, 3);

        // spectate: the button cycles the chase camera over the other players' cars, then back
        PhotonPlayer bob = PhotonCloud.AddRemotePlayer("Bob");
        PhotonPlayer cem = PhotonCloud.AddRemotePlayer("Cem");
        PhotonView main = scene.Main.GetComponent<PhotonView>();
        foreach (var (p, x) in new[] { (bob, -3), (cem, 3) })
            PhotonCloud.ReceiveRPC(main, "CreateRemoteCar", p, "LandCruiser", p.ID * PhotonNetwork.MAX_VIEW_IDS + 1, new Vector3(x, 0, 0), Vector3.forward, p.name, "us", "", "", "", "", "", "");
        Assert.True(RunUntil(() => NetworkRigidbody.Get(bob) != null && NetworkRigidbody.Get(cem) != null));
        ChangeTarget spectate = GUIManager.instance.ChangeTargetButton;
        Assert.True(spectate.gameObject.activeInHierarchy);   // shown after the Go in a hangout
        UILabel name = spectate.targetName;
        button.SendMessage("OnClick");                       // street camera (3) first
        Assert.Equal(3, control.m_currCamera);
        var order = UnityEngine.Object.FindObjectsOfType<NetworkRigidbody>().Where(c => c.gameObject != s.PlayerCar).ToArray();
        spectate.SendMessage("OnClick");
        Assert.Equal(order[0].transform, scene.Chase.target);
        Assert.Equal(CamSelection.CHASE_CAM, control.m_currCamera);
        Assert.Equal(order[0].owner.name, name.text);
        spectate.SendMessage("OnClick");
        Assert.Equal(order[1].transform, scene.Chase.target);
        Assert.Equal(order[1].owner.name, name.text);
        spectate.SendMessage("OnClick");                     // after the last: no target, and the
        PlayerLoop.Frame();                                  // next frame the street camera
        Assert.Null(scene.Chase.target);
        Assert.Equal("", name.text);
        Assert.Equal(CamSelection.STREET_CAM, control.m_currCamera);

        // a watched car that leaves the room: the label clears and the street camera takes over
        spectate.SendMessage("OnClick");
        Assert.Equal(CamSelection.CHASE_CAM, control.m_currCamera);
        PhotonCloud.RemovePlayer(order[0].owner);
        Assert.True(RunUntil(() => NetworkRigidbody.Get(order[0].owner) == null));
        PlayerLoop.Frame();
        Assert.Equal("", name.text);
        Assert.Equal(CamSelection.STREET_CAM, control.m_currCamera);
        Assert.Empty(log.Where(l => l.Contains("ChangeTarget")));
    }
}
