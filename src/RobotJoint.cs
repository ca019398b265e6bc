using System;
using UnityEngine;

[Serializable]
public class RobotJoint
{
    public Transform JointTransform;                 // Ref tới khớp trong Hierarchy
    public RotationAxis Axis = RotationAxis.X;       // Trục quay
    public float MinLimit = -180f;                   // Min angle
    public float MaxLimit = 180f;                    // Max angle

    [HideInInspector] public float CurrentValue;     // Giá trị hiện tại

    public enum RotationAxis { X, Y, Z }

    /// <summary>
    /// Khởi tạo CurrentValue = Inspector pose
    /// </summary>
    public void Init()
    {
        if (JointTransform == null) return;
        // Clamped so a pose set outside the limits starts at the nearest limit.
        CurrentValue = Mathf.Clamp(GetAngleFromTransform(), MinLimit, MaxLimit);
    }

    /// <summary>
    /// Set giá trị mới, tôn trọng limit và không đụng local axis
    /// </summary>
    public void SetValue(float angleDeg)
    {
        if (JointTransform == null) return;

        // Out-of-range input is clamped; 200 with MaxLimit 180 becomes 180.
        float desired = Mathf.Clamp(angleDeg, MinLimit, MaxLimit);

        // Chuyển đổi delta → absolute để tránh drift x-y
        Quaternion local = JointTransform.localRotation;
        Vector3 euler = local.eulerAngles;

        // Convert local rotation → angle an toàn trên 1 trục
        switch (Axis)
        {
            case RotationAxis.X:
                // The other two axes are zeroed, so any tilt on them set in the scene is lost on
                // first SetValue.
                euler.y = euler.z = 0f;
                euler.x = desired;
                break;
            case RotationAxis.Y:
                euler.x = euler.z = 0f;
                euler.y = desired;
                break;
            case RotationAxis.Z:
                euler.x = euler.y = 0f;
                euler.z = desired;
                break;
        }

        JointTransform.localRotation = Quaternion.Euler(euler);
        CurrentValue = desired;
    }

    /// <summary>
    /// Lấy giá trị hiện tại trên trục
    /// </summary>
    public float GetValue()
    {
        if (JointTransform == null) return 0f;
        // Reads the transform, so it can differ from CurrentValue if something else rotated the
        // joint.
        return GetAngleFromTransform();
    }

    /// <summary>
    /// Đưa localRotation hiện tại về góc cho riêng 1 trục, các trục khác = 0
    /// </summary>
    private float GetAngleFromTransform()
    {
        Vector3 euler = JointTransform.localEulerAngles;

        switch (Axis)
        {
            case RotationAxis.X:
                // Maps Unity's 0..360 euler range to -180..180; 270 becomes -90.
                float x = euler.x > 180 ? euler.x - 360 : euler.x; // clamp -180~180
                // Euler x stays in -90..90: past that, y and z read 180 and the angle is 180 - x.
                if (euler.y > 90 && euler.y < 270) x = 180 - x;
                return x > 180 ? x - 360 : x;
            case RotationAxis.Y:
                return euler.y > 180 ? euler.y - 360 : euler.y;
            case RotationAxis.Z:
                return euler.z > 180 ? euler.z - 360 : euler.z;
            default:
                return 0f;
        }
    }
}
