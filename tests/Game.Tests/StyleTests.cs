using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Job J37 (the style events not covered in ModesTests: hats, snowman, eagle/falcon, windscreen).
public class StyleTests : RaceTest
{
    // On the track: a snowman (its base, its hat), a snowman pickup in the level's item catalogue and the
    // desert eagle.
    static (HatTrigger hat, pickableObject snowman, Eagle eagle) SnowmanAndEagle(bool animatedEagle)
    {
        var snowmanRoot = new GameObject("SnowMan");
        new GameObject("SnowManBase").transform.parent = snowmanRoot.transform;
        var hatObject = new GameObject("Hat");
        hatObject.transform.parent = snowmanRoot.transform;
        hatObject.AddComponent<SphereCollider>();
        var hat = hatObject.AddComponent<HatTrigger>();

        var items = new GameObject("itemsDesc").AddComponent<ItemsDesc>();
        items.items = new[] { new ItemsDesc.allItems { name = "Snowman", itemObject = new GameObject("SnowmanModel") } };
        var pickup = new GameObject("SnowmanPickup");
        pickup.AddComponent<MeshRenderer>();
        pickup.AddComponent<SphereCollider>();
        var snowman = pickup.AddComponent<pickableObject>();
        snowman.itemName = "Snowman";

        var bird = new GameObject("Eagle");
        bird.transform.position = new Vector3(0, 30, 0);
        bird.AddComponent<SphereCollider>();
        if (animatedEagle) bird.AddComponent<Animation>();
        return (hat, snowman, bird.AddComponent<Eagle>());
    }

    // An online free ride on a track holding a snowman (its base, its hat), a snowman pickup in the
    // level's item catalogue and the desert eagle.
    [Fact]
    public void J37_StyleEvents_HatSnowmanEagleAndWindscreenShowBannersAndCountInGameData()
    {
        PlayerPrefs.SetString("car_body_model", "ShowCar");
        InARoom();
        HatTrigger hat = null;
        pickableObject snowman = null;
        Eagle eagle = null;
        var scene = new RaceScene("Free Mode", main =>
        {
            (hat, snowman, eagle) = SnowmanAndEagle(animatedEagle: true);
        }, "style");
        GameSession s = scene.Session;
        Assert.True(RunUntil(() => s.PlayerCar != null && s.gameStarted, 30), Errors);
        var banner = s.styleGui.label;
        var picture = s.styleGui.texture;
        NetworkRigidbody car = s.PlayerCar.GetComponent<NetworkRigidbody>();
        var carCollider = s.PlayerCar.transform.Find("Body/carcolider").GetComponent<Collider>();
        GameData data = GameData.Current;
        int xp = data.MYXP;

        // The car knocks the snowman's hat off: once, told to the room.
        hat.SendMessage("OnCollisionEnter", new Collision { collider = carCollider });
        Assert.Equal("x1", banner.text);
        Assert.Equal("hithat", picture.File);
        Assert.Equal(1, car.HatsOff);
        Assert.Equal(1, data.snowman_hat_off);
        Assert.Equal(xp += 500, data.MYXP);                           // the first hat ever is worth 500 XP
        var hatRpc = PhotonCloud.SentRPCs.Single(r => r.methodName == "IHitHat");
        Assert.Equal(1, (int)hatRpc.parameters[1]);
        var hatObject = hat.gameObject;
        PlayerLoop.Frame();
        hatObject.SendMessage("OnCollisionEnter", new Collision { collider = carCollider }, SendMessageOptions.DontRequireReceiver);
        Assert.Equal(1, data.snowman_hat_off);                        // the trigger is gone

        // The car runs into the snowman: busted and gone.
        PlayerLoop.Run(2.5f);
        snowman.SendMessage("OnCollisionEnter", new Collision { collider = carCollider });
        PlayerLoop.Frame();
        Assert.Equal("snowman", picture.File);
        Assert.Equal("x1", banner.text);
        Assert.Equal(1, car.SnowmanBusted);
        Assert.Equal(1, data.snowman_hit);
        Assert.Equal(xp += 500, data.MYXP);
        Assert.True(snowman == null);

        // The car rests: after the first ten seconds and five still ones, the eagle lands on its hood.
        PlayerLoop.Run(2.5f);
        Transform seat = s.PlayerCar.transform.Find("Falconsit");
        Assert.True(RunUntil(() => eagle.transform.parent == s.PlayerCar.transform, 40), Errors);
        Assert.Equal(seat.position, eagle.transform.position);
        Assert.Equal("eaglesits", picture.File);
        Assert.Equal(1, data.falcon_sits_on_car_hood);
        Assert.Equal(xp += 500, data.MYXP);
        // The car drives off: the eagle flies home, unseated.
        s.PlayerCar.transform.position += new Vector3(0, 0, 5);
        PlayerLoop.Run(1.5f);
        Assert.Null(eagle.transform.parent);
        Assert.True(RunUntil(() => eagle.transform.position == new Vector3(0, 30, 0), 10));

        // A tap on the windscreen closes it, a second opens it; each tap is a recorded action, and the room sees it.
        var windscreen = s.PlayerCar.transform.Find("Windscreen");
        var anim = windscreen.GetComponent<Animation>();
        windscreen.gameObject.SendMessage("OnMouseDown");
        PlayerLoop.Frame();
        Assert.True(anim.IsPlaying("Windscreen_Close"));
        Assert.Equal(1f, anim["Windscreen_Close"].speed);
        windscreen.gameObject.SendMessage("OnMouseDown");
        PlayerLoop.Frame();
        Assert.Equal(-1f, anim["Windscreen_Close"].speed);
        Assert.Equal(2, s.actions.OfType<FreeWillyWindowAction>().Count());
        Assert.Equal(new[] { "closeWeelyWindow", "openWeelyWindow" },
            PhotonCloud.SentRPCs.Where(r => r.methodName.EndsWith("WeelyWindow")).Select(r => r.methodName));
    }

