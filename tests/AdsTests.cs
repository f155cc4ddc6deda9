using System;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

// Jobs 3 to 7: rewarded videos, ads per store channel, the back button, tablet screens, more games.
public class AdsTests : Stage
{
    /// <summary>The ad manager on the Android stand-in, started (its channel's slots set up).</summary>
    static SDKManager Android(string symbol)
    {
        // The platform is switched before the manager is created and stepped, so its start-up runs
        // as it does on Android.
        Host.SetPlatform(RuntimePlatform.Android);
        SDKManager sdk = Sdk(symbol);
        // One frame runs the start-up, so its slot setup calls are already in Host.ActivityCalls
        // when this returns, for the caller to check or clear.
        Host.Step();
        return sdk;
    }

    /// <summary>The calls made on the activity since the last look, as "method arg arg;...".</summary>
    static string Asked()
    {
        // A call prints as its method and then its arguments, separated by spaces, and calls are
        // joined by ';', so a lone showBanner call with 1111 reads "showBanner 1111".
        string calls = string.Join(";", Host.ActivityCalls.Select(c => string.Join(" ", c.Args.Prepend(c.Method))));
        // Clearing here means every later look sees only the calls made after this one.
        Host.ActivityCalls.Clear();
        return calls;
    }

    /// <summary>For each of n taps, "x" when it asked the activity for an ad, else "-".</summary>
    static string Pattern(int n, Action tap)
    {
        // Drops any calls already made, so the first action is judged on its own.
        Asked();
        // Each action is looked at right away, and any call at all counts as a hit: "---x" over
        // four actions means only the fourth one asked the activity for anything.
        return string.Concat(Enumerable.Range(0, n).Select(_ => { tap(); return Asked() == "" ? "-" : "x"; }));
    }

