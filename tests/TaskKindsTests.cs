/*
 * Exercises several level tasks of the "Quarry" level: towing a broken vehicle on a rope, filling
 * land or a truck with material, emptying a dumper bed, filling a digging bucket, switching the
 * cement pump's two outlets, and counting cargo on a truck bed. Full tasks are built with NewTask,
 * which links the component to an organizer and an inactive next task point, and are started by
 * PlayLevel. They end in AssertPaidAndMovedOn, which checks the save file, the payout in
 * PlayerPrefs "Money" and the hand-over two seconds later. Single components are instead added,
 * loaded and driven with SendMessage calls for trigger, collision and particle events.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityStandIn;
using Xunit;

// Jobs 21 to 24: the recovery, fill and empty, cement pump and cargo tasks.
public class TaskKindsTests : Stage
{
    /// <summary>
    /// Task, NextPoint and Org are set by NewTask and read by AssertPaidAndMovedOn, so that check
    /// only works after NewTask has run.
    /// </summary>
    GameObject Task, NextPoint;
    TaskOrganizer6 Org;

    /// <summary>Level "Quarry"'s first task, T on "Task", joined by name to the level's shared objects.</summary>
    T NewTask<T>(string tag = "Untagged") where T : MonoBehaviour, new()
    {
        // Both the task and the next point start inactive. The tag defaults to "Untagged", and the
        // recovery task passes "RecoTask".
        Scenes("Quarry");
        Task = Off("Task");
        Task.tag = tag;
        NextPoint = Off("NextTask");
        Org = Organizer(Task);
        T task = Link(Task.AddComponent<T>(), Org, NextPoint);
        return task;
    }

    static string SaveFile
    {
        // Tests delete this file just before the completing step, so File.Exists in
        // AssertPaidAndMovedOn shows that completion itself saved the level.
        get { return Application.persistentDataPath + "/Quarry.dat"; }
    }

    /// <summary>Finished: saved, paid and, 2 s later, the next task point on and this task off.</summary>
    void AssertPaidAndMovedOn(int money)
    {
        // The first checks hold at the moment of completion: the pause button has dropped its task
        // and the completion panel is shown. The next point and this task swap active states only
        // after the 2 s wait.
        Assert.True(File.Exists(SaveFile));
        Assert.Null(PauseButton.ConnectedTask);
        Assert.True(TaskComp.gameObject.activeSelf);
        Assert.Equal(money, PlayerPrefs.GetInt("Money"));
        Seconds(2);
        Assert.True(NextPoint.activeSelf);
        Assert.False(Task.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    RecoveryTask6 Recovery(bool loading)
    {
        // Loading selects pulling and unloading selects pushing, and the two flags are always set
        // opposite. The task pays 700 and has ID 2, which PlayLevel stores under the level name.
        RecoveryTask6 task = NewTask<RecoveryTask6>("RecoTask");
        // This must stay Task's first child, because the pulling test finds the parking trigger
        // with GetChild(0).
        Obj("Parking", Task).AddComponent<CarTaskComp6>();
        task.NowPlay = Sound(Task);
        task.PullPushButton = Off("PullControls", UI);
        task.PullPushButtonColl = Button("Pull", task.PullPushButton, -3, 0);
        task.PullPushButtonT = task.PullPushButtonColl.transform;
        task.TaskID = 2;
        task.TaskMoneyValue = 700;
        task.Loading = loading;
        task.Unloading = !loading;
        GameObject broken = Obj("BrokenTruck", null, 0, 0, 60);
        // Turned 90 degrees, the truck's forward is world +x, which is why the velocity checks
        // compare along x. The rope starts at length 10 along z.
        broken.transform.eulerAngles = new Vector3(0, 90, 0);
        task.ConnVehicleT = broken.transform;
        task.ConnVehicleRB = broken.AddComponent<Rigidbody>();
        task.ColliderWheels = new[] { Add<WheelCollider>("Wheel0", broken, 1), Add<WheelCollider>("Wheel1", broken, -1) };
        task.VisualWheels = new[] { Obj("Tyre0", broken).transform, Obj("Tyre1", broken).transform };
        task.RotationToFollow = broken.transform;
        task.RopeToVehicle = Obj("Rope", null, 0, 2, 50).transform;
        task.RopeToVehicle.localScale = new Vector3(1, 1, 10);
        return task;
    }

    [Fact]
    public void HoldingPullShortensTheRopeAndDragsTheVehicleForwardUntilLetGoAndParkingCompletesIt()
    {
        RecoveryTask6 task = Recovery(true);
        PlayLevel();
        Assert.Equal(2, PlayerPrefs.GetInt("Quarry"));
        Assert.Same(Task, PauseButton.ConnectedTask);
        Assert.Same(task.ConnVehicleT, MainCam.Target);
        Assert.True(task.PullPushButton.activeSelf && TaskStart.gameObject.activeSelf);

        // While the finger is down, the sound plays, the pedals-touched flag is set and the visual
        // tyres roll forward. Release must freeze the rope length and clear both flags.
        Tap(task.PullPushButtonColl);
        Seconds(1);
        Assert.True(task.NowPlay.isPlaying && Holder.PedalsTouched);
        Assert.Equal(5, task.RopeToVehicle.localScale.z, 3); // 10 - 5 a second
        Assert.True(task.ConnVehicleRB.velocity == new Vector3(1, 0, 0)); // forward (+x) at 50 x 0.02
        Assert.True(task.VisualWheels[0].localRotation.x > 0);
        Release(task.PullPushButtonColl);
        float rope = task.RopeToVehicle.localScale.z;
        Seconds(1);
        Assert.Equal(rope, task.RopeToVehicle.localScale.z);
        Assert.False(task.NowPlay.isPlaying || Holder.PedalsTouched);
        // This tap is never released, so the task completes mid-pull. That lets the completion
        // check show that finishing stops the sound and clears the pedals flag by itself.
        Tap(task.PullPushButtonColl);

        File.Delete(SaveFile);
        // A "Parking"-tagged collider on the vehicle is sent to the parking child twice. After the
        // first entry the completion panel is still hidden, and only the second entry completes
        // the task, closes the pull controls and pays 700.
        Collider wheel = Add<Collider>("ParkingBox", task.ConnVehicleT.gameObject);
        wheel.tag = "Parking";
        GameObject parking = Task.transform.GetChild(0).gameObject;
        parking.SendMessage("OnTriggerEnter", wheel);
        Assert.False(TaskComp.gameObject.activeSelf);
        parking.SendMessage("OnTriggerEnter", wheel);
        Assert.False(task.PullPushButton.activeSelf || task.NowPlay.isPlaying || Holder.PedalsTouched);
        AssertPaidAndMovedOn(700);
    }

    [Fact]
    public void UnloadingLengthensTheRopeAndPushesBackWhileTheHoldingFingerStaysDown()
    {
        RecoveryTask6 task = Recovery(false);
        PlayLevel();
        // Finger 1 holds the button while finger 0 ends a touch on it, and the push must continue.
        // One second takes the rope from 10 to the expected 15.1 while the vehicle moves along -x.
        Tap(task.PullPushButtonColl, 1);
        Frame(TouchOn(task.PullPushButtonColl, TouchPhase.Ended, 0));
        Seconds(1);
        Assert.Equal(15.1f, task.RopeToVehicle.localScale.z, 3);
        Assert.True(task.ConnVehicleRB.velocity == new Vector3(-1, 0, 0));
        // Finger 1 is lifted while the game is paused. After the pause menu closes, the rope
        // length must stay where it was over the next second.
        Tap(PauseButton);
        Release(task.PullPushButtonColl, 1);
        Tap(PauseMenu.CloseButtColl);
        float rope = task.RopeToVehicle.localScale.z;
        Seconds(1);
        Assert.Equal(rope, task.RopeToVehicle.localScale.z);
    }

    FillMaterialLand6 Land()
    {
        // The fill task pays 900 and has a truck, a single crane, a switch button inside an
        // inactive parent, and a patch to fill 70 ahead. PlayLevel starts it with the truck under
        // the camera.
        FillMaterialLand6 land = NewTask<FillMaterialLand6>();
        land.PlayerCarScript = Vehicle();
        land.SingleCraneScript = SingleCrane("VertBR", 0);
        land.MiniMapTargetIcon = land.CameraTargetT = Target("Pit");
        land.SwitchMachButtColl = Button("Switch", Off("SwitchButton", UI), -3, 2);
        land.SwitchMachButt = land.SwitchMachButtColl.transform.parent.gameObject;
        land.FillIndicatorBar = Obj("FillBar", UI).transform;
        land.LandToFill = Obj("Patch", null, 0, 0, 70).transform;
        land.EndProduct = Off("Road");
        land.TaskMoneyValue = 900;
        PlayLevel();
        return land;
    }

    [Fact]
    public void PouringGrowsTheLandUntilFullThenPaysAndShowsTheRoadAndTheSwitchHandsOverToTheCrane()
    {
        FillMaterialLand6 land = Land();
        PlayerCar6 car = land.PlayerCarScript;
        Assert.Same(car.transform, MainCam.Target);
        // The switch stays hidden while the truck moves at 3. The truck is then held still for two
        // steps before the switch is tapped.
        car.ThisRigidBody.velocity = new Vector3(0, 0, 3);
        Host.Step(2);
        Assert.False(land.SwitchMachButt.activeSelf);
        car.ThisRigidBody.velocity = Vector3.zero;
        Host.Step(2);

        CraneSingle6 crane = land.SingleCraneScript;
        // Switching stops the truck, shows the crane's controls and moves the camera target to the
        // crane's hook.
        Tap(land.SwitchMachButtColl);
        Assert.True(car.StopOperating && crane.CraneControlsObject.activeSelf);
        Assert.Same(crane.CameraTargetCrane, MainCam.Target);

        GameObject pour = Add<ParticleSystem>("Pour").gameObject;
        File.Delete(SaveFile);
        int hits = 0;
        // Up to 600 hits are sent, stopping as soon as the road appears. After 250 hits (index
        // 249) the bar and the patch are both at 0.5, which is 0.002 a hit, so filling takes 500
        // hits, with one more allowed for rounding.
        for (; hits < 600 && !land.EndProduct.activeSelf; hits++)
        {
            Task.SendMessage("OnParticleCollision", pour);
            if (hits == 249)
            {
                Assert.Equal(0.5f, land.FillIndicatorBar.localScale.x, 3);
                Assert.Equal(0.5f, land.LandToFill.localScale.z, 3);
            }
        }
        Assert.InRange(hits, 500, 501); // 0.1 a second x 0.02 a hit
        // Once full, the patch hides, the crane gives up its controls, and the camera is left with
        // no target before the payout.
        Assert.False(land.LandToFill.gameObject.activeSelf || land.SwitchMachButt.activeSelf);
        Assert.False(crane.CraneControlsObject.activeSelf);
        Assert.Null(MainCam.Target);
        AssertPaidAndMovedOn(900);
    }

    // Fails until mended: FillMaterialLand6.SwitchToCar restarts the truck only when there is no
    // crane at all, so after a single crane the truck stays parked (its else belongs to the crane chain).
    [Fact]
    public void SwitchingBackFromASingleCraneRestartsTheTruck()
    {
        // Two taps switch to the crane and back. The checks then expect the crane's controls off,
        // the truck running and the camera on the truck again.
        FillMaterialLand6 land = Land();
        Tap(land.SwitchMachButtColl);
        Tap(land.SwitchMachButtColl);
        Assert.False(land.SingleCraneScript.CraneControlsObject.activeSelf);
        Assert.False(land.PlayerCarScript.StopOperating);
        Assert.Same(land.PlayerCarScript.transform, MainCam.Target);
    }

    [Fact]
    public void TheTruckFillsOverTenSecondsOfUnpausedTimeThenPays()
    {
        // Filling counts only unpaused time. Five seconds fill half, a 3 s pause freezes the bar
        // and stops the pour, and after resuming, 4.9 s is not yet enough while 5.1 s completes
        // the fill and stops the pour.
        FillMaterialTruck6 fill = NewTask<FillMaterialTruck6>();
        fill.CameraTargetT = Obj("Chute", null, 0, 5, 60).transform;
        fill.MaterialPour = Add<ParticleSystem>("Pour");
        fill.FillIndicatorBar = Obj("FillBar", UI).transform;
        fill.FillLevelTruck = Off("Load").transform;
        fill.TaskMoneyValue = 400;
        PlayLevel();
        Assert.True(fill.MaterialPour.isPlaying && fill.FillLevelTruck.gameObject.activeSelf);
        Assert.Same(fill.CameraTargetT, MainCam.Target);
        Seconds(5);
        Assert.Equal(0.5f, fill.FillLevelTruck.localScale.z, 2);

        Tap(PauseButton);
        float paused = fill.FillIndicatorBar.localScale.x;
        Seconds(3);
        Assert.Equal(paused, fill.FillIndicatorBar.localScale.x);
        Assert.False(fill.MaterialPour.isPlaying);
        Tap(PauseMenu.CloseButtColl);
        Assert.True(fill.MaterialPour.isPlaying);
        // The save is deleted only after resuming, so only completion can recreate it.
        File.Delete(SaveFile);
        Seconds(4.9f);
        Assert.False(TaskComp.gameObject.activeSelf);
        Seconds(0.2f);
        Assert.False(fill.MaterialPour.isPlaying);
        AssertPaidAndMovedOn(50400);
    }

    [Fact]
    public void ADumperBedTiltedPastItsThresholdInsideTheTriggerDrainsItsLoad()
    {
        GameObject zone = Obj("DumpZone");
        EmptyMaterialTruck6 dump = zone.AddComponent<EmptyMaterialTruck6>();
        // The bed is tilted after Load and before it enters the trigger. Draining needs both the
        // tilt past the threshold and the bed inside the trigger.
        dump.Dumper = true;
        ParticleSystem pour = dump.MaterialPourEffect = Add<ParticleSystem>("Pour");
        Transform load = dump.MaterialLevelTruck = Obj("Load").transform;
        Collider bed = Add<Collider>("Bed");
        dump.RotationToCheckObject = bed.transform;
        Load();
        bed.transform.localEulerAngles = new Vector3(-30, 0, 0);
        zone.SendMessage("OnTriggerEnter", bed);
        // Tilted to -30 inside the trigger, the load drains at 0.04 a second, from 1 to 0.96 in
        // one second. At -20 it holds and the pour stops.
        Seconds(1);
        Assert.Equal(0.96f, load.localScale.z, 3);
        Assert.True(pour.isPlaying);
        bed.transform.localEulerAngles = new Vector3(-20, 0, 0);
        Host.Step();
        float held = load.localScale.z;
        Seconds(1);
        Assert.Equal(held, load.localScale.z);
        Assert.False(pour.isPlaying);

        bed.transform.localEulerAngles = new Vector3(-30, 0, 0);
        // Leaving the trigger freezes the load even while tilted. After re-entry, the remaining
        // 0.96 needs 0.96 / 0.04 = 24 s, so 24.1 s empties it without going below zero and stops
        // the pour.
        zone.SendMessage("OnTriggerExit", bed);
        Seconds(1);
        Assert.Equal(held, load.localScale.z);
        zone.SendMessage("OnTriggerEnter", bed);
        Seconds(24.1f);
        Assert.InRange(load.localScale.z, -0.001f, 0);
        Assert.False(pour.isPlaying);
    }

    [Fact]
    public void DiggingDeformGroundFillsTheBucketAndAFullBucketShowsItsNotice()
    {
        GameObject bucket = Obj("Bucket");
        FillBucketDeform6 fill = bucket.AddComponent<FillBucketDeform6>();
        // The dirt starts inactive with scale z 0, and the first step after Load shows it.
        Transform dirt = fill.ObjToScale = Off("Dirt", bucket).transform;
        dirt.localScale = new Vector3(1, 1, 0);
        fill.BucketFullNotice = Off("BucketFull", UI);
        fill.DustEffect = bucket.AddComponent<ParticleSystem>();
        Load();
        Host.Step();
        Assert.True(dirt.gameObject.activeSelf);
        GameObject ground = Obj("Ground");
        ground.tag = "Deform";
        Collision dig = new Collision(ground);
        // Contact with a "Deform"-tagged object adds 0.1 on entry and starts the dust. Each stay
        // adds another 0.1, so nine stays reach 1 with no notice, and a tenth stay while full
        // shows the notice.
        bucket.SendMessage("OnCollisionEnter", dig);
        Assert.Equal(0.1f, dirt.localScale.z, 4);
        Assert.True(fill.DustEffect.isPlaying);
        for (int i = 0; i < 9; i++)
        {
            bucket.SendMessage("OnCollisionStay", dig);
        }
        Assert.Equal(1, dirt.localScale.z, 4);
        Assert.False(fill.BucketFullNotice.activeSelf);
        bucket.SendMessage("OnCollisionStay", dig);
        Assert.True(fill.BucketFullNotice.activeSelf);

        // Deactivating the bucket hides the dirt, and reactivating it shows the dirt again.
        bucket.SetActive(false);
        Assert.False(dirt.gameObject.activeSelf);
        bucket.SetActive(true);
        Assert.True(dirt.gameObject.activeSelf);
    }

    [Fact]
    public void ThePumpSelectorSwapsBoomAndTrayPourTogglesTheChosenOneAndDisablingStopsBoth()
    {
        GameObject controls = Obj("CementControls", UI);
        Obj("Label", controls);
        // The selector is at y 2, with a Boom marker 0.6 above it and a Tray marker 0.6 below.
        // Selecting moves the Select button to the tray marker at y 1.4 and retargets the camera.
        GameObject selector = Obj("PumpSelector", controls, -3, 2);
        Collider select = Button("Select", selector);
        Obj("BoomPos", selector, 0, 0.6f, 5);
        Obj("TrayPos", selector, 0, -0.6f, 5);
        Collider pour = Button("Pour", controls, -1, 2);
        CementTruckPump6 pump = selector.AddComponent<CementTruckPump6>();
        pump.ControlsCam = ControlsCam;
        pump.MainCamScript = MainCam;
        pump.CementPumpBoom = Add<ParticleSystem>("Boom");
        pump.CementPumpTray = Add<ParticleSystem>("Tray");
        pump.MainCamTargetBoomT = pump.CementPumpBoom.transform;
        pump.MainCamTargetTrayT = pump.CementPumpTray.transform;
        Load();
        Host.Step();

        // Pour toggles only the chosen outlet. The boom therefore keeps running after the tray is
        // chosen, and stops only when the boom is chosen again and Pour is tapped.
        Tap(pour);
        Assert.True(pump.CementPumpBoom.isPlaying);
        Tap(select);
        Assert.Equal(1.4f, select.transform.position.y, 4);
        Assert.Same(pump.MainCamTargetTrayT, MainCam.Target);
        Tap(pour);
        Assert.True(pump.CementPumpTray.isPlaying && pump.CementPumpBoom.isPlaying);
        Tap(select);
        Assert.Same(pump.MainCamTargetBoomT, MainCam.Target);
        Tap(pour);
        Assert.False(pump.CementPumpBoom.isPlaying);
        Assert.True(pump.CementPumpTray.isPlaying);

        // The boom is restarted first so that deactivating the controls is shown to stop both
        // running outlets.
        Tap(pour);
        controls.SetActive(false);
        Assert.False(pump.CementPumpBoom.isPlaying || pump.CementPumpTray.isPlaying);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void EachCargoLostCountsDownAndNoneLeftStopsTheTruckFailsAndReloadsAfterThreeSeconds()
    {
        Scenes("Quarry");
        int reloads = 0;
        // Replacing the level's scene builder with a counter lets the test see the reload without
        // rebuilding the level.
        Host.SceneBuilders["Quarry"] = () => reloads++;
        PlayerCar6 car = Vehicle();
        GameObject trigger = Obj("CargoBedTrigger", car.gameObject);
        DropCargoCount6 drop = trigger.AddComponent<DropCargoCount6>();
        drop.ConnVehicleScript = car;
        drop.CargoHolderObj = Obj("Cargo", car.gameObject).transform;
        Collider[] boxes = new Collider[2];
        for (int i = 0; i < 2; i++)
        {
            boxes[i] = Add<Collider>("Box" + i, drop.CargoHolderObj.gameObject);
            boxes[i].tag = "Cargo";
        }
        drop.CargoCountText = Add<TextMeshPro>("CargoCount", UI);
        drop.LevelFailedMenu = Off("LevelFailed", UI);
        Load();
        Host.Step();
        // With both "Cargo"-tagged boxes under the holder, the first step shows "2/2".
        Assert.Equal("2/2", drop.CargoCountText.text);
        car.StartTheTask(Target("Yard"), false);

        // After box 0 leaves and re-enters, the count still reads 2/2. Once box 0 leaves again and
        // the wheel's exit is also sent, it reads 1/2, and the truck keeps running.
        trigger.SendMessage("OnTriggerEnter", boxes[1]);
        trigger.SendMessage("OnTriggerExit", boxes[0]);
        trigger.SendMessage("OnTriggerEnter", boxes[0]);
        Assert.Equal("2/2", drop.CargoCountText.text);
        trigger.SendMessage("OnTriggerExit", boxes[0]);
        trigger.SendMessage("OnTriggerExit", car.ColliderWheels[0]);
        Assert.Equal("1/2", drop.CargoCountText.text);
        Assert.False(car.StopOperating || drop.LevelFailedMenu.activeSelf);
        // Losing the last box stops the truck and shows the failed menu. The reload comes at 3 s
        // and not at 2.9 s, and Root is then expected to test false.
        trigger.SendMessage("OnTriggerExit", boxes[1]);
        Assert.Equal("0/2", drop.CargoCountText.text);
        Assert.True(car.StopOperating && drop.LevelFailedMenu.activeSelf);
        Seconds(2.9f);
        Assert.Equal(0, reloads);
        Seconds(0.1f);
        Assert.Equal(1, reloads);
        Assert.False(Root);
        Assert.Empty(Host.Exceptions);
    }
}
