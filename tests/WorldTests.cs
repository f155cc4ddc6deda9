/*
 * Tests the world-side components against the scene host inherited from Stage: the follow and
 * backup cameras, both minimaps, the day-night cycles and clouds, AI traffic, road signals,
 * barriers, screen helpers, menus and the sale notice. Each test wires up its objects, calls Load,
 * then moves time with Host.Step, Seconds and Frame. Between steps it feeds in touches, taps and
 * trigger messages, then checks transforms, active flags, material colours and PlayerPrefs. Small
 * static helpers measure distance, signed yaw, facing and near-equality, and Moved advances one
 * frame as it measures. The HTTP test swaps the process-wide HttpClient default proxy and restores
 * it in finally.
 */
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

// Jobs 34 to 39: camera, minimap, day and night, traffic, scene helpers and the sale notice.
public class WorldTests : Stage
{
    /// <summary>
    /// World-space distance between the two components' transforms, used to check how far the
    /// camera sits from its target.
    /// </summary>
    static float Dist(Component a, Component b)
    {
        return Vector3.Distance(a.transform.position, b.transform.position);
    }

    /// <summary>
    /// Converts the 0 to 360 range of eulerAngles.y to a signed angle. For example, 350 becomes -10
    /// and 30 stays 30, so a small turn either side of zero can be compared with a tolerance.
    /// </summary>
    static float Yaw(Component c)
    {
        float y = c.transform.eulerAngles.y;
        return y > 180 ? y - 360 : y;
    }

    /// <summary>
    /// Asserts that the transform's rotation equals a look rotation from its own position towards
    /// the point. Billboard-style objects and the minimap pointer are checked this way.
    /// </summary>
    static void Faces(Transform t, Vector3 point)
    {
        Assert.True(Quaternion.LookRotation(point - t.position) == t.rotation);
    }

