/*
 * Checks the free-mode garage and its tasks. MakeFreeMode builds a FreeMode scene with three
 * vehicles described by Photos, and Launch loads it and runs one step. The garage's state lives in
 * a BinaryFormatter file at DataFile that holds an OwnedVehiclesIdentity. GarageFile builds such a
 * file, Relaunch writes it along with the PlayerPrefs keys of a chosen file version before
 * launching, and Saved reads back what the game wrote. The tests buy, drive and reset vehicles
 * through the pause and vehicles menus, scroll the vehicles menu, and swap between truck and crane
 * in the dual-machine task.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityStandIn;
using Xunit;
using Owned = TaskOrganizerFMode6.OwnedVehiclesIdentity;

// Jobs 15 and 16: the free-mode garage (TaskOrganizerFMode6, VehiclesMenu6) and its car and
// dual-machine tasks (CarTaskFMode6, DualMachTaskFMode6).
public class FreeModeTests : Stage
{
    // The vehicles menu's photos: the price in the first five digits, then the vehicle's name.
    static readonly string[] Photos = { "00000Truck", "15000CraneSDM", "90000LiftMDM" };
    /// <summary>
    /// The single crane of vehicle 1, set by MakeFreeMode from the car's child 5.
    /// </summary>
    CraneSingle6 Crane;

    static string DataFile
    {
        get { return Application.persistentDataPath + "/VehiclesDetails.dat"; }
    }

    void MakeFreeMode()
    {
        Scenes("FreeMode");
        Sdk();
        MakeGarage(Photos);
        Crane = Cars[1].transform.GetChild(5).GetComponent<CraneSingle6>();
    }

    void Launch()
    {
        Load();
        Host.Step();
    }

    /// <summary>Launches on the file and keys a game left: 0 before AddNewVehicles, 1 before VehiclesStartPosFix, 2 now.</summary>
    void Relaunch(Owned o, int version)
    {
        // File.Create replaces any file a previous launch wrote.
        using (FileStream file = File.Create(DataFile))
        {
            new BinaryFormatter().Serialize(file, o);
        }
        // FreeMode is always set to 0; VehiclesAddVer is written only for version 1 or 2, and
        // StartPosVer only for version 2.
        PlayerPrefs.SetInt("FreeMode", 0);
        if (version > 0)
        {
            PlayerPrefs.SetInt("VehiclesAddVer", 1);
        }
        if (version > 1)
        {
            PlayerPrefs.SetInt("StartPosVer", 1);
        }
        Launch();
    }

    void OpenVehicles()
    {
        Tap(PauseButton);
        Tap(PauseMenu.VehiclesMenuButtColl);
    }

    static Owned Saved()
    {
        using (FileStream file = File.OpenRead(DataFile))
        {
            return (Owned)new BinaryFormatter().Deserialize(file);
        }
    }

    /// <summary>The scene, and the file the game writes for its first n vehicles, vehicle 0 owned and driven.</summary>
    Owned GarageFile(int n)
    {
        MakeFreeMode();
        Owned o = new Owned();
        foreach (FieldInfo f in typeof(Owned).GetFields())
        {
            if (f.FieldType.IsArray)
            {
                // Every array field gets length n, so the file lists only n vehicles.
                f.SetValue(o, Array.CreateInstance(f.FieldType.GetElementType(), n));
            }
        }
        for (int i = 0; i < n; i++)
        {
            o.CarOrDualMach[i] = i;
            // Prices come from the first five digits of each photo name, giving 0, 15000 and
            // 90000.
            o.VehiclePrices[i] = int.Parse(Photos[i].Substring(0, 5));
            // Start and current poses match: x is 0, 4, 8 and z is 50.
            o.AllVehiclesStartPosX[i] = o.AllVehiclesPosX[i] = 4 * i;
            o.AllVehiclesStartPosZ[i] = o.AllVehiclesPosZ[i] = 50;
        }
        o.VehiclesIdentitySeq[0] = 1;
        return o;
    }

    [Fact]
    public void FirstRunDrivesVehicleZeroThenABoughtCraneMachineAndResetPutsItAtItsStart()
    {
        MakeFreeMode();
        Launch();
        Assert.True(Cars[0].gameObject.activeSelf && Garage.CarTask.activeSelf);
        Owned file = Saved();
        Assert.Equal(new[] { 1, 0, 0 }, file.VehiclesIdentitySeq);
        Assert.Equal(new[] { 0, 15000, 90000 }, file.VehiclePrices);
        Assert.Equal(new[] { 0, 1, 2 }, file.CarOrDualMach);

        OpenVehicles();
        Tap(Garage.BuyButtonsColl[1]);
        Assert.True(Garage.ConfirmMenu.activeSelf);
        Tap(Garage.ConfirmMenuBuyButtColl);
        // Money falls by the 15000 price, from 50000 to 35000.
        Assert.Equal(35000, PlayerPrefs.GetInt("Money"));
        Assert.True(Garage.DriveButtons[1].activeSelf && Garage.AllFakeVehiclesGO[1].activeSelf);
        Assert.False(Garage.BuyButtons[1].activeSelf || Garage.ConfirmMenu.activeSelf);

        // Vehicle 0 is moved and turned before the switch, so the file must keep x 6 and yaw 90
        // for it.
        Cars[0].transform.position = new Vector3(6, 0, 70);
        Cars[0].transform.eulerAngles = new Vector3(0, 90, 0);
        Tap(Garage.DriveButtonsColl[1]);
        Assert.False(Cars[0].gameObject.activeSelf || Garage.CarTask.activeSelf || PauseMenu.gameObject.activeSelf);
        Assert.True(Garage.AllFakeVehiclesGO[0].activeSelf && Garage.DriveButtons[0].activeSelf);
        Assert.True(Cars[1].gameObject.activeSelf && Dual.gameObject.activeSelf);
        Assert.Same(Crane, Dual.SingleCraneScript);
        file = Saved();
        Assert.Equal(1, file.CurrentVehicleIdentity);
        Assert.Equal(new[] { 1, 1, 0 }, file.VehiclesIdentitySeq);
        Assert.Equal(6, file.AllVehiclesPosX[0]);
        Assert.Equal(90, file.AllVehiclesRotY[0], 3);

        Cars[1].transform.position = new Vector3(30, 1, 90);
        Tap(PauseButton);
        Tap(Garage.ResetVehiclePosButtColl);
        // Reset returns vehicle 1 to its start pose (4, 0, 50), not the spot it was moved to.
        Assert.Equal(new Vector3(4, 0, 50), Cars[1].transform.position);
    }

    [Fact]
    public void BuyingNeedsAtLeastThePriceAndClosingEitherMenuBuysNothing()
    {
        MakeFreeMode();
        Launch();
        OpenVehicles();
        // 14999 is one below the crane's price, so the reject menu opens; 15000 is enough to reach
        // the confirm menu.
        PlayerPrefs.SetInt("Money", 14999);
        Tap(Garage.BuyButtonsColl[1]);
        Assert.True(Garage.RejectMenu.activeSelf);
        Tap(Garage.RejectMenuCloseButtColl);
        Assert.False(Garage.RejectMenu.activeSelf);

        PlayerPrefs.SetInt("Money", 15000);
        Tap(Garage.BuyButtonsColl[1]);
        Assert.True(Garage.ConfirmMenu.activeSelf);
        Tap(Garage.ConfirmMenuCloseButtColl);
        Assert.False(Garage.ConfirmMenu.activeSelf);
        // Closing the confirm menu leaves the money and the buy button as they were.
        Assert.Equal(15000, PlayerPrefs.GetInt("Money"));
        Assert.True(Garage.BuyButtons[1].activeSelf);
    }

    [Fact]
    public void TheNextLaunchLoadsTheOwnedVehiclesAndStartsTheCurrentOne()
    {
        Owned o = GarageFile(3);
        o.VehiclesIdentitySeq[1] = 1;
        o.CurrentVehicleIdentity = 1;
        o.AllVehiclesPosX[0] = 6;
        o.AllVehiclesRotY[0] = 90;
        o.AllVehiclesStartPosX[1] = 2;
        Relaunch(o, 2);
        Assert.True(Garage.DriveButtons[0].activeSelf && Garage.AllFakeVehiclesGO[0].activeSelf);
        Assert.False(Garage.BuyButtons[0].activeSelf || Cars[0].gameObject.activeSelf);
        // Vehicle 0 is owned but not current: it stays inactive yet keeps its saved pose of x 6,
        // yaw 90.
        Assert.Equal(new Vector3(6, 0, 50), Cars[0].transform.position);
        Assert.Equal(90, Cars[0].transform.eulerAngles.y, 3);
        Assert.True(Garage.BuyButtons[2].activeSelf);
        Assert.True(Cars[1].gameObject.activeSelf && Garage.ActiveVehicleButtons[1].activeSelf && Dual.gameObject.activeSelf);
        Assert.False(Garage.DriveButtons[1].activeSelf);
        Assert.Same(Crane, Dual.SingleCraneScript);
        // The current vehicle starts from its start pose x 2, not its saved x 4.
        Assert.Equal(new Vector3(2, 0, 50), Cars[1].transform.position);
    }

    [Fact]
    public void AnOlderFileGainsTheNewVehiclesFromTheScene()
    {
        Owned o = GarageFile(2);
        o.VehiclesIdentitySeq[1] = 1;
        // With version 0 and a two-vehicle file, the game adds vehicle 2 from the scene with its
        // price and start x 8, keeps the owned flags, and sets VehiclesAddVer.
        Relaunch(o, 0);
        Owned file = Saved();
        Assert.Equal(new[] { 1, 1, 0 }, file.VehiclesIdentitySeq);
        Assert.Equal(new[] { 0, 1, 2 }, file.CarOrDualMach);
        Assert.Equal(new[] { 0, 15000, 90000 }, file.VehiclePrices);
        Assert.Equal(8, file.AllVehiclesStartPosX[2]);
        Assert.Equal(50, file.AllVehiclesStartPosZ[2]);
        Assert.Equal(1, PlayerPrefs.GetInt("VehiclesAddVer"));
        Assert.True(Garage.DriveButtons[1].activeSelf && Garage.BuyButtons[2].activeSelf);
    }

    [Fact]
    public void AFileFromBeforeTheStartPoseFixTakesTheSceneStartPoses()
    {
        Owned o = GarageFile(3);
        // 99 differs from the scene's 0, so reading 0 back shows the scene's start poses replaced
        // the file's.
        o.AllVehiclesStartPosX[0] = 99;
        Relaunch(o, 1);
        Assert.Equal(1, PlayerPrefs.GetInt("StartPosVer"));
        Assert.Equal(new[] { 0f, 4, 8 }, Saved().AllVehiclesStartPosX);
        Assert.Equal(new Vector3(0, 0, 50), Cars[0].transform.position);
    }

    [Fact]
    public void TheVehiclesMenuDragsAndSpringsBackInside0To36()
    {
        MakeFreeMode();
        Launch();
        OpenVehicles();
        Transform menu = Garage.VehiclesMenu.transform;
        // Each frame of -1000 pixels moves the menu +12 units. Three more frames from 12 would
        // reach 48 but settle at 36, and four frames of +1000 from 36 would reach -12 but settle
        // at 0.
        Drag(menu.GetChild(0), 1, -1000);
        Assert.Equal(12, menu.position.x, 3);
        Drag(menu.GetChild(0), 3, -1000);
        Assert.Equal(36, menu.position.x, 3);
        Drag(menu.GetChild(0), 4, 1000);
        Assert.Equal(0, menu.position.x);
    }

    /// <summary>Drags the photo by dx pixels a frame (12 units for 1000), lets go and waits 5 s.</summary>
    void Drag(Transform photo, int frames, float dx)
    {
        Tap(photo);
        for (int k = 0; k < frames; k++)
        {
            Frame(TouchOn(photo, TouchPhase.Moved, 0, dx));
        }
        Release(photo);
        Seconds(5);
    }

    [Fact]
    public void TheCarTaskDrivesTowardTheHomeBaseAndSavesTheGarageWhenDisabled()
    {
        MakeFreeMode();
        Launch();
        Assert.Same(Garage.CarTask, PauseButton.ConnectedTask);
        Assert.True(Home.gameObject.activeSelf);
        Assert.False(Cars[0].StopOperating);

        // The file is deleted first, so finding it afterwards shows the reset wrote it.
        File.Delete(DataFile);
        Tap(PauseButton);
        Tap(Garage.ResetVehiclePosButtColl);
        Assert.True(File.Exists(DataFile));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheSwitchSwapsTruckAndCraneUnderSpeed2AndTheCraneReopensIfLeftInUse()
    {
        Owned o = GarageFile(3);
        o.VehiclesIdentitySeq[1] = 1;
        o.CurrentVehicleIdentity = 1;
        Relaunch(o, 2);
        PlayerCar6 truck = Cars[1];
        Assert.Same(Dual.gameObject, PauseButton.ConnectedTask);
        Assert.Same(truck.transform, MainCam.Target);

        // At 1.6 the switch stays hidden; at 1.4 it appears.
        truck.ThisRigidBody.velocity = new Vector3(0, 0, 1.6f);
        Host.Step(2);
        Assert.False(Dual.SwitchMachButt.activeSelf);
        truck.ThisRigidBody.velocity = new Vector3(0, 0, 1.4f);
        Host.Step(2);
        Tap(Dual.SwitchMachButtColl);
        Assert.True(truck.StopOperating && Crane.CraneControlsObject.activeSelf);
        Assert.Same(Crane.CameraTargetCrane, MainCam.Target);
        Assert.False(Settings.UsingCarNow);
        Tap(Dual.SwitchMachButtColl);
        Assert.False(truck.StopOperating || Crane.CraneControlsObject.activeSelf);
        Assert.Same(truck.transform, MainCam.Target);

        // Resetting while the crane is in use saves CraneActive[1] as true, and control stays with
        // the crane.
        Tap(Dual.SwitchMachButtColl);
        File.Delete(DataFile);
        Tap(PauseButton);
        Tap(Garage.ResetVehiclePosButtColl);
        Assert.True(File.Exists(DataFile));
        Assert.True(Dual.CraneActive[1]);
        Assert.True(truck.StopOperating && Crane.CraneControlsObject.activeSelf);
        Assert.Same(Crane.CameraTargetCrane, MainCam.Target);
    }

    [Fact]
    public void BackFromAMultiCraneTheTruckWaitsUntilTheCraneHasFolded()
    {
        Owned o = GarageFile(3);
        o.VehiclesIdentitySeq[2] = 1;
        o.CurrentVehicleIdentity = 2;
        CraneMulti6 crane = MultiCrane(true, "VertBR");
        // Parenting the multi crane under vehicle 2 makes it that truck's crane for the relaunch.
        crane.transform.parent = Cars[2].transform;
        Relaunch(o, 2);
        Tap(Dual.SwitchMachButtColl);
        // Turning the base gives the crane something to fold, so the truck stays stopped until the
        // fold ends about two seconds later.
        crane.CraneBase.localEulerAngles = new Vector3(0, 30, 0);
        Tap(Dual.SwitchMachButtColl);
        Assert.True(Cars[2].StopOperating);
        Seconds(2);
        Assert.False(Cars[2].StopOperating);
    }
}
