/*
 * Tests how the game records player activity, sends reports and stats, and reacts to server data,
 * all against an in-process fake server reached through Server. GameData's action log is written
 * to a per-user file by a writer thread, uploaded, and has the returned scores applied to the
 * profile. Other tests cover crash reports with repeat counting, stats and event logs, speed-hack
 * freezing, scheduled events, news tickers, support chat, notifications, ads, avatar downloads and
 * chat bans. Async work is awaited by polling a condition with RunUntil or by stepping frames with
 * PlayerLoop. Static flags that outlive a test are reset by hand.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static DownloadSetup;
using Object = UnityEngine.Object;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// The tests share static game state such as prefs, statics and the server state. Helpers below
/// give each test a fresh user, file reads that work while the game still writes, and frames paced
/// to the wall clock.
/// </summary>
public class RecordsTests : GameTest
{
    // A fresh GameData profile (profiles are cached per user id for the whole run).
    static string NewUser(string prefix)
    {
        // Format "N" has no dashes, and eight hex characters of a new GUID make a user id no
        // earlier test used. For example, prefix "j42" gives an 11-character id, so the profile
        // cache cannot return a stale profile.
        string id = prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        ConfigFile.UserId = id;
        // The token is built from the same id, so id and token always name the same fresh user.
        ConfigFile.UserToken = "serverauth-" + id;
        // GameData is switched on before authenticating. The failure test shows that with Enable
        // false nothing is logged and no upload starts.
        GameData.Enable = true;
        Social.localUser.Authenticate(null);
        return id;
    }

    static byte[] ReadShared(string path)
    {
        // FileShare.ReadWrite lets this open succeed alongside the writer thread's open handle,
        // which has write access to the same file.
        using var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        using var ms = new MemoryStream();
        // Copies the whole file into memory and returns a snapshot. The file on disk may keep
        // growing after this returns.
        fs.CopyTo(ms);
        return ms.ToArray();
    }

    [Fact]
    public void J42_GameData_RecordsWrittenByThreadUploadAndServerStatsApplied()
    {
        // J42 flow: log records, read them back from disk, upload, apply the server's scores, then
        // check that an existing log is appended to.
        string id = NewUser("j42");
        string file = Path.Combine(DataPath, id + ".data");
        // XP is read before any record, so the check after the three calls is relative to whatever
        // the new profile starts with.
        int xp0 = GameData.Current.MYXP;
        GameData.AirTime(2.5f);          // AirTimeV0 (a new profile counts air time as done: no XP)
        GameData.TigerHits();            // TigerHitsV1, first hit: +500 XP
        GameData.TigerHits();            // later hits: +1 XP
        // 500 for the first tiger hit plus 1 for the second gives 501 over xp0. The day and
        // competition totals are checked as an absolute 501.
        Assert.Equal(xp0 + 501, GameData.Current.MYXP);
        Assert.Equal(501, GameData.Current.day_xp);
        Assert.Equal(501, GameData.Current.competition_xp);
        Assert.Equal(2, GameData.Current.tiger_hits);

        // The writer thread puts [UInt16 id][record] on disk; read back with the records' own Read.
        Assert.True(RunUntil(() => File.Exists(file) && ReadShared(file).Length == 3 * 2 + 12 + 8 + 8));
        // The awaited length is 34 bytes: three two-byte record ids (6) plus record bodies of 12,
        // 8 and 8 bytes.
        byte[] bytes = ReadShared(file);
        var reader = new BinaryReader(new MemoryStream(bytes));
        // Records are laid out back to back with no framing beyond the id. So after the first id,
        // AirTimeV0.Read must consume exactly its body.
        Assert.Equal(54, reader.ReadUInt16());
        var air = new AirTimeV0(); air.Read(reader);
        Assert.Equal(2.5f, air.period);
        // Time is an OLE Automation date. Comparing it with UtcNow within one minute shows the
        // record is stamped at logging time in UTC.
        Assert.True(Math.Abs((DateTime.FromOADate(air.Time) - DateTime.UtcNow).TotalMinutes) < 1);
        // The next id is read straight after the 12-byte air time body; the tiger hit bodies are
        // not parsed.
        Assert.Equal(37, reader.ReadUInt16());

        var p = Server.GetPlayer(id);
        // Scores are changed under the Server.State lock, like the other direct edits of
        // Server.State in these tests.
        lock (Server.State) { p.Scores["score"] = 4321; p.Scores["week_score"] = 77; p.Scores["gold_medals"] = 2; }
        bool ok = false;
        // Upload takes a success callback. The flag it sets is what RunUntil polls.
        GameData.Upload(() => ok = true);
        Assert.True(RunUntil(() => ok));

        // Single also asserts that exactly one PostGameData request was made.
        var upload = Server.RequestsTo("PostGameData").Single();
        Assert.Equal(id, upload.Field("user"));
        // The uploaded "actions" file must equal the bytes read earlier, so the whole log goes up
        // unchanged.
        Assert.Equal(bytes, upload.Files["actions"]);
        // After the upload, MYXP equals the server's "score" of 4321 rather than xp0 + 501 plus
        // anything. week_xp and gold_medals come from week_score and gold_medals the same way.
        Assert.Equal(4321, GameData.Current.MYXP);
        Assert.Equal(77, GameData.Current.week_xp);
        Assert.Equal(2, GameData.Current.gold_medals);
        // A length of zero means the file still exists: it was recreated empty, not left missing.
        Assert.Equal(0, new FileInfo(file).Length);  // sent file deleted, log reopened empty

        // A log left on disk by an earlier run is added to, not written over.
        string next = Path.Combine(DataPath, NewUser("j42r") + ".data");
        // NewUser inside Path.Combine has already switched the profile. The new user's file is
        // seeded with the old bytes before anything is logged for that user.
        File.WriteAllBytes(next, bytes);
        GameData.CreditVisited();
        // One CreditVisited record adds 10 bytes, so the file should reach 34 + 10 = 44.
        Assert.True(RunUntil(() => ReadShared(next).Length == bytes.Length + 10));
        // The first 34 bytes are unchanged, which proves the new record was appended rather than
        // written over the old log.
        Assert.Equal(bytes, ReadShared(next).Take(bytes.Length));
    }

    [Fact]
    public void GameData_UploadFailureKeepsFileAndStats_DisabledLogsNothing()
    {
        // Shows that a failed upload keeps both the log and the stats, and that a disabled
        // GameData neither logs nor uploads.
        string id = NewUser("j42f");
        string file = Path.Combine(DataPath, id + ".data");
        GameData.CreditVisited();
        // A single CreditVisited gives a 10-byte log: a 2-byte id plus its body.
        Assert.True(RunUntil(() => File.Exists(file) && ReadShared(file).Length == 10));
        int xp = GameData.Current.MYXP;
        // With the server stopped, the upload can only fail. The second argument to Upload is the
        // failure callback.
        Server.Stop();
        bool failed = false;
        GameData.Upload(null, () => failed = true);
        Assert.True(RunUntil(() => failed));
        // The 10 bytes are still on disk, MYXP is untouched, and Uploading is cleared so a later
        // upload can start.
        Assert.Equal(10, ReadShared(file).Length);
        Assert.Equal(xp, GameData.Current.MYXP);
        Assert.False(GameData.Current.Uploading);

        // Disabled: nothing is logged and no upload starts.
        GameData.Enable = false;
        // Both calls are made while disabled, then one second of frames runs so any deferred work
        // would have had time to show.
        GameData.CreditVisited();
        GameData.Upload();
        PlayerLoop.Run(1);
        GameData.Enable = true;
        Assert.Equal(10, ReadShared(file).Length);
        // No object named "uploader" exists, which stands here for no upload having started.
        Assert.Null(GameObject.Find("uploader"));

        // The log reopened after the failure takes new records after the kept one.
        GameData.CreditVisited();
        // Logging resumes into the same file: 10 kept bytes plus 10 new make 20.
        Assert.True(RunUntil(() => ReadShared(file).Length == 20));
    }

    [Fact]
    public void J43_Highscores_TopRaceAndDunePlayersStored()
    {
        lock (Server.State)
        {
            // Alpha has race 61.5 and Bravo has race 58.0. Bravo becomes race top player, so the
            // lower race value wins. Only Alpha has a dune score.
            var a = Server.GetPlayer("ra"); a.Name = "Alpha"; a.Scores["race"] = 61.5; a.Scores["dune"] = 3.25;
            var b = Server.GetPlayer("rb"); b.Name = "Bravo"; b.Scores["race"] = 58.0; b.Scores["race3"] = 90;
        }
        // The getters' objects are named "(selfdestruct)…". The test waits for both to vanish as
        // the sign that each fetch finished.
        new GameObject("(selfdestruct)racescoregetter").AddComponent<GetRaceHighscore>();
        new GameObject("(selfdestruct)dunescoregetter").AddComponent<GetDuneHighscore>();
        Assert.True(RunUntil(() => GameObject.Find("(selfdestruct)racescoregetter") == null && GameObject.Find("(selfdestruct)dunescoregetter") == null));

        Assert.Equal("Bravo", PlayerPrefsWrapper.GetString("RaceTopPlayer"));
        // 58.0 is stored as "58" and 3.25 as "3.25", so the stored text drops a trailing ".0".
        Assert.Equal("58", PlayerPrefsWrapper.GetString("RaceTopScore"));
        Assert.Equal("Bravo", PlayerPrefsWrapper.GetString("Race3TopPlayer"));
        Assert.Equal("Alpha", PlayerPrefsWrapper.GetString("DuneTopPlayer"));
        Assert.Equal("3.25", PlayerPrefsWrapper.GetString("DuneTopScore"));
        // No player has a race2 score, so the Race2 keys are never written.
        Assert.False(PlayerPrefsWrapper.HasKey("Race2TopPlayer"));   // empty board leaves the pref alone
    }

    static CrashReport StartCrashReport()
    {
        // A Manager is created only when Manager.Instance is null, so repeated calls do not add a
        // second one.
        if (Manager.Instance == null) new GameObject("Manager").AddComponent<Manager>();
        return new GameObject("CrashReport").AddComponent<CrashReport>();
    }

    [Fact]
    public void J44_CrashReport_ErrorPostedOnceThenAgainAtFifthRepeat()
    {
        // Adding CrashLog must initialise crash reporting; the fake CrashReporting records the
        // "Init(" call.
        var crashLog = new GameObject("CrashLog").AddComponent<CrashLog>();
        Assert.Contains(UnityEngine.CrashLog.CrashReporting.calls, c => c.StartsWith("Init("));
        StartCrashReport();
        // One frame lets the new CrashReport start before the error is logged.
        PlayerLoop.Frame();
        Debug.LogError("boom");
        Assert.True(RunUntil(() => Server.RequestsTo("crashlogs").Count == 1));
        var post = Server.RequestsTo("crashlogs")[0];
        Assert.Equal("boom", post.Field("condition"));
        Assert.Equal("Error", post.Field("type"));
        // The first report of an error carries count "0".
        Assert.Equal("0", post.Field("count"));
        // Once the post succeeds, the stored crash_list entry ends with "-seperator-True". The
        // failure test shows "-seperator-False" for an unsent one.
        Assert.True(RunUntil(() => EncryptedPlayerPrefs.GetString("crash_list").EndsWith("-seperator-True")));

        for (int i = 0; i < 4; i++) Debug.LogError("boom");   // repeats are only counted
        PlayerLoop.Run(1);
        // Four further identical errors produce no new post.
        Assert.Single(Server.RequestsTo("crashlogs"));
        Debug.LogError("boom");                                 // fifth repeat sends the count again
        Assert.True(RunUntil(() => Server.RequestsTo("crashlogs").Count == 2));
        // The fifth repeat posts again with count "5": four counted repeats plus this one.
        Assert.Equal("5", Server.RequestsTo("crashlogs")[1].Field("count"));
        Debug.Log("a plain log is not an error");
        PlayerLoop.Run(1);
        Assert.Equal(2, Server.RequestsTo("crashlogs").Count);
        // Same LogError call site but a different caller, so the error is told apart by its stack
        // trace.
        Elsewhere();                                            // another error (another stack) is a report of its own
        Assert.True(RunUntil(() => Server.RequestsTo("crashlogs").Count == 3));
        Assert.Equal("bust", Server.RequestsTo("crashlogs")[2].Field("condition"));

        // A local function gives "bust" a stack trace of its own.
        static void Elsewhere() => Debug.LogError("bust");
    }

    [Fact]
    public void CrashReport_UnsentErrorKeptAndSentAtNextStart()
    {
        // The server is stopped before the first CrashReport starts, so its post fails.
        Server.Stop();
        var first = StartCrashReport();
        PlayerLoop.Frame();
        Debug.LogError("offline failure");
        PlayerLoop.Run(1);
        // Destroying the component and running a frame lets it store its pending list before the
        // checks.
        Object.Destroy(first.gameObject);
        PlayerLoop.Frame();
        Assert.Contains("offline failure", EncryptedPlayerPrefs.GetString("crash_list"));
        // The entry ends with "-seperator-False", marking the error as not yet sent.
        Assert.EndsWith("-seperator-False", EncryptedPlayerPrefs.GetString("crash_list"));

        // A second fake server starts, and its URL goes into the "ServerUrl" pref so the next
        // CrashReport posts there. The using statement disposes it at the end of the test.
        using var server = GameServer.Server.Start();
        PlayerPrefs.SetString("ServerUrl", server.Url);
        StartCrashReport();
        // A new CrashReport sends the stored unsent error on start, with no new error logged.
        Assert.True(RunUntil(() => server.RequestsTo("crashlogs").Count == 1));
        Assert.Equal("offline failure", server.RequestsTo("crashlogs")[0].Field("condition"));
    }

    [Fact]
    public void J45_StatsUpload_StatsAndLoggedEventsPosted()
    {
        var manager = new GameObject("Manager").AddComponent<Manager>();
        var util = new AppEngineUtility();
        // AppEngineUtility is a plain object, so its upload coroutines run on the Manager
        // component.
        manager.StartCoroutine(util.UploadStats(new System.Collections.Generic.Dictionary<string, string> { ["cars"] = "3" }));
        manager.StartCoroutine(util.UploadMultiplayerStats("track1", "4", "120", "tilt", "en"));
        manager.StartCoroutine(util.UploadPackageInfo("p1", "vip", "car", "5000"));
        // The three uploads go to three endpoints, and the summed count waits for all of them.
        Assert.True(RunUntil(() => Server.RequestsTo("gamestats").Count + Server.RequestsTo("multistats").Count + Server.RequestsTo("packagestats").Count == 3));
        Assert.Equal("3", Server.RequestsTo("gamestats").Single().Field("cars"));
        // The positional arguments map to fields: the second argument of UploadMultiplayerStats is
        // no_of_players, and the last of UploadPackageInfo is required_xp.
        Assert.Equal("4", Server.RequestsTo("multistats").Single().Field("no_of_players"));
        Assert.Equal("5000", Server.RequestsTo("packagestats").Single().Field("required_xp"));

        AppEngineUtility.logEvent("garage");
        AppEngineUtility.logEvent("race");
        AppEngineUtility.logEvent("garage");
        // The checks follow with no frames run in between, so the gamelogs request is already
        // recorded when UploadLogEvents returns.
        AppEngineUtility.UploadLogEvents();
        // Events garage, race, garage are sent as "garage,race": duplicates dropped, first-seen
        // order kept.
        Assert.Equal("garage,race", Server.RequestsTo("gamelogs").Single().Field("AppEngineLogs"));
        // After a successful send, the stored event list is empty.
        Assert.Equal("", PlayerPrefsWrapper.GetString("AppEngineLogs"));
    }

    [Fact]
    public void StatsUpload_LoggedEventsKeptWhenUploadFails()
    {
        new GameObject("Manager").AddComponent<Manager>();
        AppEngineUtility.logEvent("shop");
        Server.Stop();
        AppEngineUtility.UploadLogEvents();
        // With the server stopped, the failed send leaves "shop" in the prefs for a later try.
        Assert.Equal("shop", PlayerPrefsWrapper.GetString("AppEngineLogs"));
    }

    // Frames paced to the real clock, as an honest device runs them.
    static bool RunRealTime(Func<bool> done, double maxSeconds)
    {
        // Returns false once maxSeconds of wall time pass without done() becoming true.
        var clock = System.Diagnostics.Stopwatch.StartNew();
        double last = 0;
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > maxSeconds) return false;
            // Each loop sleeps about 30 ms. The next frame gets the real time passed since the
            // previous one, so game time tracks the wall clock.
            System.Threading.Thread.Sleep(30);
            double now = clock.Elapsed.TotalSeconds;
            PlayerLoop.Frame((float)(now - last));
            last = now;
        }
        return true;
    }

    /// <summary>
    /// Counts inbox messages on the server that start with "IMGetServerTime:", read inside
    /// WithState.
    /// </summary>
    int ServerTimeRequests() => Server.WithState(s => Server.Inbox.Received.Count(l => l.Value.StartsWith("IMGetServerTime:")));

    [Fact]
    public void J46_SpeedHack_FastClockDetectedByTheServerFreezesTheGameAndDropsPhoton()
    {
        // The finally block resets both static detection flags. They are set by the end of this
        // test and would otherwise leak into later tests.
        try
        {
            NewUser("j46");
            // The "manager" prefab from Resources supplies the GuiManager that detection later
            // disables.
            var gui = ((GameObject)Object.Instantiate(Resources.Load("manager"))).GetComponent<GuiManager>();
            new GameObject("InboxManager").AddComponent<InboxManager>();
            var checker = new GameObject("SpeedHackChecker").AddComponent<SpeedHackChecker>();
            PhotonNetwork.ConnectUsingSettings("1");

            // An honest clock: the server answers each request, and the one 30 s later is not flagged.
            Assert.True(RunRealTime(() => ServerTimeRequests() == 2 && !checker.waitServerReply, 45));
            // Within 45 real seconds, two server-time requests were answered and the checker is no
            // longer waiting. Photon stays connected and nothing was flagged.
            Assert.True(PhotonNetwork.connected);
            Assert.Null(GameObject.Find("SpeedHackDetected"));

            // The device's clock now runs fast (frames come quicker than real time): the next answer flags it.
            Assert.True(RunUntil(() => GameObject.Find("SpeedHackDetected") != null));
            // Detection disables the GUI, then Photon disconnects and Time.timeScale is set to 0.
            Assert.False(gui.enabled);
            Assert.True(RunUntil(() => !PhotonNetwork.connected));
            Assert.Equal(0f, Time.timeScale);

            // A new scene, a time setting and a new connection do not lift it.
            Application.LoadLevel("MainmenuGarage");
            // One frame loads the new scene. The test then forces timeScale back to 1 and
            // reconnects to see whether the freeze holds.
            PlayerLoop.Frame();
            Time.timeScale = 1;
            PhotonNetwork.ConnectUsingSettings("1");
            PlayerLoop.Run(2);
            // After two seconds the time scale is 0 again and the connection is refused.
            Assert.Equal(0f, Time.timeScale);
            Assert.False(PhotonNetwork.connected);
            Assert.NotNull(GameObject.Find("SpeedHackDetected"));
            // Both static flags are set, which is why the finally block clears them.
            Assert.True(SpeedHackChecker.speedHackDetected && CarMain.speedHackDetected);
        }
        finally { SpeedHackChecker.speedHackDetected = CarMain.speedHackDetected = false; }
    }

    /// <summary>
    /// Builds one schedule entry. start_time is milliseconds since 1970-01-01 and duration is
    /// milliseconds, both as strings; for example, TimeSpan.FromHours(2) gives "7200000".
    /// </summary>
    static System.Text.Json.Nodes.JsonObject ScheduleEvent(string name, bool enable, int repeat, DateTime start, TimeSpan duration) => new()
    {
        ["name"] = name, ["enable"] = enable,
        ["time"] = new System.Text.Json.Nodes.JsonObject
        {
            ["repeat"] = repeat,
            ["start_time"] = ((long)(start - new DateTime(1970, 1, 1)).TotalMilliseconds).ToString(),
            ["duration"] = ((long)duration.TotalMilliseconds).ToString(),
        },
    };

    [Fact]
    public void J48_SeasonalEvents_OnlyEventsWhoseWindowHoldsNowAreActive()
    {
        // Windows: Eid runs from 1 day ago to 2 days ahead and holds now. Past ends 2 days ago.
        // Future starts in 2 days. Switched off has enable false.
        var now = DateTime.Now;
        // National day starts one year before "an hour ago" and lasts 2 hours. Moved to this year,
        // its window runs from an hour ago to an hour ahead.
        var lastYear = now.AddHours(-1);
        Server.Settings["Ramadan"] = true;
        Server.Settings["ScheduleEvents"] = new System.Text.Json.Nodes.JsonArray(
            ScheduleEvent("Eid", true, 0, now.AddDays(-1), TimeSpan.FromDays(3)),
            ScheduleEvent("Past", true, 0, now.AddDays(-5), TimeSpan.FromDays(3)),
            ScheduleEvent("Future", true, 0, now.AddDays(2), TimeSpan.FromDays(3)),
            ScheduleEvent("Switched off", false, 0, now.AddDays(-1), TimeSpan.FromDays(3)),
            ScheduleEvent("National day", true, 4, new DateTime(lastYear.Year - 1, lastYear.Month, lastYear.Day, lastYear.Hour, lastYear.Minute, lastYear.Second), TimeSpan.FromHours(2)));
        var manager = new GameObject("RamadanManager").AddComponent<RamadanManager>();
        // RunUntil waits for the Ramadan_EventData pref as the sign that the schedule was fetched
        // and stored.
        Assert.True(RunUntil(() => PlayerPrefs.HasKey("Ramadan_EventData")));

        Assert.True(manager.Ramadan);
        // The Ramadan flag is stored as the int 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Ramadan"));
        Assert.True(RamadanManager.HasEvent("Eid"));
        Assert.True(RamadanManager.HasEvent("National day"));    // yearly: this year's date
        Assert.False(RamadanManager.HasEvent("Past"));
        Assert.False(RamadanManager.HasEvent("Future"));
        Assert.False(RamadanManager.HasEvent("Switched off"));

        // Scene objects show or hide by the event and the flag.
        GameObject Decor(string onEvent, bool enable)
        {
            // The name joins event and flag, for example "EidTrue", so each object is distinct.
            var go = new GameObject(onEvent + enable);
            go.SetActive(false);                       // fields set as the scene holds them, then Awake
            var r = go.AddComponent<RamadanEnabled>();
            r.Enable = enable; r.OnEvent = onEvent; r.ApplyTo = new System.Collections.Generic.List<Transform>();
            // Reactivating runs Awake with OnEvent, Enable and ApplyTo already set.
            go.SetActive(true);
            return go;
        }
        // With a named event, Enable true shows the object only while the event is active. Past is
        // inactive, so Enable false is what shows it.
        Assert.True(Decor("Eid", true).activeSelf);
        Assert.False(Decor("Past", true).activeSelf);
        Assert.True(Decor("Past", false).activeSelf);
        // With an empty event name, the object follows the Ramadan flag. With the flag on, Enable
        // true shows it and Enable false hides it.
        Assert.False(Decor("", false).activeSelf);   // Ramadan flag on hides the normal-time object
        Assert.True(Decor("", true).activeSelf);
    }

    [Fact]
    public void J49_News_TickerShowsServerNewsAndFollowsUpdates()
    {
        Server.Settings["News"] = "Big drift event tonight\nNew cars in the garage";
        // NewsNextUpdate 1 becomes the ticker's updateInterval of 1 second.
        Server.Settings["NewsNextUpdate"] = 1;
        // The menu's UI root (its children measured in pixels), its orthographic UI camera, and below it the ticker
        // (30 px text, 400 px a second).
        var root = new GameObject("UI Root (2D)");
        // The camera and ticker sit under the root, so they inherit its pixel scale.
        var cam = new GameObject("Camera");
        cam.transform.parent = root.transform;
        var camera = cam.AddComponent<Camera>();
        camera.orthographic = true;
        // An orthographic size of 1 makes the visible height 2 world units.
        camera.orthographicSize = 1;
        cam.AddComponent<UICamera>();
        var go = new GameObject("News");
        go.transform.parent = cam.transform;
        go.transform.localScale = new Vector3(30, 30, 1);
        // The ticker stays inactive until its label, skin and speed are set. Activation at 344
        // then starts it with those values.
        go.SetActive(false);
        var label = go.AddComponent<UILabel>();
        var news = go.AddComponent<UILabelNews>();
        news.skin = ScriptableObject.CreateInstance<UILabelSkin>();
        news.ScrollSpeed = 400;
        // Scaling by 2 / Screen.height makes one root unit one pixel. At a height of 1080, 1080
        // units scale to 2 world units, the full view height.
        root.transform.localScale = Vector3.one * (2f / Screen.height);
        go.SetActive(true);

        Assert.True(RunUntil(() => label.text == "Big drift event tonight"));
        Assert.Equal(1f, news.updateInterval);
        float x = go.transform.position.x;
        PlayerLoop.Run(0.5f);
        // x decreases, so the line moves left.
        Assert.True(go.transform.position.x < x);               // the line scrolls across the screen
        Assert.True(RunUntil(() => label.text == "New cars in the garage"));
        // After the second line the ticker returns to the first.
        Assert.True(RunUntil(() => label.text == "Big drift event tonight"));   // and back to the first

        Server.Settings["News"] = "Servers back online";      // next poll picks up the change
        Assert.True(RunUntil(() => label.text == "Servers back online"));
        // At least two get_news.jsp requests show that the ticker polls again rather than fetching
        // once.
        Assert.True(Server.RequestsTo("get_news.jsp").Count >= 2);

        // A ticker without a skin shows the news too.
        var plainGo = new GameObject("PlainNews");
        // This ticker is added while active and has no skin or speed set, and still shows the
        // current news.
        plainGo.transform.parent = cam.transform;
        plainGo.transform.localScale = new Vector3(30, 30, 1);
        var plainLabel = plainGo.AddComponent<UILabel>();
        plainGo.AddComponent<UILabelNews>();
        Assert.True(RunUntil(() => plainLabel.text == "Servers back online"));

        // The in-game ticker with a one-line news: once the line has scrolled off, it comes in again.
        Server.Settings["InGameNews"] = "Drift cup tonight";
        var inGameGo = new GameObject("InGameNews");
        inGameGo.SetActive(false);
        var inGame = inGameGo.AddComponent<UILabelInGameNews>();
        inGame.GuiCamera = camera;
        inGame.skin = ScriptableObject.CreateInstance<UILabelSkin>();
        inGame.Range = 10;
        inGame.ScrollSpeed = 20;
        // An updateInterval of 0 is set before activation.
        inGame.updateInterval = 0;
        inGameGo.SetActive(true);
        Assert.True(RunUntil(() => inGameGo.GetComponent<UILabel>().text == "Drift cup tonight"));
        float enter = inGameGo.transform.position.x;          // one pass: 2 x 10 range + 8.5 text width, at 20 a second
        // In 2.2 s at 20 a second the label travels 44 units, more than one 28.5 pass. It must
        // have wrapped back and be inside its second pass, within 28.5 left of where it entered.
        PlayerLoop.Run(2.2f);
        Assert.InRange(inGameGo.transform.position.x, enter - 28.5f, enter);
    }

    [Fact]
    public void J50_SupportChat_SentMessageAndAdminReplyLaidOut()
    {
        string id = NewUser("sup");
        PlayerPrefsWrapper.SetString("playerName", "Drifter");
        // SupportNextUpdate 1 sets how often the view polls.
        Server.Settings["SupportNextUpdate"] = 1;
        var go = new GameObject("SupportChat");
        go.SetActive(false);
        var view = go.AddComponent<SupportChatView>();
        view.iconPrefab = Resources.Load<GameObject>("SupportChatIcon");
        view.rowsCount = 3;
        view.cellSize = new Vector3(0, 0.1f, 0.05f);
        var inputGo = new GameObject("Input");
        inputGo.transform.parent = go.transform;
        inputGo.AddComponent<UIInput>();
        // userInput is the UIInputDynamic on a child that also has a UIInput.
        view.userInput = inputGo.AddComponent<UIInputDynamic>();
        go.SetActive(true);
        // Activation makes one PostSupport request before anything is sent.
        Assert.True(RunUntil(() => Server.RequestsTo("PostSupport").Count == 1));

        view.userInput.text = "My car is gone";
        // SendMessage calls DoSend by name, as the button would.
        go.SendMessage("DoSend");                       // the send button's message
        // The input is cleared at once, before the server answers.
        Assert.Equal("", view.userInput.text);
        Assert.True(RunUntil(() => view.supportMessages.Any(m => m != null && m.Message == "My car is gone")));
        // Sending also stored the playerName pref as the server player's name.
        Assert.Equal("Drifter", Server.GetPlayer(id).Name);

        lock (Server.State)
            Server.State.SupportMessages.Add(new GameServer.SupportMessage { UserID = id, Message = "We restored it", AdminName = "Sara", IsAdmin = true, Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString() });
        Assert.True(RunUntil(() => view.supportMessages.Count(m => m != null) == 2));
        Assert.Equal(2, view.realCount);
        // Only cells with a positive y scale are shown. Unused rows are scaled to zero height.
        var shown = view.children.Where(c => c.transform.localScale.y > 0).ToList();
        var mine = shown.Single(c => c.LeftToRight.messageText.text == "My car is gone");
        var reply = shown.Single(c => c.LeftToRight.messageText.text == "We restored it");
        // Own messages use the messageOut bubble and admin replies the messageIn bubble.
        Assert.True(mine.LeftToRight.messageOut.activeSelf && !mine.LeftToRight.messageIn.activeSelf);
        Assert.True(reply.LeftToRight.messageIn.activeSelf && !reply.LeftToRight.messageOut.activeSelf);
        Assert.Equal("1", Server.RequestsTo("PostSupport").Last().Field("from"));   // only newer messages asked for
    }

    [Fact]
    public void J51_LocalNotifications_WeeklyPlanScheduledAndOldIdsCancelled()
    {
        // The stored list holds one numeric id and one entry that cannot be parsed as an id.
        EncryptedPlayerPrefs.SetString("scheduledNotificationsV2", "[\"9001\",\"not-an-id\"]");
        // Calls records every plugin call. Counting from before keeps earlier tests' calls out.
        var calls = Prime31.EtceteraAndroid.Calls;
        int before = calls.Count;
        new GameObject("Notifications").AddComponent<LocalNotificationWrapper>();
        PlayerLoop.Run(2);
        Assert.Equal(before, calls.Count);                   // scheduling waits 3 s
        // 2 + 1.5 = 3.5 s, past the 3 s wait.
        PlayerLoop.Run(1.5f);

        var mine = calls.Skip(before).ToList();
        Assert.Equal("cancelNotification|9001", mine[0]);    // the remembered id, unparsable one skipped
        var ids = LitJson.JsonMapper.ToObject<System.Collections.Generic.List<string>>(EncryptedPlayerPrefs.GetString("scheduledNotificationsV2"));
        Assert.InRange(ids.Count, 7, 9);                     // 3 entries x 3 months, minus any already past
        foreach (var id in ids)
        {
            // Each scheduled call is '|'-separated. Field 1 is a positive number and field 2 is
            // the app name.
            var call = Prime31.EtceteraAndroid.ScheduledNotifications[int.Parse(id)].Split('|');
            Assert.True(long.Parse(call[1]) > 0);
            Assert.Equal(ConfigFile.AppName, call[2]);
        }
        // At least one scheduled text is "Weekend drift!".
        Assert.Contains(ids, id => Prime31.EtceteraAndroid.ScheduledNotifications[int.Parse(id)].Contains("Weekend drift!"));

        // Next launch: the previous ids are cancelled before the plan is scheduled again.
        new GameObject("Notifications2").AddComponent<LocalNotificationWrapper>();
        // A second wrapper and another 3.5 s cancels every id from the first run.
        PlayerLoop.Run(3.5f);
        Assert.All(ids, id => Assert.False(Prime31.EtceteraAndroid.ScheduledNotifications.ContainsKey(int.Parse(id))));
        // The new plan has as many ids as the first.
        Assert.Equal(ids.Count, LitJson.JsonMapper.ToObject<System.Collections.Generic.List<string>>(EncryptedPlayerPrefs.GetString("scheduledNotificationsV2")).Count);
    }

    [Fact]
    public void SplashAd_ShownAtBootOpensLinkThenGarage()
    {
        // The pref is keyed by the current bundleVersion and set before boot.
        PlayerPrefs.SetInt("LanguageSelected" + GameConfig.bundleVersion, 1);
        Server.Settings["SplashAd"]["release"] = true;
        Server.Settings["SplashAd"]["url"] = "https://store.example/drift-2";
        Server.Settings["SplashAd"]["displayTime"] = 3;
        // Host.Start boots the game from its first scene with the splash ad settings above.
        Host.Start();

        Assert.True(RunUntil(() => GameObject.Find("Image") != null && GameObject.Find("Image").activeSelf));
        var ad = Object.FindObjectOfType<AdSplash>();
        // While the ad image is shown, its label stays hidden.
        Assert.False(ad.label.gameObject.activeSelf);
        // The ad image is fetched once.
        Assert.Single(Server.RequestsTo("image"));
        Assert.Equal("SplashScene", Application.loadedLevelName);
        // OnClick opens the configured URL, recorded in Application.openedURLs.
        ad.gameObject.SendMessage("OnClick");
        Assert.Contains("https://store.example/drift-2", Application.openedURLs);

        Assert.True(RunUntil(() => Application.loadedLevelName == "MainmenuGarage"));
        // After the display time the garage loads and the "Ad" object is gone.
        Assert.Null(GameObject.Find("Ad"));
    }

    [Fact]
    public void J52_Ads_BannersShownHiddenAndNeverShownWithRemoveAds()
    {
        // The garage is loaded and one frame runs before AdManager starts.
        Application.LoadLevel("MainmenuGarage");
        PlayerLoop.Frame();
        AdManager.IsAdsEnabled = AdManager.BannerAdEnabled = AdManager.PMBannerAdEnabled = true;   // as get_config.jsp sets them
        // The count is taken before, so only banners created by this AdManager are inspected.
        int first = GoogleMobileAds.Api.BannerView.Banners.Count;
        new GameObject("AdManager").AddComponent<AdManager>();
        Assert.True(RunUntil(() => Server.RequestsTo("get_ad_priority.jsp").Count == 1));
        PlayerLoop.Frame();
        var banners = GoogleMobileAds.Api.BannerView.Banners.Skip(first).ToList();
        var bottom = banners.Single(b => b.side == GoogleMobileAds.Api.AdPosition.Bottom);
        var top = banners.Single(b => b.side == GoogleMobileAds.Api.AdPosition.Top);
        // The bottom banner is loaded but hidden, and the top banner is hidden.
        Assert.True(bottom.isLoaded && !bottom.isShown && !top.isShown);

        // The garage's inbox, opened from its button, shows the top banner a second later; closing it hides it.
        NewUser("ads");
        // The inbox needs an authenticated user, so a fresh one is made first.
        var inbox = new GameObject("InboxManager").AddComponent<InboxManager>();
        Assert.True(RunUntil(() => inbox.authenticated));
        new GameObject("GUI").AddComponent<GUIManager>();
        var ui = ((GameObject)Object.Instantiate(Resources.Load("Inbox"))).GetComponent<InboxUIHandler>();
        var open = new GameObject("InboxButton").AddComponent<OpenBigChat>();
        PlayerLoop.Frame();
        open.SendMessage("OnClick");
        // Right after the click the top banner is not shown; it appears only after a delay.
        Assert.False(top.isShown);
        Assert.True(RunUntil(() => top.isShown));
        ui.OnClose();
        // Closing the inbox hides the top banner.
        Assert.True(RunUntil(() => !top.isShown));

        // A watcher joining a running race sees the bottom banner; leaving the race hides it.
        PhotonCloud.AddRemoteRoom("race1", 8, new Hashtable { ["RoomType"] = "Race" }, 3);
        // The remote race room has a custom RoomType of "Race". Before joining, the player is
        // marked as a watcher.
        PhotonNetwork.ConnectUsingSettings("1");
        Assert.True(RunUntil(() => PhotonNetwork.connectionStateDetailed == ClientState.JoinedLobby));
        PhotonNetwork.player.SetCustomProperties(new Hashtable { ["watcher"] = true });
        PhotonNetwork.JoinRoom("race1");
        Assert.True(RunUntil(() => PhotonNetwork.inRoom));
        var race = new RaceScene("Drift Race", main => new GameObject("NetworkLobby").AddComponent<NetworkLobby>(), "ads", gameType: "multi player", watcher: true);
        var quit = new GameObject("QuitButton").AddComponent<GoToFirstScene>();
        // A SpawnCone RPC from the master client is delivered to the race's PhotonView. The bottom
        // banner then appears for the watcher.
        PhotonCloud.ReceiveRPC(race.Main.GetComponent<PhotonView>(), "SpawnCone", PhotonNetwork.masterClient, new Vector3(5, 0, 30), Vector3.up);
        Assert.True(RunUntil(() => bottom.isShown));
        quit.SendMessage("OnPress", true);
        // Pressing the quit button hides the banner at once, with no frames run.
        Assert.False(bottom.isShown);

        // With ads removed the inbox opens without a banner.
        PlayerPrefsWrapper.SetString("RemoveAds", "true");
        // With RemoveAds set, the inbox still opens, as its camera shows, but no top banner
        // appears even after two seconds.
        open.SendMessage("OnClick");
        PlayerLoop.Run(2);
        Assert.True(ui.guiCamera.activeSelf);
        Assert.False(top.isShown);
    }

    [Fact]
    public void MoreGames_ListAndIconsStored()
    {
        new GameObject("Manager").AddComponent<Manager>();
        // One game entry with id 7, a title, a link and is_released "true".
        Server.Settings["MoreGames"] = System.Text.Json.Nodes.JsonNode.Parse("[{\"id\":7,\"eng_title\":\"Desert Rally\",\"link\":\"https://store.example/rally\",\"is_released\":\"true\"}]");
        new GameObject("DownloadMoreGames").AddComponent<DownloadMoreGames>();
        // DownloadMoreGames destroys itself when finished, which is what the wait checks.
        Assert.True(RunUntil(() => Object.FindObjectOfType<DownloadMoreGames>() == null));
        Assert.Contains("Desert Rally", EncryptedPlayerPrefs.GetString("more_games_data"));
        Assert.Equal("7", Server.RequestsTo("getimage").Single().Field("game_id"));
        // The icon is saved under the game's title with a .png extension, and its width is kept
        // under "<title>_w".
        Assert.True(File.Exists(Path.Combine(DataPath, "Desert Rally.png")));
        Assert.True(EncryptedPlayerPrefs.GetInt("Desert Rally_w") > 0);
    }

    [Fact]
    public void J53_Avatar_UploadedThenDownloadedInThreeSizesThroughQueue()
    {
        string id = NewUser("av");
        // EnsureDownloadManager provides the download queue that avatar fetches go through.
        EnsureDownloadManager();
        var go = new GameObject("AvatarManager");
        go.SetActive(false);
        var avatars = go.AddComponent<AvatarManager>();
        avatars.defaultAvatar = new Texture2D(4, 4);
        go.SetActive(true);
        PlayerLoop.Frame();
        // With no avatar on the server, the large avatar falls back to the default texture.
        Assert.Same(avatars.defaultAvatar, AvatarManager.myAvatarLarge);   // no avatar on the server yet

        var picture = new Texture2D(128, 128);
        AvatarManager.CallBacks? result = null;
        // UploadImage reports through a callback. The nullable result stays null until it is
        // called.
        AvatarManager.UploadImage(picture, r => result = r);
        Assert.True(RunUntil(() => result != null));
        Assert.Equal(AvatarManager.CallBacks.UploadSuccess, result);
        Assert.NotNull(Server.GetPlayer(id).Avatar);
        // After the upload, the small avatar is the same texture object that was uploaded.
        Assert.Same(picture, AvatarManager.myAvatarSmall);

        // Next launch: the three sizes come from the server through the download queue.
        Object.Destroy(go);
        // One frame lets Destroy take effect before the second AvatarManager starts.
        PlayerLoop.Frame();
        var go2 = new GameObject("AvatarManager");
        go2.SetActive(false);
        go2.AddComponent<AvatarManager>().defaultAvatar = avatars.defaultAvatar;
        go2.SetActive(true);
        // Three avatar requests, and all three sizes differ from the default. The small one also
        // differs from the uploaded texture, so it was downloaded.
        Assert.True(RunUntil(() => Server.RequestsTo("avatar").Count == 3 && AvatarManager.myAvatarLarge != avatars.defaultAvatar
            && AvatarManager.myAvatarMedium != avatars.defaultAvatar && AvatarManager.myAvatarSmall != avatars.defaultAvatar && AvatarManager.myAvatarSmall != picture));
        // Sizes are sorted by length, then text, so "32" and "64" (two characters) come before
        // "128".
        Assert.Equal(new[] { "32", "64", "128" }, Server.RequestsTo("avatar").Select(r => r.Field("size")).OrderBy(x => x.Length).ThenBy(x => x));
        // Six get_player_info.jsp requests: three per launch over two launches.
        Assert.Equal(6, Server.RequestsTo("get_player_info.jsp").Count);    // 3 sizes at each launch

        // A finished download is served from the cache.
        DownloadTask cached = null;
        // A URL already downloaded is served from the cache. The callback runs before the call
        // returns, with no new request.
        AvatarManager.DownloadImage(Server.Url + "/avatar?userID=" + Uri.EscapeDataString(id), d => cached = d);
        Assert.NotNull(cached);
        Assert.Equal(3, Server.RequestsTo("avatar").Count);
    }

    [Fact]
    public void Download_FailingUrlRetriedThreeTimesThenGivenUp()
    {
        EnsureDownloadManager();
        int calls = 0;
        // The callback runs once per failed attempt, and calls counts them.
        var task = DownloadManager.Download(Server.Url + "/missing.png", null, d => calls++);
        // A task moves to faild once it has failed three times.
        Assert.True(RunUntil(() => DownloadManager.faild.Contains(task)));
        // Three requests, three callbacks and failsCount 3, plus a non-empty error text.
        Assert.Equal(3, Server.RequestsTo("missing.png").Count);
        Assert.Equal(3, calls);
        Assert.Equal(3, task.failsCount);
        Assert.False(string.IsNullOrEmpty(task.error));
        DownloadManager.Download(Server.Url + "/missing.png", null, d => calls++);   // given up: not queued again
        PlayerLoop.Run(1);
        // Still three requests: the given-up URL was not fetched again.
        Assert.Equal(3, Server.RequestsTo("missing.png").Count);
    }

    /// <summary>
    /// Returns null when no ban message is present. Single also catches a duplicate one.
    /// </summary>
    static Message BanMessage() => Object.FindObjectsOfType<Message>().SingleOrDefault(m => m.name == "Messages/BanMessage");

    [Fact]
    public void J47_Ban_ChatAndInboxRefusedUntilBanTimeIsOver()
    {
        // Both statics are reset first, since other tests may have left them set.
        InboxUIHandler.isVisible = false;
        PlayerConfig.isBanned = false;
        // HeartbeatRefresh 1 sets how often heartbeats repeat.
        Server.Settings["HeartbeatRefresh"] = 1;
        new GameObject("PlayerHeartbeat").AddComponent<PlayerHeartbeat>();   // beats from the splash scene, before the player signs in
        PlayerLoop.Frame();
        // The user is created after the heartbeat object starts, so later beats cover the
        // signed-in user.
        string id = NewUser("ban");
        lock (Server.State)
        {
            var p = Server.GetPlayer(id);
            // The ban ends 3000 ms, or 3 s, from now.
            p.PmBan = true; p.PmBanReason = "Insulting players"; p.PmBanUntil = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 3000;
        }
        new GameObject("Manager").AddComponent<Manager>();
        new GameObject("InboxManager").AddComponent<InboxManager>();
        var inbox = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Inbox"));
        var raceGui = new GameObject("GUI");
        // The chat object is assigned while GUI is inactive, so GUIManager already has it when it
        // wakes.
        raceGui.SetActive(false);
        var guiManager = raceGui.AddComponent<GUIManager>();
        guiManager.chat = new GameObject("Chat");
        raceGui.SetActive(true);
        var chatButton = new GameObject("OpenBigChat");
        chatButton.AddComponent<OpenBigChat>();
        // RunUntil waits until a heartbeat marks the player banned and the inbox is authenticated.
        Assert.True(RunUntil(() => PlayerConfig.isBanned && InboxManager.instance.authenticated));

        chatButton.SendMessage("OnClick");
        var msg = BanMessage();
        // Caption 1 holds the ban reason and caption 0 the remaining time ending in "sec(s)".
        Assert.Equal("Insulting players", msg.Captions[1].Text);
        Assert.EndsWith("sec(s)", msg.Captions[0].Text);
        // The chat object stays active, as it was when created.
        Assert.True(guiManager.chat.activeSelf);
        // DestroyImmediate removes the message at once, so the next BanMessage lookup sees only a
        // newly shown one.
        Object.DestroyImmediate(msg.gameObject);
        // Showing the inbox while banned brings up the ban message again and leaves the inbox
        // hidden.
        InboxUIHandler.instance.Show();
        Assert.NotNull(BanMessage());
        Assert.False(InboxUIHandler.isVisible);

        // The ban runs out: the next heartbeat lifts it and the chat opens.
        Assert.True(RunUntil(() => !PlayerConfig.isBanned));
        // Once the ban lapses, the leftover message is removed so the next click is judged on its
        // own.
        Object.DestroyImmediate(BanMessage().gameObject);
        chatButton.SendMessage("OnClick");
        Assert.Null(BanMessage());
        // The click now shows no ban message; the inbox opens and the chat object ends inactive.
        Assert.False(guiManager.chat.activeSelf);
        Assert.True(InboxUIHandler.isVisible);
        // isVisible is static, so it is cleared for the tests that follow.
        InboxUIHandler.isVisible = false;
    }
}
