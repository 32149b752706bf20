using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Jobs J34-J41: football, power-ups, portal and supply, style events, replay, cameras, game over, radio.
public class ModesTests : RaceTest
{
    // Drives the player car along z at 10 units a second of session time.
    static void Drive(GameSession s, float seconds)
    {
        for (float t = 0; t < seconds; t += Time.deltaTime > 0 ? Time.deltaTime : 0.02f)
        {
            s.PlayerCar.transform.position = new Vector3(0, 0, 10 * s.CurrentTime);
            PlayerLoop.Frame();
        }
    }

    static bool RealTime(Func<bool> done, float maxSeconds)
    {
        var sw = System.Diagnostics.Stopwatch.StartNew();
        while (!done())
        {
            if (sw.Elapsed.TotalSeconds > maxSeconds) return false;
            PlayerLoop.Frame();
            System.Threading.Thread.Sleep((int)(PlayerLoop.FrameStep * 1000));
        }
        return true;
    }

    // Names the replay in the enter-name dialog and presses OK.
    static void EnterName(string name)
    {
        Find<MessageInput>().SendMessage("OnInput", name);
        Find<Message>().Buttons[0].SendMessage("OnPress", true);
        PlayerLoop.Frame();
    }

    [Fact]
    public void J35_Nos_UsesOneChargeDrainsAndRefillsTheGauge()
    {
        PlayerPrefs.SetInt("NOS", 3);
        PlayerPrefs.SetInt("ConsumedNos", 1);
        var scene = new RaceScene("Free Mode");
        Started(scene);
        GameSession s = scene.Session;
        Assert.Equal("2", Label(s.nosButton));
        Assert.NotNull(s.PlayerCar.transform.Find("nostank/NOS_kit(Clone)"));   // the kit is fitted while boosts are left

        scene.Main.SendMessage("NosButtonClicked");
        PlayerLoop.Frame();
        Assert.Equal("1", Label(s.nosButton));
        PlayerLoop.Run(1f);
        Assert.InRange(s.ppGuiNos.progress, 40, 60);   // drains over 2 s
        PlayerLoop.Run(1f);
        Assert.InRange(s.ppGuiNos.progress, 0, 10);
        PlayerLoop.Run(1.25f);
        Assert.InRange(s.ppGuiNos.progress, 40, 60);   // refills over 2.5 s
        PlayerLoop.Run(2f);
        Assert.Equal(100, s.ppGuiNos.progress);
        Assert.True(s.nosButton.icon.enabled);
    }

    // The stock is purchased less consumed; a use is allowed down to none left, but at quit
    // RegisterStats keeps an item's usage only while it stays within what was bought.
    [Fact]
    public void RegisterStats_KeepsOnlyUsageWithinWhatWasBought()
    {
        PlayerPrefs.SetInt("NOS", 1);
        PlayerPrefs.SetInt("ConsumedNos", 1);
        PlayerPrefs.SetInt("SMOKE", 2);
        var scene = new RaceScene("Free Mode");
        var quit = new GameObject("QuitButton").AddComponent<GoToFirstScene>();
        Started(scene);
        GameSession s = scene.Session;
        Assert.Equal("0", Label(s.nosButton));
        Assert.Equal("2", Label(s.smokeButton));

        scene.Main.SendMessage("SmokeButtonClicked");    // smoke waits while a boost runs, so first
        scene.Main.SendMessage("NosButtonClicked");
        PlayerLoop.Frame();
        Assert.Equal("1", Label(s.smokeButton));
        quit.SendMessage("OnPress", true);

        Assert.Equal(1, PlayerPrefs.GetInt("ConsumedNos"));    // 2 used of 1 bought: discarded
        Assert.Equal(1, PlayerPrefs.GetInt("ConsumedSmoke"));  // 1 of 2: kept
        Assert.True(RunUntil(() => Application.loadedLevelName == NetworkChecker.sceneToLoad));
    }

    [Fact]
    public void J40_GameOver_RegistersStatsAndPostsThemToTheServer()
    {
        Social.localUser.Authenticate(null);
        PlayerPrefs.SetInt("EFFECT", 2);
        var items = new GameObject("itemsDesc").AddComponent<ItemsDesc>();   // the level's cone catalogue
        items.items = new[] { new ItemsDesc.allItems { name = "Easy", itemObject = new GameObject("ConeModel"), itemkeyValue = 2 } };
        var scene = new RaceScene("Time Trial");
        Started(scene);
        scene.Main.SendMessage("EffectButtonClicked");
        PlayerLoop.Frame();
        Assert.Equal("1", Label(scene.Session.effectsButton));

        Assert.True(RunUntil(() => scene.Session.gameOverLabel.gameObject.activeSelf, 60), Errors);
        Assert.Equal(1, PlayerPrefs.GetInt("ConsumedEffect"));
        // from here frames run at the pace of real time, as on a device, so the game's log writer
        // thread (which works in real time) has written the session before the upload reads it
        Assert.True(RealTime(() => Server.RequestsTo("PostGameData").Count == 1, 10), Errors);
        Assert.Equal(ConfigFile.UserId, Server.RequestsTo("PostGameData")[0].Field("user"));
    }

