/*
 * Tests the game's settings flow by driving a simulated player loop. A device quality score comes
 * from the server, a stored answer, the game's device table or a default of 50, and it sets the
 * graphics flags that scene components read. The settings view loads the player's choices, applies
 * and saves each change, and writes preferences to disk when the player leaves. Tests share static
 * state (the device model, the server's device table and saved preferences); the device model is
 * put back on Dispose. Tests that open settings first load the garage.
 */
using System.IO;
using System.Text.Json;
using UnityEngine;
using Xunit;

public class SettingsTests : GameTest
{
    /// <summary>
    /// Read once per test instance, before any test overwrites the device model.
    /// </summary>
    readonly string deviceModel = SystemInfo.deviceModel;

    public override void Dispose()
    {
        // Put back before the base cleanup so the next test starts with the real model.
        SystemInfo.deviceModel = deviceModel;
        base.Dispose();
    }

    // The garage with the manager the splash scene keeps; no inbox or gifting page open.
    static void OpenGarage()
    {
        InboxUIHandler.isVisible = false;
        GiftingPage.Visible = false;
        GuiManager.ClearGui();
        Application.LoadLevel("MainmenuGarage");
        // One frame lets the scene load before the manager is created, and a second frame lets the
        // manager start up.
        PlayerLoop.Frame();
        Object.Instantiate(Resources.Load("manager"));
        PlayerLoop.Frame();
    }

    // The garage's settings button opens the settings view; its checkboxes are filled a tenth of a second later.
    static Transform OpenSettings()
    {
        new GameObject("Settings").AddComponent<SettingsButton>().SendMessage("OnClick");
        // A fifth of a second is past the delayed fill, so checkbox states are already final when
        // the options transform is returned.
        PlayerLoop.Run(0.2f);
        return GameObject.Find("UI Root (2D)(settings)/Options").transform;
    }

    static UISlider Slider(Transform options, string name) => options.Find(name).GetComponent<UISlider>();
    static UICheckboxDynamic Checkbox(Transform options, string name) => options.Find(name).GetComponent<UICheckboxDynamic>();

    static GameObject[] SmokeTiers(out GameObject car)
    {
        car = new GameObject("Car");
        // Index order runs from low to ultra, which the Shown arrays rely on: {false, false,
        // false, true} means only the ultra tier is on.
        var tiers = new GameObject[4];
        string[] names = { "SkidSmokeLow", "SkidSmokeMedium", "SkidSmokeHigh", "SkidSmokeUltra" };
        for (int i = 0; i < 4; i++)
        {
            tiers[i] = new GameObject(names[i]);
            tiers[i].transform.parent = car.transform;
        }
        return tiers;
    }

    /// <summary>
    /// activeSelf reads each object's own flag, so a parent's state does not change the result.
    /// </summary>
    static bool[] Shown(GameObject[] objects) => System.Array.ConvertAll(objects, o => o.activeSelf);

    [Fact]
    public void J21_GraphicsQuality_ServerTierSetsDefaultsAndSettingsToggleAppliesAtOnce()
    {
        OpenGarage();
        // Set before the QualityManager is added so the request reports this model.
        SystemInfo.deviceModel = "Pixel Test";
        Server.Settings["Devices"]!["Pixel Test"] = 120;
        new GameObject("QualityManager").AddComponent<QualityManager>();
        // Waits for the server's answer, which turns motion blur on at score 120.
        Assert.True(RunUntil(() => MobileSettings.isMotionBlur));
        Assert.Equal("Pixel Test", Server.RequestsTo("get_device_info.jsp")[0].Field("deviceModel"));
        Assert.Equal(120, QualityManager.DeviceQuality);
        Assert.True(MobileSettings.isBloom && MobileSettings.isSunShaft && MobileSettings.isReflections);
        // At 120 the grass shader and HD lightmap stay off; at 151, in the next test, both are on.
        Assert.False(MobileSettings.isGrassShader || MobileSettings.isHDLightmap);

        // The next scene: camera effects, a car's skid smoke and an HD/SD pair follow the tier.
        var camera = new GameObject("Main Camera");
        var apply = camera.AddComponent<SettingsApply>();
        apply.AmplifyMotionMobile = camera.AddComponent<MotionBlur>();
        apply.bloomMobile = camera.AddComponent<GlowEffectThreshold_26>();
        // Both effects start disabled, so a later check for enabled shows SettingsApply turned
        // them on.
        apply.AmplifyMotionMobile.enabled = apply.bloomMobile.enabled = false;
        var smoke = SmokeTiers(out var car);
        car.AddComponent<SmokeQualitySetter>();
        GameObject hd = new GameObject("HD"), sd = new GameObject("SD");
        var set = new GameObject("Track").AddComponent<SetQuality>();
        set.hdObjects = new[] { hd };
        set.sdObjects = new[] { sd };
        // With score 120 above the threshold of 100, the HD object is on and the SD one is off.
        set.quality = 100;
        PlayerLoop.Frame();
        Assert.True(apply.AmplifyMotionMobile.enabled && apply.bloomMobile.enabled);
        Assert.Equal(new[] { false, false, false, true }, Shown(smoke));
        Assert.True(hd.activeSelf);
        Assert.False(sd.activeSelf);

        // The player turns motion blur off: saved and applied at once, bloom untouched.
        var options = OpenSettings();
        Assert.True(Checkbox(options, "MotionBlur").isChecked);
        // At this tier the drift smoke slider is 1, which matches the ultra smoke tier being
        // shown.
        Assert.Equal(1f, Slider(options, "DriftSmoke").sliderValue);
        options.Find("MotionBlur").gameObject.SendMessage("OnClick");
        // The checkbox is saved as the string "false", not as a number.
        Assert.Equal("false", PlayerPrefsWrapper.GetString("MotionBlur"));
        Assert.False(apply.AmplifyMotionMobile.enabled);
        Assert.True(apply.bloomMobile.enabled);

        // Next start: a new server tier no longer replaces the player's own settings.
        Server.Settings["Devices"]!["Pixel Test"] = 200;
        new GameObject("QualityManager").AddComponent<QualityManager>();
        Assert.True(RunUntil(() => QualityManager.DeviceQuality == 200));
        Assert.False(MobileSettings.isMotionBlur || MobileSettings.isGrassShader);
    }

