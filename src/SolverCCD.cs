/*
 * Computes joint angles meant to bring EndEffector toward a target pose, updating one joint at a
 * time in cycles. For each joint, it measures about that joint's world axis the angle from the end
 * effector to the target and a twist taken from the orientation error, blends the two, clamps the
 * step and scales it by SmoothFactor onto the joint's current value. It reads transforms and joint
 * values without changing them; the caller applies the returned angles.
 */
using System;
using UnityEngine;

/// <summary>
/// SolverCCD - Cyclic Coordinate Descent IK Solver (no torque bias)
/// </summary>
public class SolverCCD
{
    public RobotJoint[] Joints;
    public Transform EndEffector;

    public int MaxIterations = 25;
    public float PositionTolerance = 1e-3f;
    public float OrientationToleranceDeg = 0.5f;
    public float MaxStepDegrees = 6f;
    public float WristMaxStepDegrees = 12f;
    [Range(0f, 1f)] public float SmoothFactor = 0.35f;
    public float ProjectionEpsilon = 1e-6f;

    public float[] SolveIK(Frame target)
    {
        int n = Joints.Length;
        // Entries for joints without a transform stay 0.
        var ang = new float[n];

        for (int it = 0; it < MaxIterations; it++)
        {
            for (int i = 0; i < n; i++)
            {
                var j = Joints[i];
                if (j.JointTransform == null) continue;

                Vector3 ee = EndEffector.position;
                Vector3 pivot = j.JointTransform.position;
                Vector3 axisLocal = GetAxis(j);
                Vector3 axis = j.JointTransform.TransformDirection(axisLocal).normalized;

                // Projecting onto the plane normal to the axis keeps only the part of each offset
                // that turning this joint can change.
                Vector3 perpEe = Vector3.ProjectOnPlane(ee - pivot, axis);
                Vector3 perpTarget = Vector3.ProjectOnPlane(target.Position - pivot, axis);

                float dPos = 0f;
                if (perpEe.sqrMagnitude > 1e-8f && perpTarget.sqrMagnitude > 1e-8f)
                {
                    // The sign of the axis dotted with the cross product gives the direction of
                    // turn about the axis.
                    float signPos = Vector3.Dot(axis, Vector3.Cross(perpEe, perpTarget));
                    dPos = Vector3.Angle(perpEe, perpTarget) * Mathf.Sign(signPos);
                }

                Quaternion cur = EndEffector.rotation;
                Quaternion des = target.Rotation;
                Quaternion dq = des * Quaternion.Inverse(cur);

                float dOri = Vector3.SignedAngle(Quaternion.identity * Vector3.right,
                                                 dq * Vector3.right, axis);

                // Position error is weighted 0.55 and orientation error 0.45; for example, dPos 10
                // and dOri -4 give 5.5 - 1.8 = 3.7 degrees.
                float deltaLocal = 0.55f * dPos + 0.45f * dOri;

                // The last joint gets the larger wrist limit; for example, a 20-degree delta
                // clamps to 6, then SmoothFactor 0.35 adds 2.1 degrees to the joint's value.
                float maxStep = (i == n - 1) ? WristMaxStepDegrees : MaxStepDegrees;
                float clamped = Mathf.Clamp(deltaLocal, -maxStep, maxStep);
                ang[i] = j.GetValue() + clamped * SmoothFactor;
            }
        }

        return ang;
    }

    private Vector3 GetAxis(RobotJoint j)
    {
        switch (j.Axis)
        {
            case RobotJoint.RotationAxis.X: return Vector3.right;
            case RobotJoint.RotationAxis.Y: return Vector3.up;
            default: return Vector3.forward;
        }
    }
}
