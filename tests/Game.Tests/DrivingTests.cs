using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static TrackWiring;

// Jobs J26-J33: driving, the free-mode and time-trial session, stunt scoring, dune, hill climb, lap race, path mode.
public class DrivingTests : GameTest
{
    // Errors and exceptions the game logs, but for the game's own cases: a first run's missing profile file, its
    // developer notes, the tyre reset before the car is made and the session's stunt readout in the frames before it.
    readonly List<string> log = new List<string>();
    static readonly string[] Notes = { "FileNotFoundException", "is this used", "check this", "not able to find car" };

    public DrivingTests()
    {
        GameManager.IsFullReplay = false;
        Application.logMessageReceived += (c, st, t) =>
        {
            if ((t != LogType.Exception && t != LogType.Error) || Notes.Any(c.Contains)) return;
            if (st.Contains("GameSession.Update()") && GameSession.instance?.PlayerCar == null) return;
            log.Add(c + "\n" + st);
        };
    }

    string Errors => string.Join("\n---\n", log.Distinct().Take(6));

    static UILabel XpLabel => GUIManager.instance.xpAnimation.GetComponentInChildren<UILabel>();

    // Starts the session and runs the fly-by and the 3-2-1-Go until the player may drive.
    RaceScene Started(string mode)
    {
        var scene = new RaceScene(mode, user: "driver");
        Assert.True(PlayerLoop.RunUntil(() => scene.Input.enableControls, 30));
        return scene;
    }

    // Runs frames for the given time, letting the host move the car before each.
    static void Drive(float seconds, Action<Transform> move)
    {
        GameObject car = GameSession.instance.PlayerCar;
        for (float t = 0; t < seconds; t += PlayerLoop.FrameStep)
        {
            move(car.transform);
            PlayerLoop.Frame();
        }
    }

    [Fact]
    public void J27_FreeSession_FlyByAndCountdownStartTheGame()
    {
        var scene = new RaceScene("Free Mode", user: "driver");
        PlayerLoop.Frame();
        PlayerLoop.Frame();
        GameSession s = scene.Session;
        PlayMakerProxy p = scene.Proxy;
        Assert.True(s.PlayerCar != null, Errors);
        Assert.Equal(Vector3.zero, s.PlayerCar.transform.position);
        foreach (Type t in new[] { typeof(Airborne), typeof(WheelieTime), typeof(DetectDonut), typeof(DriftCalculator), typeof(WallTapper) })
            Assert.NotNull(s.PlayerCar.GetComponent(t));
        Assert.IsType<SessionInitializeAction>(s.actions.First.Value);
        Assert.True(scene.Main.GetComponent<InitializeFreeMode>().enabled);
        Assert.False(scene.Input.enableControls);

        // The camera flies to the car (6 s), then 3, 2, 1, Go a second each.
        PlayerLoop.Run(3f);
        Assert.InRange(scene.Rig.transform.position.z, -50f, 50f);
        Assert.False(p.sprite3.activeSelf);
        Assert.True(PlayerLoop.RunUntil(() => p.sprite3.activeSelf, 5), Errors);
        Assert.Contains(s.actions, a => a is SessionStartAction);
        Assert.Equal(s.PlayerCar.transform.position, scene.Rig.transform.position);
        Assert.False(scene.Input.enableControls);
        Assert.True(PlayerLoop.RunUntil(() => p.sprite2.activeSelf, 2));
        Assert.True(PlayerLoop.RunUntil(() => p.sprite1.activeSelf, 2));
        Assert.True(PlayerLoop.RunUntil(() => p.spriteGo.activeSelf, 2));
        Assert.True(scene.Input.enableControls);
        Assert.True(log.Count == 0, Errors);
    }

    static void Skid(float value)
    {
        foreach (WheelVisualData w in GameSession.instance.PlayerCar.GetComponent<CarVisuals>().getWheelData()) w.skidValue = value;
    }

    static Rigidbody Body => GameSession.instance.PlayerCar.rigidbody;

    static string StyleText => GameSession.instance.styleGui.label.text;
    static string StylePicture => GameSession.instance.styleGui.texture.File;

    // Spins the car flat about its up axis at the given rate (degrees a second).
    static Action<Transform> Spin(float degreesPerSecond) => car =>
    {
        car.rigidbody.angularVelocity = new Vector3(0, degreesPerSecond * Mathf.Deg2Rad, 0);
        car.Rotate(new Vector3(0, degreesPerSecond * PlayerLoop.FrameStep, 0));
    };