    [Fact]
    public void DeviceQuality_StoredBeatsDeviceTableBeatsFifty_ServerErrorKeepsIt()
    {
        // In the game's own device table (151), unknown to the server: the server's error keeps the table's score.
        SystemInfo.deviceModel = "samsung SM-G950F";
        // The table's 151 is read at once, before any server answer arrives.
        new GameObject("QualityManager").AddComponent<QualityManager>();
        Assert.Equal(151, QualityManager.DeviceQuality);
        Assert.True(RunUntil(() => MobileSettings.isGrassShader && MobileSettings.isHDLightmap));
        Assert.Equal(151, QualityManager.DeviceQuality);
        Assert.Equal(1f, MobileSettings.CrowdDensity);

        // A score stored by an earlier answer wins over the table.
        Server.Settings["Devices"]!["samsung SM-G950F"] = 40;
        new GameObject("QualityManager").AddComponent<QualityManager>();
        // The first manager stores the server's 40, and a second manager reads it at once without
        // waiting.
        Assert.True(RunUntil(() => QualityManager.DeviceQuality == 40));
        new GameObject("QualityManager").AddComponent<QualityManager>();
        Assert.Equal(40, QualityManager.DeviceQuality);

        // Nothing stored and a model the table lacks: 50, the low tier.
        PlayerPrefs.DeleteKey("DeviceQuality");
        SystemInfo.deviceModel = "Unknown Phone";
        new GameObject("QualityManager").AddComponent<QualityManager>();
        Assert.Equal(50, QualityManager.DeviceQuality);
    }

    [Fact]
    public void QualityTiers_ThresholdIsStrictlyAbove_SavedSmokeBeatsDeviceDefault()
    {
        // The score equals the threshold: SD stays on and HD off, so HD needs a score above 100.
        // The null entry in hdObjects must not stop the other objects being set.
        QualityManager.DeviceQuality = 100;
        GameObject hd = new GameObject("HD"), sd = new GameObject("SD");
        var set = new GameObject("Track").AddComponent<SetQuality>();
        set.hdObjects = new[] { hd, null };
        set.sdObjects = new[] { sd };
        set.quality = 100;
        // Ranges by ascending quality: only the highest one below the score is on.
        var ranges = new GameObject[3];
        var set2 = new GameObject("Track2").AddComponent<SetQuality2>();
        set2.Ranges = new System.Collections.Generic.List<QualityRange>();
        for (int i = 0; i < 3; i++)
        {
            ranges[i] = new GameObject("Range" + i);
            // Qualities are 0, 50 and 100. With a score of 100, only the range at 50 is on,
            // because the range at 100 is not below the score.
            set2.Ranges.Add(new QualityRange { Objects = new[] { ranges[i] }, Quality = i * 50 });
        }
        var deviceSmoke = SmokeTiers(out var car);
        car.AddComponent<SmokeQualitySetter>();
        PlayerLoop.Frame();
        Assert.False(hd.activeSelf);
        Assert.True(sd.activeSelf);
        Assert.Equal(new[] { false, true, false }, Shown(ranges));
        // With no saved smoke, a score of 100 shows the medium tier.
        Assert.Equal(new[] { false, true, false, false }, Shown(deviceSmoke));

        // A saved value of 0 picks the low tier over the device default, the other end from 1 and
        // ultra.
        PlayerPrefsWrapper.SetFloat("DriftSmoke", 0f);
        var savedSmoke = SmokeTiers(out var car2);
        car2.AddComponent<SmokeQualitySetter>();
        PlayerLoop.Frame();
        Assert.Equal(new[] { true, false, false, false }, Shown(savedSmoke));
    }

