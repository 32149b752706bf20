/*
 * Tests the club pages against a fake game server. Each test seeds one club, "Kings" (ID 77), with
 * three members through Server.WithState, then opens the joined-club page with ClubHub.OpenMyClub.
 * It clicks named child objects by sending OnClick, and uses RunUntil to wait until the server
 * state, the client's club data and the page all agree. Results are checked through server state,
 * dialog captions and the requests the server recorded. Rows and Row read only MemberItem rows
 * whose y scale is positive, so rows that are hidden that way are skipped.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// J63 (rest): the joined club's page (MyClub) - lock, kick, rename, event results, report, leave - club info polling,
// and the club's events page (CreateEvent with its purchase page, BuyEventPage).
public class ClubTests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test. It resets shared
    /// static settings (identity, chat flags, web rooms, sign-in callback) so each test acts as
    /// user "me1".
    /// </summary>
    public ClubTests()
    {
        GuiManager.ClearGui();
        ConfigFile.UserId = "me1";
        ConfigFile.UserToken = "tok-me1";
        PlayerPrefsWrapper.SetString("playerName", "Me");
        ChatManager.enableChat = ChatManager.showChat = true;
        NetworkLobby.UseWebRooms = false;
        NetworkChecker.SignInCallBack = null;
        Server.Settings["ClubRefreshInterval"] = "3000";
    }

    static GameServer.ClubMember Member(string id, string name, int xp) => new GameServer.ClubMember { ProfileID = id, Name = name, Xp = xp };

    /// <summary>
    /// The owner argument decides the role: SeedClub("me1") makes the test user the owner, and
    /// SeedClub("m2") makes them a plain member. The seeded xp values are Me 50, Bob 300 and Carl
    /// 100.
    /// </summary>
    void SeedClub(string owner) => Server.WithState(s => s.Clubs.Add(new GameServer.Club
    {
        ID = 77, Name = "Kings", OwnerId = owner, IsPublic = true, Point = 900,
        Members = { Member("me1", "Me", 50), Member("m2", "Bob", 300), Member("m3", "Carl", 100) },
    }));

    // The member names the page's rows show, top row first.
    static string[] Rows(MyClub page) => page.GetComponentsInChildren<MemberItem>()
        .Where(r => r.transform.localScale.y > 0).Select(r => r.name.text).ToArray();

    /// <summary>
    /// Single throws when no visible row has that name, or when more than one does, so a missing or
    /// duplicated member fails the test at the lookup.
    /// </summary>
    static MemberItem Row(MyClub page, string name) => page.GetComponentsInChildren<MemberItem>().Single(r => r.transform.localScale.y > 0 && r.name.text == name);

    /// <summary>
    /// Transform.Find with a plain name looks only among the page's direct children.
    /// </summary>
    static void Click(MyClub page, string button) => page.transform.Find(button).SendMessage("OnClick");

    [Fact]
    public void J63_ClubOwner_LocksKicksRenamesSeesResultsAndLeaves()
    {
        SeedClub("me1");
        var (clubs, page) = ClubHub.OpenMyClub();
        Assert.Equal("Kings", page.clubName.text);
        // The expected order matches the seeded xp from highest to lowest: 300, 100, 50.
        Assert.Equal(new[] { "Bob", "Carl", "Me" }, Rows(page));

        Click(page, "Lock");
        // The condition needs the server flag, the client's copy and isCooking() all to agree.
        // Without the last check, the next click could start while the lock is still in progress.
        Assert.True(RunUntil(() => !Server.WithState(s => s.Clubs[0].IsPublic) && clubs.joinedClub.club_info.isPublic == false && !clubs.isCooking()));

        Click(page, "Settings");
        Assert.True(page.showClubSettings);
        // One frame lets the rows redraw in settings mode before their select toggles are read.
        // The owner's own row shows none.
        PlayerLoop.Frame();
        Assert.False(Row(page, "Me").select.gameObject.activeSelf);
        Row(page, "Carl").select.SendMessage("OnClick");
        Click(page, "Kick");
        Assert.True(RunUntil(() => Dialog("Messages/OKMessage")?.Captions[0].Text == "1 member(s) removed"));
        // After Carl (m3) is removed, only me1 and m2 remain on the server, in their seeded order.
        Assert.Equal(new[] { "me1", "m2" }, Server.WithState(s => s.Clubs[0].Members.Select(m => m.ProfileID).ToArray()));
        Assert.True(RunUntil(() => Rows(page).SequenceEqual(new[] { "Bob", "Me" }) && !clubs.isCooking()));

        // The name is changed on the profile page; the club page, opened again, shows it.
        GooglePlayGames.PlayGamesPlatform.LocalPlayerId = "me1";
        GooglePlayGames.PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(ok => { });
        // The LoadPrefab is named "ProfilePage" before the click, and the next line finds the
        // opened page under that same name.
        var profileButton = new GameObject("ProfileButton").AddComponent<LoadPrefab>();
        profileButton.name = "ProfilePage";
        profileButton.SendMessage("OnClick");
        GameObject.Find("ProfilePage").transform.Find("EditName").SendMessage("OnClick");
        var edit = Dialog("Messages/EditPlayerName");
        edit.Inputs[0].Text = "Drifter";
        // Dialog buttons are pressed with OnPress true, as in every other confirmation in these
        // tests.
        edit.Buttons[0].SendMessage("OnPress", true);
        Assert.True(RunUntil(() => Server.WithState(s => s.Clubs[0].Members.Single(m => m.ProfileID == "me1").Name) == "Drifter"));
        // The page is fetched again from the reopened hub. The wait limit is raised to 20 because
        // the new name has to come back from the server.
        page = ClubHub.Open().myClub;
        Assert.True(RunUntil(() => Rows(page).Contains("Drifter") && !clubs.isCooking(), 20));

        Click(page, "Results");
        // The results view makes one get_score_event.jsp request and loads two event results.
        // Bob's shown points equal his seeded xp of 300, and neither status icon is active. The
        // second Results click below turns this view off.
        Assert.True(RunUntil(() => Server.RequestsTo("get_score_event.jsp").Count == 1 && clubs.eventResults.Count == 2 && !clubs.isCooking()));
        Assert.Equal(new[] { "Bob", "Drifter" }, Rows(page));
        Assert.Equal("300", Row(page, "Bob").points.TextKey);
        Assert.False(Row(page, "Bob").statusON.gameObject.activeSelf || Row(page, "Bob").statusOff.gameObject.activeSelf);
        Click(page, "Results");

        Click(page, "Leave");
        Dialog("Messages/LeaveClubConfirmation").Buttons[0].SendMessage("OnPress", true);
        Assert.True(RunUntil(() => clubs.joinedClub == null && !clubs.isCooking()));
        Assert.Equal(new[] { "m2" }, Server.WithState(s => s.Clubs[0].Members.Select(m => m.ProfileID).ToArray()));
        Assert.Empty(Rows(page));
        // The club was seeded as owned by me1, so ownedClub still holds it after joinedClub is
        // cleared.
        Assert.Equal("Kings", clubs.ownedClub.club_info.name);
    }

    [Fact]
    public void J63_ClubOwner_EventsPage_PaidTierRefusedUnpaid_FreeTierCreatesTheEvent()
    {
        SeedClub("me1");
        var purchases = new List<string>();
        // Substring(28) removes the 28-character prefix "ToggleUnlockButton : buying ", leaving
        // only the product id.
        Application.logMessageReceived += (c, st, t) => { if (c.StartsWith("ToggleUnlockButton : buying ")) purchases.Add(c.Substring(28)); };
        var (clubs, page) = ClubHub.OpenMyClub();
        CreateEvent events = Object.FindObjectOfType<DriftClubUIHandler>().createEvent;

        // The owner opens the events page from the club page: no event yet, so the purchase page shows.
        Click(page, "Event");
        Assert.True(events.gameObject.activeSelf && events.registerationInfoPage.activeSelf);
        Assert.False(page.gameObject.activeSelf || events.createEventPage.activeSelf);
        Transform tiers = events.registerationInfoPage.transform;

        // Gold picked, Buy starts its purchase; the store answers unpaid, so the setup page stays shut.
        tiers.Find("Gold").SendMessage("OnClick");
        Assert.True(tiers.Find("GoldReward").gameObject.activeSelf);
        tiers.Find("Buy").SendMessage("OnClick");
        // One second of frames lets the purchase attempt finish. The unpaid answer keeps the
        // registration page open.
        PlayerLoop.Run(1);
        Assert.Equal(new[] { InAppProducts.goldEventInApp }, purchases);
        Assert.True(events.registerationInfoPage.activeSelf);
        Assert.False(events.createEventPage.activeSelf);

        // The free tier needs no purchase: the server creates the event.
        tiers.Find("Free").SendMessage("OnClick");
        tiers.Find("Buy").SendMessage("OnClick");
        Assert.True(RunUntil(() => clubs.joinedClub.club_event?.title == "Free Event" && !clubs.isCooking()));
        Assert.Equal((0, "Free Event"), Server.WithState(s => (s.Clubs[0].Event.Type, s.Clubs[0].Event.Title)));
        // The Free tier logs no purchase, so only the Gold attempt is in the list, and no receipt
        // verification was requested.
        Assert.Single(purchases);
        Assert.Empty(Server.RequestsTo("VerifyReceipts"));
    }

    [Fact]
    public void Club_KickTheServerRefuses_ShowsItsError()
    {
        SeedClub("me1");
        var (clubs, page) = ClubHub.OpenMyClub();
        Click(page, "Settings");
        PlayerLoop.Frame();
        Row(page, "Carl").select.SendMessage("OnClick");
        // The owner is changed on the server after the page has loaded. The client still offers
        // Kick, so the server's refusal is what ends up in the dialog.
        Server.WithState(s => s.Clubs[0].OwnerId = "m2");   // the club has passed to Bob meanwhile
        Click(page, "Kick");
        Assert.True(RunUntil(() => Dialog("Messages/OKMessage")?.Captions[0].Text == "Only the club owner can do this"));
        Assert.Equal(3, Server.WithState(s => s.Clubs[0].Members.Count));
    }

    [Fact]
    public void Club_MemberCannotKickOrLock_ButReportsTheClub()
    {
        // Bob owns this club, so the test user "me1" is only a member.
        SeedClub("m2");
        var (clubs, page) = ClubHub.OpenMyClub();
        var hub = Object.FindObjectOfType<DriftClubUIHandler>();

        // The page's chat is the club's channel; going to the club list leaves it, and the list's button comes back.
        Assert.True(RunUntil(() => ChatManager.Instance.JoinedChannels.Contains("Kings")));
        Click(page, "Clubs");
        // Leaving the page for the club list must also leave the club's chat channel, and the
        // condition waits for both.
        Assert.True(RunUntil(() => hub.joinClub.gameObject.activeSelf && !ChatManager.Instance.JoinedChannels.Contains("Kings")));
        hub.joinClub.myclubButton.SendMessage("OnClick");
        Assert.True(RunUntil(() => page.gameObject.activeSelf && ChatManager.Instance.JoinedChannels.Contains("Kings")));

        Click(page, "Settings");
        Assert.False(page.showClubSettings);
        // No visible row offers a select toggle to a member, so Kick has nothing selected and
        // opens the NoMemberSelected dialog.
        Assert.All(Rows(page), n => Assert.False(Row(page, n).select.gameObject.activeSelf));
        Click(page, "Kick");
        Assert.NotNull(Dialog("Messages/NoMemberSelected"));

        Click(page, "Lock");
        Assert.True(RunUntil(() => Dialog("Messages/OKMessage")?.Captions[0].Text == "Only the club owner can do this" && !clubs.isCooking()));
        Assert.True(Server.WithState(s => s.Clubs[0].IsPublic));
        Assert.Empty(Server.RequestsTo("club_kick.jsp"));
        Assert.Equal(3, Server.WithState(s => s.Clubs[0].Members.Count));

        Click(page, "Report");
        Dialog("Messages/ReportClubConfirmation").Buttons[0].SendMessage("OnPress", true);
        Assert.True(RunUntil(() => Server.RequestsTo("user_report.jsp").Count == 1));
        var report = Server.RequestsTo("user_report.jsp")[0];
        // The report carries the seeded club ID and the owner's id, m2, as the target.
        Assert.Equal(("1", "77", "m2"), (report.Field("type"), report.Field("clubID"), report.Field("targetUserID")));
        Assert.True(RunUntil(() => Dialog("Messages/OKMessage")?.Captions[0].Text.StartsWith("Thank you") == true));
    }
}
