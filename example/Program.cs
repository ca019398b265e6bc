// The host's part, as a Unity scene and player would do it: builds the cell in code with the
// engine stand-in (stubs/), then runs its frame loop, which calls RobotManager's Start.
using UnityEngine;

public static class Cell
{
    /// <summary>Both arms and the manager; the ABB arm holds a workpiece at target1.</summary>
    public static RobotManager Build()
    {
        var abb = new GameObject("ABB").AddComponent<RobotController>();
        var axes = new[] { RobotJoint.RotationAxis.Y, RobotJoint.RotationAxis.Z, RobotJoint.RotationAxis.Z, RobotJoint.RotationAxis.Z };
        var offsets = new[] { 0f, 0.3f, 0.4f, 0.35f };
        abb.joints = new RobotJoint[axes.Length];
        Transform link = abb.transform;
        for (int i = 0; i < axes.Length; i++)
        {
            link = NewChild("Joint" + (i + 1), link, new Vector3(0f, offsets[i], 0f));
            abb.joints[i] = new RobotJoint { JointTransform = link, Axis = axes[i], MinLimit = -170f, MaxLimit = 170f };
        }
        abb.endEffector = NewChild("EndEffector", link, new Vector3(0f, 0.1f, 0f));

        // target2 is where the tip stands at a pose that reaches it; target1 where it starts.
        abb.target2 = TipAt(abb, "Target2", 80f, 20f, 50f, 20f);
        abb.target1 = TipAt(abb, "Target1", 0f, 30f, 60f, 30f);
        abb.currentObject = NewChild("Workpiece", null, abb.target1.position);

        var yas = new GameObject("Yaskawa").AddComponent<Robot2Controller>();
        yas.robot1 = abb;
        yas.target3 = NewChild("Target3", null, new Vector3(1.5f, 0.5f, 0f));
        yas.target4 = NewChild("Target4", null, new Vector3(1.5f, 0.8f, 0.3f));

        var manager = new GameObject("RobotManager").AddComponent<RobotManager>();
        manager.abb = abb;
        manager.yas = yas;
        return manager;
    }

    static Transform NewChild(string name, Transform parent, Vector3 localPosition)
    {
        var t = new GameObject(name).transform;
        t.parent = parent;
        t.localPosition = localPosition;
        return t;
    }

    static Transform TipAt(RobotController arm, string name, params float[] pose)
    {
        for (int i = 0; i < pose.Length; i++) arm.joints[i].SetValue(pose[i]);
        var target = NewChild(name, null, arm.endEffector.position);
        target.rotation = arm.endEffector.rotation;
        return target;
    }

    public static void Main()
    {
        RobotManager manager = Build();
        Transform workpiece = manager.abb.currentObject;
        FrameLoop.Run(120f);
        Vector3 target2 = manager.abb.target2.position;
        Debug.Log($"After {Time.time:F2} s of simulated time; target2 at {target2}");
        Debug.Log($"End effector at {manager.abb.endEffector.position}, {Vector3.Distance(manager.abb.endEffector.position, target2):F3} from target2");
        Debug.Log($"Workpiece let go at {workpiece.position}, {Vector3.Distance(workpiece.position, target2):F3} from target2");
    }
}