    [Fact]
    public void J22_ControlsAndAudio_LoadedSavedAndAppliedToPlayingSources()
    {
        // The previous session's choices.
        PlayerPrefsWrapper.SetFloat("MusicVolume", 0.2f);
        PlayerPrefsWrapper.SetFloat("SFXVolume", 0.6f);
        PlayerPrefsWrapper.SetString("ControlType", "Joypad");
        PlayerPrefsWrapper.SetString("AutoAccelerate", "true");
        OpenGarage();
        // Music takes the saved 0.2 directly. SFX scales the source's own volume: 0.5 × 0.6 = 0.3.
        new GameObject("AudioSettings").AddComponent<AdjustAudioOnStart>();
        var radio = new GameObject("Radio");
        var music = radio.AddComponent<AudioSource>();
        radio.AddComponent<ControlAudioVolume>().audioType = ControlAudioVolume.AudioType.Music;
        var engine = new GameObject("Engine");
        var sfx = engine.AddComponent<AudioSource>();
        sfx.volume = 0.5f;
        engine.AddComponent<ControlAudioVolume>().audioType = ControlAudioVolume.AudioType.SFX;
        PlayerLoop.Frame();
        Assert.Equal(0.2f, music.volume, 3);
        Assert.Equal(0.3f, sfx.volume, 3);

        var options = OpenSettings();
        Assert.Equal(0.2f, Slider(options, "Music").sliderValue, 3);
        Assert.Equal(0.6f, Slider(options, "SFX").sliderValue, 3);
        Assert.True(options.Find("Controller/Joypad/selected").gameObject.activeSelf);
        Assert.False(options.Find("Controller/Steering/selected").gameObject.activeSelf);
        Assert.True(Checkbox(options, "AutoAccelerate").isChecked);
        Assert.Equal(0.5f, Slider(options, "TiltSensitivity").sliderValue);   // never set: the default

        // The player moves the volume sliders and turns auto-accelerate off.
        Slider(options, "Music").sliderValue = 0.8f;
        Slider(options, "SFX").sliderValue = 0.4f;
        options.Find("AutoAccelerate").gameObject.SendMessage("OnClick");
        Assert.Equal(0.8f, music.volume, 3);
        // The new SFX value scales the source's base volume, not the applied one: 0.5 × 0.4 = 0.2,
        // not 0.3 × 0.4.
        Assert.Equal(0.2f, sfx.volume, 3);

        // Back leaves the screen, which writes the preferences to disk.
        GameObject.Find("UI Root (2D)(settings)/Back").SendMessage("OnPress", true);
        PlayerLoop.Frame();
        Assert.Null(GameObject.Find("UI Root (2D)(settings)"));
        // Each saved key is an array whose second element holds the value as text.
        var saved = JsonDocument.Parse(File.ReadAllText(Path.Combine(DataPath, "PlayerPrefs.json"))).RootElement;
        Assert.Equal("0.8", saved.GetProperty("MusicVolume")[1].GetString());
        Assert.Equal("0.4", saved.GetProperty("SFXVolume")[1].GetString());
        Assert.Equal("false", saved.GetProperty("AutoAccelerate")[1].GetString());

        // In a race, tilt steers by the sensitivity the slider showed: x 0.25 at 0.5 steers 0.25 (twice the sensitivity).
        var race = new RaceScene("Free Mode", user: "tilt");
        // Controls are enabled only after the race has loaded, so input is not set before then.
        Assert.True(PlayerLoop.RunUntil(() => race.Input.enableControls, 30));
        // Switches to tilt steering so the accelerometer value drives steerInput.
        race.Input.SetControlType("Accelerometer");
        Input.acceleration = new Vector3(0.25f, 0, 0);
        PlayerLoop.Run(1f);
        Assert.Equal(0.25f, race.Session.PlayerCar.GetComponent<CarControl>().steerInput, 2);
    }

    [Fact]
    public void ControlsScreen_FreshInstallShowsDefaultsWithoutSavingThem_StabilitySliderFollowsItsCheckbox()
    {
        OpenGarage();
        var options = OpenSettings();
        // Android with nothing saved: steering; sensitivities at 0.5 and only shown, not saved.
        Assert.True(options.Find("Controller/Steering/selected").gameObject.activeSelf);
        Assert.Equal(0.5f, Slider(options, "SteeringSensitivity").sliderValue);
        // The 0.5 comes from the default and is not written, so the key stays absent.
        Assert.False(PlayerPrefsWrapper.HasKey("SteeringSensitivity"));
        Assert.True(Checkbox(options, "Vibration").isChecked);
        Assert.False(Checkbox(options, "CarStability").isChecked);
        Assert.False(options.Find("StableSensitivity").gameObject.activeSelf);

        // Once loaded, a slider move is saved; turning stability on shows its slider.
        Slider(options, "SteeringSensitivity").sliderValue = 0.9f;
        // After the screen has loaded, a slider move is written at once.
        Assert.Equal(0.9f, PlayerPrefsWrapper.GetFloat("SteeringSensitivity"));
        options.Find("CarStability").gameObject.SendMessage("OnClick");
        Assert.Equal("true", PlayerPrefsWrapper.GetString("CarStability"));
        // The stability slider appears as soon as its checkbox is checked and saved as "true".
        Assert.True(options.Find("StableSensitivity").gameObject.activeSelf);
    }
}
