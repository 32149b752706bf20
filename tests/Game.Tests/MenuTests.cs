using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    // The garage scene with the manager the splash scene keeps (its "MainMenuView" pool included).
    static Manager OpenGarage()
    {
        // No inbox or gifting page is open in the fresh garage (static flags an earlier test may have left on;
        // with the inbox flag on, GuiManager.OnEscape would call back an inbox that no longer exists).
        InboxUIHandler.isVisible = false;
        GiftingPage.Visible = false;
        GuiManager.ClearGui();
        ProgressLoadingLevel.progressBar = null;
        Application.LoadLevel("MainmenuGarage");
        PlayerLoop.Frame();
        var manager = ((GameObject)Object.Instantiate(Resources.Load("manager"))).GetComponent<Manager>();
        PlayerLoop.Frame();
        return manager;
    }

    static void Click(string path, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            GameObject.Find(path).SendMessage("OnClick");
            PlayerLoop.Frame();
        }
    }

    static GameObject QuitPrompt() =>
        Object.FindObjectsOfType<Message>().Select(m => m.gameObject).FirstOrDefault(g => g.name == "Messages/ApplicationQuitConfirmation");

    static GameObject Button<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        go.AddComponent<T>();
        return go;
    }

    // The garage's single-player button, beside the camera rig and the lobby the garage scene holds.
    static void PressSinglePlayer()
    {
        new GameObject("NetworkLobby").AddComponent<NetworkLobby>();
        var rig = new GameObject("CameraRig");
        rig.SetActive(false);
        var holder = new GameObject("CameraHolder");
        holder.transform.parent = rig.transform;
        holder.AddComponent<Animation>();
        holder.AddComponent<Camera>();
        holder.AddComponent<DrawFocuseArea>();
        rig.AddComponent<CameraRotate>().guiObject = new GameObject("GarageGUI");
        rig.SetActive(true);
        PlayerLoop.Frame();
        Button<SinglePlayerButton>("SinglePlayer").SendMessage("OnClick");
        PlayerLoop.Frame();
    }

    [Fact]
    public void J19_MenuNavigation_BackRestoresPreviousViewThenAsksToQuit()
    {
        var manager = OpenGarage();
        Button<SettingsButton>("Settings").SendMessage("OnClick");
        PlayerLoop.Frame();
        Assert.NotNull(GameObject.Find("UI Root (2D)(settings)"));

        Button<PrivacyPolicyButton>("Privacy").SendMessage("OnClick");
        PlayerLoop.Frame();
        Assert.NotNull(GameObject.Find("PrivacyPolicy"));
        Assert.Null(GameObject.Find("UI Root (2D)(settings)"));

        // Back on the privacy page: the settings view comes back.
        GameObject.Find("PrivacyPolicy/Back").SendMessage("OnPress", true);
        PlayerLoop.Frame();
        Assert.Null(GameObject.Find("PrivacyPolicy"));
        Assert.NotNull(GameObject.Find("UI Root (2D)(settings)"));

        // Back until nothing is left to undo: the garage asks to quit, and "Yes" calls back the manager.
        var garageBack = Button<PopLastCommand>("Back");
        for (int i = 0; i < 5 && QuitPrompt() == null; i++)
        {
            garageBack.SendMessage("OnPress", true);
            PlayerLoop.Frame();
        }
        Assert.Null(GameObject.Find("UI Root (2D)(settings)"));
        Assert.Equal(0, manager.GetStackCommandsCount());
        Assert.False(Application.quitRequested);
        QuitPrompt().transform.Find("Yes").SendMessage("OnPress", true);
        PlayerLoop.Frame();
        Assert.True(Application.quitRequested);
        Assert.Null(QuitPrompt());
    }

    [Fact]
    public void GuiStack_PushEscapeAndClose()
    {
        OpenGarage();
        PressSinglePlayer();
        Click("select_mode_gui/DriftWar", 2);
        Assert.Equal("Drift War", GameManager.gameMode);
        // The track choice replaces the mode choice under the same parent.
        Assert.Null(GameObject.Find("select_mode_gui"));
        Assert.NotNull(GameObject.Find("select_track_gui"));

        // Back (button or Escape) leaves the child; the parent stays.
        Button<BackWhenClicked>("Back").SendMessage("OnClick");
        Assert.Null(GameObject.Find("select_track_gui"));
        Assert.NotNull(GameObject.Find("single_player_gui"));
        Assert.Equal(1, GuiManager.ElementsCount);

        // A top-level push hides the previous screen; going back builds it again from its name.
        GuiManager.PushGui("PrivacyPolicy");
        Assert.Null(GameObject.Find("single_player_gui"));
        GuiManager.OnEscape();
        Assert.NotNull(GameObject.Find("single_player_gui"));

        // Close clears the whole stack; the message "No" button only closes the prompt.
        Button<CloseWhenClicked>("Close").SendMessage("OnClick");
        Assert.Null(GameObject.Find("single_player_gui"));
        Assert.Equal(0, GuiManager.ElementsCount);
        Manager.Instance.AskForQuit();
        QuitPrompt().transform.Find("No").SendMessage("OnPress", true);
        PlayerLoop.Frame();
        Assert.Null(QuitPrompt());
        Assert.False(Application.quitRequested);
    }

    [Fact]
    public void J20_PickModeTrackAndDifficulty_LoadsTheTrack()
    {
        OpenGarage();
        GameManager.gameMode = string.Empty;
        PressSinglePlayer();
        Click("select_mode_gui/DriftWar", 2);
        Click("select_track_gui/Desert", 2);
        Assert.Equal("Desert", PlayerPrefs.GetString("gameTrack"));
        Click("select_difficulty_gui/Medium", 2);
        Assert.Equal("Medium", GameManager.gameDifficulty);

        // The shutter closes, then the track loads through an empty scene.
        Assert.True(RunUntil(() => Application.loadedLevelName == "Desert"));
        Assert.Equal(new[] { "MainmenuGarage", "EmptyScene", "Desert" }, Application.loadedLevels.ToArray());
    }

    [Fact]
    public void J25_AboutAndUpdateLinks_OpenUrls()
    {
        var about = Button<AboutPage>("About");
        about.SendMessage("DoWebPage");
        about.SendMessage("DoFB");
        Button<UpdateButton>("Update").SendMessage("OnClick");
        Assert.Equal(new[] { "http://studio.example/", ConfigFile.FBUrl,
            "https://play.google.com/store/apps/details?id=" + GameConfig.bundleIdentifier }, Application.openedURLs.ToArray());
    }

    [Fact]
    public void J24_SwitchToArabic_RelabelsFromTranslations()
    {
        const string arabic = "\u0627\u0644\u0625\u0639\u062f\u0627\u062f\u0627\u062a"; // "Settings" in the Translations data
        try
        {
            Assert.Equal("Start", Translations.Get("Start"));   // a first run reads the saved language, English
            Translations.SwitchLanguageTo(LanguageCode.EN);
            // A label on screen with its English and Arabic layouts.
            var title = new GameObject("Title");
            var titleLabel = title.AddComponent<UILabel>();
            title.AddComponent<LocalizeContainer>().containers = new System.Collections.Generic.List<LabelContainer>
            {
                new LabelContainer { languageCode = LanguageCode.EN, scale = Vector3.one, rotation = Quaternion.identity, labelInfo = new LabelInfo { text = "Settings", pivot = UIWidget.Pivot.Left } },
                new LabelContainer { languageCode = LanguageCode.AR, scale = Vector3.one, rotation = Quaternion.identity, labelInfo = new LabelInfo { text = arabic, fixArabic = true, pivot = UIWidget.Pivot.Right } },
            };

            var picker = (GameObject)Object.Instantiate(Resources.Load("select_language_gui"));
            picker.transform.Find("Arabic").SendMessage("OnClick");
            Assert.Equal((int)LanguageCode.AR, PlayerPrefs.GetInt("Language"));
            Assert.Equal(arabic, titleLabel.text);
            Assert.Equal(UIWidget.Pivot.Right, titleLabel.pivot);

            // Labels of the next scene read the Arabic column and are shaped when printed.
            PlayerLoop.Frame();
            Assert.Equal("SplashScene", Application.loadedLevelName);
            var dynamicLabel = new GameObject("SettingsLabel").AddComponent<UILabelDynamic>();
            dynamicLabel.type = UILabelDynamic.Type.Localization;
            dynamicLabel.fonts = new[] { new UILabelDynamic.FontsAtlas { language = LanguageCode.EN, font = "Arial" } };
            dynamicLabel.TextKey = "Settings";
            Assert.Equal(arabic, dynamicLabel.Label.text);
            Assert.True(dynamicLabel.Label.mFixArabic);
            Assert.Equal("Empezar", Translations.Get("Start", LanguageCode.ES));
            Assert.Equal("Ready", Translations.Translate("Listo", LanguageCode.EN));   // shown text of any column back to its key
            Assert.Equal("7 Start Ready", Translations.Get("_s7s_ Start _tReadyt_", LanguageCode.EN));   // kept piece, its text, then the next piece
        }
        finally
        {
            Translations.CurrentLanguage = LanguageCode.EN;
        }
    }

    [Fact]
    public void J23_RebindKey_SavedAndUsedForDriving()
    {
        OpenGarage();
        Button<SettingsButton>("Settings").SendMessage("OnClick");
        PlayerLoop.Frame();
        var keyboard = GameObject.Find("UI Root (2D)(settings)/Keyboard");
        var forward = keyboard.transform.Find("Forward");
        var info = keyboard.transform.Find("Info").gameObject;
        Click("UI Root (2D)(settings)/Options/Controller/Keyboard");

        // A preset overrides only the actions it names; the others keep the default keys.
        Click("UI Root (2D)(settings)/Keyboard/PresetB");
        Assert.Equal("I", forward.GetComponent<UILabel>().text);
        Assert.Equal("S", keyboard.transform.Find("Brake").GetComponent<UILabel>().text);

        forward.SendMessage("OnClick");
        Assert.True(info.activeSelf);
        PlayerLoop.Frame();
        Input.SetKey(KeyCode.T, true);
        PlayerLoop.Frame();
        Input.SetKey(KeyCode.T, false);
        Assert.False(info.activeSelf);
        Assert.Equal("T", PlayerPrefs.GetString("XINPUT_KEY_Forward"));
        Assert.Equal("T", forward.GetComponent<UILabel>().text);

        // In the race the keyboard drives, and T is the throttle.
        Application.LoadLevel("Arena1");
        PlayerLoop.Frame();
        var race = new RaceScene("Free Mode");
        Assert.True(RunUntil(() => race.Input.enableControls, 30));
        var car = race.Session.PlayerCar.GetComponent<CarControl>();
        Input.SetKey(KeyCode.I, true);
        PlayerLoop.Run(0.5f);
        Input.SetKey(KeyCode.I, false);
        Assert.Equal(0f, car.motorInput);
        Input.SetKey(KeyCode.T, true);
        PlayerLoop.Run(0.5f);
        Input.SetKey(KeyCode.T, false);
        Assert.True(car.motorInput > 0.3f);
    }
}
