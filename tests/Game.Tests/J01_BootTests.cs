using System.Linq;
using UnityEngine;
using Xunit;

public class J01_BootTests : GameTest
{
    [Fact]
    public void J01_Boot_FetchesConfigSignsInAndOpensGarage()
    {
        PlayerPrefs.SetInt("LanguageSelected" + GameConfig.bundleVersion, 1);
        GooglePlayGames.PlayGamesPlatform.LocalPlayerId = "g1234";
        Host.Start();

        Assert.True(RunUntil(() => Application.loadedLevelName == "MainmenuGarage" && ConfigFile.UserId == "g1234"));
        Assert.Equal(new[] { "SplashScene", "MainmenuGarage" }, Application.loadedLevels.ToArray());
        Assert.Single(Server.RequestsTo("get_config.jsp"));
        Assert.Equal("serverauth-g1234", Server.RequestsTo("verify_id.jsp").Single().Field("token"));
        Assert.True(RunUntil(() => Server.RequestsTo("update_info.jsp").Count == 1));
        Assert.Equal(1, NetworkLobby.version);
        Assert.True(InAppRecieptManager.IsInAppVerificationEnabled);
        Assert.False(NetworkChecker.StartedOffline);
        Assert.Equal(1, PlayerPrefs.GetInt("lastTimeLoggedIn"));
    }

    [Fact]
    public void J01_Boot_OfflineOpensGarageOnLocalProfile()
    {
        PlayerPrefs.SetInt("LanguageSelected" + GameConfig.bundleVersion, 1);
        Server.Stop();
        Host.Start();

        Assert.True(RunUntil(() => Application.loadedLevelName == "MainmenuGarage"));
        Assert.True(NetworkChecker.StartedOffline);
    }

    [Fact]
    public void J01_Boot_OldVersionShowsUpdatePromptAndStops()
    {
        PlayerPrefs.SetInt("LanguageSelected" + GameConfig.bundleVersion, 1);
        Server.Settings["Config"]["Variables"]["AndroidVersion"] = "9.9";
        Host.Start();

        Assert.True(RunUntil(() => GameObject.Find("UpdateGUI") != null));
        PlayerLoop.Run(3);
        Assert.Equal("SplashScene", Application.loadedLevelName);
        Assert.Empty(Server.RequestsTo("verify_id.jsp"));
    }

    [Fact]
    public void J02_FirstRun_ShowsLanguagePickerInsteadOfSplash()
    {
        Host.Start();
        PlayerLoop.Frame();
        Assert.NotNull(Object.FindObjectOfType<LanguageButton>());
        Assert.Empty(Application.loadedLevels);
    }
}
