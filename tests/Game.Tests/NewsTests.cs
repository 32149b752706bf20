using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using static DownloadSetup;

// J49 (news read from the inbox: NewsItem -> NewsDetails) and J53 (LeaderBoardItemIcon avatars through the DownloadManager queue).
public class NewsTests : GameTest
{
    // 2023-11-14 and 2023-11-15, 12:00 UTC.
    const string OldNews = "1699963200", NewNews = "1700049600";

    /// <summary>
    /// The GUI, config, prefs and visibility flags are static and outlive a test, so each one is
    /// reset here to keep one test's state out of the next.
    /// </summary>
    public NewsTests()
    {
        GuiManager.ClearGui();
        ConfigFile.UserId = "me1";
        ConfigFile.UserToken = "tok-me1";
        PlayerPrefsWrapper.SetString("playerName", "Me");
        PlayerPrefsWrapper.SetString("NewsRead", "");
        PlayerConfig.reviewBan = PlayerConfig.giftBan = PlayerConfig.avatarBan = PlayerConfig.isBanned = false;
        ChatManager.enableChat = ChatManager.showChat = true;
        InboxUIHandler.isVisible = LeaderBoardView2.Visible = false;
    }

    void SeedNews(string longDetail = "Bring your best car.")
    {
        // Only the second item has a link and a link label. The first is used for the no-link
        // case, and its detail text can be made long enough to scroll.
        Server.Settings["InboxNews"] = new JsonArray(
            new JsonObject { ["createTime"] = OldNews, ["header"] = "Old news", ["detail"] = longDetail, ["image"] = Server.Url + "/getimage?news=old" },
            new JsonObject { ["createTime"] = NewNews, ["header"] = "Drift cup", ["detail"] = "Cup starts tonight.", ["image"] = Server.Url + "/getimage?news=cup",
                ["icon"] = Server.Url + "/getimage?news=cupicon", ["link"] = "https://example.org/cup", ["linkLabel"] = "Join" });
    }

    static InboxManager InboxWithNews(int count)
    {
        var inbox = new GameObject("InboxManager").AddComponent<InboxManager>();
        // RunUntil pumps frames until the inbox has authenticated and holds exactly count items.
        // The assert makes a stalled connection fail the test.
        Assert.True(RunUntil(() => inbox.authenticated && inbox.news.Count == count));
        return inbox;
    }

    static InboxUIHandler OpenInbox()
    {
        InboxUIHandler.isVisible = false;
        var ui = ((GameObject)Object.Instantiate(Resources.Load("Inbox"))).GetComponent<InboxUIHandler>();
        ui.Show();
        // One frame is run after Show so the rows are built before callers look them up.
        PlayerLoop.Frame();
        return ui;
    }

    /// <summary>
    /// Single throws unless exactly one row carries the header. Rows whose news is null are skipped
    /// by the null-conditional check.
    /// </summary>
    static NewsItem Row(InboxUIHandler ui, string header) => ui.news.GetComponentsInChildren<NewsItem>().Single(r => r.news?.header == header);

    /// <summary>
    /// Counts the server inbox lines that begin with the read-mark prefix, read inside the server's
    /// state lock.
    /// </summary>
    int ReadMarksSent() => Server.WithState(s => Server.Inbox.Received.Count(l => l.Value.StartsWith("IMUserNewsRead:")));

    [Fact]
    public void J49_NewsItem_OpensDetailsAndSendsReadMark()
    {
        SeedNews();
        InboxWithNews(2);
        var ui = OpenInbox();
        Assert.True(ui.news.gameObject.activeSelf);   // unread news and no messages: the news tab opens
        // Rows without news are left out. The expected order puts the newer item first.
        Assert.Equal(new[] { "Drift cup", "Old news" }, ui.news.GetComponentsInChildren<NewsItem>().Where(r => r.news != null).Select(r => r.subject.text));
        var cup = Row(ui, "Drift cup");
        Assert.True(cup.unreadBg.gameObject.activeSelf);
        Assert.Equal("November 15, 2023", cup.time.text);

        cup.transform.Find("view").SendMessage("OnClick");
        var details = ui.newsDetails;
        Assert.True(details.gameObject.activeSelf);
        Assert.False(ui.news.gameObject.activeSelf);
        Assert.Equal("Drift cup", details.subject.text);
        Assert.Equal("Cup starts tonight.", details.details.text);
        Assert.Equal("November 15, 2023", details.time.text);
        Assert.True(details.button.activeSelf);
        Assert.Equal("Join", details.linkLabel.text);
        Assert.True(RunUntil(() => details.image.gameObject.activeSelf));
        Assert.True(Server.RequestsTo("getimage").Any(r => r.Field("news") == "cup"));
        // The read mark arrives asynchronously, so the test waits until the server's read list for
        // me1 holds only the opened item.
        Assert.True(RunUntil(() => Server.WithState(s => Server.Inbox.NewsRead.TryGetValue("me1", out var read) && read.SequenceEqual(new[] { NewNews }))));

        details.button.SendMessage("OnClick");
        Assert.Contains("https://example.org/cup", Application.openedURLs);

        ui.OnBack();
        Assert.False(details.gameObject.activeSelf);
        Assert.True(ui.news.gameObject.activeSelf);
        // Returning to the list clears the unread background for the opened row only.
        Assert.False(Row(ui, "Drift cup").unreadBg.gameObject.activeSelf);
        Assert.True(Row(ui, "Old news").unreadBg.gameObject.activeSelf);
    }