    // Offline the snowman and its hat are still knocked down but count for nothing (both are online
    // events); the eagle lands offline too, and a second landing in the same round counts no more.
    [Fact]
    public void StyleEvents_OfflineHatAndSnowmanCountNothing_EagleCountsOncePerRound()
    {
        PlayerPrefs.SetString("car_body_model", "ShowCar");
        HatTrigger hat = null;
        pickableObject snowman = null;
        Eagle eagle = null;
        var scene = new RaceScene("Free Mode", main =>
        {
            (hat, snowman, eagle) = SnowmanAndEagle(animatedEagle: false);
        }, "style");
        GameSession s = scene.Session;
        Assert.True(RunUntil(() => s.PlayerCar != null && s.gameStarted && scene.Input.enableControls, 30), Errors);
        var picture = s.styleGui.texture;
        var carCollider = s.PlayerCar.transform.Find("Body/carcolider").GetComponent<Collider>();
        GameData data = GameData.Current;
        int xp = data.MYXP;

        hat.SendMessage("OnCollisionEnter", new Collision { collider = carCollider });
        snowman.SendMessage("OnCollisionEnter", new Collision { collider = carCollider });
        PlayerLoop.Frame();
        Assert.True(hat == null && snowman == null);                  // both knocked down
        Assert.NotEqual("hithat", picture.File);
        Assert.NotEqual("snowman", picture.File);
        Assert.Equal(0, data.snowman_hat_off);
        Assert.Equal(0, data.snowman_hit);
        Assert.Equal(0, s.PlayerCar.GetComponent<NetworkRigidbody>().HatsOff);

        Assert.True(RunUntil(() => eagle.transform.parent == s.PlayerCar.transform, 40), Errors);
        Assert.Equal("eaglesits", picture.File);
        Assert.Equal(1, data.falcon_sits_on_car_hood);
        Assert.Equal(xp + 500, data.MYXP);
        s.PlayerCar.transform.position += new Vector3(0, 0, 5);       // off it goes, then the car rests again
        Assert.True(RunUntil(() => eagle.transform.parent == null, 5));
        Assert.True(RunUntil(() => eagle.transform.parent == s.PlayerCar.transform, 40), Errors);
        Assert.Equal(1, data.falcon_sits_on_car_hood);
        Assert.Equal(xp + 500, data.MYXP);
    }
}