    [Fact]
    public void J38_Replay_SavedToASlotReadsBackAndSeeksTheCar()
    {
        RaceScene scene = null;
        Application.SceneLoading += level => { if (level == "Arena1") scene = new RaceScene("Free Mode"); };
        Application.LoadLevel("Arena1");
        PlayerLoop.Frame();
        Started(scene);
        GameSession s = scene.Session;
        float t0 = s.CurrentTime;
        scene.Main.SendMessage("doHandbrake", true);
        Drive(s, 2f);

        var open = new GameObject("ReplayButton").AddComponent<CreateGuiButton>();
        open.gui = "ReplayHistory";
        open.SendMessage("OnClick");
        PlayerLoop.Frame();
        ReplayHistoryItem slot0 = Find<ReplayHistory>().items[1];   // row 0 is the list's top spacer
        slot0.replaceButton.SendMessage("OnClick");
        EnterName("First run");
        GameSessionData recorded = s.Snapshot;
        recorded.name = "First run";

        GameSessionData saved = GameManager.GetReplaies()[0];
        Assert.Equal("First run", saved.name);
        Assert.Equal(recorded.Write(), saved.Write());
        Assert.NotNull(saved.GetFirstAction<CarStateAction>());
        Assert.True(saved.GetPeriod() > s.CurrentTime - 0.1f);
        Assert.Equal("First run", slot0.replayName.text);

        // overwrite asks first, then takes the new name; delete empties the slot
        Drive(s, 0.5f);
        slot0.replaceButton.SendMessage("OnClick");
        Find<Message>().Buttons[0].SendMessage("OnPress", true);
        PlayerLoop.Frame();
        EnterName("Second run");
        Assert.Equal(new[] { "Second run" }, GameManager.GetReplaies().Where(r => r != null).Select(r => r.name));
        slot0.deleteButton.SendMessage("OnClick");
        Find<Message>().Buttons[0].SendMessage("OnPress", true);
        PlayerLoop.Frame();
        Assert.All(GameManager.GetReplaies(), r => Assert.Null(r));
        Assert.False(File.Exists(Path.Combine(DataPath, "replay0.dat")));

        // saved again into the empty slot (no confirmation), then played in the replay's own scene, sought forward and back
        slot0.replaceButton.SendMessage("OnClick");
        EnterName("Third run");
        slot0.playButton.SendMessage("OnClick");
        Assert.True(RunUntil(() => scene.Session != s && scene.Session.PlayerCar != null, 5));
        GameSession r = scene.Session;
        GameManager.Seek(t0 + 1.5f);
        Assert.Equal(10 * (t0 + 1.5f), r.PlayerCar.transform.position.z, 0.5f);
        GameManager.Seek(t0 + 0.6f);
        Assert.Equal(10 * (t0 + 0.6f), r.PlayerCar.transform.position.z, 0.5f);
        Assert.Equal(1f, r.PlayerCar.GetComponent<CarControl>().handbrakeInput);   // the handbrake held while driving
    }

    [Fact]
    public void J36_Portal_ReadyButtonPlacesAPairThatTeleportsTheCar()
    {
        PlayerPrefs.SetString("car_body_model", "ShowCar");
        var scene = new RaceScene("Free Mode", main => new GameObject("PortalSpawner").AddComponent<PortalSpawner>());
        Started(scene);
        GameSession s = scene.Session;
        PlayerLoop.Run(1.1f);
        Assert.True(s.portalButton.activeSelf);
        Assert.Equal("Ready", s.portalLabel.text);
        Assert.Equal(100, s.portalProgress.progress);

        scene.Main.SendMessage("TogglePortal");
        PlayerLoop.Run(1.1f);
        var enter = Find<PortalEnter>();
        var exit = Find<PortalExit>();
        Assert.NotNull(enter);
        Assert.Equal("", s.portalLabel.text);                // busy while a portal stands
        Assert.False(s.portalButton.collider.enabled);

        enter.SendMessage("OnTriggerEnter", s.PlayerCar.transform.Find("Body/carcolider").GetComponent<Collider>());
        Assert.Equal(exit.spawnPoint.position, s.PlayerCar.transform.position);
        PlayerLoop.Run(1.1f);
        Assert.Null(Find<PortalEnter>());
        Assert.Equal("Ready", s.portalLabel.text);
    }