    [Fact]
    public void NewsDetails_NoLinkLongTextScrolls_ReadKeptAfterReconnectAndSentOnce()
    {
        // A 700-character detail is over the 600-character limit at which the details view starts
        // scrolling.
        SeedNews(new string('x', 700));
        var inbox = InboxWithNews(2);
        var ui = OpenInbox();
        Row(ui, "Drift cup").transform.Find("view").SendMessage("OnClick");
        // The short cup detail leaves the scroller disabled.
        var scroll = ui.newsDetails.viewCamera.GetComponent<CreditScrollUp>();
        Assert.False(scroll.enabled);
        ui.OnBack();

        Row(ui, "Old news").transform.Find("view").SendMessage("OnClick");
        Assert.False(ui.newsDetails.button.activeSelf);   // no link: no link button
        Assert.Equal("More", ui.newsDetails.linkLabel.text);   // the view's own text stays
        Assert.True(scroll.enabled);   // over 600 characters: scrolls by itself
        // Two items have been opened, so the server should see two read marks.
        Assert.True(RunUntil(() => ReadMarksSent() == 2));

        // A new connection (next session) keeps both read from the saved marks and sends none again.
        Object.DestroyImmediate(inbox.gameObject);
        // After the old manager is destroyed, this fresh InboxManager stands for a new session.
        var again = InboxWithNews(2);
        Assert.All(again.news, n => Assert.True(n.read));
        Object.Destroy(ui.gameObject);   // the inbox screen is left and built anew
        PlayerLoop.Frame();
        ui = OpenInbox();
        Assert.False(ui.news.gameObject.activeSelf);   // nothing unread: the news tab is not picked
        ui.newsButton.SendMessage("OnClick");
        Row(ui, "Drift cup").transform.Find("view").SendMessage("OnClick");
        Assert.True(ui.newsDetails.gameObject.activeSelf);
        // Opening an already-read item and then running for a while must not add a third mark, so
        // the count stays at 2.
        PlayerLoop.Run(1);
        Assert.Equal(2, ReadMarksSent());
    }

    /// <summary>
    /// Finds the row on the given page by its player label and returns the texture its avatar
    /// shows. Single fails if the name appears on zero rows or on more than one.
    /// </summary>
    static Texture AvatarOf(LeaderBoardView2 view, string page, string name) => view.transform.Find("Pages/" + page).GetComponentsInChildren<LeaderBoardItemIcon>()
        .Single(r => r.transform.Find("playerlabel").GetComponent<UILabel>().text == name).avatar.GetComponent<UITexture>().material.mainTexture;

    [Fact]
    public void J53_LeaderBoardItemIcon_DownloadsAvatarsThroughQueueOncePerPlayer()
    {
        var view = LeaderboardScene.Open(Server, () =>
        {
            EnsureDownloadManager();
            new GameObject("ChatManager").AddComponent<ChatManager>();
        }, avatars: true);
        // Only two players have server pictures, so the test waits for exactly two avatar
        // downloads to succeed.
        Assert.True(RunUntil(() => DownloadManager.succeed.Count(d => d.url.StartsWith(Server.Url + "/avatar")) == 2));
        var alice = DownloadManager.succeed.Single(d => d.url == Server.Url + "/avatar?userID=f1");
        var bob = DownloadManager.succeed.Single(d => d.url == Server.Url + "/avatar?userID=f2");
        Assert.Same(alice.texture, AvatarOf(view, "Overall", "Alice"));
        Assert.Same(bob.texture, AvatarOf(view, "Overall", "Bob"));
        Texture face = Resources.Load<Texture2D>("theme1/HD/Profile");
        // Me has no picture on the server, so its row should still show the default face texture.
        Assert.Same(face, AvatarOf(view, "Overall", "Me"));   // no picture on the server: the default face stays
        Assert.Same(face, AvatarOf(view, "Daily", "Me"));

        // Redrawn with new scores: the board's kept images are used, with no second lookup or download.
        Server.WithState(s => { Server.GetPlayer("f1").Scores["day_score"] = 95; });
        // A new day score forces the Daily page to redraw, and the test waits until the kept
        // texture shows there.
        Assert.True(RunUntil(() => AvatarOf(view, "Daily", "Alice") == alice.texture));
        Assert.Equal("Alice", view.transform.Find("Pages/Daily").GetComponentsInChildren<LeaderBoardItemIcon>()[0].transform.Find("playerlabel").GetComponent<UILabel>().text);
        // Each player's avatar was requested once in total, even after the redraw.
        Assert.Equal(1, Server.RequestsTo("avatar").Count(r => r.Field("userID") == "f1"));
        Assert.Equal(1, Server.RequestsTo("avatar").Count(r => r.Field("userID") == "f2"));
        // Player info was looked up once for each of the three ids. The ids are sorted so request
        // order doesn't matter.
        Assert.Equal(new[] { "f1", "f2", "me1" }, Server.RequestsTo("get_player_info.jsp").Select(r => r.Field("userID")).OrderBy(i => i));
        Assert.Same(alice.texture, AvatarOf(view, "Overall", "Alice"));
    }
}
