using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Job J35 (the power-ups besides NOS) and J36 (supply spawn and pick-up).
public class PowerUpTests : RaceTest
{
    // The records in the player's GameData log file, read with the game's own id table and Read.
    static List<ActionV0> LogRecords(string file)
    {
        var types = (Dictionary<ushort, Type>)typeof(GameData).GetField("types", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        byte[] bytes;
        using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) { var ms = new MemoryStream(); fs.CopyTo(ms); bytes = ms.ToArray(); }
        var r = new BinaryReader(new MemoryStream(bytes));
        var list = new List<ActionV0>();
        while (r.BaseStream.Position < bytes.Length)
        {
            var a = (ActionV0)Activator.CreateInstance(types[r.ReadUInt16()]);
            a.Read(r);
            list.Add(a);
        }
        return list;
    }

    [Fact]
    public void J35_PowerUps_EachHandlerUsesItsChargeOrTogglesAndTheCountsAreKept()
    {
        PlayerPrefs.SetString("car_body_model", "ShowCar");
        PlayerPrefs.SetInt("SMOKE", 2);
        PlayerPrefs.SetInt("EFFECT", 1);
        var scene = new RaceScene("Free Mode");
        var quit = new GameObject("QuitButton").AddComponent<GoToFirstScene>();
        Started(scene);
        GameSession s = scene.Session;
        GameObject main = scene.Main;
        var car = s.PlayerCar.GetComponent<CarControl>();
        var settings = s.PlayerCar.GetComponent<CarSettings>();
        Assert.Equal("2", Label(s.smokeButton));
        Assert.Equal("1", Label(s.effectsButton));

        // smoke: one charge, the gauge drains over 5 s and refills over 5 s
        main.SendMessage("SmokeButtonClicked");
        PlayerLoop.Frame();
        Assert.Equal("1", Label(s.smokeButton));
        Assert.True(s.smokeButton.icon_inuse.enabled);
        PlayerLoop.Run(2.5f);
        Assert.InRange(s.ppGuiSmoke.progress, 40, 60);
        PlayerLoop.Run(2.5f);
        Assert.InRange(s.ppGuiSmoke.progress, 0, 10);
        PlayerLoop.Run(5.5f);
        Assert.Equal(100, s.ppGuiSmoke.progress);
        Assert.True(s.smokeButton.icon.enabled);              // one left: enabled again

        // effect: the last charge, so the button is disabled while it plays
        main.SendMessage("EffectButtonClicked");
        PlayerLoop.Frame();
        Assert.Equal("0", Label(s.effectsButton));
        PlayerLoop.Run(1f);
        Assert.True(s.effectsButton.icon_inuse.enabled);
        Assert.InRange(s.ppGuiEffect.progress, 0, 90);       // its tank drains while it plays

        // siren, axle and vanish toggle the car and their buttons
        main.SendMessage("ToggleSiren");
        Assert.True(car.sirenOn);
        Assert.True(s.sirenButton.icon_inuse.enabled);
        main.SendMessage("ToggleAxle");
        Assert.Equal(2, settings.tractionAxle);
        main.SendMessage("ToggleAxle");
        Assert.Equal(0, settings.tractionAxle);
        main.SendMessage("ToggleVanish");
        Assert.False(car.visible);
        main.SendMessage("ToggleVanish");
        Assert.True(car.visible);

        // launch control: shown after a second standing still; held, the car is pinned; released, free
        PlayerLoop.Run(1.2f);
        Assert.True(s.launchButton.gameObject.activeSelf);
        main.SendMessage("LaunchPress");
        Assert.Equal((RigidbodyConstraints)90, s.PlayerCar.rigidbody.constraints);
        Assert.True(s.launchButton.icon_inuse.enabled);
        main.SendMessage("LaunchRelease");
        Assert.Equal((RigidbodyConstraints)0, s.PlayerCar.rigidbody.constraints);

        // slow motion: pausing offline runs its 5 s meter in real time; resumed, it refills
        main.SendMessage("PauseGame");
        Assert.Equal(0f, Time.timeScale);
        PlayerLoop.Run(1f);
        Assert.True(s.slowmoButton.icon_inuse.enabled, Errors);
        Assert.InRange(s.ppGuiSlow.progress, 1, 90);

        // every action went on the session's record
        var kinds = s.actions.Select(a => a.GetType()).ToList();
        foreach (var t in new[] { typeof(SmokeButtonAction), typeof(EffectButtonAction), typeof(SirenButtonAction), typeof(AxleButtonAction), typeof(VanishButtonAction), typeof(LaunchButtonAction), typeof(SlowButtonAction) })
            Assert.Contains(t, kinds);

        // quitting keeps the counts and the GameData log gets the uses
        quit.SendMessage("OnPress", true);
        Assert.Equal(1, PlayerPrefs.GetInt("ConsumedSmoke"));
        Assert.Equal(1, PlayerPrefs.GetInt("ConsumedEffect"));
        string file = Path.Combine(DataPath, ConfigFile.UserId + ".data");
        Assert.True(RunUntil(() => File.Exists(file) && LogRecords(file).OfType<SessionClosedByUserV0>().Any(), 10), Errors);
        var records = LogRecords(file);
        Assert.Single(records.OfType<SmokeUsedV0>());
        Assert.Single(records.OfType<EffectUsedV0>());
    }