    // Online, the portal refills over portalRefillTime from its last use; when the clock says it is
    // full the server's time is fetched again, and a server that disagrees keeps it locked.
    [Fact]
    public void PortalAndSupplyCooldowns_AreCheckedAgainstTheServerTime()
    {
        PlayerPrefs.SetString("car_body_model", "ShowCar");
        long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        PlayerPrefs.SetString("portal_last_use", (now - (GameSession.portalRefillTime + 60) * 1000L).ToString());
        PlayerPrefs.SetString("supply_last_use", now.ToString());
        Server.Settings["ClockOffsetMs"] = -3600000L;   // the server is an hour behind this device
        InARoom();
        var scene = new RaceScene("Free Mode", main => { new GameObject("PortalSpawner").AddComponent<PortalSpawner>(); new GameObject("SupplyPoint").AddComponent<SupplySpawnPoint>(); });
        GameSession s = scene.Session;
        // the device clock says the portal is full, so the server is asked before it opens
        Assert.True(RunUntil(() => log.Any(l => l.StartsWith("Hack detected")), 10), Errors);
        Assert.Single(Server.RequestsTo("get_server_time.jsp"));
        PlayerLoop.Run(1.1f);
        Assert.StartsWith("0:59:", s.portalLabel.text);    // an hour left by the server's clock
        Assert.False(s.portalButton.collider.enabled);
        // a supply used now by the device is still ahead of the server's clock: it counts down
        Assert.StartsWith("8:59:", s.supplyLabel.text);
        Assert.False(s.supplyButton.collider.enabled);

        // the supply is ready only once a full refill has passed on the server's clock
        Server.Settings["ClockOffsetMs"] = GameSession.supplyRefillTime * 1000L - 60000L;
        s.StartCoroutine(NetworkLobby.getServerTime());
        Assert.True(RunUntil(() => NetworkLobby.ServerTime - now > 3600000L));
        PlayerLoop.Run(1.1f);
        Assert.StartsWith("0:", s.supplyLabel.text);
        Assert.False(s.supplyButton.collider.enabled);
        Server.Settings["ClockOffsetMs"] = GameSession.supplyRefillTime * 1000L;
        s.StartCoroutine(NetworkLobby.getServerTime());
        Assert.True(RunUntil(() => NetworkLobby.ServerTime - now >= GameSession.supplyRefillTime * 1000L));
        PlayerLoop.Run(1.1f);
        Assert.Equal("Ready", s.supplyLabel.text);
        Assert.True(s.supplyButton.collider.enabled);
    }

    [Fact]
    public void J41_Radio_CyclesLoopMuteNextSavedAndTheCarSpeakerTakesOver()
    {
        var scene = new RaceScene("Free Mode");
        Started(scene);
        var radioGo = new GameObject("Radio");
        radioGo.SetActive(false);
        var music = radioGo.AddComponent<AudioSource>();
        var icon = new GameObject("Icon"); icon.transform.parent = radioGo.transform;
        var iconTex = icon.AddComponent<UITextureDynamic>();
        var radio = radioGo.AddComponent<RadioChanger>();
        radio.audios = new[] { "Song1", "Song2" };
        radioGo.SetActive(true);
        PlayerLoop.Frame();
        Assert.True(music.isPlaying);
        Assert.Equal("Song1", music.clip.name);

        radioGo.SendMessage("OnClick");                    // playing -> loop
        PlayerLoop.Frame();
        Assert.True(music.loop);
        Assert.Equal("music_loop", iconTex.File);
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedRadio_Loop"));
        radioGo.SendMessage("OnClick");                    // loop -> mute
        PlayerLoop.Frame();
        Assert.False(music.isPlaying);
        Assert.Equal("MuteIcon", iconTex.File);
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedRadio_Mute"));
        radioGo.SendMessage("OnClick");                    // mute -> next track
        PlayerLoop.Frame();
        Assert.Equal("Song2", music.clip.name);
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedRadio"));
        Assert.Equal(0, PlayerPrefs.GetInt("SelectedRadio_Mute"));

        // the player's car speaker: a tap plays its song and mutes the radio; another tap stops it
        var slam = scene.Session.PlayerCar.GetComponentInChildren<SlamJam>();
        Assert.False(slam.audiosrc.isPlaying);
        slam.SendMessage("OnMouseDown");
        PlayerLoop.Frame();
        Assert.Equal("dubstep", slam.audiosrc.clip.name);
        Assert.True(slam.audiosrc.isPlaying && slam.speaker.activeSelf);
        Assert.False(music.isPlaying);
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedRadio_Mute"));
        slam.SendMessage("OnMouseDown");
        PlayerLoop.Frame();
        Assert.False(slam.audiosrc.isPlaying);
    }