    [Fact]
    public void J28_Stunts_DriftDonutAndAirTimeScoreAndShow()
    {
        var scene = Started("Free Mode");
        GameData data = GameData.Current;

        // A sideways slide at 25 m/s with the tyres skidding, held 3 s: the banner counts the drift time.
        Body.velocity = new Vector3(25, 0, 0);
        Skid(1);
        Drive(3f, _ => { });
        Assert.Equal("drifting2", StylePicture);
        Assert.InRange(float.Parse(StyleText), 2.9f, 3.1f);
        Body.velocity = Vector3.zero;
        Skid(0);
        PlayerLoop.Run(2.5f);

        // A full flat turn on the spot is a donut: first one ever, 500 XP.
        Drive(1.9f, Spin(200));
        Assert.Equal("car360", StylePicture);
        Assert.Equal("x1", StyleText);
        Assert.Equal("500XP", XpLabel.text);
        Assert.Equal(500, data.MYXP);
        Body.angularVelocity = Vector3.zero;
        PlayerLoop.Run(2.5f);

        // 2.5 s off the ground at speed: the first second is the take-off, 1.5 s is air time.
        Body.velocity = new Vector3(0, 0, 15);
        var control = scene.Session.PlayerCar.GetComponent<CarControl>();
        control.wheelFlOnGround = control.wheelFrOnGround = control.wheelRlOnGround = control.wheelRrOnGround = false;
        Drive(2.5f, _ => { });
        Assert.Equal("carair", StylePicture);
        control.wheelFlOnGround = control.wheelFrOnGround = control.wheelRlOnGround = control.wheelRrOnGround = true;
        PlayerLoop.Frame();
        Assert.InRange(data.AirTimeTotal, 1.4f, 1.6f);
        Assert.Equal(data.AirTimeTotal, data.AirTimeBest);

        // Scraping a wall at 55 m/s for a second: the side sensor turns red and the banner counts the tap.
        GameObject car = scene.Session.PlayerCar;
        var sensor = car.transform.Find("WallSensor");
        var wall = new GameObject("wall") { layer = LayerMask.NameToLayer("wall") }.AddComponent<SphereCollider>();
        Body.velocity = new Vector3(0, 0, 55);
        sensor.SendMessage("OnTriggerEnter", wall);
        PlayerLoop.Run(1f);
        Assert.Equal("carrise", StylePicture);
        Assert.InRange(float.Parse(StyleText), 0.8f, 1.0f);
        Assert.Equal(Color.red, sensor.renderer.material.color);
        sensor.SendMessage("OnTriggerExit", wall);
        PlayerLoop.Frame();
        Assert.Equal(Color.green, sensor.renderer.material.color);
        Assert.InRange(car.GetComponent<WallTapper>().totalTime, 0.8f, 1.0f);
        Body.velocity = Vector3.zero;

        // The tyre gauges: a front tyre worn to nothing bursts (first ever, 500 XP), the second burst adds 1.
        var gauges = new GameObject("CarHealthMobile");
        gauges.SetActive(false);
        foreach (string w in new[] { "WheelFL", "WheelFR", "WheelRL", "WheelRR" })
        {
            var g = new GameObject(w);
            g.transform.parent = gauges.transform;
            g.AddComponent<Animation>().clip = new AnimationClip { name = "Health" };
            var l = new GameObject("Label"); l.transform.parent = g.transform; l.AddComponent<UILabel>();
        }
        gauges.AddComponent<carBodyStatus>();
        gauges.SetActive(true);
        PlayerLoop.Frame();
        var control2 = car.GetComponent<CarControl>();
        control2.WheelFL.health = 40;
        PlayerLoop.Run(0.5f);
        Assert.Equal("40", gauges.transform.Find("WheelFL/Label").GetComponent<UILabel>().text);
        control2.WheelFL.health = 0;
        PlayerLoop.Run(0.5f);
        Assert.Equal(1000, data.MYXP);
        control2.WheelFR.health = 0;
        PlayerLoop.Run(0.5f);
        Assert.Equal(1001, data.MYXP);
        Assert.Equal("1XP", XpLabel.text);
        Assert.True(log.Count == 0, Errors);
    }

    static Collider CarCollider => GameSession.instance.PlayerCar.transform.Find("Colliders/carcolider").GetComponent<Collider>();

