/*
 * Checks crane behaviour through the Stage harness. Each test builds its scene with helpers such
 * as MultiCrane, SingleCrane, CraneHook and Loads, then calls Load and Host.Step before acting. It
 * drives time with Seconds and touch with DragThumb, Release, Tap and direct SendMessage calls,
 * then asserts positions, angles and activation states. The controls tests check screen placement
 * and how far a part turns or slides each second up to its limit. The task tests build a Level7
 * scene through Task<T> and follow a load from hook to placement point to completion, while the
 * dual-machine tests hand control between a PlayerCar6 and a crane.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityStandIn;
using Xunit;

// Jobs 31 to 33: the crane controls (the rope is in RopeTests), the crane lifting task and the dual-machine task.
public class CraneTests : Stage
{
    /// <summary>
    /// Projects the bar's world position through ControlsCam and compares the screen x and y after
    /// rounding both to one decimal place.
    /// </summary>
    void At(Transform bar, float x, float y)
    {
        Vector3 screen = ControlsCam.WorldToScreenPoint(bar.position);
        Assert.Equal(x, screen.x, 1);
        Assert.Equal(y, screen.y, 1);
    }

    [Fact]
    public void BarsSitAtTheirCornersHalfTheirSizePlusSixPercentOfTheScreenHeightIn()
    {
        CraneMulti6 multi = MultiCrane(false, "HoriBL", "VertBR", "FourML", "VertMR");
        CraneSingle6 single = SingleCrane("HoriBM", 0);
        Load();
        Host.Step();
        // 108 pixels a unit: a 4 x 1 bar shows 432 x 108; the margin is 0.06 x 1080 = 64.8.
        At(multi.Bars[0], 216 + 64.8f, 54 + 64.8f);
        // Right-hand bars are measured from the 1920 edge: a bar 108 pixels wide has half-width
        // 54, so x = 1920 - 54 - 64.8 = 1801.2, and a vertical 4-unit bar has y = 216 + 64.8 =
        // 280.8.
        At(multi.Bars[1], 1920 - 54 - 64.8f, 216 + 64.8f);
        // 540 is half of 1080, so these bars are centred vertically.
        At(multi.Bars[2], 216 + 64.8f, 540);
        At(multi.Bars[3], 1920 - 54 - 64.8f, 540);
        // 960 is half of 1920, so the single crane's bar is centred horizontally.
        At(single.Bar, 960, 54 + 64.8f);
    }

    [Fact]
    public void TheCrossThumbTurnsOnePartAndSlidesTheNextEachUpToItsLimit()
    {
        CraneMulti6 multi = MultiCrane(false, "FourML", "VertBR");
        // RotMovRop is indexed like CraneParts: the assertions below show entry 0 turning part 0
        // and entry 1 sliding part 1, each capped by its ItsMaxLimit of 30 degrees or 1 unit.
        multi.RotMovRop = new[] { 0, 1 };
        multi.ItsMaxLimit = new[] { 30f, 1f };
        Transform turned = multi.CraneParts[0], slid = multi.CraneParts[1], thumb = multi.Bars[0].GetChild(0);
        Load();
        Host.Step();
        multi.StartTheCrane(false);

        DragThumb(multi.Bars[0], -1.6f, 0);
        Seconds(1);
        // A thumb held 1.6 units left turns the part about 10 degrees in the first second; three
        // seconds more would pass 40, but it stops exactly at the 30 limit.
        Assert.InRange(turned.localEulerAngles.y, 9, 11);
        Seconds(3);
        Assert.Equal(30, turned.localEulerAngles.y, 3);
        // A horizontal drag on this bar only turns, so the sliding part is still at 0.
        Assert.Equal(0, slid.localPosition.y);
        Release(thumb);
        // After release the thumb sits back on the bar's centre.
        Assert.Equal(multi.Bars[0].position, thumb.position);

        DragThumb(multi.Bars[0], 0, -1.6f);
        Seconds(0.5f);
        // A downward drag slides about 1 unit a second: near 0.5 after half a second, then held at
        // the limit of 1.
        Assert.InRange(slid.localPosition.y, 0.4f, 0.6f);
        Seconds(1);
        Assert.Equal(1, slid.localPosition.y);
    }

    [Fact]
    public void ASingleCraneTurnsItsPartAtFifteenDegreesASecondWithinItsLimits()
    {
        CraneSingle6 single = SingleCrane("HoriBM", 0);
        single.CranePartAxis = 1;
        single.ItsMaxLimit = 20;
        single.CranePart.localEulerAngles = new Vector3(0, 10, 0);
        Load();
        Host.Step();
        single.StartTheCrane(false);

        DragThumb(single.Bar, 1.6f, 0);
        Seconds(1);
        // Dragging right turns the part down from 10; at fifteen degrees a second it reaches 0
        // after about 0.67 s and stays there for the rest of the second.
        Assert.Equal(0, single.CranePart.localEulerAngles.y, 3);
        Release(single.Bar.GetChild(0));
        DragThumb(single.Bar, -1.6f, 0);
        Seconds(0.5f);
        // Dragging left from 0 gives 15 x 0.5 = 7.5 degrees; one more second would make 22.5, but
        // the part stops at the limit of 20.
        Assert.InRange(single.CranePart.localEulerAngles.y, 7, 9);
        Seconds(1);
        Assert.Equal(20, single.CranePart.localEulerAngles.y, 3);
    }

    [Fact]
    public void ATruckCraneOpensItsSupportsAndStoppedFoldsUpThenTellsItsTaskAndClosesThem()
    {
        CraneMulti6 truck = MultiCrane(true, "VertBR");
        truck.RotMovRop = new[] { 1 };
        // The base is turned 30 degrees and the arm holder tilted 20, so stopping the crane has
        // both to bring back to rest.
        truck.CraneBase.localEulerAngles = new Vector3(0, 30, 0);
        truck.CraneArmHolder.localEulerAngles = new Vector3(20, 0, 0);
        CraneHydraulics6 ram = truck.gameObject.AddComponent<CraneHydraulics6>();
        ram.HydraulicHolder = Obj("RamHolder", truck.CraneBase.gameObject).transform;
        ram.HydraulicShaft = Obj("RamShaft", truck.CraneArmHolder.gameObject, 0, 1, 1).transform;
        FillMaterialLand6 task = Off("FillTask").AddComponent<FillMaterialLand6>();
        truck.ConnectedFillLandTaskScript = task;
        // The support arm and its leg are found by child index under the truck crane.
        Transform arm = truck.transform.GetChild(0).GetChild(0), leg = arm.GetChild(0);
        Load();
        Host.Step();

        truck.StartTheCrane(false);
        Seconds(0.5f);
        // Half a second after start the arm is near -1 while the leg has not moved, so the arm
        // extends before the leg lowers.
        Assert.Equal(-1, arm.localPosition.x, 1);
        Assert.Equal(0, leg.localPosition.y);
        Seconds(1.5f);
        // By two seconds the arm is fully out at -1.54 and the leg is down at -0.75.
        Assert.Equal(-1.54f, arm.localPosition.x);
        Assert.Equal(-0.75f, leg.localPosition.y);
        // The ram holder is turned to look straight at its shaft.
        Assert.True(Quaternion.LookRotation(ram.HydraulicShaft.position - ram.HydraulicHolder.position) == ram.HydraulicHolder.rotation);

        DragThumb(truck.Bars[0], 0, -1.6f);
        Seconds(2);
        Release(truck.Bars[0].GetChild(0));
        // Two seconds of a downward drag moves the second arm bar to about 0.6.
        Assert.InRange(truck.ArmBars[1].localPosition.z, 0.55f, 0.65f);

        // Stopping folds in order: first the arm bar is wound in to 0 with the leg still down,
        // then the base is turned back to 0 and the task's CraneIsClosedNow is set, and only then
        // are the leg raised and the arm drawn in to -0.5.
        truck.StopTheCrane(true);
        Seconds(1);
        Assert.Equal(0, truck.ArmBars[1].localPosition.z);
        Assert.False(task.CraneIsClosedNow);
        Assert.Equal(-0.75f, leg.localPosition.y);
        Seconds(1);
        Assert.Equal(0, truck.CraneBase.localRotation.y);
        Assert.True(task.CraneIsClosedNow);
        Seconds(2);
        Assert.Equal(0, leg.localPosition.y);
        Assert.Equal(-0.5f, arm.localPosition.x);

        Assert.Equal(0, truck.ArmBars[0].localPosition.z);
        // A second open and close checks that the fold runs again once the crane has already
        // closed; the flag is cleared by hand, so the later true can only come from this stop.
        truck.StartTheCrane(false);
        Seconds(2);
        Assert.Equal(-0.75f, leg.localPosition.y);
        truck.CraneBase.localEulerAngles = new Vector3(0, 30, 0);
        task.CraneIsClosedNow = false;
        truck.StopTheCrane(true);
        Seconds(2);
        Assert.Equal(0, truck.CraneBase.localRotation.y);
        Assert.True(task.CraneIsClosedNow);
        Seconds(2);
        Assert.Equal(0, leg.localPosition.y);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ASingleCraneFourWayBarSlidesItsPartUpAndDown()
    {
        CraneSingle6 single = SingleCrane("FourMR", 1);
        single.CranePartAxis = 1;
        single.ItsMaxLimit = 10;
        Load();
        Host.Step();
        single.StartTheCrane(false);
        DragThumb(single.Bar, 0, -1.6f);
        Seconds(1);
        Assert.InRange(single.CranePart.localPosition.y, 4.9f, 5.1f);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void EachArmBarWindsInToItsOwnLimitThenTheTruckCraneCloses()
    {
        FillMaterialLand6 task = Off("FillTask").AddComponent<FillMaterialLand6>();
        CraneMulti6 truck = MultiCrane(true, "VertBR"), made = MultiCrane(true, "VertBR");
        CraneMultiBKUP6 backup = made.gameObject.AddComponent<CraneMultiBKUP6>();
        // Copies each public field of made into the backup by matching name; a field that
        // CraneMulti6 lacks gets null through ?.GetValue.
        foreach (FieldInfo f in typeof(CraneMultiBKUP6).GetFields())
        {
            f.SetValue(backup, typeof(CraneMulti6).GetField(f.Name)?.GetValue(made));
        }
        // Once made is destroyed, the backup is the only crane script on that object.
        UnityEngine.Object.DestroyImmediate(made);
        truck.ConnectedFillLandTaskScript = backup.ConnectedFillLandTaskScript = task;
        // Each arm bar has its own limits: bar 0 has 0 either way, and bar 1 has 0.5 and -0.5.
        truck.ArmBarsMin = backup.ArmBarsMin = new[] { 0, 0.5f };
        truck.ArmBarsMax = backup.ArmBarsMax = new[] { 0, -0.5f };
        Load();
        Host.Step();
        // Pushes bar 0 out to z and bar 1 to 2z, then stops. For z = 1, bar 1 winds from 2 to 0.5,
        // and for z = -1 from -2 to -0.5; bar 0 returns to 0 in both cases, and the crane must
        // then report closed.
        void WindUp(Transform[] bars, Action<bool> stop, float z)
        {
            bars[0].localPosition = new Vector3(0, 0, z);
            bars[1].localPosition = new Vector3(0, 0, 2 * z);
            // The flag is cleared first, so a true afterwards comes from this stop.
            task.CraneIsClosedNow = false;
            stop(true);
            Seconds(2);
            Assert.Equal(0, bars[0].localPosition.z);
            Assert.Equal(z / 2, bars[1].localPosition.z);
            Assert.True(task.CraneIsClosedNow);
        }
        WindUp(truck.ArmBars, truck.StopTheCrane, 1);
        WindUp(truck.ArmBars, truck.StopTheCrane, -1);
        WindUp(backup.ArmBars, backup.StopTheCrane, 1);
        WindUp(backup.ArmBars, backup.StopTheCrane, -1);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SupportsOfUnevenTravelTurnBackMidwayWithoutStalling()
    {
        Transform support = MultiCrane(true, "VertBR").transform.GetChild(0), left = support.GetChild(0), right = support.GetChild(1);
        // Starting the right arm and leg away from the left's positions gives the two sides uneven
        // travel.
        right.localPosition = new Vector3(1.3f, 0, 0);
        right.GetChild(0).localPosition = new Vector3(0, 0.25f, 0);
        CraneSupport6 legs = support.GetComponent<CraneSupport6>();
        Load();
        legs.OpenSupportNow();
        Seconds(1.4f);
        // Closing at 1.4 s reverses the opening before it finishes; after 1.3 s the left leg must
        // be fully raised.
        legs.CloseSupportNow();
        Seconds(1.3f);
        Assert.Equal(0, left.GetChild(0).localPosition.y);
        // Reopening must still reach full travel on the left, so no side stalls after the
        // reversal.
        legs.OpenSupportNow();
        Seconds(3);
        Assert.Equal(-1.54f, left.localPosition.x);
        Assert.Equal(-0.75f, left.GetChild(0).localPosition.y);
    }

    [Fact]
    public void TheBackupCraneLaysOutItsBarAndTurnsItsPartTheFlippedWayToTheLimit()
    {
        GameObject crane = Obj("Crane", null, 0, 0, 50);
        CraneMultiBKUP6 backup = crane.AddComponent<CraneMultiBKUP6>();
        // Every field the backup reads is set here by hand, because it is added to a bare object
        // rather than made by MultiCrane.
        backup.VariableHolderScript = Holder;
        backup.ControlsCam = ControlsCam;
        backup.MainCamScript = MainCam;
        backup.NowPlay = Sound(crane);
        backup.SoundClips = new[] { new AudioClip(1) };
        backup.CraneControlsObject = Off("Controls");
        backup.Bars = new[] { Bar("HoriBL") };
        Transform part = Obj("Part", crane).transform;
        backup.CraneParts = new[] { part };
        backup.CameraTargetCrane = part;
        backup.RotMovRop = new[] { 0 };
        backup.CranePartAxis = new[] { 1 };
        backup.ItsMinLimit = new[] { 0f };
        backup.ItsMaxLimit = new[] { 15f };
        // With ChangeBarAxis true, a rightward drag turns the part toward the upper limit, whereas
        // the CraneMulti6 test above turned with a leftward drag.
        backup.ChangeBarAxis = new[] { true };
        Load();
        Host.Step();
        // The backup's bar is laid out at the same corner position as the multi crane's first bar.
        At(backup.Bars[0], 216 + 64.8f, 54 + 64.8f);
        backup.StartTheCrane(false);

        DragThumb(backup.Bars[0], 1.6f, 0);
        Seconds(1);
        // About 10 degrees after one second, then held at the 15 limit after two.
        Assert.InRange(part.localEulerAngles.y, 9, 11);
        Seconds(1);
        Assert.Equal(15, part.localEulerAngles.y, 3);
        Release(backup.Bars[0].GetChild(0));
        Assert.Equal(backup.Bars[0].position, backup.Bars[0].GetChild(0).position);
    }

    // ---- Job 32: the crane lifting task ----

    // CraneTask6 or DualMachTask6 (the same fields) joined to the level's menus and organizer.
    T Task<T>(GameObject crane, CraneHookBottom6 hook, bool last) where T : MonoBehaviour, new()
    {
        Scenes("Level7");
        Sdk();
        LevelMenus();
        T made = Off("Task").AddComponent<T>();
        Link(made, Organizer(made.gameObject), Off("NextTaskPoint"));
        // dynamic sets the same-named fields on either task type, resolved at run time; a field
        // missing from T would throw when the test runs.
        dynamic task = made;
        task.TaskMoneyValue = 3000;
        task.LastTask = last;
        // GetComponent gives null for whichever crane script the object lacks, so that task field
        // stays null.
        task.SingleCraneScript = crane.GetComponent<CraneSingle6>();
        task.MultipleCraneScript = crane.GetComponent<CraneMulti6>();
        task.CraneHookBottom = hook?.gameObject;
        // Placement points and lift objects are joined only when the stage has a LiftObjects
        // holder.
        if (LiftObjects != null)
        {
            task.PlacementPointHolder = PlacementPoints;
            task.LiftObjectsHolder = LiftObjects;
        }
        return made;
    }

    [Fact]
    public void TheHookLiftsEachLoadOntoItsPointInTurnAndTheLastPlacementCompletesTheTask()
    {
        CraneSingle6 crane = SingleCrane("VertBR", 0);
        CraneHookBottom6 hook = CraneHook(crane.CranePart);
        Transform[] loads = Loads(2);
        Task<CraneTask6>(crane.gameObject, hook, false);
        PlayLevel();
        Transform load = loads[0], point = PlacementPoints.GetChild(0);
        Assert.True(hook.gameObject.activeSelf && crane.CraneControlsObject.activeSelf);
        Assert.True(point.gameObject.activeSelf && load.GetChild(0).gameObject.activeSelf);
        // At start only the first load and the first placement point are active; the second pair
        // waits.
        Assert.False(PlacementPoints.GetChild(1).gameObject.activeSelf || loads[1].GetChild(0).gameObject.activeSelf);

        // Sending OnTriggerEnter as a message calls the trigger handler directly, without a
        // physics step.
        hook.SendMessage("OnTriggerEnter", load.GetChild(0).GetComponent<Collider>());
        Tap(hook.AttachMsgButtColl);
        // Attaching parents the load to the hook at the hook's position, hides the load's child 0
        // and shows its child 1.
        Assert.Same(hook.transform, load.parent);
        Assert.Equal(hook.transform.position, load.position);
        Assert.True(load.GetChild(1).gameObject.activeSelf);
        Assert.False(load.GetChild(0).gameObject.activeSelf || hook.AttachMsgButt.activeSelf);

        PlaceLiftObject6 place = point.GetComponent<PlaceLiftObject6>();
        // The placement point reacts to the load's child 2 collider.
        place.SendMessage("OnTriggerEnter", load.GetChild(2).GetComponent<Collider>());
        Tap(place.DetachMsgButtColl);
        // Detaching unparents the load and sets it on the point, then hides the point and moves
        // the task on to the second pair.
        Assert.Null(load.parent);
        Assert.Equal(point.position, load.position);
        Assert.Equal("Untagged", load.GetChild(2).tag);
        Assert.False(load.GetChild(1).gameObject.activeSelf || point.gameObject.activeSelf);
        Assert.True(PlacementPoints.GetChild(1).gameObject.activeSelf && loads[1].GetChild(0).gameObject.activeSelf);
        Assert.False(TaskComp.gameObject.activeSelf);

        // The last placement completes the task, credits TaskMoneyValue and writes Level7.dat.
        Carry(hook, loads[1], 1);
        Assert.True(TaskComp.gameObject.activeSelf);
        Assert.Equal(3000, PlayerPrefs.GetInt("Money"));
        Assert.False(hook.gameObject.activeSelf || crane.CraneControlsObject.activeSelf || LevelComp.gameObject.activeSelf);
        Assert.True(File.Exists(Application.persistentDataPath + "/Level7.dat"));
    }

    [Fact]
    public void TheLandingMarkerSitsOnWhateverIsUnderTheHookWithinTwentyAndHidesWithIt()
    {
        // The ground's top is at y 0 (centre -0.5, height 1), and the crate's top is at y 2
        // (centre 1, height 2).
        Add<Collider>("Ground", null, 0, -0.5f, 60).transform.localScale = new Vector3(100, 1, 100);
        Add<Collider>("Crate", null, 10, 1, 60).transform.localScale = new Vector3(2, 2, 2);
        CraneHookTarget6 hook = Add<CraneHookTarget6>("Hook", null, 0, 6, 60);
        Transform marker = hook.TargetSymbol = Off("LandingMarker").transform;
        Load();
        Host.Step();
        Assert.True(marker.gameObject.activeSelf);
        Assert.Equal(new Vector3(0, 0, 60), marker.position);

        hook.transform.position = new Vector3(10, 6, 60);
        Host.Step();
        // Over the crate the marker sits on the crate's top at y 2.
        Assert.Equal(new Vector3(10, 2, 60), marker.position);
        hook.transform.position = new Vector3(0, 23, 60);
        Host.Step();
        // At height 23 the ground is 23 below, beyond twenty, so the marker keeps its last
        // position.
        Assert.Equal(new Vector3(10, 2, 60), marker.position);
        hook.gameObject.SetActive(false);
        Assert.False(marker.gameObject.activeSelf);
    }

    [Fact]
    public void TheRampsMeetingTheRampsTriggerCompleteTheRampTaskOnce()
    {
        CraneMulti6 crane = MultiCrane(false, "VertBR");
        CraneTask6 task = Task<CraneTask6>(crane.gameObject, null, true);
        OpenCloseRampsTrigger6 ramps = Off("RampsTrigger").AddComponent<OpenCloseRampsTrigger6>();
        ramps.ConnectedCraneTaskScript = task;
        task.OpenCloseRampsTrigger = ramps.gameObject;
        PlayLevel();
        Assert.True(ramps.gameObject.activeSelf && crane.CraneControlsObject.activeSelf);

        // A collider without the Ramps tag leaves the task running.
        ramps.SendMessage("OnTriggerEnter", Add<Collider>("Truck"));
        Assert.True(ramps.gameObject.activeSelf && !LevelComp.gameObject.activeSelf);
        Collider ramp = Add<Collider>("Ramp");
        ramp.tag = "Ramps";
        ramps.SendMessage("OnTriggerEnter", ramp);
        Assert.False(ramps.gameObject.activeSelf || crane.CraneControlsObject.activeSelf || TaskComp.gameObject.activeSelf);
        Assert.True(LevelComp.gameObject.activeSelf);
        // Completing through the ramps sets Level7DoneOnce to 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Level7DoneOnce"));
    }

    // ---- Job 33: the dual-machine task ----

    // The level's last task, a DualMachTask6 with its switch button and its truck driving toward the yard.
    DualMachTask6 DualTask(PlayerCar6 car, GameObject crane, CraneHookBottom6 hook)
    {
        DualMachTask6 task = Task<DualMachTask6>(crane, hook, true);
        task.SwitchMachButtColl = Button("Switch", UI, -8, 2.5f);
        task.SwitchMachButt = task.SwitchMachButtColl.gameObject;
        task.MiniMapTargetIcon = Target("Yard");
        task.PlayerCarScript = car;
        return task;
    }

    [Fact]
    public void TheSwitchSwapsTruckAndCraneAtRestTheTruckWaitsForTheFoldAndPlacingBothLoadsCompletes()
    {
        PlayerCar6 car = Vehicle();
        CraneMulti6 crane = MultiCrane(true, "VertBR");
        crane.ArmBars[0].localPosition = crane.ArmBars[1].localPosition = new Vector3(0, 0, 1);
        CraneHookBottom6 hook = CraneHook(crane.CameraTargetCrane);
        Transform[] loads = Loads(2);
        DualMachTask6 task = DualTask(car, crane.gameObject, hook);
        PlayLevel();
        Collider switchButt = task.SwitchMachButtColl;
        Assert.False(car.StopOperating);

        // At speed 2 the switch stays hidden; at 1.4 it appears after two steps.
        car.ThisRigidBody.velocity = new Vector3(2, 0, 0);
        Host.Step(2);
        Assert.False(switchButt.gameObject.activeSelf);
        car.ThisRigidBody.velocity = new Vector3(1.4f, 0, 0);
        Host.Step(2);
        Assert.True(switchButt.gameObject.activeSelf);
        car.ThisRigidBody.velocity = Vector3.zero;

        Tap(switchButt);
        Assert.True(car.StopOperating);
        Assert.True(crane.CraneControlsObject.activeSelf && hook.gameObject.activeSelf);
        Transform load = loads[0];
        Vector3 was = load.position;
        hook.SendMessage("OnTriggerEnter", load.GetChild(0).GetComponent<Collider>());
        Tap(hook.AttachMsgButtColl);
        Assert.Same(hook.transform, load.parent);

        // Switching back with a load on the hook returns the load to LiftObjects at its original
        // position and hides the hook and the switch.
        Tap(switchButt);
        Assert.Same(LiftObjects, load.parent);
        Assert.Equal(was, load.position);
        Assert.False(load.GetChild(1).gameObject.activeSelf || hook.gameObject.activeSelf || switchButt.gameObject.activeSelf);
        // The truck stays stopped for about 1.5 s while the multi crane folds; then it is released
        // and the switch shows again.
        Seconds(0.5f);
        Assert.True(car.StopOperating);
        Seconds(1);
        Assert.False(car.StopOperating);
        Assert.True(switchButt.gameObject.activeSelf);

        Tap(switchButt);
        Carry(hook, load, 0);
        Assert.False(LevelComp.gameObject.activeSelf);
        hook.SendMessage("OnTriggerEnter", loads[1].GetChild(0).GetComponent<Collider>());
        Tap(hook.AttachMsgButtColl);
        PlaceLiftObject6 point = PlacementPoints.GetChild(1).GetComponent<PlaceLiftObject6>();
        point.SendMessage("OnTriggerEnter", loads[1].GetChild(2).GetComponent<Collider>());
        // The switch is tapped while the load is in the point's trigger, and the detach still
        // completes the level.
        Tap(switchButt);
        Tap(point.DetachMsgButtColl);
        Assert.True(LevelComp.gameObject.activeSelf);
        // After completion the truck stays stopped, and the switch, hook and options button stay
        // hidden.
        Seconds(2);
        Assert.True(car.StopOperating);
        Assert.False(switchButt.gameObject.activeSelf || hook.gameObject.activeSelf || OptionsButton.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void WithAMultiCraneAndNoHookTheTruckWaitsForTheFold()
    {
        PlayerCar6 car = Vehicle();
        CraneMulti6 crane = MultiCrane(true, "VertBR");
        DualMachTask6 task = DualTask(car, crane.gameObject, null);
        PlayLevel();
        Tap(task.SwitchMachButtColl);
        // Turning the base after the first switch gives the crane something to fold back, so the
        // truck must wait.
        crane.CraneBase.localEulerAngles = new Vector3(0, 30, 0);
        Tap(task.SwitchMachButtColl);
        Assert.True(car.StopOperating);
        Seconds(2);
        Assert.False(car.StopOperating);
    }

    [Fact]
    public void WithASingleCraneAndAHookSwitchingBackRestartsTheTruck()
    {
        PlayerCar6 car = Vehicle();
        CraneSingle6 crane = SingleCrane("VertBR", 0);
        DualMachTask6 task = DualTask(car, crane.gameObject, CraneHook(crane.CranePart));
        PlayLevel();
        Tap(task.SwitchMachButtColl);
        Assert.True(car.StopOperating && crane.CraneControlsObject.activeSelf);
        Host.Step();
        Tap(task.SwitchMachButtColl);
        Assert.True(!car.StopOperating && car.PedalsObject.activeSelf && !crane.CraneControlsObject.activeSelf);
        // Switching back also releases every wheel's brake torque.
        Assert.All(car.ColliderWheels, w => Assert.Equal(0, w.brakeTorque));
        Assert.Empty(Host.Exceptions);
    }
}