    /// <summary>
    /// Vector equality within a thousandth of a unit. The failure message shows both vectors.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " != " + actual);
    }

    [Fact]
    public void TheCameraFollowsAtItsDistanceOrbitsWithOneFingerAndPinchesWithinItsLimits()
    {
        // The car sits at z = 50 with no rotation, so "behind" it means towards smaller z and a
        // yaw of zero.
        Transform car = Obj("Car", null, 0, 0, 50).transform;
        MainCamera6 cam = MainCam;
        Load();
        Host.Step();
        // The third argument is the follow distance that the next assertion expects to settle at
        // (8).
        cam.ChangeTarget(car, 8, false);
        Seconds(3);
        Assert.Equal(8, Dist(cam, car), 1);
        Assert.Equal(0, Yaw(cam), 1);

        // With PedalsTouched set, a one-finger drag must not orbit the camera, so the yaw stays at
        // 0 below.
        Holder.PedalsTouched = true;
        Host.Step();
        Frame(TouchAt(new Vector2(500, 500), TouchPhase.Moved, 0, 10, 0));
        Seconds(2);
        Assert.Equal(0, Yaw(cam), 1);
        // Once the touches are reset, the same drag orbits. The test expects ten 10-pixel moves to
        // end at a yaw of 30 degrees.
        Holder.ResetAllTouches();
        Host.Step();
        for (int i = 0; i < 10; i++)
        {
            Frame(TouchAt(new Vector2(500, 500), TouchPhase.Moved, 0, 10, 0));
        }
        Seconds(3);
        Assert.Equal(30, Yaw(cam), 1);

        // Two-finger pinch: finger 0 starts at x 900 and moves 5 px left per frame, and finger 1
        // starts at 1000 and moves 5 px right. Their gap grows from 100 px to 390 px over 30
        // frames, and the test expects the follow distance to fall from 8 to 4.
        for (int i = 0; i < 30; i++)
        {
            Frame(TouchAt(new Vector2(900 - 5 * i, 500), TouchPhase.Moved, 0), TouchAt(new Vector2(1000 + 5 * i, 500), TouchPhase.Moved, 1));
        }
        Seconds(3);
        Assert.Equal(4, Dist(cam, car), 1);

        // A second target turned 90 degrees about y checks that the follow offset is taken from
        // the target's facing and not from world z.
        Transform turned = Obj("Turned", null, 20, 0, 50).transform;
        turned.eulerAngles = new Vector3(0, 90, 0);
        cam.ChangeTarget(turned, 8, false);
        Seconds(3);
        Assert.Equal(8, Dist(cam, turned), 1);
        // Behind a target facing +x: 8 cos 10 (7.88) back along x, at its z.
        Assert.Equal(12.12f, cam.transform.position.x, 1);
        Assert.Equal(50, cam.transform.position.z, 1);
    }

    [Fact]
    public void TheBackupCameraFlipsToFaceTheWayTheVehicleDrives()
    {
        // The backup camera is placed by hand and given the shared Holder, because it is not among
        // the cameras the stage supplies.
        MainCameraBKUP6 cam = Add<MainCameraBKUP6>("Backup Camera", null, 0, 5, 0);
        cam.VariableHolderScript = Holder;
        Rigidbody car = Add<Rigidbody>("Car", null, 0, 0, 50);
        Load();
        Host.Step();
        // This overload also takes the Rigidbody, whose velocity decides which side of the car the
        // camera settles on.
        cam.ChangeTarget(car.transform, car, 6, false);
        Seconds(3);
        // With no velocity the camera stays on the low-z side (behind a car facing +z). Reversing
        // then moves it past z 55, and driving forward brings it back.
        Assert.True(cam.transform.position.z < 45);
        car.velocity = new Vector3(0, 0, -5);
        Seconds(3);
        Assert.True(cam.transform.position.z > 55);
        car.velocity = new Vector3(0, 0, 5);
        Seconds(3);
        Assert.True(cam.transform.position.z < 45);
    }

    [Fact]
    public void TheMinimapFollowsTheCarPointsAtAHiddenTargetPinsAVisibleOneAndResets()
    {
        PlayerCar6 car = Vehicle();
        Transform goal = Target("Goal", 30, 40);
        Load();
        Host.Step();
        // StartTheTask shows the minimap and points it at the goal. The car is moved afterwards so
        // the next step has to carry the minimap camera with it.
        car.StartTheTask(goal, false);
        car.transform.position = new Vector3(5, 0, 60);
        Host.Step();
        Rect r = MiniMap.MiniCam.rect;
        // The test treats the screen as 1920 by 1080 and expects a viewport that is square in
        // pixels. Its right and top edges should sit at 0.99 of the screen.
        Assert.Equal(r.height * 1080, r.width * 1920, 1);
        Assert.Equal(0.99f, r.x + r.width, 4);
        Assert.Equal(0.99f, r.y + r.height, 4);
        Assert.Equal(5, MiniMap.MiniCam.transform.position.x);
        Assert.Equal(60, MiniMap.MiniCam.transform.position.z);

        // The pointer is the second child of the first in-car item. Its first child is the icon,
        // which sits 120 units along the pointer's forward axis while the goal is off-screen.
        Transform pointer = MiniMap.InCarItemsObj.GetChild(0).GetChild(1);
        Transform icon = pointer.GetChild(0);
        Assert.Equal(new Vector3(0, 0, 120), icon.localPosition);
        Faces(pointer, goal.position);

        // Once the goal reports it is visible, the icon is detached from the pointer and pinned at
        // the goal's position.
        goal.SendMessage("OnBecameVisible");
        Host.Step();
        Assert.Null(icon.parent);
        Near(goal.position, icon.position);

        // Stopping the task puts the icon back under the pointer and hides both the goal and the
        // minimap. Without the reparenting, the next task would point from a detached icon.
        car.StopTheTask();
        Assert.Equal(pointer, icon.parent);
        Assert.False(goal.gameObject.activeSelf);
        Assert.False(MiniMap.gameObject.activeSelf);
    }

    [Fact]
    public void TheBackupMinimapOpensFullScreenPansWithinTheMapAndClosesBack()
    {
        // Every reference the backup minimap uses is wired by hand here: the camera, tap
        // colliders, mask and outline objects, the close button, the pointer with its icon, and a
        // single home-yard target.
        GameObject map = Obj("MiniMapBKUP");
        MiniMapBKUP6 mini = map.AddComponent<MiniMapBKUP6>();
        mini.ControlsCam = ControlsCam;
        mini.ThisGameObject = map;
        mini.MiniCam = Add<Camera>("MiniMapCamera", map, 0, 100, 50);
        mini.MiniCamT = mini.MiniCam.transform;
        mini.MiniCamT.eulerAngles = new Vector3(90, 0, 0);
        mini.MiniCamCollObjColl = Button("MapButton", map);
        mini.MiniCamCollObj = mini.MiniCamCollObjColl.gameObject;
        mini.MiniCamCollObjT = mini.MiniCamCollObj.transform;
        mini.MiniCamMask = Obj("Mask", map);
        mini.MiniCamOutLine = Obj("OutLine", map);
        mini.MiniCamBorderLine = Off("BorderLine", map);
        mini.CloseButtonColl = Button("Close", map);
        mini.CloseButtonGO = mini.CloseButtonColl.gameObject;
        mini.CloseButtonGO.SetActive(false);
        mini.CloseButtonT = mini.CloseButtonGO.transform;
        mini.MiniMapItemsObj = Obj("Items").transform;
        Transform pointer = Obj("Pointer", mini.MiniMapItemsObj.gameObject).transform;
        // The pointer needs the HomeYard and Marker children to exist, both inactive. After
        // StartTheTask, the first of them (HomeYard) is expected to be active.
        Off("HomeYard", pointer.gameObject);
        Off("Marker", pointer.gameObject);
        mini.InCarIconParents = new[] { pointer };
        mini.InCarIconChilds = new[] { Obj("Icon", pointer.gameObject).transform };
        mini.HomeYardTargetIconT = Add<MiniMapTarget6>("HomeYard", null, 0, 0, 80).transform;
        mini.TargetIconsT = new[] { mini.HomeYardTargetIconT };
        Transform car = Obj("Car", null, 0, 0, 50).transform;
        Load();
        Host.Step();
        mini.StartTheTask(car, null);
        Host.Step();
        Assert.True(pointer.GetChild(0).gameObject.activeSelf);
        // The small rect is saved so that closing can be checked to restore it exactly.
        Rect small = mini.MiniCam.rect;

        // Tapping the map opens it full screen. The test expects 5% margins, an orthographic size
        // of 75, and the close button at 0.925 of the viewport width. While open, the icon is
        // pinned on the home-yard target.
        Tap(mini.MiniCamCollObjColl);
        Assert.Equal(new Rect(0.05f, 0.05f, 0.9f, 0.9f), mini.MiniCam.rect);
        Assert.Equal(75, mini.MiniCam.orthographicSize);
        Assert.True(mini.CloseButtonGO.activeSelf);
        Assert.Equal(0.925f, ControlsCam.WorldToViewportPoint(mini.CloseButtonT.position).x, 4);
        Near(mini.HomeYardTargetIconT.position, mini.InCarIconChilds[0].position);
        // Ten 100-pixel drags pan the camera. The test expects it to end at x -215, and the test
        // name says panning stays within the map.
        for (int i = 0; i < 10; i++)
        {
            Frame(TouchAt(new Vector2(900, 500), TouchPhase.Moved, 0, 100, 0));
        }
        Assert.Equal(-215, mini.MiniCamT.position.x);

        Tap(mini.CloseButtonColl);
        Assert.Equal(small, mini.MiniCam.rect);
        Assert.Equal(CameraClearFlags.Depth, mini.MiniCam.clearFlags);
        Assert.False(mini.CloseButtonGO.activeSelf);
        // After closing, one step is enough for the camera to return over the car at x 0.
        Host.Step();
        Assert.Equal(0, mini.MiniCamT.position.x);
    }

    [Fact]
    public void DayNightAndTheCycleSetTheLightsAndTheCycleResumesWhereItWasSaved()
    {
        // DayNight builds a controller under the given object. Its trees, clouds and AI routes are
        // reached through the controller's own references, so the renderers and the route added
        // below pick up its lighting changes.
        DayNightController6 dn = DayNight(Obj("GameManager"));
        Renderer tree = Add<Renderer>("Tree", dn.AllTreesObject.gameObject);
        Renderer cloud = Add<Renderer>("Cloud", dn.CloudsScript.gameObject);
        AICarRoute6 route = Route(dn.AllAICarRoutesObject.gameObject, new Vector3(0, 0, 40), new Vector3(0, 0, 60));
        // In the route layout the car is child 0 of child 1, and the car's child 3 is the object
        // expected to switch on with the city lights.
        GameObject headLights = route.transform.GetChild(1).GetChild(0).GetChild(3).gameObject;
        Load();
        Host.Step();
        // The default state before any ChangeTimeSettings call is full sun, 0.8 ambient and the
        // tree emission shown.
        Assert.Equal(1, dn.sun.intensity);
        Assert.Equal(0.8f, RenderSettings.ambientIntensity);
        Assert.Equal(87 / 255f, tree.material.GetColor("_Emission").r, 4);

        // This call is expected to give a fixed night setting: a fixed sun angle, zero sun
        // intensity, halved ambient, city and car lights on, and darker tree and cloud emission.
        dn.ChangeTimeSettings(0, 1);
        Assert.True(Quaternion.Euler(190.8f, 0, 0) == dn.sun.transform.localRotation);
        Assert.Equal(0, dn.sun.intensity);
        Assert.Equal(0.4f, RenderSettings.ambientIntensity);
        Assert.True(dn.AllCityLightsObject.activeSelf && headLights.activeSelf);
        Assert.Equal(26 / 255f, tree.material.GetColor("_Emission").r, 4);
        Assert.Equal(18 / 255f, cloud.material.GetColor("_Emission").r, 4);

        // Starting the running cycle just before 0.5 with lights off, the test expects that about
        // seven seconds later the time has crossed 0.5 and the night lights have come on. The sun
        // rotation is then derived from currentTimeOfDay times 360.
        PlayerPrefs.SetFloat("CurrDayTime", 0.495f);
        dn.ChangeTimeSettings(1, 2);
        Assert.False(dn.AllCityLightsObject.activeSelf || headLights.activeSelf);
        Seconds(7);
        Assert.InRange(dn.currentTimeOfDay, 0.5f, 0.502f);
        Assert.True(dn.AllCityLightsObject.activeSelf && headLights.activeSelf);
        Assert.Equal(0, dn.sun.intensity);
        Assert.True(Quaternion.Euler(dn.currentTimeOfDay * 360, 60, 0) == dn.sun.transform.localRotation);

        // Leaving the cycle writes the current time to CurrDayTime. Six seconds are then allowed
        // to pass before returning to it, and the time must come back as the saved value rather
        // than having run on.
        dn.ChangeTimeSettings(2, 0);
        float saved = PlayerPrefs.GetFloat("CurrDayTime", 0);
        Assert.Equal(dn.currentTimeOfDay, saved);
        Seconds(6);
        dn.ChangeTimeSettings(0, 2);
        Assert.Equal(saved, dn.currentTimeOfDay, 3);

        // A controller created afterwards (as in the next scene) starts from the saved 0.7 and
        // already has night lights on. It leaves the stored value unchanged.
        PlayerPrefs.SetFloat("CurrDayTime", 0.7f);
        DayNightController6 next = DayNight(Obj("NextScene"));
        Host.Step();
        Assert.Equal(0.7f, next.currentTimeOfDay, 3);
        Assert.True(next.AllCityLightsObject.activeSelf);
        Assert.Equal(0.7f, PlayerPrefs.GetFloat("CurrDayTime", 0));
    }

    [Fact]
    public void CloudsFaceTheCameraAndTheBackupCycleTurnsNightAndDay()
    {
        Clouds6 clouds = Add<Clouds6>("Clouds");
        Transform cloud = Add<Renderer>("Cloud", clouds.gameObject, 20, 30, 0).transform;
        clouds.MainCameraT = MainCam.transform;
        // The backup cycle starts inactive so that its references and a one-second full day can be
        // set before it runs. Starting at 0.45 puts the lights-on change only a few steps away.
        DayNightBkUp6 cycle = Off("Cycle").AddComponent<DayNightBkUp6>();
        cycle.sun = Add<Light>("Sun");
        cycle.AllAICarRoutesObject = Obj("Routes").transform;
        cycle.AllCityLightsObject = Off("CityLights");
        cycle.AllTreesObject = Obj("Trees").transform;
        cycle.AllCloudsObject = clouds.transform;
        cycle.secondsInFullDay = 1;
        cycle.currentTimeOfDay = 0.45f;
        Load();
        // Clouds must face the camera right after Load, and must still face it after the camera
        // moves to x 100.
        Faces(cloud, MainCam.transform.position);
        MainCam.transform.position = new Vector3(100, 0, 0);
        Seconds(5);
        Faces(cloud, MainCam.transform.position);

        cycle.gameObject.SetActive(true);
        // Two steps in, the lights are still off. Four more steps cross into night: city lights
        // on, no sun, and the cloud emission expected by the test.
        Host.Step(2);
        Assert.False(cycle.AllCityLightsObject.activeSelf);
        Host.Step(4);
        Assert.True(cycle.AllCityLightsObject.activeSelf);
        Assert.Equal(0, cycle.sun.intensity);
        Assert.Equal(41 / 255f, cloud.GetComponent<Renderer>().material.GetColor("_Emission").r, 4);
        // Twenty-five more steps bring day back, with lights off and cloud emission fully on.
        Host.Step(25);
        Assert.False(cycle.AllCityLightsObject.activeSelf);
        Assert.Equal(1, cloud.GetComponent<Renderer>().material.GetColor("_Emission").r);
    }

    [Fact]
    public void TrafficFollowsItsRouteSlowsStopsBehindAVehicleWithTheHornAndMovesOffOnceClear()
    {
        // Four points give a route along z, then along x, then along z again. The AI car is child
        // 0 of child 1, and the car's child 2 holds the trigger that receives collider messages.
        AICarRoute6 route = Route(Obj("Routes"), new Vector3(0, 0, 40), new Vector3(0, 0, 60), new Vector3(30, 0, 60), new Vector3(30, 0, 90));
        Transform car = route.transform.GetChild(1).GetChild(0);
        GameObject trigger = car.GetChild(2).gameObject;
        // Both colliders are placed far from the route, so only the explicit SendMessage calls
        // below reach the trigger.
        Collider slow = Add<Collider>("SpeedDown", null, 0, 0, 200);
        slow.tag = "SpeedDown";
        Collider player = Add<Collider>("Player", null, 0, 0, 300);
        player.tag = "Vehicle";
        Load();
        Seconds(7);
        // After seven seconds, x above 2 shows the car has left the first leg, which runs along z.
        // A one-frame step of 10 times DeltaTime shows a cruising speed of 10 units per second.
        Assert.True(car.position.x > 2);
        Assert.Equal(10 * Host.DeltaTime, Moved(car), 3);

        // A SpeedDown-tagged collider halves the per-frame move to 5 times DeltaTime and turns on
        // the car's child 1.
        trigger.SendMessage("OnTriggerEnter", slow);
        Seconds(1);
        Assert.Equal(5 * Host.DeltaTime, Moved(car), 3);
        Assert.True(car.GetChild(1).gameObject.activeSelf);

        // A Vehicle-tagged collider stops the car in the same frame and starts the AudioSource on
        // Root. When the vehicle leaves, the car moves off again and child 1 turns off.
        trigger.SendMessage("OnTriggerEnter", player);
        Host.Step();
        Assert.Equal(0, Moved(car));
        Assert.True(Root.GetComponent<AudioSource>().isPlaying);
        trigger.SendMessage("OnTriggerExit", player);
        Seconds(1);
        Assert.True(Moved(car) > 0);
        Assert.False(car.GetChild(1).gameObject.activeSelf);
    }

    /// <summary>
    /// Records the position, advances one host frame and returns the distance covered. Each call
    /// therefore moves the clock, so back-to-back calls measure consecutive frames.
    /// </summary>
    static float Moved(Transform car)
    {
        Vector3 before = car.position;
        Host.Step();
        return Vector3.Distance(before, car.position);
    }

    /// <summary>
    /// Builds signal heads under the junction. Each head has Green, Amber and Red children at
    /// indices 0, 1 and 2, all inactive, so Lit can read a light by its index.
    /// </summary>
    GameObject[] Heads(GameObject junction, int count)
    {
        GameObject[] heads = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            heads[i] = Obj("Head" + i, junction);
            Off("Green", heads[i]);
            Off("Amber", heads[i]);
            Off("Red", heads[i]);
        }
        return heads;
    }

    /// <summary>
    /// True when the given light child (0 green, 1 amber, 2 red) of the head is active.
    /// </summary>
    static bool Lit(GameObject head, int light)
    {
        return head.transform.GetChild(light).gameObject.activeSelf;
    }

    [Fact]
    public void TwoWaySignalsAlternateThroughAmberAndARedLightPutsItsStopTriggerOnTheRoad()
    {
        GameObject junction = Obj("Junction");
        GameObject[] h = Heads(junction, 2);
        // The stop trigger is a child of head 0 at local z 3. A RedLightTrig6 goes on head 0's red
        // light, and the test expects it to pull the trigger to z 0 while that light is on.
        Transform stop = Obj("StopTrigger", h[0], 0, 0, 3).transform;
        h[0].transform.GetChild(2).gameObject.AddComponent<RedLightTrig6>();
        RoadSignals6 signals = junction.AddComponent<RoadSignals6>();
        signals.DelayBetweenSignals = 2;
        signals.AmberLightsDelay = 0.5f;
        Load();
        Host.Step();
        // At the start, head 0 is green and head 1 is red. With a 2-second delay and 0.5-second
        // amber, head 0 has turned amber by 2.1 s and has swapped to red by 3.1 s, with head 1
        // green.
        Assert.True(Lit(h[0], 0) && Lit(h[1], 2));
        Assert.Equal(3, stop.localPosition.z);
        Seconds(2.1f);
        Assert.True(Lit(h[0], 1) && !Lit(h[0], 0));
        Seconds(1);
        Assert.True(Lit(h[0], 2) && Lit(h[1], 0) && !Lit(h[1], 2));
        Assert.Equal(0, stop.localPosition.z);
        // Three seconds later the phases have swapped back, and the stop trigger has returned to z
        // 3.
        Seconds(3);
        Assert.True(Lit(h[0], 0) && Lit(h[1], 2) && !Lit(h[0], 2));
        Assert.Equal(3, stop.localPosition.z);
    }

    [Fact]
    public void FourWaySignalsSwitchOppositeRoadsInPairs()
    {
        GameObject junction = Obj("Junction");
        GameObject[] h = Heads(junction, 4);
        RoadSignals6 signals = junction.AddComponent<RoadSignals6>();
        signals.DelayBetweenSignals = 2;
        signals.AmberLightsDelay = 0.5f;
        Load();
        Host.Step();
        // With four heads, heads 0 and 1 change together, opposite heads 2 and 3. Each pair's
        // green replaces the other pair's red, and there is no time when both pairs show red.
        Assert.True(Lit(h[0], 0) && Lit(h[1], 0) && Lit(h[2], 2) && Lit(h[3], 2));
        Seconds(3.1f);
        Assert.True(Lit(h[0], 2) && Lit(h[1], 2) && Lit(h[2], 0) && Lit(h[3], 0));
        Assert.False(Lit(h[2], 2) || Lit(h[3], 2));
        Seconds(3);
        Assert.True(Lit(h[0], 0) && Lit(h[1], 0) && Lit(h[2], 2) && Lit(h[3], 2));
    }

    [Fact]
    public void ABarrierOpensWhileVehiclesAreInsideAndClosesWhenAllHaveLeft()
    {
        BarriersUpDown6 gate = Add<BarriersUpDown6>("Gate");
        gate.barrier = Obj("Barrier", gate.gameObject).transform;
        // The direction sets how far the barrier rotates when open. A z value of 80 here is
        // expected as a local rotation of -80 about z.
        gate.direction = new Vector3(0, 0, 80);
        Collider truck = Add<Collider>("Truck", null, 0, 0, 300);
        truck.tag = "Vehicle";
        Collider trailer = Add<Collider>("Trailer", null, 0, 0, 300);
        trailer.tag = "Trailer";
        Load();
        Host.Step();
        // Both the Vehicle and the Trailer tag count as occupants. The barrier stays open after
        // the truck leaves and closes only after the trailer has left too.
        gate.SendMessage("OnTriggerEnter", truck);
        gate.SendMessage("OnTriggerEnter", trailer);
        Seconds(2.5f);
        Assert.True(Quaternion.Euler(0, 0, -80) == gate.barrier.localRotation);
        gate.SendMessage("OnTriggerExit", truck);
        Seconds(2.5f);
        Assert.True(Quaternion.Euler(0, 0, -80) == gate.barrier.localRotation);
        gate.SendMessage("OnTriggerExit", trailer);
        Seconds(2.5f);
        Assert.True(Quaternion.Euler(0, 0, 0) == gate.barrier.localRotation);
    }

    [Fact]
    public void TheFadeAndTheDisablersTurnThingsOff()
    {
        // Each component starts on an inactive object so that all four can be switched on together
        // after Load, giving them a shared start time.
        CamScreenFade6 fade = Off("Fade").AddComponent<CamScreenFade6>();
        fade.ThisRenderer = fade.gameObject.AddComponent<Renderer>();
        GameObject listed = Obj("Listed");
        DisableObjets6 disabler = Off("Disabler").AddComponent<DisableObjets6>();
        disabler.ObjectToDisable = new[] { listed };
        DisableThisObject6 timed = Off("Timed").AddComponent<DisableThisObject6>();
        timed.TimeToDisable = 2;
        GameObject animated = Off("Animated");
        // Anim gives the object an animation of length 1. A DisableThisObject6 with no
        // TimeToDisable set is expected to switch the object off once that animation has finished
        // (between 0.9 and 1.1 s).
        Anim(animated, 1);
        animated.AddComponent<DisableThisObject6>();
        Load();
        foreach (Component c in new Component[] { fade, disabler, timed, animated.transform })
        {
            c.gameObject.SetActive(true);
        }
        // The disabler switches off its listed objects as soon as it is enabled.
        Assert.False(listed.activeSelf);
        Seconds(0.9f);
        // After 0.9 s the fade material's alpha has dropped to between 0.7 and 0.75. The fade
        // object itself is switched off somewhere between 2.1 and 3.6 s.
        Assert.InRange(fade.ThisRenderer.material.color.a, 0.7f, 0.75f);
        Assert.True(animated.activeSelf);
        Seconds(0.2f);
        Assert.False(animated.activeSelf);
        Assert.True(timed.gameObject.activeSelf);
        Seconds(1);
        Assert.False(timed.gameObject.activeSelf);
        Assert.True(fade.gameObject.activeSelf);
        Seconds(1.5f);
        Assert.False(fade.gameObject.activeSelf);
    }

    [Fact]
    public void AControlIsPlacedAtItsScreenAnchorAndItsSwitchTapHidesTheHintOnce()
    {
        SetPosition6 control = Off("Control").AddComponent<SetPosition6>();
        control.transform.localPosition = new Vector3(0, 0, 5);
        control.transform.localScale = new Vector3(2, 1, 1);
        control.gameObject.AddComponent<Renderer>();
        control.ControlsCam = ControlsCam;
        // TopRight anchoring on the controls camera is expected to place the control, with its
        // 5-unit depth and doubled x scale, at screen point (1790.4, 1004.4).
        control.SelectPosition6 = SetPosition6.SelectedPosition6.TopRight;
        control.SwitchMachButtColl = Button("Switch", null, 0, -2);
        control.newHelp3 = Obj("Hint");
        Load();
        control.gameObject.SetActive(true);
        Vector3 screen = ControlsCam.WorldToScreenPoint(control.transform.position);
        Assert.Equal(1790.4f, screen.x, 1);
        Assert.Equal(1004.4f, screen.y, 1);
        Host.Step();
        // Tapping the switch hides the hint and stores newHelp3 = 1, so the hint is shown only
        // once.
        Tap(control.SwitchMachButtColl);
        Assert.False(control.newHelp3.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("newHelp3"));

        // A second control enabled after the flag is stored hides its hint immediately.
        SetPosition6 next = Off("Next").AddComponent<SetPosition6>();
        next.gameObject.AddComponent<Renderer>();
        next.ControlsCam = ControlsCam;
        next.newHelp3 = Obj("NextHint");
        next.gameObject.SetActive(true);
        Assert.False(next.newHelp3.activeSelf);
        // With the flag cleared and the hint reference null, a tap must still store the flag
        // without raising any exception in the host.
        PlayerPrefs.SetInt("newHelp3", 0);
        control.newHelp3 = null; // no hint object
        Tap(control.SwitchMachButtColl);
        Assert.Equal(1, PlayerPrefs.GetInt("newHelp3"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void YardSymbolsFaceTheCameraOnlyWhileAVehicleIsNear()
    {
        HomeYardTrigger6 yard = Add<HomeYardTrigger6>("Yard", null, 0, 0, 80);
        Transform symbol = Obj("Symbol", yard.gameObject, 10, 0, 0).transform;
        yard.MainCameraT = MainCam.transform;
        Collider truck = Add<Collider>("Truck", null, 0, 0, 300);
        truck.tag = "Vehicle";
        Load();
        // While a vehicle is inside the trigger, the yard turns its symbol to face the camera
        // every frame. After the vehicle exits, the symbol keeps its last rotation even though the
        // camera moves.
        yard.SendMessage("OnTriggerEnter", truck);
        Host.Step();
        Faces(symbol, MainCam.transform.position);
        yard.SendMessage("OnTriggerExit", truck);
        Quaternion facing = symbol.rotation;
        MainCam.transform.position = new Vector3(200, 0, 0);
        Host.Step();
        Assert.Equal(facing, symbol.rotation);
    }

    [Fact]
    public void TheFlickMenuStepsTheCameraBetweenVehiclePhotosAndCloses()
    {
        GameObject pause = Off("PauseMenu");
        GameObject menu = Off("FlickMenu");
        SlidingMenuFlick6 flick = menu.AddComponent<SlidingMenuFlick6>();
        flick.ThisMenu = menu;
        flick.PauseMenu = pause;
        flick.AudioSound = Sound(menu);
        flick.ControlsCam = ControlsCam;
        flick.ThisMenuCloseButtColl = Button("Close", menu, 6, 4);
        // Each photo has a camera stop: photo 0 maps to x 0 and photo 1 to x 20.
        flick.ControlsCamXPos = new[] { Obj("Pos0").transform, Obj("Pos1", null, 20).transform };
        flick.VehiclesPhotosColl = new[] { Button("Photo0", menu), Button("Photo1", menu, 20) };
        flick.VehiclesPhotosT = new[] { flick.VehiclesPhotosColl[0].transform, flick.VehiclesPhotosColl[1].transform };
        Load();
        menu.SetActive(true);
        Host.Step();
        // A touch that ends with a -20 horizontal delta on photo 0 moves the controls camera to
        // the next stop at x 20. The same flick on the last photo leaves it there, and a +20 flick
        // goes back to x 0.
        Tap(flick.VehiclesPhotosColl[0]);
        Frame(TouchOn(flick.VehiclesPhotosColl[0], TouchPhase.Ended, 0, -20));
        Seconds(3);
        Assert.Equal(20, ControlsCam.transform.position.x);
        Tap(flick.VehiclesPhotosColl[1]);
        Frame(TouchOn(flick.VehiclesPhotosColl[1], TouchPhase.Ended, 0, -20));
        Seconds(1);
        Assert.Equal(20, ControlsCam.transform.position.x);
        Tap(flick.VehiclesPhotosColl[1]);
        Frame(TouchOn(flick.VehiclesPhotosColl[1], TouchPhase.Ended, 0, 20));
        Seconds(3);
        Assert.Equal(0, ControlsCam.transform.position.x);
        // Closing hides the flick menu and shows the pause menu again.
        Tap(flick.ThisMenuCloseButtColl);
        Assert.False(menu.activeSelf);
        Assert.True(pause.activeSelf);

        // If the menu is closed while the camera is still moving, a later flick must still finish
        // at the next stop.
        menu.SetActive(true);
        Tap(flick.VehiclesPhotosColl[0]);
        Frame(TouchOn(flick.VehiclesPhotosColl[0], TouchPhase.Ended, 0, -20));
        Tap(flick.ThisMenuCloseButtColl); // closed mid-move, then flicked again
        menu.SetActive(true);
        Tap(flick.VehiclesPhotosColl[0]);
        Frame(TouchOn(flick.VehiclesPhotosColl[0], TouchPhase.Ended, 0, -20));
        Seconds(3);
        Assert.Equal(20, ControlsCam.transform.position.x);
    }

    [Fact]
    public void TheSwipeStripDragsSpringsBackAndLoadsTheLevelOfAPhoto()
    {
        // The host is given one scene name before the strip is built. Tapping a photo below is
        // then expected to make build index 1 the active scene.
        Scenes("Level0");
        GameObject strip = Obj("Strip");
        SlidingMenuSwipe6 swipe = strip.AddComponent<SlidingMenuSwipe6>();
        Collider back = Button("Back", strip, -4);
        back.transform.localScale = new Vector3(4, 4, 1);
        swipe.ControlsCam = ControlsCam;
        swipe.LevelPhotosColl = new[] { Button("Photo0", strip, 2), Button("Photo1", strip, 4) };
        Load();
        Host.Step();
        // Dragging the scaled Back collider five times by 100 px moves the strip to x -6. When
        // released, it springs back to x 0 within three seconds.
        Tap(back);
        for (int i = 0; i < 5; i++)
        {
            Frame(TouchOn(back, TouchPhase.Moved, 0, 100));
        }
        Assert.Equal(-6, strip.transform.position.x, 2);
        Release(back);
        Seconds(3);
        Assert.Equal(0, strip.transform.position.x);

        Tap(swipe.LevelPhotosColl[1]);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void TheSaleNoticeFetchesItsTextOverHttpAndLogsIt()
    {
        // A loopback listener on a free port takes the place of an HTTP proxy, so the component's
        // request never leaves the machine.
        TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        Task.Run(() =>
        {
            using TcpClient client = server.AcceptTcpClient();
            NetworkStream stream = client.GetStream();
            byte[] buffer = new byte[4096];
            string request = "";
            // Reads until the blank line that ends the request headers, then replies with a fixed
            // 12-byte body and closes the connection.
            while (!request.Contains("\r\n\r\n"))
            {
                request += Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length));
            }
            byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 12\r\nConnection: close\r\n\r\n30% off now!");
            stream.Write(reply, 0, reply.Length);
        });
        // The default proxy is process-wide, so the old value is kept and restored in finally even
        // if the assertion fails.
        IWebProxy before = HttpClient.DefaultProxy;
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
        try
        {
            Add<SaleButtonScript6>("Sale");
            Load();
            // Steps the host at 20 ms intervals, up to 250 times (about five seconds), until the
            // fetched text appears in the logs. This allows for the request finishing on another
            // thread.
            for (int i = 0; i < 250 && !Host.Logs.Contains("30% off now!"); i++)
            {
                Host.Step();
                Thread.Sleep(20);
            }
            Assert.Contains("30% off now!", Host.Logs);
        }
        finally
        {
            HttpClient.DefaultProxy = before;
            server.Stop();
        }
    }
}