    // A climb as the level holds it: a manager with its enter, slope and top triggers, its banner and best-time labels.
    static T Climb<T>(string name) where T : MonoBehaviour
    {
        var go = new GameObject(name);
        go.SetActive(false);
        T manager = go.AddComponent<T>();
        Wire(manager);
        foreach (string f in new[] { "dunesGui", "raceGui" })
        {
            var banner = typeof(T).GetField(f)?.GetValue(manager) as TimedObject;
            if (banner != null) Style(banner.gameObject);
        }
        foreach (string f in new[] { "highscoreLabel", "nameLabel" })
        {
            var label = new GameObject(f); label.transform.parent = go.transform;
            typeof(T).GetField(f).SetValue(manager, new[] { label.AddComponent<UILabel>() });
        }
        go.SetActive(true);
        PlayerLoop.Frame();
        return manager;
    }

    static void Trigger(Component trigger, string message = "OnTriggerEnter") => trigger.SendMessage(message, CarCollider);

    [Fact]
    public void J30_DuneClimb_TimesTheRunAndShowsTheBest()
    {
        PlayerPrefsWrapper.SetString("playerName", "Ace");
        Started("Free Mode");
        var dune = Climb<DuneManager>("Dune");
        Assert.Equal("-", dune.highscoreLabel[0].text);

        Trigger(dune.enterTrigger);
        Trigger(dune.stayTrigger);
        Body.velocity = new Vector3(0, 3, 12);
        PlayerLoop.Run(1.5f);
        Assert.True(RelayGUIInput.instance.onDunes);
        Assert.Equal("duneclimb", dune.dunesGui.texture.File);
        Trigger(dune.exitTrigger);

        Assert.InRange(float.Parse(dune.highscoreLabel[0].text), 1.4f, 1.6f);
        Assert.Equal("Ace", dune.nameLabel[0].text);
        Assert.Equal(7, GameData.Current.MYXP);
        Assert.False(RelayGUIInput.instance.onDunes);

        // A slower run shows for 5 s, then the best comes back.
        Trigger(dune.enterTrigger);
        Trigger(dune.stayTrigger);
        PlayerLoop.Run(3.5f);
        Trigger(dune.exitTrigger);
        Assert.InRange(float.Parse(dune.highscoreLabel[0].text), 3.4f, 3.6f);
        Assert.Equal(9, GameData.Current.MYXP);
        PlayerLoop.Run(5.5f);
        Assert.Equal("-", dune.highscoreLabel[0].text);
        Assert.True(log.Count == 0, Errors);
    }

    [Fact]
    public void J31_HillClimb_TimesTheRunAndShowsThePath()
    {
        PlayerPrefsWrapper.SetString("playerName", "Ace");
        Started("Free Mode");
        var race = Climb<RaceManager>("Race");
        Assert.False(race.path.activeSelf);

        Trigger(race.enterTrigger);
        Trigger(race.stayTrigger);
        Assert.True(race.path.activeSelf);
        Assert.False(race.arrow.activeSelf);
        PlayerLoop.Run(2.5f);
        Assert.Equal("race", race.raceGui.texture.File);
        Trigger(race.exitTrigger);

        Assert.InRange(float.Parse(race.highscoreLabel[0].text), 2.4f, 2.6f);
        Assert.Equal("Ace", race.nameLabel[0].text);
        Assert.Equal(4, GameData.Current.MYXP);
        Assert.False(race.path.activeSelf);
        Assert.True(race.arrow.activeSelf);
        Assert.True(log.Count == 0, Errors);
    }

    [Fact]
    public void Climbs_TriggersOutOfOrderCancelTheRun()
    {
        Started("Free Mode");
        var dune = Climb<DuneManager>("Dune");
        var race = Climb<RaceManager>("Race");

        // Dune: reaching the top without the slope, going back to the start, or leaving the slope cancels.
        Trigger(dune.enterTrigger); Trigger(dune.exitTrigger);
        Trigger(dune.enterTrigger); Trigger(dune.stayTrigger); PlayerLoop.Run(1f); Trigger(dune.enterTrigger);
        Assert.False(RelayGUIInput.instance.onDunes);
        Trigger(dune.exitTrigger);
        Trigger(dune.enterTrigger); Trigger(dune.stayTrigger); PlayerLoop.Run(1f); Trigger(dune.stayTrigger, "OnTriggerExit");
        Trigger(dune.exitTrigger);
        Assert.Equal(0f, dune.timer);

        // Hill: the slope before the start does not start it; the top without the slope cancels.
        Trigger(race.stayTrigger);
        Assert.False(race.path.activeSelf);
        Trigger(race.enterTrigger); Trigger(race.exitTrigger);
        Trigger(race.stayTrigger);
        Assert.False(race.path.activeSelf);

        Assert.Equal("-", dune.highscoreLabel[0].text);
        Assert.Equal("-", race.highscoreLabel[0].text);
        Assert.Equal(0, GameData.Current.MYXP);
        Assert.True(log.Count == 0, Errors);
    }