    [Fact]
    public void J36_Supply_ButtonSpawnsAPickUpThatGivesTenNos()
    {
        PlayerPrefs.SetString("car_body_model", "ShowCar");
        PlayerPrefs.SetInt("NOS", 2);
        PlayerPrefs.SetString("supply_last_use", "0");
        InARoom();
        SupplySpawnPoint point = null;
        var scene = new RaceScene("Free Mode", main =>
        {
            point = new GameObject("SupplyPoint").AddComponent<SupplySpawnPoint>();
            point.prefab = "SupplyNos";
            point.transform.position = new Vector3(5, 0, 30);
        });
        GameSession s = scene.Session;
        Assert.True(RunUntil(() => s.PlayerCar != null && s.supplyLabel.text == "Ready", 30), Errors);
        Assert.True(s.supplyButton.collider.enabled);
        Assert.Equal("2", Label(s.nosButton));

        scene.Main.SendMessage("ToggleSupply");
        PlayerLoop.Frame();
        var item = Find<SupplySupportItem>();
        Assert.NotNull(item);
        Assert.Equal(point.transform.position, item.transform.position);
        Assert.False(s.supplyButton.collider.enabled);
        long used = long.Parse(PlayerPrefs.GetString("supply_last_use"));
        Assert.True(Math.Abs(used - NetworkLobby.ServerTime) < 5000);

        // the player's car drives into it: ten NOS, the "+10" banner, and it is gone for the room
        item.SendMessage("OnCollisionEnter", new Collision { collider = s.PlayerCar.transform.Find("Body/carcolider").GetComponent<Collider>() });
        PlayerLoop.Frame();
        Assert.Equal("12", Label(s.nosButton));
        Assert.True(scene.Input.add10NosEffect.activeSelf);
        Assert.True(Find<SupplySupportItem>() == null);
        PlayerLoop.Run(2.2f);
        Assert.False(scene.Input.add10NosEffect.activeSelf);
        Assert.True(s.actions.Any(a => a is SupplyButtonAction));
        Assert.DoesNotContain(log, l => l.Contains("Supply"));    // its recorded action steps on without a fault
    }

    // Online, a launch press goes to every peer through an RPC (this one included) and pausing starts
    // no slow motion (it is offline only); an effect with no charge left does nothing.
    [Fact]
    public void PowerUps_OnlineLaunchGoesThroughAnRpc_NoSlowMotionOnline_NoEffectWithoutACharge()
    {
        PlayerPrefs.SetString("car_body_model", "ShowCar");
        PlayerPrefs.SetInt("EFFECT", 1);
        PlayerPrefs.SetInt("ConsumedEffect", 1);
        InARoom();
        var scene = new RaceScene("Free Mode");
        GameSession s = scene.Session;
        Assert.True(RunUntil(() => s.PlayerCar != null && s.gameStarted, 30), Errors);

        scene.Main.SendMessage("LaunchPress");
        PlayerLoop.Frame();
        Assert.Contains(PhotonCloud.SentRPCs, r => r.methodName == "LaunchPress");
        Assert.Equal((RigidbodyConstraints)90, s.PlayerCar.rigidbody.constraints);
        scene.Main.SendMessage("LaunchRelease");
        PlayerLoop.Frame();
        Assert.Equal((RigidbodyConstraints)0, s.PlayerCar.rigidbody.constraints);

        scene.Main.SendMessage("PauseGame");                       // offline this would start slow motion
        PlayerLoop.Frame();
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain(s.actions, a => a is SlowButtonAction);

        Assert.Equal("0", Label(s.effectsButton));
        scene.Main.SendMessage("EffectButtonClicked");
        PlayerLoop.Run(0.5f);
        Assert.Equal("0", Label(s.effectsButton));
        Assert.True(s.effectsButton.icon_d.enabled);
        Assert.False(s.effectsButton.icon_inuse.enabled);          // nothing played
    }
}