    [Fact]
    public void J37_StyleEvents_BulbAndTigerShowBannersAndCountInGameData()
    {
        PlayerPrefs.SetString("car_body_model", "ShowCar");
        var scene = new RaceScene("Free Mode");
        Started(scene);
        GameSession s = scene.Session;
        var banner = s.styleGui.label;
        var picture = s.styleGui.texture;

        var bulb = new GameObject("Bulb").AddComponent<CollidableFXObject>();
        bulb.VibrateOnCollision = false;
        bulb.CollisionEffect = new GameObject("BulbBurst");
        PlayerLoop.Frame();
        bulb.SendMessage("OnTriggerEnter", s.PlayerCar.transform.Find("Body/carcolider").GetComponent<Collider>());
        PlayerLoop.Frame();
        Assert.Equal("x1", banner.text);
        Assert.Equal("bulbburst", picture.File);
        Assert.Null(Find<CollidableFXObject>());

        PlayerLoop.Run(2.5f);
        int xp = GameData.Current.MYXP;
        var window = s.PlayerCar.transform.Find("Tiger/LeftWindow").gameObject;
        window.SendMessage("OnMouseDown");
        Assert.Equal("tigerhits", picture.File);
        Assert.Equal(xp + 500, GameData.Current.MYXP);          // the first tiger ever is worth 500 XP
        Assert.Equal(new[] { "left_window_clicked" }, s.PlayerCar.GetComponentInChildren<Tiger>().Events);
        Assert.IsType<TigerInGameBehaviour>(s.PlayerCar.GetComponentInChildren<Tiger>().Behaviour);   // in a race, not the garage's
        s.PlayerCar.transform.Find("Tiger/RightWindow").gameObject.SendMessage("OnMouseDown");
        Assert.Equal(xp + 500, GameData.Current.MYXP);          // once a round
    }

    [Fact]
    public void J34_Football_GoalScoresForTheOtherTeamAndTheBallGoesBackToTheCentre()
    {
        PlayerPrefs.SetString("car_body_model", "ShowCar");
        InARoom();
        FootballGoal goal = null;
        GameObject goalFx = null, area = null;
        UILabel red = null, blue = null;
        var scene = new RaceScene("Free Mode", main =>
        {
            var pitch = new GameObject("FootballGameController");
            var football = pitch.AddComponent<FootballGameController>();
            football.Players = new List<NetworkRigidbody>();
            football.CenterSpawn = new GameObject("CenterSpawn").transform;
            football.CenterSpawn.position = new Vector3(0, 0, 50);
            football.ScoreCard = new GameObject("ScoreCard");
            red = new GameObject("RedScore").AddComponent<UILabel>(); red.transform.parent = football.ScoreCard.transform;
            blue = new GameObject("BlueScore").AddComponent<UILabel>(); blue.transform.parent = football.ScoreCard.transform;
            goalFx = new GameObject("GoalEffect"); goalFx.SetActive(false);
            var g = new GameObject("RedGoal"); g.transform.position = new Vector3(0, 0, 100);
            goal = g.AddComponent<FootballGoal>();
            goal.Team = FootballTeam.Red; goal.goalEffect = goalFx; goal.disableGoalEffectAfter = 3;
            football.redGoal = goal;
            football.blueGoal = new GameObject("BlueGoal").AddComponent<FootballGoal>();
            football.blueGoal.Team = FootballTeam.Blue;
            var marker = new GameObject("GoalMarker").AddComponent<GoalMarker>();
            marker.redMarker = new GameObject("Red"); marker.redMarker.transform.parent = marker.transform;
            marker.blueMarker = new GameObject("Blue"); marker.blueMarker.transform.parent = marker.transform;
            area = new GameObject("FootballArea");
            area.AddComponent<FootballAreaTrigger>();
        });
        GameSession s = scene.Session;
        Assert.True(RunUntil(() => s.PlayerCar != null && NetworkBall.MyBall != null), Errors);
        PlayerLoop.Frame();
        var ball = NetworkBall.MyBall;
        Assert.Equal(new Vector3(0, 0, 50), ball.transform.position);
        Assert.True(PhotonNetwork.player.customProperties.ContainsKey("FootballTeam"));
        var carCollider = s.PlayerCar.transform.Find("Body/carcolider").GetComponent<Collider>();

        area.SendMessage("OnTriggerEnter", carCollider);          // the car drives onto the pitch
        Assert.True(FootballGameController.Instance.Players.Count == 1, Errors);
        ball.SendMessage("OnCollisionEnter", new Collision { collider = carCollider });
        goal.SendMessage("OnTriggerEnter", ball.GetComponent<Collider>());
        PlayerLoop.Frame();
        Assert.Equal(1, (int)PhotonNetwork.room.customProperties["BlueTeamScore"]);   // in the red goal: blue scores
        Assert.Equal("1", blue.text);
        Assert.Equal("0", red.text);
        Assert.Equal("goalscore", s.styleGui.texture.File);
        Assert.True(goalFx.activeSelf);
        Assert.False(ball.renderer.enabled);

        PlayerLoop.Run(4.2f);                                       // effect time, then a second more
        Assert.False(goalFx.activeSelf);
        Assert.True(ball.renderer.enabled);
        Assert.Equal(new Vector3(0, 0, 50), ball.transform.position);
    }