    // The level's pickup catalogue: an "Easy" cone worth the given seconds.
    static void Cones(float value)
    {
        var go = new GameObject("itemsDesc");
        var desc = go.AddComponent<ItemsDesc>();
        desc.items = new[] { new ItemsDesc.allItems { name = "Easy", itemObject = new GameObject("ConeModel"), itemkeyValue = value } };
    }

    static GameObject Cone => UnityEngine.Object.FindObjectOfType<pickableObject>().gameObject;

    static void HitCone() => Cone.SendMessage("OnTriggerEnter", CarCollider);

    [Fact]
    public void J29_TimeTrial_ConesAddTimeUntilTheClockRunsOut()
    {
        Cones(2);
        var scene = Started("Time Trial");
        GameSession s = scene.Session;
        Assert.True(PlayerLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<pickableObject>() != null && Cone.GetComponent<Renderer>().enabled, 3), (UnityEngine.Object.FindObjectOfType<pickableObject>() != null) + " " + string.Join(",", s.actions.Select(a => a.GetType().Name)) + Errors);
        Assert.True(s.coneIcon.activeSelf);
        Assert.True(PlayerLoop.RunUntil(() => s.timeLeftLabel.text == "00:25", 10));
        Assert.Contains(s.cars, c => c.name == "Rival" && c.IsAI);   // the time trial's AI opponent

        Vector3 first = Cone.transform.position;
        HitCone();
        PlayerLoop.Frame();
        Assert.Equal(": 1", s.countLabel.text);
        Assert.Equal(1, PlayerPrefsWrapper.GetInt("ConeEasyCount"));
        Assert.NotEqual(first, Cone.transform.position);
        Assert.Equal("00:28", s.timeLeftLabel.text);   // a 2-second cone adds its value plus one

        Assert.False(s.isGameOver);
        Assert.True(PlayerLoop.RunUntil(() => s.isGameOver, 40));
        Assert.True(s.gameOverLabel.gameObject.activeSelf);

