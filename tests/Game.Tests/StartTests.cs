/*
 * Drives the game's start-up paths one by one: each test seeds player prefs, server settings or
 * network reachability, then either starts the host or adds a single component, advances frames
 * with RunUntil or PlayerLoop, and asserts on loaded levels, stored prefs and the requests the
 * Server recorded. The boot tests call LanguageChosen before Host.Start so the language picker is
 * passed over; J02 leaves it out and so stops on the picker with no level loaded. SignIn sets the
 * Play Games identity, activates and authenticates, then writes the id straight into
 * ConfigFile.UserId, which the name, e-mail and sign-out tests rely on.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// J01-J05: boot, defaults and language, CD key, name and e-mail, sign out.
public class StartTests : GameTest
{
    /// <summary>
    /// The key ends with the bundle version, so only a flag written for the current version
    /// matches; any other version's flag is a different key.
    /// </summary>
    static void LanguageChosen() => PlayerPrefs.SetInt("LanguageSelected" + GameConfig.bundleVersion, 1);

    /// <summary>
    /// Order matters here: identity first, then activation, then authentication whose result is
    /// ignored; ConfigFile.UserId is set by hand instead of waiting for the boot flow to fill it.
    /// </summary>
    static void SignIn(string id, string name)
    {
        GooglePlayGames.PlayGamesPlatform.LocalPlayerId = id;
        GooglePlayGames.PlayGamesPlatform.LocalPlayerName = name;
        GooglePlayGames.PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(ok => { });
        ConfigFile.UserId = id;
    }

    [Fact]
    public void J01_Boot_FetchesConfigSignsInAndOpensGarage()
    {
        LanguageChosen();
        GooglePlayGames.PlayGamesPlatform.LocalPlayerId = "g1234";
        // The assertion on IsInAppVerificationEnabled further down relies on this config variable
        // being "false".
        Server.Settings["Config"]["Variables"]["EnableAntiHackSystem"] = "false";
        Host.Start();

        Assert.True(RunUntil(() => Application.loadedLevelName == "MainmenuGarage" && ConfigFile.UserId == "g1234"));
        // Exactly two levels in this order, splash then garage, so no other scene was loaded on
        // the way.
        Assert.Equal(new[] { "SplashScene", "MainmenuGarage" }, Application.loadedLevels.ToArray());
        Assert.Single(Server.RequestsTo("get_config.jsp"));
        // The token posted to verify_id.jsp is built from the player id: "g1234" is expected as
        // "serverauth-g1234".
        Assert.Equal("serverauth-g1234", Server.RequestsTo("verify_id.jsp").Single().Field("token"));
        // The update_info.jsp post can land after the garage opens, so it is polled instead of
        // counted at once.
        Assert.True(RunUntil(() => Server.RequestsTo("update_info.jsp").Count == 1));
        Assert.Equal(1, NetworkLobby.version);
        Assert.False(InAppRecieptManager.IsInAppVerificationEnabled);
        Assert.False(NetworkChecker.StartedOffline);
        // A successful sign-in stores 1 here; J05 expects sign-out to put back 0.
        Assert.Equal(1, PlayerPrefs.GetInt("lastTimeLoggedIn"));
        // The splash scene's services run on: the inbox signs in and the chat connects with the player's id.
        Assert.True(RunUntil(() => Server.IsInboxOnline("g1234") && InboxManager.instance.authenticated && ChatManager.Instance.chatClient.CanChat));
        Assert.Equal("g1234", ChatManager.Instance.chatClient.UserId);
    }

    [Fact]
    public void J01_Boot_OfflineOpensGarageOnLocalProfile()
    {
        LanguageChosen();
        // The network stays reachable but the server does not answer, and start-up still has to
        // reach the garage and mark itself as started offline.
        Server.Stop();
        Host.Start();

        Assert.True(RunUntil(() => Application.loadedLevelName == "MainmenuGarage"));
        Assert.True(NetworkChecker.StartedOffline);
    }

    [Fact]
    public void J01_Boot_NoNetworkOpensGarageThenFetchesConfigWhenItReturns()
    {
        LanguageChosen();
        GooglePlayGames.PlayGamesPlatform.LocalPlayerId = "g77";
        // With no reachability at all, no config request is even attempted, as the Empty assertion
        // below checks, unlike the stopped-server case.
        Application.internetReachability = NetworkReachability.NotReachable;
        Host.Start();

        Assert.True(RunUntil(() => Application.loadedLevelName == "MainmenuGarage"));
        Assert.True(NetworkChecker.StartedOffline);
        Assert.False(InternetReachableChecker.internetIsReachable);
        Assert.Empty(Server.RequestsTo("get_config.jsp"));
        // It polls the connection; once the network is back, the config is fetched and the player signed in and verified.
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        // The larger limit of 30 leaves room for the periodic connection poll to notice the
        // change.
        Assert.True(RunUntil(() => Server.RequestsTo("get_config.jsp").Count == 1, 30));
        Assert.True(RunUntil(() => ConfigFile.UserId == "g77", 30));
        Assert.Equal("serverauth-g77", Server.RequestsTo("verify_id.jsp").Single().Field("token"));
        Assert.True(RunUntil(() => InternetReachableChecker.internetIsReachable));   // its checker outlived the splash scene
    }

    [Fact]
    public void J01_Boot_NoNetworkSignedOutPlayerStaysInGarageWhenItReturns()
    {
        LanguageChosen();
        PlayerPrefs.SetInt("defaultSignIn", 1);      // signed out last time: no automatic sign-in
        // Together with defaultSignIn 1 this marks a player who signed out, so the returning
        // network must not sign them in or leave the garage.
        PlayerPrefs.SetInt("lastTimeLoggedIn", 0);
        Application.internetReachability = NetworkReachability.NotReachable;
        Host.Start();
        Assert.True(RunUntil(() => Application.loadedLevelName == "MainmenuGarage"));

        // The config is fetched when the network is back; the splash ad, which then loads the garage, is for the splash only.
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        Assert.True(RunUntil(() => Server.RequestsTo("get_config.jsp").Count == 1 && !NetworkChecker.StartedOffline, 30));
        // RunUntil is expected to fail within the limit of 2: neither a splash-ad request nor a
        // third loaded level may appear once the config has arrived.
        Assert.False(RunUntil(() => Server.RequestsTo("get_splash_ad.jsp").Count > 0 || Application.loadedLevels.Count > 2, 2));
        Assert.Equal("MainmenuGarage", Application.loadedLevelName);
    }

    [Fact]
    public void J01_Boot_OldVersionShowsUpdatePromptAndStops()
    {
        LanguageChosen();
        // The advertised AndroidVersion is set high so the running build is treated as out of
        // date.
        Server.Settings["Config"]["Variables"]["AndroidVersion"] = "9.9";
        Host.Start();

        Assert.True(RunUntil(() => GameObject.Find("UpdateGUI") != null));
        // Time passes before the click, and the Update button is found by its full path under
        // UpdateGUI.
        PlayerLoop.Run(3);
        GameObject.Find("UpdateGUI/CheckUpdateGUI/Update").SendMessage("OnClick");

        // Start-up halts on the splash: no verify_id.jsp call is made and only the store URL is
        // opened.
        Assert.Equal("SplashScene", Application.loadedLevelName);
        Assert.Empty(Server.RequestsTo("verify_id.jsp"));
        Assert.Equal(new[] { ConfigFile.GooglePlayUrl }, Application.openedURLs.ToArray());
    }

    [Fact]
    public void J02_FirstRun_PicksLanguageThenWritesDefaultsIntoProfiles()
    {
        Host.Start();
        // Without LanguageChosen a frame passes with the picker shown and no level loaded yet.
        PlayerLoop.Frame();
        Assert.Empty(Application.loadedLevels);
        LanguageButton arabic = Object.FindObjectsOfType<LanguageButton>().Single(b => b.name == "Arabic");

        arabic.SendMessage("OnClick");
        PlayerLoop.Frame();

        Assert.Equal("SplashScene", Application.loadedLevelName);
        Assert.Equal(LanguageCode.AR, Translations.CurrentLanguage);
        // Picking a language leads on to the splash, and only then are defaults such as
        // MusicVolume 0.5 written into the profile.
        Assert.Equal(0.5f, PlayerPrefsWrapper.GetFloat("MusicVolume", 0f));
    }

    [Fact]
    public void J02_Defaults_KeepWhatTheProfileAlreadyHolds()
    {
        // The profile already holds MusicVolume 0.9, so ConfigManager must keep it while
        // SFXVolume, absent, gets its default of 0.5.
        PlayerPrefsWrapper.SetFloatToProfile("Common", "MusicVolume", 0.9f);
        new GameObject("Config").AddComponent<ConfigManager>();
        Assert.Equal(0.9f, PlayerPrefsWrapper.GetFloat("MusicVolume", 0f));
        Assert.Equal(0.5f, PlayerPrefsWrapper.GetFloat("SFXVolume", 0f));
    }

    [Fact]
    public void J03_CdKey_WrongKeyIsRefusedAndNoLevelLoads()
    {
        // The stored key differs from the one typed below, so the gate has to refuse.
        EncryptedPlayerPrefs.SetString("CDKey", "111111111111");
        GameObject screen = new GameObject("CDKey");
        // The screen stays inactive while its fields are wired; Unity only runs Awake and OnEnable
        // when it is switched on, so they see complete references.
        screen.SetActive(false);
        enterCDKey gate = screen.AddComponent<enterCDKey>();
        gate.cdkeylabel = new GameObject("Key").AddComponent<UILabel>();
        GameObject wrong = new GameObject("Wrong", typeof(UILabel), typeof(UILabelDynamic), typeof(Animation));
        // The wrong-answer label gets an Animation with a clip named "Shake"; isPlaying is the
        // sign that the refusal was shown.
        wrong.animation.clip = new AnimationClip { name = "Shake" };
        gate.wrongAnswer = wrong.GetComponent<UILabel>();
        screen.SetActive(true);
        PlayerLoop.Frame();
        Assert.Empty(Application.loadedLevels);
        Assert.False(wrong.animation.isPlaying);

        gate.cdkeylabel.text = "123456789012";
        screen.SendMessage("OnClick");
        PlayerLoop.Frame();

        Assert.Empty(Application.loadedLevels);
        Assert.True(wrong.animation.isPlaying);
        // A refused entry leaves the stored key unchanged.
        Assert.Equal("111111111111", EncryptedPlayerPrefs.GetString("CDKey"));
    }

    [Fact]
    public void J04_PlayerName_AutoNameIsSavedAndPosted()
    {
        SignIn("g42", "Racer");
        // With GameData enabled, the signed-in name is expected both saved as playerName and
        // posted as userName.
        GameData.Enable = true;
        new GameObject("Name").AddComponent<EnterNameChecker>();
        PlayerLoop.Frame();

        Assert.Equal("Racer", PlayerPrefsWrapper.GetString("playerName"));
        Assert.True(RunUntil(() => Server.RequestsTo("PostGameData").Any(r => r.Field("userName") == "Racer")));
    }

    [Fact]
    public void J04_PlayerName_UnsignedPlayerGetsPlayerNumber()
    {
        new GameObject("Name").AddComponent<EnterNameChecker>();
        PlayerLoop.Frame();
        string name = PlayerPrefsWrapper.GetString("playerName");
        Assert.StartsWith("player", name);
        // The name is "player" followed by a number; Substring(6) drops those six letters, and the
        // number must lie between 1000 and 9999999.
        Assert.InRange(int.Parse(name.Substring(6)), 1000, 9999999);
    }

    [Fact]
    public void J04_Email_BadAddressIsRefusedGoodOneKept()
    {
        SignIn("g42", "Racer");
        GameObject credits = new GameObject("CreditButton");
        // The button opens the "Credit" GUI, whose Email child brings up the EnterEmail dialog.
        credits.AddComponent<CreateGuiButton>().gui = "Credit";
        credits.SendMessage("OnClick");
        GameObject.Find("Credit/Email").SendMessage("OnClick");
        Message first = Dialog("Messages/EnterEmail");
        Answer(first, "not-an-address");
        // An invalid address leaves playerEmail empty, and a new dialog instance, not the first
        // one, asks again.
        Assert.Equal("", PlayerPrefsWrapper.GetString("playerEmail", ""));
        Assert.True(RunUntil(() => Dialog("Messages/EnterEmail") is Message again && again != first));   // asked again
        Answer(Dialog("Messages/EnterEmail"), "racer@example.com");
        Assert.Equal("racer@example.com", PlayerPrefsWrapper.GetString("playerEmail", ""));
    }

    [Fact]
    public void J05_SignOut_ClearsAutoSignIn()
    {
        SignIn("g42", "Racer");
        PlayerPrefs.SetInt("lastTimeLoggedIn", 1);
        GameObject checker = new GameObject("NetworkChecker");
        checker.AddComponent<NetworkChecker>();

        checker.SendMessage("SignOut");
        // The first button of the confirmation dialog is pressed (OnPress with true) to accept the
        // sign-out.
        Dialog("Messages/SignoutConfirmation").Buttons[0].SendMessage("OnPress", true);

        Assert.Equal(0, PlayerPrefs.GetInt("lastTimeLoggedIn"));
        Assert.False(Social.localUser.authenticated);
    }
}