    [Fact]
    public void J39_Director_PausesFreesTheCameraPlaysSlowAndGivesItBack()
    {
        var scene = new RaceScene("Free Mode");
        Started(scene);
        GameSession s = scene.Session;
        var hud = GUIManager.instance.restoreObjects;

        scene.Main.SendMessage("ToggleDirectorMode");            // the director button
        PlayerLoop.Frame();
        Director director = Director.instance;
        Assert.NotNull(director);
        Assert.True(Director.IsVisible);
        Assert.True(Time.timeScale == 0f, Errors);               // offline the game stands still
        Assert.NotNull(scene.Rig.GetComponent<Rigidbody>());      // the camera flies free
        Assert.False(hud[0].activeSelf);

        // The view's own buttons: NGUI sends OnClick, or OnPress while a button is held, to visible ones only.
        Transform view = director.transform;
        void Press(string button) => view.Find(button).SendMessage("OnClick");
        static void Frames(int n) { for (int i = 0; i < n; i++) PlayerLoop.Frame(); }
        Press("gestureButton");                                   // the arrows instead of finger gestures
        GameObject left = view.Find("moveLeftButton").gameObject;
        Vector3 start = scene.Rig.transform.position;
        left.SendMessage("OnPress", true);                        // held: the camera flies left
        Frames(20);
        Vector3 moved = scene.Rig.transform.position - start;
        Assert.True(Vector3.Dot(moved, scene.Rig.transform.right) < -1f, moved + "\n" + Errors);
        left.SendMessage("OnPress", false);                       // released: it settles and stays
        Frames(90);
        Vector3 settled = scene.Rig.transform.position;
        Frames(30);
        Assert.True((scene.Rig.transform.position - settled).magnitude < 0.01f);

        Press("lookatButton");                                    // a toggle: look at the car, kept for next time
        Assert.True(view.Find("lookatButton/icon_d").gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefsWrapper.GetInt("DirectorShouldLookAt", 0));

        var effects = scene.Cam.GetComponent<EffectsManager>();
        Press("effectsPanel/dof");                                // depth of field, with its slider
        Assert.True(effects.fects[9].enabled);
        GameObject slider = view.Find("DOFsliderObject").gameObject;
        slider.SendMessage("OnPress", true);
        slider.GetComponent<UISlider>().sliderValue = 0.5f;
        slider.SendMessage("OnPress", false);
        Assert.Equal("15", view.Find("dofValueLabel").GetComponent<UILabel>().text);
        Assert.Equal(15f, scene.Cam.GetComponent<DepthOfFieldScatter>().focalLength);

        Press("timeXGui");                                        // half speed
        Assert.Equal("0.5x", view.Find("timeXGui/label").GetComponent<UILabelDynamic>().TextKey);
        Press("playpauseButton");
        Assert.Equal(0.5f, Time.timeScale);
        Assert.True(hud[0].activeSelf);

        scene.Main.SendMessage("ToggleDirectorMode");
        PlayerLoop.Frame();
        Assert.False(Director.IsVisible);
        Assert.True(Director.instance == null);                  // destroyed
        Assert.True(scene.Rig.GetComponent<Rigidbody>() == null);
        Assert.Equal(1f, Time.timeScale);                        // the slow motion ends with it
    }
}