        // Restart: a new round from the fly-by, a fresh 30 s clock and no cones.
        scene.Main.SendMessage("ResetLevel");
        Assert.True(PlayerLoop.RunUntil(() => !s.isGameOver && s.gameStarted, 30), Errors);
        Assert.True(PlayerLoop.RunUntil(() => s.timeLeftLabel.text == "00:29", 3));
        Assert.Equal("", s.countLabel.text);
        Assert.Single(s.cars, c => c.name == "Rival");   // the opponent is kept, its creation first
        Assert.Equal(new[] { "CreateCarAction", "SessionInitializeAction" }, s.actions.Take(2).Select(a => a.GetType().Name));
        Assert.True(log.Count == 0, Errors);
    }

    // Point at a distance along the square lap (0,0,0) -> (0,0,100) -> (100,0,100) -> (100,0,0).
    static Vector3 OnLap(float d)
    {
        d = ((d % 400) + 400) % 400;
        if (d < 100) return new Vector3(0, 0, d);
        if (d < 200) return new Vector3(d - 100, 0, 100);
        if (d < 300) return new Vector3(100, 0, 300 - d);
        return new Vector3(400 - d, 0, 0);
    }

    static void Place(GameObject car, float d, float speed)
    {
        Vector3 ahead = OnLap(d + 1) - OnLap(d);
        car.transform.position = OnLap(d);
        car.transform.rotation = Quaternion.LookRotation(ahead);
        car.rigidbody.velocity = ahead.normalized * speed;
    }

    [Fact]
    public void J32_LapRace_FinishesWithFinesAndTheScoreFormula()
    {
        PlayerPrefsWrapper.SetString("car_body_model", "RaceCar");
        new GameObject("MAIN").AddComponent<CarMain>();
        new GameObject("cars");
        var spawns = new GameObject("spawnPoints");
        new GameObject("start").transform.parent = spawns.transform;
        var line = new GameObject("RacingLine");
        foreach (float w in new[] { 0f, 100f, 200f, 300f })
        {
            var wp = new GameObject("wp" + w);
            wp.transform.position = OnLap(w);
            wp.transform.parent = line.transform;
        }
        line.AddComponent<RacingLine>();
        var rsGo = new GameObject("racingSystem");
        rsGo.SetActive(false);
        var rs = rsGo.AddComponent<RacingSystem>();
        rs.requiredLapNumber = 1;
        rs.disableAtFinish = new GameObject[0];
        var hudGo = new GameObject("racingHUD");
        hudGo.transform.parent = rsGo.transform;
        new GameObject("UI Root (3D)").transform.parent = hudGo.transform;
        new GameObject("UI Root (2D)").transform.parent = hudGo.transform;
        var hud = hudGo.AddComponent<RacingHUD>();
        hud.racingSystem = rs;
        hud.shakingObjects = new GameObject[0];
        hud.speedoMaxSpeed = 200;
        Wire(hud);
        new GameObject("SelectedCar").AddComponent<SelectedCar2>();
        // Two AI opponents: one parked on the first straight, one running 60 m ahead of the player.
        GameObject parked = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("RaceCar"));
        GameObject rival = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("RaceCar"));
        Place(parked, 50, 0);
        Place(rival, 60, 0);
        // A speed camera (100 km/h) on the second straight; off-road sand beside the third.
        var cam = new GameObject("SpeedCamera");
        var speedCam = cam.AddComponent<SpeedCamera>();
        speedCam.speed = 100;
        speedCam.light = cam.AddComponent<Light>();
        speedCam.camera = cam.AddComponent<Camera>();
        var trigger = new GameObject("trigger");
        trigger.transform.parent = cam.transform;
        trigger.AddComponent<SpeedCameraTrigger>();
        var sand = new GameObject("sand") { layer = LayerMask.NameToLayer("Groundouter") };
        Physics.Register(sand.AddComponent<SphereCollider>(), new Bounds(new Vector3(100, -0.5f, 50), new Vector3(10, 1, 20)));
        rsGo.SetActive(true);
        PlayerLoop.Frame();

        GameObject car = GameObject.Find("cars").transform.GetChild(0).gameObject;
        Assert.Same(car.GetComponent<CarControl>(), GameObject.Find("MAIN").GetComponent<CarMain>().Cars[0]);
        Assert.False(car.GetComponent<CarControl>().enabled);
        PlayerLoop.Run(4f);   // the countdown
        Assert.True(car.GetComponent<CarControl>().enabled);

        // One lap at 40 m/s (144 km/h), backing up 5 m on the first straight; the rival keeps 60 m ahead.
        float d = 0;
        void Go(float to, float speed)
        {
            while ((speed > 0 ? d < to : d > to) && rs.finalScore == 0)
            {
                d += speed * PlayerLoop.FrameStep;
                Place(car, d, Mathf.Abs(speed));
                Place(rival, d + 60, 40);
                if (d > 150 && d < 152) trigger.SendMessage("OnTriggerEnter", car.transform.Find("Body").GetComponent<Collider>());
                PlayerLoop.Frame();
            }
        }
        Go(25, 40);
        Go(20, -10);
        Assert.True(rs.isInWrongWay);
        Go(500, 40);

        Assert.Equal(3, rs.aiCars.Count + 1);
        Assert.Equal(2, rs.finalOrder);
        Assert.Equal(1, rs.finalWrongWayCount);
        Assert.Equal(1, rs.finalOutOfTrackCount);
        Assert.Equal(1, rs.finalSpeedFinesCount);
        int expected = (int)((3 - 2 + 1) * 10000 - 100 - 10 - 100 - rs.finalTime * 10);
        Assert.Equal(expected.ToString(), hud.finalScoreValue.text);
        Assert.Equal("2", hud.finalPosLabel.text);
        Assert.InRange(rs.finalTime, 9f, 13f);
        Assert.True(log.Count == 0, Errors);
    }

    static void Hold(KeyCode key, float seconds)
    {
        Input.SetKey(key, true);
        PlayerLoop.Run(seconds);
    }

    static void Tap(KeyCode key)
    {
        Input.SetKey(key, true);
        PlayerLoop.Frame();
        Input.SetKey(key, false);
        PlayerLoop.Frame();
    }

    [Fact]
    public void J26_Drive_KeysButtonsAndDroneReachTheCar()
    {
        PlayerPrefsWrapper.SetString("ControlType", "Keyboard");
        new GameObject("HoverCem").AddComponent<HoverCem>();
        var scene = Started("Free Mode");
        RelayGUIInput input = scene.Input;
        var car = scene.Session.PlayerCar.GetComponent<CarControl>();

        // Keyboard, through the XInput key map: throttle ramps up over a second, steering eases to full lock.
        Hold(KeyCode.UpArrow, 0.5f);
        Assert.InRange(car.motorInput, 0.4f, 0.6f);
        Hold(KeyCode.LeftArrow, 1f);
        Assert.Equal(1f, car.motorInput);
        Assert.InRange(car.steerInput, -1f, -0.9f);
        Hold(KeyCode.Space, 0.1f);
        Hold(KeyCode.H, 0.1f);
        Assert.Equal(1f, car.handbrakeInput);
        Assert.True(car.honkHorn);
        Input.SetKey(KeyCode.Space, false); Input.SetKey(KeyCode.H, false); Input.SetKey(KeyCode.LeftArrow, false);
        bool lights = car.lightsOn;   // the car's own lights come on in a night scene
        Tap(KeyCode.L);
        Tap(KeyCode.F);
        Assert.Equal(!lights, car.lightsOn);
        Assert.True(car.flagOut);
        Assert.Equal(0f, car.handbrakeInput);
        Assert.False(car.honkHorn);

        // Airborne with stability on: no input reaches the car.
        car.wheelFlOnGround = car.wheelFrOnGround = car.wheelRlOnGround = car.wheelRrOnGround = false;
        PlayerLoop.Frame();
        Assert.Equal(0f, car.motorInput);
        car.wheelFlOnGround = car.wheelFrOnGround = car.wheelRlOnGround = car.wheelRrOnGround = true;
        Input.SetKey(KeyCode.UpArrow, false);

        // On-screen buttons (the joypad layout): accelerator power down a step, throttle, right, handbrake.
        input.SetControlType("Joypad");
        scene.Main.SendMessage("doAccelerateDown");
        scene.Main.SendMessage("doAccelerate", true);
        scene.Main.SendMessage("doTurnRight", true);
        scene.Main.SendMessage("doHandbrake", true);
        PlayerLoop.Run(1f);
        Assert.Equal("90%", GUIManager.instance.acceleratePowerLabel.text);
        Assert.Equal(0.9f, car.motorInput, 3);
        Assert.InRange(car.steerInput, 0.9f, 1f);
        Assert.Equal(1f, car.handbrakeInput);
        Assert.Equal("Joypad", PlayerPrefsWrapper.GetString("ControlType"));

        // Tilt (the accelerometer layout): the steering follows the device's roll.
        scene.Main.SendMessage("doTurnRight", false);
        input.SetControlType("Accelerometer");
        Input.acceleration = new Vector3(-0.4f, 0, 0);
        PlayerLoop.Run(1f);
        Assert.InRange(car.steerInput, -1f, -0.3f);
        Input.acceleration = new Vector3(0.4f, 0, 0);
        PlayerLoop.Run(1f);
        Assert.InRange(car.steerInput, 0.3f, 1f);

        // The drone drains a unit a second while up, and is saved when it lands.
        input.SendMessage("ToggleDroneMode");
        PlayerLoop.Run(10f);
        Assert.InRange(input.ppGuiDrone.progress, 89, 91);
        input.SendMessage("ToggleDroneMode");
        float left = PlayerPrefsWrapper.GetFloat("DroneBatteryLeft", 0);
        Assert.InRange(left, 89f, 91f);
        Assert.True(scene.Session.mainCamera.activeSelf);
        // On the ground it recharges a unit every 3 s.
        Assert.True(PlayerLoop.RunUntil(() => PlayerPrefsWrapper.GetFloat("DroneBatteryLeft", 0) > left, 5));
        Assert.True(log.Count == 0, Errors);
    }

    [Fact]
    public void Stunts_DriftGraceStraightSlidesHalfTurnsAndHopsDoNotScore()
    {
        var scene = Started("Free Mode");
        GameData data = GameData.Current;
        Func<DriftCalculator> drift = () => scene.Session.PlayerCar.GetComponent<DriftCalculator>();

        // Skidding while going straight, or sideways below 20 m/s, is no drift.
        Skid(1);
        Body.velocity = new Vector3(0, 0, 30);
        PlayerLoop.Run(1f);
        Body.velocity = new Vector3(15, 0, 0);
        PlayerLoop.Run(1f);
        Assert.NotEqual("drifting2", StylePicture);

        // A drift survives a 1.5 s grip gap and keeps counting; a 2 s gap ends it.
        Body.velocity = new Vector3(25, 0, 0);
        PlayerLoop.Run(1f);
        Skid(0);
        PlayerLoop.Run(1.5f);
        Skid(1);
        PlayerLoop.Run(1f);
        Assert.InRange(float.Parse(StyleText), 1.9f, 2.1f);
        Skid(0);
        PlayerLoop.Run(2.1f);
        Skid(1);
        PlayerLoop.Run(0.5f);
        Assert.InRange(float.Parse(StyleText), 0.4f, 0.6f);
        Skid(0);
        Body.velocity = Vector3.zero;
        PlayerLoop.Run(2.5f);

        // 270 degrees one way then back is no donut; a roll (spin about the car's length) neither.
        Drive(1.35f, Spin(200));
        Drive(1.35f, Spin(-200));
        Drive(2f, t => { t.rigidbody.angularVelocity = new Vector3(0, 0, 4); t.Rotate(new Vector3(0, 0, 230 * PlayerLoop.FrameStep)); });
        Assert.NotEqual("car360", StylePicture);

        // A hop under a second past the take-off is not logged.
        Body.angularVelocity = Vector3.zero;
        scene.Session.PlayerCar.transform.rotation = Quaternion.identity;
        Body.velocity = new Vector3(0, 0, 15);
        var control = scene.Session.PlayerCar.GetComponent<CarControl>();
        control.wheelFlOnGround = control.wheelFrOnGround = control.wheelRlOnGround = control.wheelRrOnGround = false;
        PlayerLoop.Run(1.8f);
        control.wheelFlOnGround = control.wheelFrOnGround = control.wheelRlOnGround = control.wheelRrOnGround = true;
        PlayerLoop.Frame();
        Assert.Equal(0f, data.AirTimeTotal);
        Assert.Equal(0, data.MYXP);
        Assert.True(log.Count == 0, Errors);
    }

    // The path menu of a level: a button for each path sending its name to the menu's LoadTrack, locked ones
    // showing their lock label.
    static GameObject PathMenu(string level)
    {
        var menu = new GameObject(level);
        menu.SetActive(false);
        var llp = menu.AddComponent<LoadLevelPath>();
        llp.paths = new[] { "Curve", "Zigzag", "Loop" }.Select(n =>
        {
            var b = new GameObject(n);
            b.transform.parent = menu.transform;
            b.AddComponent<UIButtonScale>();
            var message = b.AddComponent<UIButtonMessageParam>();
            message.enabled = false;
            message.target = menu; message.functionName = "loadTrackWithPath"; message.parameter = n;
            var lockLabel = new GameObject("LockLabel");
            lockLabel.transform.parent = b.transform;
            lockLabel.AddComponent<UILabel>().text = "LOCKED";
            return b;
        }).ToArray();
        menu.AddComponent<LoadTrack>().TrackName = level;
        menu.SetActive(true);
        PlayerLoop.Frame();
        return menu;
    }

    static string LockText(GameObject menu, string path) => menu.transform.Find(path + "/LockLabel").GetComponent<UILabel>().text;

    // A path on the track: its waypoints (a straight of 60 m along z at x), start marker and spawn point.
    static GameObject TrackPath(string name, float x)
    {
        var container = new GameObject(name);
        var path = new GameObject(name + " Path");
        path.transform.parent = container.transform;
        foreach (float z in new[] { 0f, 20f, 40f, 60f })
        {
            var wp = new GameObject("wp" + z);
            wp.transform.position = new Vector3(x, 0, z);
            wp.transform.parent = path.transform;
        }
        path.AddComponent<wayPointsPath>().pathDuration = 3;
        new GameObject("StartMarker").transform.parent = container.transform;
        var spawn = new GameObject("SpawnPoint");
        spawn.transform.position = new Vector3(x, 0, -5);
        spawn.transform.parent = container.transform;
        return container;
    }

    [Fact]
    public void J33_PathMode_ThePickedPathIsFollowedScoredAndUnlocksTheNext()
    {
        PlayerProgress.UnlockLevel("Telvabex_Zigzag Path_Status");   // Curve was finished on an earlier run
        GameObject menu = PathMenu("Telvabex");
        Assert.Equal("LOCKED", LockText(menu, "Loop"));
        menu.transform.Find("Zigzag").SendMessage("OnClick");
        PlayerLoop.Frame();
        Assert.Equal("Telvabex", Application.loadedLevelName);

        // The track: the session with the path system on MAIN, the three paths, the path follower and its HUD
        // with its continue button.
        var follower = new GameObject("PathPlayer");
        follower.SetActive(false);
        var follow = follower.AddComponent<playerFollowPath>();
        follow.paths = new[] { TrackPath("Curve", 0), TrackPath("Zigzag", 50), TrackPath("Loop", 100) };
        var hudGo = new GameObject("PathHUD");
        hudGo.SetActive(false);
        var hud = hudGo.AddComponent<pathFollowGUI>();
        hud.player = follow;
        var scene = new RaceScene("Free Mode", user: "driver");
        scene.Main.SetActive(false);   // MAIN as the scene file loads it, holding the path system
        var system = scene.Main.AddComponent<InitializeSystem>();
        system.pfPathScript = follow;
        Wire(system);
        scene.Main.SetActive(true);
        Wire(hud);
        var next = hud.continueButton.AddComponent<UIButtonMessage>();
        next.target = hudGo; next.functionName = "enableNextPath";
        follower.SetActive(true);
        hudGo.SetActive(true);
        Assert.True(PlayerLoop.RunUntil(() => scene.Input.enableControls, 30));
        Assert.Equal("Zigzag Path", hud.pathSprite.spriteName);

        // Drive the Zigzag path dead on its line at 15 m/s.
        GameObject car = scene.Session.PlayerCar;
        for (float z = -2; z < 62 && hud.finalScoreLabel.text == ""; z += 15 * PlayerLoop.FrameStep)
        {
            Place(car, 0, 15);
            car.transform.position = new Vector3(50.2f, 0, z);
            PlayerLoop.Frame();
        }
        float expected = Mathf.Round(follow.pathDuration / follow.duration * 100);
        Assert.Equal("Final Score: " + expected, hud.finalScoreLabel.text);
        Assert.Equal(expected, PlayerPrefsWrapper.GetFloat("Telvabex_Zigzag Path_Score", 0));

        // Continue: the Loop path is next and the car goes to its spawn point.
        hud.continueButton.SendMessage("OnClick");
        Assert.Equal("Loop Path", hud.pathSprite.spriteName);
        Assert.Equal(new Vector3(100, 0, -5), car.transform.position);
        Assert.False(hud.continueButton.activeSelf);

        // Back on the menu the Loop path is open.
        Assert.Equal("", LockText(PathMenu("Telvabex"), "Loop"));
        Assert.True(log.Count == 0, Errors);

        // A path list with an empty slot, which Start skips: the follower still shows its path.
        var gapPlayer = new GameObject("GapPathPlayer");
        gapPlayer.SetActive(false);
        var gapFollow = gapPlayer.AddComponent<playerFollowPath>();
        GameObject drift = TrackPath("Drift", 150);
        gapFollow.paths = new[] { null, drift };
        gapFollow.path = drift.transform.Find("Drift Path").gameObject;
        gapPlayer.SetActive(true);
        PlayerLoop.Frame();
        Assert.True(drift.activeSelf);
    }

    [Fact]
    public void Climbs_EachLevelShowsItsOwnStoredBest()
    {
        // Stored bests are fractions of a day, as the server's time fields.
        PlayerPrefsWrapper.SetString("RaceTopScore", (30.0 / 86400).ToString("R"));
        PlayerPrefsWrapper.SetString("Race2TopScore", (20.0 / 86400).ToString("R"));
        PlayerPrefsWrapper.SetString("Race2TopPlayer", "Bo");
        PlayerPrefsWrapper.SetString("Dune2TopScore", (4.0 / 86400).ToString("R"));
        PlayerPrefsWrapper.SetString("Dune2TopPlayer", "Cy");

        Application.LoadLevel("aircraftcarrier");
        PlayerLoop.Frame();
        Started("Free Mode");
        var race = Climb<RaceManager>("Race");
        Assert.Equal("20.0", race.highscoreLabel[0].text);
        Assert.Equal("Bo", race.nameLabel[0].text);

        Application.LoadLevel("SandDuneDriftNight");
        PlayerLoop.Frame();
        Started("Free Mode");
        var dune = Climb<DuneManager>("Dune");
        Assert.Equal("4.0", dune.highscoreLabel[0].text);
        Assert.Equal("Cy", dune.nameLabel[0].text);
        // A 2.5 s climb beats the stored 4 s and is shown; the night dune logs its own run.
        Trigger(dune.enterTrigger);
        Trigger(dune.stayTrigger);
        PlayerLoop.Run(2.5f);
        Trigger(dune.exitTrigger);
        Assert.InRange(float.Parse(dune.highscoreLabel[0].text), 2.4f, 2.6f);
        Assert.True(log.Count == 0, Errors);
    }
}
