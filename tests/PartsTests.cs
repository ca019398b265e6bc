/*
 * Unit tests for a joint, the CCD solver, the motion planner and the input-action wrapper, built
 * from bare GameObjects without the example cell. Each expected number comes from a small worked
 * case: clamped joint angles, one solver step toward a target a quarter turn away, and a
 * five-frame interpolated path. The input test drives the wrapper through enable, disable and
 * callback registration and checks that only enabled, registered presses reach the receiver.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class PartsTests
{
    static RobotJoint Joint(RobotJoint.RotationAxis axis, float min, float max, Transform parent = null)
    {
        var t = new GameObject("joint").transform;
        t.parent = parent;
        // A null parent leaves the joint at the scene root, so its local and world rotations
        // match.
        return new RobotJoint { JointTransform = t, Axis = axis, MinLimit = min, MaxLimit = max };
    }

    [Fact]
    public void JointClampsTurnsAboutItsAxisAndReadsBackSigned()
    {
        var joint = Joint(RobotJoint.RotationAxis.Z, -90f, 90f);
        joint.JointTransform.localRotation = Quaternion.Euler(10f, 20f, 100f);
        // Init reads the pose already on the transform: its z angle of 100 lies past the 90 limit,
        // and the test expects 90.
        joint.Init();
        Assert.Equal(90f, joint.CurrentValue, 3);

        joint.SetValue(120f);
        Assert.Equal(90f, joint.GetValue(), 3);
        // SetValue 120 clamps to 90 and x and y come back as 0, so setting a value keeps only the
        // turn about the joint's axis and drops the 10 and 20 set above.
        Vector3 euler = joint.JointTransform.localEulerAngles;
        Assert.Equal(0f, euler.x, 3);
        Assert.Equal(0f, euler.y, 3);

        var full = Joint(RobotJoint.RotationAxis.Y, -180f, 180f);
        full.SetValue(-100f);
        Assert.Equal(260f, full.JointTransform.localEulerAngles.y, 3);
        Assert.Equal(-100f, full.GetValue(), 3);

        var pitch = Joint(RobotJoint.RotationAxis.X, -180f, 180f);
        pitch.SetValue(120f);
        Assert.Equal(120f, pitch.GetValue(), 3);
        pitch.SetValue(-150f);
        Assert.Equal(-150f, pitch.GetValue(), 3);
        // A joint without a transform reads 0 rather than throwing.
        Assert.Equal(0f, new RobotJoint().GetValue());
    }

    [Fact]
    public void SolverTurnsTowardTargetByAClampedStep()
    {
        var joint = Joint(RobotJoint.RotationAxis.Y, -180f, 180f);
        var tip = new GameObject("tip").transform;
        tip.parent = joint.JointTransform;
        tip.localPosition = Vector3.right;
        // The tip starts one unit along +x and the target lies along +z; the signed turn about +y
        // from right to forward is -90, so a step toward it is negative.
        var target = new Frame { Position = Vector3.forward, Rotation = tip.rotation };

        var solver = new SolverCCD { Joints = new[] { joint, new RobotJoint() }, EndEffector = tip };
        float[] angles = solver.SolveIK(target);
        // With two joints the first moves only -6 × 0.35 = -2.1 degrees and the transform-less
        // second 0; alone it moves -4.2, well short of the full -90.
        Assert.Equal(new[] { -6f * 0.35f, 0f }, angles, (a, b) => System.Math.Abs(a - b) < 1e-4f);

        solver.Joints = new[] { joint };
        angles = solver.SolveIK(target);
        Assert.Equal(-12f * 0.35f, angles[0], 4);
        float before = Vector3.Distance(tip.position, target.Position);
        joint.SetValue(angles[0]);
        // Applying that angle must bring the tip nearer the target.
        Assert.True(Vector3.Distance(tip.position, target.Position) < before);
    }

    [Fact]
    public void PlannerInterpolatesAndRepeatsIndependentCopies()
    {
        var planner = new MotionPlanner();
        var start = new Frame { Position = Vector3.one, Rotation = Quaternion.identity };
        var end = new Frame { Position = new Vector3(3f, 1f, 1f), Rotation = Quaternion.Euler(0f, 90f, 0f) };

        Frame[] path = planner.GeneratePath(start, end, 5);
        Assert.Equal(5, path.Length);
        Assert.Equal(start.Position, path[0].Position);
        Assert.Equal(end.Position, path[4].Position);
        // Index 2 of 5 is halfway: x goes 1 + 0.5 × 2 = 2 and the 90 degree yaw becomes 45.
        Assert.Equal(2f, path[2].Position.x, 5);
        Assert.Equal(45f, path[2].Rotation.eulerAngles.y, 3);

        Frame[] copies = planner.RepeatFrame(start, 3);
        // Changing one copy must leave the other copies and the source frame unchanged, so each
        // copy has to be its own Frame.
        copies[0].Position = Vector3.up;
        Assert.Equal(Vector3.one, copies[1].Position);
        Assert.Equal(Vector3.one, start.Position);
        Assert.Empty(planner.RepeatFrame(start, 0));
    }

    /// <summary>
    /// Records each phase name followed by a space, so the order and the count of callbacks show in
    /// one string.
    /// </summary>
    class Receiver : InputSystem_Actions.IPlayActions
    {
        public string Phases = "";
        public void OnNewaction(InputAction.CallbackContext context) => Phases += context.phase + " ";
    }

    [Fact]
    public void InputActionsReachCallbacksOnlyWhileEnabledAndRegistered()
    {
        var actions = new InputSystem_Actions();
        var receiver = new Receiver();
        actions.play.AddCallbacks(receiver);
        actions.play.AddCallbacks(receiver);
        actions.play.Newaction.PressAndRelease();
        // The receiver is added twice and the press comes while disabled, so nothing may arrive.
        Assert.Equal("", receiver.Phases);

        actions.Enable();
        actions.play.Newaction.PressAndRelease();
        // Each phase appears once, so adding the same receiver a second time must not give a
        // second set of calls.
        Assert.Equal("Started Performed Canceled ", receiver.Phases);

        actions.Disable();
        actions.play.Newaction.PressAndRelease();
        actions.play.Enable();
        actions.play.RemoveCallbacks(receiver);
        actions.play.Newaction.PressAndRelease();
        actions.play.AddCallbacks(receiver);
        actions.play.SetCallbacks(null);
        actions.play.Newaction.PressAndRelease();
        // None of the three presses above may add text: one while disabled, one after
        // RemoveCallbacks, one after SetCallbacks(null) drops the receiver.
        Assert.Equal("Started Performed Canceled ", receiver.Phases);

        Assert.Same(actions.play.Newaction, actions.FindAction("New action"));
        // Lookups ignore case and accept both the spaced action name and the "map/action" form; an
        // unknown name gives null rather than an exception.
        Assert.Same(actions.play.Newaction, actions.FindAction("play/new action"));
        Assert.Null(actions.FindAction("Jump"));
        Assert.Equal("Keyboard&Mouse", actions.KeyboardMouseScheme.name);
        Assert.Equal("Gamepad", actions.GamepadScheme.name);
        Assert.Equal("Touch", actions.TouchScheme.name);
        Assert.Equal("Joystick", actions.JoystickScheme.name);
        Assert.Equal("XR", actions.XRScheme.name);
    }
}
