/*
 * Checks that a RopeController fitted beside a crane's hook moves the hook only within its
 * configured span while the rope bar is held, and that a truck crane stopped with its rope out
 * raises the hook before folding and reporting to its task. Each test builds its crane with the
 * Stage helpers and assigns the rope through Rope. It then calls Load and one Host.Step before
 * StartTheCrane. The rope bar is driven with DragThumb and Release. Heights are read from the
 * hook's localPosition.y, which starts at 4.
 */
using UnityEngine;
using UnityStandIn;
using Xunit;

// Part of job 31: the rope that the cranes wind through RopeController. The hook is the
// crane's camera target, 4 up.
public class RopeTests : Stage
{
    RopeController Rope(Transform hook)
    {
        // The controller sits on a sibling of the hook under the same parent. Lengths 1 to 3 give
        // a travel of 2, which is why the lowering test expects the hook to stop at 4 - 2 = 2.
        RopeController rope = Obj("Rope", hook.parent.gameObject).AddComponent<RopeController>();
        rope.Hook = hook;
        rope.MinLength = 1;
        rope.MaxLength = 3;
        return rope;
    }

    [Fact]
    public void HoldingTheRopeBarDownLowersTheHookUpRaisesItAndLettingGoStopsIt()
    {
        CraneSingle6 single = SingleCrane("VertBR", 2);
        Transform hook = single.CameraTargetCrane;
        single.RopeScript = Rope(hook);
        Load();
        Host.Step();
        single.StartTheCrane(false);

        // Dragging the thumb down lowers the hook at about one unit a second. It is near 3 after
        // one second and held at the lower limit of 2 after three.
        DragThumb(single.Bar, 0, -1.6f);
        Seconds(1);
        Assert.InRange(hook.localPosition.y, 2.9f, 3.1f);
        Seconds(2);
        Assert.Equal(2, hook.localPosition.y, 3);

        // The first thumb is released before the upward drag. Half a second of raising from 2
        // should reach about 2.5.
        Release(single.Bar.GetChild(0));
        DragThumb(single.Bar, 0, 1.6f);
        Seconds(0.5f);
        Assert.InRange(hook.localPosition.y, 2.4f, 2.6f);
        Release(single.Bar.GetChild(0));
        // Once the thumb is released, the recorded height must not change over the next second.
        float held = hook.localPosition.y;
        Seconds(1);
        Assert.Equal(held, hook.localPosition.y);
    }

    [Fact]
    public void ATruckCraneStoppedWithItsRopeOutWindsTheHookUpThenFoldsAndTellsItsTask()
    {
        CraneMulti6 multi = MultiCrane(true, "VertBR");
        Transform hook = multi.CameraTargetCrane;
        multi.RopeScript = Rope(hook);
        // The arm bars are slid to z 1, the base is turned 30 degrees and the arm holder is tilted
        // 20 degrees, so the fold has something to undo.
        multi.RotMovRop[0] = 2;
        Transform armBar = multi.ArmBars[0];
        armBar.localPosition = multi.ArmBars[1].localPosition = new Vector3(0, 0, 1);
        multi.CraneBase.localEulerAngles = new Vector3(0, 30, 0);
        multi.CraneArmHolder.localEulerAngles = new Vector3(20, 0, 0);
        DualMachTaskFMode6 task = Off("Task").AddComponent<DualMachTaskFMode6>();
        multi.ConnectedDualMachTaskFModeScript = task;
        Load();
        Host.Step();
        multi.StartTheCrane(false);
        // On this crane, one second of lowering leaves the hook near 3.5, about half a unit a
        // second down from 4.
        DragThumb(multi.Bars[0], 0, -1.6f);
        Seconds(1);
        Release(multi.Bars[0].GetChild(0));
        float lowered = hook.localPosition.y;
        Assert.InRange(lowered, 3.4f, 3.6f);

        // After StopTheCrane(true), five steps lift the hook above its lowered height but not yet
        // to 4, while the arm bar has not moved. One second later the hook is at 4 and the task is
        // not yet told. Only after three more seconds are bar, base and holder back at zero and
        // CraneIsClosedNow set.
        multi.StopTheCrane(true);
        Host.Step(5);
        Assert.InRange(hook.localPosition.y, lowered + 0.05f, 3.99f);
        Assert.Equal(1, armBar.localPosition.z);
        Seconds(1);
        Assert.Equal(4, hook.localPosition.y);
        Assert.False(task.CraneIsClosedNow);
        Seconds(3);
        Assert.Equal(0, armBar.localPosition.z);
        Assert.Equal(0, multi.CraneBase.localRotation.y);
        Assert.Equal(0, multi.CraneArmHolder.localRotation.x);
        Assert.True(task.CraneIsClosedNow);
        Assert.Empty(Host.Exceptions);
    }
}
