/*
 * Builds a small garage scene in code and checks car browsing, purchases, receipt merging,
 * consumables and race tokens against the requests the Server recorded and the values left in the
 * player's profile. The constructor fixes ConfigFile.UserId to User and clears car_body_model, so
 * every test starts with no saved car, and stored receipts are read back from the key User +
 * "_InAppReciepts". BuildGarage has to run before Button, BuyCar, ClaimPrize and BuyNos, which use
 * the grid, unlock button and NOS button it keeps in fields. Server state is seeded through
 * ServerKnows and Server.WithState, and purchases are marked paid with
 * Prime31.GoogleIAB.TestMarkPaid before a buy is tapped.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using LitJson;
using UnityEngine;
using Xunit;

// J06-J10: browse cars, purchases through ToggleUnlockButton and the billing stand-in, restore,
// receipts and consumables, race token.
public class StoreTests : GameTest
{
    const string User = "g777";

    /// <summary>
    /// Scene objects that BuildGarage assigns; they stay null until it has run.
    /// </summary>
    GameObject grid, lockSign, unlockedSign, cruiserGo, nissanGo;
    ToggleUnlockButton unlock;
    BuyNos nosButton;
    CarInformationSetter info;

    public StoreTests()
    {
        ConfigFile.UserId = User;
        PlayerPrefsWrapper.SetString("car_body_model", "");
    }

    /// <summary>
    /// New objects start active; passing active false deactivates them after parenting, so
    /// components added afterwards only get Awake once the caller switches the object on.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Every car gets topSpeed 70 and acceleration 60, and its own handling, so the stats panel can
    /// be told apart by handling (40 against 80).
    /// </summary>
    static CarInformations Car(Transform parent, string id, string name, float x, int handling)
    {
        CarInformations car = Go(name, parent).AddComponent<CarInformations>();
        car.transform.localPosition = new Vector3(x, 0, 0);
        car.carID = id;
        car.carName = name;
        car.coloredName = "[ffcc00]" + name;
        car.handling = handling;
        car.topSpeed = 70;
        car.acceleration = 60;
        // High and low model paths are both "GarageCars/" + name; J06 expects exactly this path in
        // car_body_model after a selection.
        car.carModelHIAsset = car.carModelLOWAsset = "GarageCars/" + name;
        car.bodyMeshName = "body";
        // Three body textures in this order: J06 expects white as the saved default and red after
        // one NextBodyTexture.
        car.allBodyTexturesNames = new[] { name + "_white", name + "_red", name + "_black" };
        return car;
    }

    // The garage scene: receipt manager, camera rig, the cars grid forwarding its selection to the
    // stats panel and the unlock button, one grid button per car, and the hidden gifting page.
    void BuildGarage()
    {
        Go("InAppRecieptManager").AddComponent<InAppRecieptManager>();
        GarageScene.HiddenGiftingPage();

        // The rig, unlock button and grid start inactive and are switched on only at the end,
        // after every cross-reference is set, so their Awake and OnEnable see complete fields; the
        // final Frame then lets Start run.
        GameObject rig = Go("CameraRig", null, false);
        GameObject holder = Go("CameraHolder", rig.transform);
        holder.AddComponent<Animation>();
        holder.AddComponent<Camera>();
        holder.AddComponent<DrawFocuseArea>();
        CameraRotate rotate = rig.AddComponent<CameraRotate>();
        rotate.guiObject = Go("GarageGUI");

        GameObject panel = Go("CarInfo");
        info = panel.AddComponent<CarInformationSetter>();
        info.name = Go("Name", panel.transform).AddComponent<UILabel>();
        info.handling = Go("Handling", panel.transform).AddComponent<progressBarGUI>();
        info.topSpeed = Go("TopSpeed", panel.transform).AddComponent<progressBarGUI>();
        info.acceleration = Go("Acceleration", panel.transform).AddComponent<progressBarGUI>();

        GameObject unlockGo = Go("UnlockButton", null, false);
        unlock = unlockGo.AddComponent<ToggleUnlockButton>();
        lockSign = Go("Lock", unlockGo.transform);
        unlockedSign = Go("Drive", unlockGo.transform);
        unlock.showIfLocked = new[] { lockSign };
        unlock.showIfUnlocked = new[] { unlockedSign };
        rotate.UnlockButton = unlock;
        nosButton = Go("NosButton").AddComponent<BuyNos>();
        nosButton.cameraObj = rig;

        GameObject cars = Go("cars");
        // The two cars sit 10 units apart along x under one parent, which the grid uses as its
        // nodes.
        cruiserGo = Car(cars.transform, "landcruiser", "LandCruiser", 0, 40).gameObject;
        nissanGo = Car(cars.transform, "patrol", "Patrol", 10, 80).gameObject;

        grid = Go("CarsCamera", Go("Garage").transform, false);
        grid.AddComponent<Camera>();
        UIGridSelected selector = grid.AddComponent<UIGridSelected>();
        selector.nodesParent = cars;
        selector.addSpring = false;
        // Selecting a node is forwarded to the stats panel and the unlock button, which is how the
        // name label and the lock signs follow the selection in J06.
        selector.forwardOnSelect = new[] { panel, unlockGo };

        unlockGo.SetActive(true);
        rig.SetActive(true);
        grid.SetActive(true);
        PlayerLoop.Frame();
    }

    // The NOS shop the garage's NOS button opens, and its buy button pressed.
    UILabel BuyNos()
    {
        // Clicking the NOS button opens a view named "BuyNos"; its BuyButton is pressed, and the
        // NosCount label comes back for the caller to read.
        nosButton.SendMessage("OnClick");
        GameObject view = GameObject.Find("BuyNos");
        view.transform.Find("BuyButton").SendMessage("OnClick");
        return view.transform.Find("NosCount").GetComponent<UILabel>();
    }

    // The buy button the garage holds for a car, answering once the rewards' cars grid is there.
    BuyCarButton BuyCar(string carId)
    {
        // The rewards object is created inactive so its carsGrid is set before the component
        // wakes.
        GameObject rewards = Go("Rewards", null, false);
        rewards.AddComponent<RewardsChecker>().carsGrid = grid.GetComponent<UIGridSelected>();
        rewards.SetActive(true);
        BuyCarButton buyCar = Go("BuyCar").AddComponent<BuyCarButton>();
        buyCar.Car = carId;
        return buyCar;
    }

    CarButton Button(string carId)
    {
        GameObject b = Go("CarButton_" + carId, null, false);
        CarButton button = b.AddComponent<CarButton>();
        button.CarId = carId;
        button.grid = grid.GetComponent<UIGridSelected>();
        button.icon = b.AddComponent<UITextureDynamic>();
        b.SetActive(true);
        return button;
    }

    void ServerKnows(string productId, int status, string message = "")
    {
        // The receipt is added inside WithState, with the status and message the server will
        // report for this product.
        Server.WithState(s => Server.GetPlayer(User).Receipts.Add(new Receipt { ProductID = productId, Status = status, Message = message }));
    }

    // The garage's rewards checker as the scene holds it, offering the prize the player won; the player claims it.
    void ClaimPrize(string product)
    {
        // One Score win reward, id 1, holding the product; the claim path then waits for
        // RewardClaimGui, taps its first car and confirms with the Yes button of
        // ClaimItemConfirmation.
        Server.WithState(s => Server.GetPlayer(User).WinRewards.Add(new WinReward { ID = 1, Type = "Score", Rewards = { product } }));
        GameObject go = Go("RewardsChecker", null, false);
        RewardsChecker checker = go.AddComponent<RewardsChecker>();
        checker.carsGrid = grid.GetComponent<UIGridSelected>();
        checker.unlockToggleButton = unlock;
        checker.checkRewardsButton = Go("CheckRewards");
        go.SetActive(true);
        Assert.True(RunUntil(() => Object.FindObjectOfType<RewardClaimGui>() != null));
        Object.FindObjectOfType<RewardClaimGui>().cars[0].gameObject.SendMessage("OnClick");
        Message confirm = Object.FindObjectsOfType<Message>().Single(m => m.name == "Messages/ClaimItemConfirmation");
        confirm.transform.Find("Yes").gameObject.SendMessage("OnPress", true);
    }

    InAppRecieptV1 Stored(string productId)
    {
        // With nothing stored the fallback JSON gives an empty list, so FirstOrDefault returns
        // null for any product.
        InAppReciepts all = JsonMapper.ToObject<InAppReciepts>(PlayerPrefsWrapper.GetString(User + "_InAppReciepts", "{\"Reciepts\":[]}"));
        return all.Reciepts.FirstOrDefault(r => r.ProductID == productId);
    }

    /// <summary>
    /// A missing status counts as locked because the fallback value is "true".
    /// </summary>
    static bool Locked(string carName) => PlayerPrefsWrapper.GetString(carName + "_locked_status", "true") == "true";

    [Fact]
    public void J06_BrowseCars_SelectedCarSavedStatsAndLockShownTextureCycled()
    {
        // LandCruiser is unlocked and Patrol is not, so the lock and drive signs have to switch
        // when the selection moves between them.
        PlayerPrefsWrapper.SetString("LandCruiser_locked_status", "false");
        BuildGarage();
        CarButton patrolButton = Button("patrol");
        PlayerLoop.Frame();

        patrolButton.SendMessage("OnClick");
        Assert.True(RunUntil(() => PlayerPrefsWrapper.GetString("car_body_model", "") == "GarageCars/Patrol"));

        Assert.Same(nissanGo, grid.GetComponent<UIGridSelected>().Selected);
        Assert.Equal("[ffcc00]Patrol", info.name.text);
        Assert.Equal(80, info.handling.progress);
        Assert.True(lockSign.activeSelf);
        Assert.False(unlockedSign.activeSelf);
        // Patrol is locked, and its grid icon is expected to be tinted white at 0.4 alpha.
        Assert.Equal(new Color(1, 1, 1, 0.4f), patrolButton.icon.TextureColor);
        Assert.Equal("patrol", CarInformations.GetSelectedCarID());

        GameObject body = nissanGo.GetComponentInChildren<SetTextureFromPlayerPref>().gameObject;
        Assert.Equal("Patrol_white", PlayerPrefsWrapper.GetString("Patrol_bodyTexture"));
        // One NextBodyTexture moves white to red in both the saved pref and the material on the
        // body renderer.
        nissanGo.SendMessage("NextBodyTexture");
        Assert.Equal("Patrol_red", PlayerPrefsWrapper.GetString("Patrol_bodyTexture"));
        Assert.Equal("Patrol_red", body.renderer.materials[0].mainTexture.name);

        Button("landcruiser").SendMessage("OnClick");
        PlayerLoop.Frame();
        Assert.Equal("[ffcc00]LandCruiser", info.name.text);
        Assert.False(lockSign.activeSelf);
        Assert.True(unlockedSign.activeSelf);
    }

    [Fact]
    public void J06_CarSelector2_UnknownSavedCarFallsBackAndChangeCyclesOncePerSecond()
    {
        // "Gone" matches no prefab, so the first prefab, LandCruiser, is chosen and saved.
        PlayerPrefsWrapper.SetString("car_body_model", "Gone");
        GameObject go = Go("CarSelector", null, false);
        CarSelector2 selector = go.AddComponent<CarSelector2>();
        selector.carPrefabs = new[] { Resources.Load<GameObject>("GarageCars/LandCruiser"), Resources.Load<GameObject>("GarageCars/Patrol") };
        go.SetActive(true);
        PlayerLoop.Frame();
        Assert.Equal("LandCruiser", PlayerPrefsWrapper.GetString("car_body_model"));

        PlayerLoop.Run(1.2f);
        // Two changes in a row move only one step, to Patrol; after another 1.2 of time a single
        // change wraps back to LandCruiser since there are two prefabs.
        go.SendMessage("Change");
        go.SendMessage("Change");
        Assert.Equal("Patrol", PlayerPrefsWrapper.GetString("car_body_model"));
        PlayerLoop.Run(1.2f);
        go.SendMessage("Change");
        Assert.Equal("LandCruiser", PlayerPrefsWrapper.GetString("car_body_model"));
        Assert.NotNull(selector.car.GetComponent<ForwardOnMouseDown>());
    }

    // The soccer arena's info page with its buy button (BuyArena), as the game opens it for a locked arena.
    BuyArena ArenaPage()
    {
        GuiManager.ShowYouDontHaveSoccerArena();
        return Object.FindObjectOfType<BuyArena>();
    }

    [Fact]
    public void J07_BuyCarArenaNos_StayLockedWhenStoreAnswersUnpaid()
    {
        // SoccerArena is static, so it is reset here to keep a value left by another test from
        // leaking in.
        ToggleUnlockButton.SoccerArena = false;
        // NOS 3 with ConsumedNos 1 makes the shop label show 3 − 1 = "2", and NOS must stay 3
        // since nothing was paid.
        PlayerPrefsWrapper.SetInt("NOS", 3);
        PlayerPrefsWrapper.SetInt("ConsumedNos", 1);
        BuildGarage();
        BuyCarButton buyCar = BuyCar("patrol");
        BuyArena arena = ArenaPage();
        int arenaCallbacks = 0;
        BuyArena.OnBuyArenaCallback = () => arenaCallbacks++;
        PlayerLoop.Frame();
        Assert.True(arena.locked.activeSelf);

        buyCar.SendMessage("OnClick");
        arena.SendMessage("OnClick");
        UILabel nosCount = BuyNos();
        // Two units of time let any purchase callbacks come in before the checks.
        PlayerLoop.Run(2);

        Assert.Same(nissanGo, grid.GetComponent<UIGridSelected>().Selected);
        Assert.True(Locked("Patrol"));
        Assert.True(lockSign.activeSelf);
        Assert.True(buyCar.gameObject.activeSelf);
        Assert.False(ToggleUnlockButton.SoccerArena);
        Assert.Null(Object.FindObjectOfType<BuyArena>());   // the page closes on the tap
        Assert.Equal(0, arenaCallbacks);
        Assert.Equal("2", nosCount.text);
        Assert.Equal(3, PlayerPrefsWrapper.GetInt("NOS"));
        // An unpaid answer sends neither a receipt check nor a consumable request, and stores no
        // receipt.
        Assert.Empty(Server.RequestsTo("VerifyReceipts"));
        Assert.Empty(Server.RequestsTo("get_consumable.jsp"));
        Assert.Null(Stored("patrol"));
    }

    [Fact]
    public void J07_PaidPurchase_UnlocksOnlyAfterServerVerifiesReceipt()
    {
        ToggleUnlockButton.SoccerArena = false;
        BuildGarage();
        BuyCarButton buyCar = BuyCar("patrol");
        BuyArena arena = ArenaPage();
        int arenaCallbacks = 0;
        BuyArena.OnBuyArenaCallback = () => arenaCallbacks++;
        // Both products are marked paid up front; the arena is only tapped after the server has
        // its receipt.
        Prime31.GoogleIAB.TestMarkPaid("patrol");
        Prime31.GoogleIAB.TestMarkPaid(InAppProducts.SoccerArenaInApp);
        PlayerLoop.Frame();

        // Paid in the store, but the server does not know the receipt: invalid, nothing unlocks.
        buyCar.SendMessage("OnClick");
        // The server has no patrol receipt yet, so the stored receipt turns Invalid and the car
        // stays locked.
        Assert.True(RunUntil(() => Stored("patrol")?.Status == (int)VerificationStatus.Invalid));
        PlayerLoop.Run(1);
        Assert.True(Locked("Patrol"));
        Assert.True(lockSign.activeSelf);
        // The single VerifyReceipts request must list patrol in its receipts field.
        Assert.Contains("patrol", Server.RequestsTo("VerifyReceipts").Single().Field("receipts"));

        // The server has the purchase: the car and the arena unlock and the handlers run.
        ServerKnows("patrol", (int)VerificationStatus.Verified, "Verified");
        ServerKnows(InAppProducts.SoccerArenaInApp, (int)VerificationStatus.Verified, "Verified");
        Prime31.GoogleIAB.TestMarkPaid("patrol");
        buyCar.SendMessage("OnClick");
        Assert.True(RunUntil(() => !Locked("Patrol")));
        PlayerLoop.Frame();
        Assert.False(lockSign.activeSelf);
        Assert.True(unlockedSign.activeSelf);
        // Unlocking the car does not raise the arena callback; only the arena tap below does.
        Assert.Equal(0, arenaCallbacks);

        arena.SendMessage("OnClick");
        Assert.True(RunUntil(() => arenaCallbacks == 1));
        Assert.True(ToggleUnlockButton.SoccerArena);
        // A freshly opened arena page has to show the unlocked state.
        BuyArena reopened = ArenaPage();
        Assert.True(reopened.unlocked.activeSelf);
        Assert.False(reopened.locked.activeSelf);
    }

    [Fact]
    public void J07_PaidBundle_UnlocksItsCarsAndTheTileShowsOwned()
    {
        // The server offers a bundle of both garage cars and holds the player's verified receipt for it.
        Server.Settings["ProductBundles"] = new JsonArray(new JsonObject { ["id"] = "bundle_offroad", ["items"] = new JsonArray("landcruiser", "patrol"), ["available"] = true });
        ServerKnows("bundle_offroad", (int)VerificationStatus.Verified, "Verified");
        var exceptions = new List<string>();
        // Exceptions logged anywhere during the test are collected and must be none at the end.
        Application.logMessageReceived += (c, st, t) => { if (t == LogType.Exception) exceptions.Add(c); };
        BuildGarage();
        BundleIcon bundlesButton = Go("BundlesButton").AddComponent<BundleIcon>();
        Go("BundleManager").AddComponent<BundleManager>();
        // The bundles button shows once the server's bundles are in; it opens the bundles page, one tile a bundle.
        Assert.True(RunUntil(() => bundlesButton.gameObject.activeSelf && BundleManager.Instance.AllBundles.Count == 1));
        bundlesButton.SendMessage("OnClick");
        PlayerLoop.Frame();
        BundleCarIcon tile = Object.FindObjectOfType<BundleCarIcon>();
        Assert.False(tile.owned.activeSelf);

        // Paid and verified: both cars unlock, the tile shows owned and takes no more taps.
        Prime31.GoogleIAB.TestMarkPaid("bundle_offroad");
        tile.buyButton.SendMessage("OnClick");
        Assert.True(RunUntil(() => !Locked("LandCruiser") && !Locked("Patrol")));
        PlayerLoop.Frame();
        Assert.True(tile.owned.activeSelf);
        // An owned tile disables its buy button's collider so it takes no more taps.
        Assert.False(tile.buyButton.collider.enabled);
        Assert.Empty(exceptions);
    }

    [Fact]
    public void J08_RestorePurchases_RestoresNothing()
    {
        BuildGarage();
        GameObject restore = Go("Restore");
        restore.AddComponent<RestoreInApp>();
        int raised = 0;
        ToggleUnlockButton.InAppVerificationComplete handler = () => raised++;
        // The handler is removed in finally because the event is static and would otherwise keep
        // counting in later tests.
        ToggleUnlockButton.OnInAppVerificationComplete += handler;
        try
        {
            PlayerLoop.Frame();
            // RestoreInApp hides its object in the first frame; the test switches it back on to
            // press it.
            Assert.False(restore.activeSelf);
            restore.SetActive(true);

            restore.SendMessage("OnClick");
            PlayerLoop.Run(2);

            // Restoring changes nothing: both cars stay locked, the event is not raised and no
            // receipt is checked or stored.
            Assert.True(Locked("Patrol"));
            Assert.True(Locked("LandCruiser"));
            Assert.Equal(0, raised);
            Assert.Empty(Server.RequestsTo("VerifyReceipts"));
            Assert.Null(Stored("patrol"));
        }
        finally { ToggleUnlockButton.OnInAppVerificationComplete -= handler; }
    }

    [Fact]
    public void J09_ServerReceipts_MergeIntoProfileAndSetLocks()
    {
        // LandCruiser is unlocked locally but the server holds an Invalid receipt for it, so
        // merging must lock it again, while the Gift helmet_gold ends unlocked.
        PlayerPrefsWrapper.SetString("LandCruiser_locked_status", "false");
        ServerKnows("helmet_gold", (int)VerificationStatus.Gift, "Gift");
        ServerKnows("landcruiser", (int)VerificationStatus.Invalid, "Canceled Or Refunded");
        BuildGarage();

        ClaimPrize("patrol");
        Assert.True(RunUntil(() => !Locked("Patrol")));

        // Claiming the prize fetches the list of cars once with the player's id, and every server
        // receipt lands in the stored profile with its status.
        Assert.Equal(User, Server.RequestsTo("GetListOfCars").Single().Field("userID"));
        Assert.Equal((int)VerificationStatus.Verified, Stored("patrol").Status);
        Assert.Equal((int)VerificationStatus.Gift, Stored("helmet_gold").Status);
        Assert.Equal((int)VerificationStatus.Invalid, Stored("landcruiser").Status);
        Assert.False(Locked("helmet_gold"));
        Assert.True(Locked("LandCruiser"));
    }

    [Fact]
    public void J09_VerifiedConsumable_CountsAndClubFlagsComeFromServer()
    {
        // The server counts Nos 5 and the profile ConsumedNos 2: the request sends "2", the stored
        // NOS becomes 5 − 2 = 3 and ConsumedNos is reset to 0.
        PlayerPrefsWrapper.SetInt("ConsumedNos", 2);
        Player p = Server.GetPlayer(User);
        Server.WithState(s => { p.Items["Nos"] = 5; p.Items["Smoke"] = 1; p.Items["DriftClub"] = 1; });
        ServerKnows(InAppProducts.NosInApp, (int)VerificationStatus.Verified, "Verified");
        Prime31.GoogleIAB.TestMarkPaid(InAppProducts.NosInApp);
        BuildGarage();

        BuyNos();
        Assert.True(RunUntil(() => Server.RequestsTo("get_consumable.jsp").Count == 1 && PlayerPrefsWrapper.GetInt("NOS") == 3));

        Assert.Equal("2", Server.RequestsTo("get_consumable.jsp").Single().Field("consumedNos"));
        Assert.Equal(0, PlayerPrefsWrapper.GetInt("ConsumedNos"));
        // Smoke 1 becomes SMOKE 1 and DriftClub 1 sets boughtClub; with no gold-event item
        // boughtEventGold stays false.
        Assert.Equal(1, PlayerPrefsWrapper.GetInt("SMOKE"));
        Assert.True(DriftClubManager.boughtClub);
        Assert.False(DriftClubManager.boughtEventGold);
    }

    [Fact]
    public void J10_RaceToken_InvalidCarRefusedVerifiedCarGetsServerToken()
    {
        // Patrol's receipt is Invalid on the server, while LandCruiser is won as a prize and
        // stored as a receipt first.
        ServerKnows("patrol", (int)VerificationStatus.Invalid, "Canceled Or Refunded");
        BuildGarage();
        ClaimPrize("landcruiser");
        Assert.True(RunUntil(() => Stored("landcruiser") != null));
        InAppRecieptManager manager = InAppRecieptManager.Instance;

        TokenReply reply = null;
        // The selected car is read from car_body_model; an invalid one is refused locally with
        // "Car is invalid!" and no token request is sent.
        PlayerPrefsWrapper.SetString("car_body_model", "GarageCars/Patrol");
        manager.StartCoroutine(manager.GetToken(t => reply = t, ""));
        Assert.True(RunUntil(() => reply != null));
        Assert.Equal("Car is invalid!", reply.Error);
        Assert.Null(reply.Token);
        Assert.Empty(Server.RequestsTo("token_request_3.jsp"));

        reply = null;
        PlayerPrefsWrapper.SetString("car_body_model", "GarageCars/LandCruiser");
        manager.StartCoroutine(manager.GetToken(t => reply = t, ""));
        Assert.True(RunUntil(() => reply != null));
        Assert.Null(reply.Error);
        // The token request carries the car id, and the server maps the issued token to User.
        Assert.Equal("landcruiser", Server.RequestsTo("token_request_3.jsp").Single().Field("car"));
        Assert.True(Server.WithState(s => s.Tokens.ContainsKey(reply.Token) && s.Tokens[reply.Token] == User));
    }

    [Fact]
    public void RaceToken_ServerDownWhileOnlineShowsTheMaintenanceNotice()
    {
        ServerKnows("landcruiser", (int)VerificationStatus.Verified, "Verified");
        BuildGarage();
        // The receipt is fetched while the server still runs, and only then is the server stopped.
        unlock.GetCarsFromServer();
        Assert.True(RunUntil(() => Stored("landcruiser") != null));
        Server.Stop();

        TokenReply reply = null;
        PlayerPrefsWrapper.SetString("car_body_model", "GarageCars/LandCruiser");
        InAppRecieptManager.Instance.StartCoroutine(InAppRecieptManager.Instance.GetToken(t => reply = t, ""));
        Assert.True(RunUntil(() => reply != null));
        // With the server down the reply error is "offline", and the maintenance notice is
        // instantiated, hence the "(Clone)" suffix Unity adds.
        Assert.Equal("offline", reply.Error);
        Assert.NotNull(GameObject.Find("ServerIsUnderMaintenance(Clone)"));
    }
}
