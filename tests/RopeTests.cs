using UnityEngine;
using UnityStandIn;
using Xunit;

// Issue 3, part of job 31: the rope that the cranes wind through RopeController.
public class RopeTests : Stage
{
    Transform Hook;
    RopeController Rope;

    void MakeRope(GameObject crane)
    {
        Hook = Obj("Hook", crane, 0, 4, 0).transform;
        Rope = Obj("Rope", crane).AddComponent<RopeController>();
        Rope.Hook = Hook;
        Rope.MinLength = 1;
        Rope.MaxLength = 3;
    }

    [Fact]
    public void HoldingTheRopeBarDownLowersTheHookUpRaisesItAndLettingGoStopsIt()
    {
        GameObject crane = Obj("Crane", null, 0, 0, 50);
        MakeRope(crane);
        CraneSingle6 single = crane.AddComponent<CraneSingle6>();
        single.VariableHolderScript = Holder;
        single.ControlsCam = ControlsCam;
        single.MainCamScript = MainCam;
        single.RopeScript = Rope;
        single.NowPlay = Sound(crane);
        single.Bar = Bar("VertBR");
        single.CranePart = Hook;
        single.CameraTargetCrane = Hook;
        single.CraneControlsObject = Off("CraneControls");
        single.RotMovRop = 2;
        Load();
        Host.Step();
        single.StartTheCrane(false);

        DragThumb(single.Bar, 0, -1.6f);
        Seconds(1);
        Assert.InRange(Hook.localPosition.y, 2.9f, 3.1f);
        Seconds(2);
        Assert.Equal(2, Hook.localPosition.y, 3);

        Release(single.Bar.GetChild(0));
        DragThumb(single.Bar, 0, 1.6f);
        Seconds(0.5f);
        Assert.InRange(Hook.localPosition.y, 2.4f, 2.6f);
        Release(single.Bar.GetChild(0));
        float held = Hook.localPosition.y;
        Seconds(1);
        Assert.Equal(held, Hook.localPosition.y);
    }

    [Fact]
    public void ATruckCraneStoppedWithItsRopeOutWindsTheHookUpThenFoldsAndTellsItsTask()
    {
        GameObject crane = Obj("Crane", null, 0, 0, 50);
        GameObject support = Obj("Support", crane);
        support.AddComponent<CraneSupport6>();
        Obj("LeftLeg", Obj("LeftArms", support, -0.5f));
        Obj("RightLeg", Obj("RightArms", support, 0.5f));
        MakeRope(crane);
        Transform armBar = Obj("ArmBar", crane, 0, 0, 1).transform;
        CraneMulti6 multi = crane.AddComponent<CraneMulti6>();
        multi.VariableHolderScript = Holder;
        multi.RopeScript = Rope;
        multi.ControlsCam = ControlsCam;
        multi.MainCamScript = MainCam;
        multi.NowPlay = Sound(crane);
        multi.CranePartsSound = new[] { Sound(Obj("PartSound", crane)) };
        multi.CraneParts = new[] { Hook };
        multi.CraneControlsObject = Off("CraneControls");
        multi.Bars = new[] { Bar("VertBR") };
        multi.RotMovRop = new[] { 2 };
        multi.CranePartAxis = new[] { 1 };
        multi.ItsMinLimit = new[] { 0f };
        multi.ItsMaxLimit = new[] { 0f };
        multi.ChangeBarAxis = new[] { false };
        multi.CameraTargetCrane = Hook;
        multi.ArmBars = new[] { armBar, armBar };
        multi.ArmBarsMin = new[] { 0f, 0f };
        multi.ArmBarsMax = new[] { 2f, 2f };
        multi.CraneBase = Obj("Base", crane).transform;
        multi.CraneBase.localEulerAngles = new Vector3(0, 30, 0);
        multi.CraneArmHolder = Obj("ArmHolder", crane).transform;
        multi.CraneArmHolder.localEulerAngles = new Vector3(20, 0, 0);
        multi.IsThisCraneTruck = true;
        DualMachTaskFMode6 task = Off("Task").AddComponent<DualMachTaskFMode6>();
        multi.ConnectedDualMachTaskFModeScript = task;
        Load();
        Host.Step();
        multi.StartTheCrane(false);
        DragThumb(multi.Bars[0], 0, -1.6f);
        Seconds(1);
        Release(multi.Bars[0].GetChild(0));
        float lowered = Hook.localPosition.y;
        Assert.InRange(lowered, 3.4f, 3.6f);

        multi.StopTheCrane(true);
        Host.Step(5);
        Assert.InRange(Hook.localPosition.y, lowered + 0.05f, 3.99f);
        Assert.Equal(1, armBar.localPosition.z);
        Seconds(1);
        Assert.Equal(4, Hook.localPosition.y);
        Assert.False(task.CraneIsClosedNow);
        Seconds(3);
        Assert.Equal(0, armBar.localPosition.z);
        Assert.Equal(0, multi.CraneBase.localRotation.y);
        Assert.Equal(0, multi.CraneArmHolder.localRotation.x);
        Assert.True(task.CraneIsClosedNow);
        Assert.Empty(Host.Exceptions);
    }
}
