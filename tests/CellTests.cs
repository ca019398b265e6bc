using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in's scene and time are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CellTests
{
    /// <summary>
    /// Swaps Console.Out for a StringWriter while run executes and puts the old writer back in
    /// finally, so a throwing run still leaves the console restored for later tests.
    /// </summary>
    static string Logged(Action run)
    {
        var previous = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { run(); }
        finally { Console.SetOut(previous); }
        return log.ToString();
    }

    /// <summary>The example's cell, without its manager, so that a test steps one robot alone.</summary>
    static RobotManager CellWithoutManager()
    {
        RobotManager manager = Cell.Build();
        UnityEngine.Object.Destroy(manager.gameObject);
        return manager;
    }

    [Fact]
    public void CellRunFromManagerStartLetsGoNearTarget2()
    {
        RobotManager manager = Cell.Build();
        Transform workpiece = manager.abb.currentObject;
        // Taken before the run because the run moves the workpiece; the last check needs the final
        // gap under a quarter of this one, e.g. 0.8 must shrink below 0.2.
        float startDistance = Vector3.Distance(workpiece.position, manager.abb.target2.position);

        string log = Logged(() => FrameLoop.Run(60f));

        // IndexOf gives -1 when a text is absent, so the check needs done2 present and the second
        // message later in the log; the log is passed as the failure message so a failing run
        // shows everything captured.
        int done2 = log.IndexOf("done2"), both = log.IndexOf("Cả A và B đã hoàn thành.");
        Assert.True(done2 >= 0 && both > done2, log);
        Assert.Null(workpiece.parent);
        Assert.True(Vector3.Distance(workpiece.position, manager.abb.target2.position) < startDistance / 4f);
    }

    [Fact]
    public void AbbCarryFollowsPathAndDrops()
    {
        RobotController abb = CellWithoutManager().abb;
        Transform workpiece = abb.currentObject;
        float startDistance = Vector3.Distance(abb.endEffector.position, abb.target2.position);
        bool completed = false;
        // The flag shows whether the arm reported completion by itself within the run.
        abb.OnCompleted = () => completed = true;

        // Started directly on the arm because CellWithoutManager has removed the manager.
        abb.StartCoroutine(abb.RunStepsExternal());
        string log = Logged(() => FrameLoop.Run(30f));

        Assert.True(completed);
        Assert.Contains("End Pick", log);
        Assert.Contains("End Drop", log);
        Assert.Null(abb.currentObject);
        Assert.Null(workpiece.parent);
        Assert.True(Vector3.Distance(abb.endEffector.position, abb.target2.position) < startDistance / 4f);
        // The workpiece lies on the tip after the drop, which shows it was released where it was
        // carried.
        Assert.True(Vector3.Distance(workpiece.position, abb.endEffector.position) < 1e-4f);
    }

    [Fact]
    public void YaskawaWaitsWhileRobot1HoldsAnObject()
    {
        RobotManager manager = CellWithoutManager();
        manager.yas.StartCoroutine(manager.yas.RunStepsExternal());
        // The workpiece is still held by the ABB arm at this point, which is the case under test.
        manager.yas.EnqueuePhoi(manager.abb.currentObject);

        string holding = Logged(() => FrameLoop.Run(3f));
        Assert.DoesNotContain("done2", holding);
        // Splitting on the text gives one more piece than it has matches, e.g. "a X b X c" yields
        // 3 pieces for 2 matches, so at least two waiting messages are required.
        Assert.True(holding.Split("Đang xử lý").Length - 1 >= 2, holding);
        Assert.Same(manager.abb.currentObject, manager.yas.currentPhoiFromAbb);

        // Clearing the arm's held object is the release; done2 must then follow within 1.1 s of
        // simulated time.
        manager.abb.currentObject = null;
        float released = Time.time;
        string after = Logged(() => FrameLoop.Run(5f));
        Assert.Contains("done2", after);
        Assert.True(Time.time - released <= 1.1f);
    }

    [Fact]
    public void EnqueuePhoiFillsMainSlotThenSlotA()
    {
        var yas = new GameObject("Yaskawa").AddComponent<Robot2Controller>();
        Transform first = new GameObject("first").transform, second = new GameObject("second").transform;

        // A null enqueue must leave the main slot empty; the first real object fills
        // currentPhoiFromAbb and the second goes to currentPhoiFromAbbA.
        yas.EnqueuePhoi(null);
        Assert.Null(yas.currentPhoiFromAbb);
        yas.EnqueuePhoi(first);
        yas.EnqueuePhoi(second);
        Assert.Same(first, yas.currentPhoiFromAbb);
        Assert.Same(second, yas.currentPhoiFromAbbA);
    }

    [Fact]
    public void MoveObjectEndsAtTargetParentedOrDestroyed()
    {
        var abb = new GameObject("ABB").AddComponent<RobotController>();
        var yas = new GameObject("Yaskawa").AddComponent<Robot2Controller>();
        Transform obj = new GameObject("obj").transform, to = new GameObject("to").transform;
        Transform other = new GameObject("other").transform;
        // The scale of 2 is set so the test can check that the move puts the local scale back to
        // one.
        obj.localScale = new Vector3(2f, 2f, 2f);
        to.position = new Vector3(1f, 2f, 3f);

        abb.StartCoroutine(abb.MoveObject(obj, to, 0.5f));
        // Both 0.5 s moves share the single 2 s run below; yas moves other to to, with obj as its
        // other argument.
        yas.StartCoroutine(yas.MoveObject(other, obj, to, 0.5f, destroyOnFinish: true));
        FrameLoop.Run(2f);

        Assert.Same(to, obj.parent);
        Assert.True(Vector3.Distance(obj.position, to.position) < 1e-5f);
        Assert.Equal(Vector3.one, obj.localScale);
        Assert.True(Vector3.Distance(other.position, to.position) < 1e-5f);
        Assert.Null(other.parent);
    }

    [Fact]
    public void PickDropHandlerWaitsAttachesAndDetaches()
    {
        var arm = new GameObject("arm").AddComponent<RobotController>();
        var handler = new RobotController.PickDropHandler();
        Transform effector = new GameObject("effector").transform, obj = new GameObject("obj").transform;
        effector.position = new Vector3(1f, 0f, 0f);
        obj.position = new Vector3(1f, 0.5f, 0f);

        float start = Time.time;
        string log = Logged(() => { arm.StartCoroutine(handler.PlayPick(arm)); FrameLoop.Run(1f); });
        Assert.Contains("Start Pick", log);
        Assert.Contains("End Pick", log);
        // The pick must take at least about 0.2 s of simulated time; 0.199 leaves room for float
        // rounding.
        Assert.True(Time.time - start >= 0.199f);

        handler.AttachObjToArm(effector, obj);
        handler.AttachObjToArm(effector, null);
        // Attaching keeps the world position, and a second attach with null changes nothing.
        Assert.True(Vector3.Distance(obj.position, new Vector3(1f, 0.5f, 0f)) < 1e-5f);
        effector.rotation = Quaternion.Euler(0f, 0f, 90f);
        // Turning the effector 90 degrees about z swings the 0.5 offset from up to -x: (1, 0, 0) +
        // (-0.5, 0, 0) = (0.5, 0, 0), so obj now follows the effector.
        Assert.True(Vector3.Distance(obj.position, new Vector3(0.5f, 0f, 0f)) < 1e-5f);

        handler.DetachObj(obj);
        handler.DetachObj(null);
        effector.position = Vector3.one;
        Assert.Null(obj.parent);
        // After detaching, moving the effector leaves obj where the last turn put it.
        Assert.True(Vector3.Distance(obj.position, new Vector3(0.5f, 0f, 0f)) < 1e-5f);
    }
}