    [Fact]
    public void FreeMoneyVideoOffAndroidGrantsOneThousandOnce()
    {
        Scenes("FreeMode");
        SDKManager sdk = Sdk();
        Menus();
        Load();
        Host.Step();
        Tap(PauseButton);
        Assert.Equal(50000, PlayerPrefs.GetInt("Money"));

        // Off Android the free-money button pays 1000 at once and leaves videoState empty. The
        // onAdComplete message sent afterwards adds nothing, so the reward is paid only once.
        Tap(PauseMenu.FreeMoneyColl);
        Assert.Equal(51000, PlayerPrefs.GetInt("Money"));
        Assert.Equal("", sdk.videoState);
        sdk.gameObject.SendMessage("onAdComplete", "{}");
        Assert.Equal(51000, PlayerPrefs.GetInt("Money"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void DoubleMoneyFreeStartAndBothFreeRefuelsReachTheirMenus()
    {
        Sdk();
        LevelMenus();
        PlayerCar6 car = Vehicle();
        Load();
        Host.Step();
        LevelComp.gameObject.SetActive(true);
        Host.Step();
        // Off Android the level-complete reward is also paid at once, leaving 20000 in Money.
        Tap(LevelComp.Free3000Coll);
        Assert.Equal(20000, PlayerPrefs.GetInt("Money"));
        LevelComp.gameObject.SetActive(false);

        LevelStart.TaskToOpen = Off("Task");
        LevelStart.gameObject.SetActive(true);
        Host.Step();
        Tap(LevelStart.FreeStartColl);
        Assert.True(LevelStart.TaskToOpen.activeSelf);
        Assert.False(LevelStart.gameObject.activeSelf);

        // With TruckTD at 3250, starting the car is expected to open the fuel menu. After the free
        // refill, reading the key with a default of -1 and getting 0 shows that the key was
        // written to 0, not removed.
        PlayerPrefs.SetFloat("TruckTD", 3250);
        car.StartTheVehicle(false);
        Assert.True(FuelMenuCar.gameObject.activeSelf);
        Host.Step();
        Tap(FuelMenuCar.FreeFull);
        Assert.False(FuelMenuCar.gameObject.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetFloat("TruckTD", -1));

        // A collider tagged Fuel is handed to the car as a trigger. After the pump button tap and
        // 0.2 s the pump menu is up and the car stops operating. The free full tank then closes
        // the menu and frees the car.
        Collider station = Add<Collider>("Station", null, 0, 0, 50);
        station.tag = "Fuel";
        car.gameObject.SendMessage("OnTriggerEnter", station);
        Tap(PumpButton.ThisButtColl);
        Seconds(0.2f);
        Assert.True(FuelMenuPump.gameObject.activeSelf && car.StopOperating);
        Host.Step();
        Tap(FuelMenuPump.FreeFullColl);
        Assert.False(FuelMenuPump.gameObject.activeSelf || car.StopOperating);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void OppoSetsUpItsSlotsThenLogsInAfterASecondAndAsksForVerification3sLater()
    {
        Android("OPPO");
        // Start-up on this channel sets up a banner, a reward video and four native interstitial
        // slots, in that order. Each call's third argument is its id: 1111, 3001, then 4001 to
        // 4004.
        Assert.Equal(new[] { "initBanner", "initRewardVideo", "initNativeInterstitialAd", "initNativeInterstitialAd", "initNativeInterstitialAd", "initNativeInterstitialAd" }, Host.ActivityCalls.Select(c => c.Method));
        Assert.Equal(new object[] { 1111, 3001, 4001, 4002, 4003, 4004 }, Host.ActivityCalls.Select(c => c.Args[2]));
        Asked();
        // The login falls exactly one second after start-up: nothing at 0.9 s, then login once 0.1
        // s more passes. Verification follows 3 s later, at 4 s in all.
        Seconds(0.9f);
        Assert.Equal("", Asked());
        Seconds(0.1f);
        Assert.Equal("login", Asked());
        Seconds(2.9f);
        Assert.Equal("", Asked());
        Seconds(0.1f);
        Assert.Equal("verified", Asked());
    }

    [Fact]
    public void ShowRequestsCallTheActivityMethodsTheChannelNames()
    {
        // The symbol "none" makes no start-up calls, so the rows below begin with an empty call
        // list.
        SDKManager sdk = Android("none");
        Assert.Equal("", Asked());
        // Each row sets the channel symbol, asks for an ad type with an id, and expects that exact
        // call or none. The same type can map to a different method or slot per channel, as type 3
        // with 4001 does, and type 11 gives showSplashAd on one channel only.
        foreach ((string symbol, ushort type, int id, string expected) in new (string, ushort, int, string)[]
        {
            ("VIVO", 3, 4001, "showNativeInterstitialAd 4001"), ("233", 3, 4001, "showInterstitialAd 4002"),
            ("OPPO", 5, 3001, "showRewardVideo 3001"), ("VIVO", 6, -1, "showSpecAd 5001"), ("OPPO", 6, -1, ""),
            ("XIAOMI", 7, -1, "showNativeInterstitialAd 4002"), ("233", 7, -1, "showInterstitialAd 4002"),
            ("VIVO", 8, -1, "showNativeInterstitialAd 4003"), ("233", 8, -1, "showInterstitialAd 4003"),
            ("OPPO", 9, -1, "showNativeInterstitialAd 4004"), ("XIAOMI", 9, -1, "showNativeInterstitialAd 4003"),
            ("233", 9, -1, "showInterstitialAd 4004"), ("快盘", 7, -1, ""),
            ("233", 11, 0, "showSplashAd"), ("XIAOMI", 11, 0, ""),
        })
        {
            sdk.symbol = symbol;
            sdk.AdShowRequest_Unity(type, id);
            // Putting the symbol in front on both sides makes a failing row name its channel in
            // the assert message.
            Assert.Equal(symbol + expected, symbol + Asked());
        }
    }

    [Fact]
    public void BannerShowsWhilePlayingAndClosesUnderThePauseMenuOrAnInterstitialUntilItEnds()
    {
        SDKManager sdk = Android("VIVO");
        Menus();
        Load();
        Host.Step();
        Asked();
        // Two frames after isStartBanner is set, banner slot 1111 is shown.
        sdk.isStartBanner = true;
        Host.Step(2);
        Assert.Equal("showBanner 1111", Asked());

        // Pausing shows native interstitial 4002 and closes the banner in the same frame.
        Tap(PauseButton);
        Host.Step();
        Assert.Equal("showNativeInterstitialAd 4002;closeBanner 1111", Asked());
        // After an onAdClose with no code, the banner stays closed while the pause menu is up. It
        // also stays closed after the menu shuts, until an onAdClose with code 0 arrives, and it
        // shows again two frames after that.
        sdk.gameObject.SendMessage("onAdClose", "{\"param\":4002,}");
        Host.Step();
        Assert.Equal("closeBanner 1111", Asked());
        Tap(PauseMenu.CloseButtColl);
        Assert.False(PauseMenu.gameObject.activeSelf);
        Host.Step();
        Assert.EndsWith("closeBanner 1111", Asked());
        sdk.gameObject.SendMessage("onAdClose", "{\"param\":4002,\"code\":0}");
        Host.Step(2);
        Assert.Equal("showBanner 1111", Asked());

        // Type 8 shows slot 4003 and closes the banner. A failure for 4003 brings the banner back
        // on the next frame, while a failure for 3001 gives exactly one toast.
        sdk.AdShowRequest_Unity(8);
        Host.Step();
        Assert.Equal("showNativeInterstitialAd 4003;closeBanner 1111", Asked());
        sdk.gameObject.SendMessage("onAdFailed", "{\"param\":4003,}");
        Host.Step();
        Assert.Equal("showBanner 1111", Asked());
        sdk.gameObject.SendMessage("onAdFailed", "{\"param\":3001,}");
        Assert.Equal("广告未准备好，请稍后再试！", Assert.Single(Host.Toasts));
    }

    [Fact]
    public void Ly233HoldsFullScreenAdsForItsFirst180SecondsAndAgainOnceOneShows()
    {
        // This channel ignores full-screen types 3, 7, 8 and 9 for the first 180 s. At 180.1 s
        // they go out, type 3 with 4001 as showFullVideo 4001. An onAdShow then starts a new 180 s
        // hold, so type 9 is ignored at once and answered only after another 180 s.
        SDKManager sdk = Android("233LY");
        Asked();
        sdk.isStartBanner = true;
        Seconds(179.9f);
        foreach (ushort type in new ushort[] { 3, 7, 8, 9 })
        {
            sdk.AdShowRequest_Unity(type, 4001);
        }
        Assert.Equal("", Asked());
        Seconds(0.2f);
        sdk.AdShowRequest_Unity(3, 4001);
        sdk.AdShowRequest_Unity(7);
        Assert.Equal("showFullVideo 4001;showInterstitialAd 4002", Asked());
        sdk.gameObject.SendMessage("onAdShow", "{\"param\":4001,}");
        sdk.AdShowRequest_Unity(9);
        Assert.Equal("", Asked());
        Seconds(180);
        sdk.AdShowRequest_Unity(9);
        Assert.Equal("showInterstitialAd 4002", Asked());
    }

    [Fact]
    public void CountersAskEveryFourthLiftThirdGasFifthBrakeOrGearAndSecondPumpSwitch()
    {
        SDKManager sdk = Android("VIVO");
        // The hook is given its camera and attach button directly. The load carries a mark tagged
        // LiftObject, which each step of the first pattern hands to the hook through
        // OnTriggerEnter before tapping Attach.
        CraneHookBottom6 hook = Add<CraneHookBottom6>("Hook");
        hook.ControlsCam = ControlsCam;
        Collider attach = Button("Attach", UI, -3, 0);
        hook.AttachMsgButt = attach.gameObject;
        hook.AttachMsgButtColl = attach;
        hook.AttachMsg = Off("AttachMsg");
        GameObject load = Obj("Load", null, 0, 0, 50);
        Collider mark = Add<Collider>("Mark", load);
        mark.tag = "LiftObject";
        Off("Rope", load);
        Obj("Body", load);

        GameObject pumpUI = Obj("PumpUI");
        CementTruckPump6 pump = Add<CementTruckPump6>("Pump", pumpUI);
        Collider selector = Button("Selector", pump.gameObject, 3, 0);
        Obj("Boom", pump.gameObject, 3, 0, 5);
        Obj("Tray", pump.gameObject, 3, 1, 5);
        Obj("Gap", pumpUI);
        Button("Pour", pumpUI, 5, 0);
        pump.ControlsCam = ControlsCam;
        pump.MainCamScript = MainCam;
        PlayerCar6 car = Vehicle();
        Load();
        Host.Step();
        car.StartTheVehicle(false);

        // Expected counts: every fourth attach asks the activity, every third gas press, every
        // fifth brake or gear press, and every second tap on the pump selector.
        Assert.Equal("---x---x", Pattern(8, () => { hook.gameObject.SendMessage("OnTriggerEnter", mark); Tap(attach); }));
        Assert.Equal("--x--x", Pattern(6, () => { Tap(GasPedal); Release(GasPedal); }));
        // Zeroing jiayouTimes after the gas taps lets the brake pattern start from a known count.
        sdk.jiayouTimes = 0;
        Assert.Equal("----x", Pattern(5, () => { Tap(BrakePedal); Release(BrakePedal); }));
        Assert.Equal("----x", Pattern(5, () => { Tap(GearLever); Release(GearLever); }));
        Assert.Equal("-x-x", Pattern(4, () => Tap(selector)));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void EverySecondRefocusAsksForASplashExceptTheReturnFromOurOwnAd()
    {
        SDKManager sdk = Android("VIVO");
        GameObject go = sdk.gameObject;
        // With isCanShowSplash still false, refocusing asks nothing.
        Assert.Equal("--", Pattern(2, () => go.SendMessage("OnApplicationFocus", true)));
        sdk.isCanShowSplash = true;
        // Once it is set, every second refocus asks. Which of the two comes first depends on
        // earlier state, so both phases pass, while losing focus asks nothing.
        string four = Pattern(4, () => go.SendMessage("OnApplicationFocus", true));
        Assert.True(four == "-x-x" || four == "x-x-", four);
        Assert.Equal("-", Pattern(1, () => go.SendMessage("OnApplicationFocus", false)));

        // After onAdShow for 3001, the next refocus is skipped without moving the alternation on.
        // With four at "-x-x", the next three must read "--x" and the last two "-x". A show and
        // click for 4002 cause no such skip.
        go.SendMessage("onAdShow", "{\"param\":3001,}");
        Assert.Equal("-" + four.Substring(0, 2), Pattern(3, () => go.SendMessage("OnApplicationFocus", true)));
        go.SendMessage("onAdShow", "{\"param\":4002,}");
        go.SendMessage("onAdClick", "{\"param\":4002,}");
        Assert.Equal(four.Substring(2), Pattern(2, () => go.SendMessage("OnApplicationFocus", true)));
    }

    [Fact]
    public void BackButtonHandsTheExitToTheActivityOnVivo()
    {
        Android("VIVO");
        Asked();
        // On this channel, one frame after Escape the activity gets onQuitGame and the game itself
        // never asks to quit.
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Assert.Equal("onQuitGame", Asked());
        Assert.False(Host.QuitRequested);
    }

    [Fact]
    public void OtherChannelsToastOnTheFirstBackPressAndQuitOnASecondWithin2Seconds()
    {
        Android("233");
        // The second press comes 2.1 s after the first, so it counts as a new first press and
        // toasts again. A press 1.9 s after that quits without a third toast.
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Seconds(2.1f);
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Assert.Equal(new[] { "再按一次退出", "再按一次退出" }, Host.Toasts);
        Assert.False(Host.QuitRequested);
        Seconds(1.9f);
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Assert.True(Host.QuitRequested);
        Assert.Equal(2, Host.Toasts.Count);
    }

    [Fact]
    public void TabletScreenZoomsTheControlsCameraOutAndMovesTheMiniMapRight()
    {
        Sdk();
        Camera mini = Add<Camera>("MiniMapCamera");
        mini.rect = new Rect(0.8f, 0.7f, 0.2f, 0.3f);
        Load();
        Host.Step();
        // At the default 1920 by 1080 screen the controls camera keeps size 5 and the mini-map
        // keeps x at 0.8.
        Assert.Equal(5f, ControlsCam.orthographicSize);
        Assert.Equal(0.8f, mini.rect.x);

        // 2560 by 1440 is also 16:9, so these changes do not come from the aspect ratio alone. One
        // frame later the size is 5.6 and the mini-map x is 0.75, with y, width and height
        // unchanged.
        Host.SetScreen(2560, 1440);
        Host.Step();
        Assert.Equal(5.6f, ControlsCam.orthographicSize);
        Assert.Equal((0.75f, 0.7f, 0.2f, 0.3f), (mini.rect.x, mini.rect.y, mini.rect.width, mini.rect.height));
    }

    [Fact]
    public void MoreGamesTapAsksForTheJumpOnAndroidOnlyOnTheFourChannelsThatHaveIt()
    {
        SDKManager sdk = Sdk();
        Menus();
        Load();
        Host.Step();
        // Off Android the tap asks the activity for nothing.
        Tap(PauseButton.MoreGame);
        Assert.Equal("", Asked());

        Host.SetPlatform(RuntimePlatform.Android);
        foreach (string symbol in new[] { "OPPO", "VIVO", "XIAOMI", "233", "233LY", "酷跑" })
        {
            sdk.symbol = symbol;
            Tap(PauseButton.MoreGame);
            // Four symbols ask for jump 3. The StartsWith check leaves out the symbol beginning
            // with 233L but keeps the plain 233, and the last symbol asks for nothing as well.
            Assert.Equal(symbol + (symbol.StartsWith("233L") || symbol == "酷跑" ? "" : "jump 3"), symbol + Asked());
        }
        Assert.Empty(Host.Exceptions);
    }
}
