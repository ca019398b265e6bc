// Stand-in for Unity's engine math (Vector3, Quaternion, Mathf): not Unity's own code. Only the
// members that the scripts, the tests and the example call; the math hands on to System.Numerics.
using System;
using Num = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        internal Vector3(Num.Vector3 v) : this(v.X, v.Y, v.Z) { }
        internal Num.Vector3 N => new Num.Vector3(x, y, z);

        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);

        public float magnitude => N.Length();
        public float sqrMagnitude => N.LengthSquared();
        public Vector3 normalized => magnitude > 1e-5f ? new Vector3(N / magnitude) : default;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.N + b.N);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.N - b.N);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.N * d);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static float Dot(Vector3 a, Vector3 b) => Num.Vector3.Dot(a.N, b.N);
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(Num.Vector3.Cross(a.N, b.N));
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(Num.Vector3.Lerp(a.N, b.N, Mathf.Clamp(t, 0f, 1f)));

        public static Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeNormal)
        {
            float sqr = planeNormal.sqrMagnitude;
            if (sqr < 1e-12f) return vector;
            return vector - planeNormal * (Dot(vector, planeNormal) / sqr);
        }

        /// <summary>Unsigned angle in degrees, 0..180; 0 when either vector is zero.</summary>
        public static float Angle(Vector3 from, Vector3 to)
        {
            float denominator = MathF.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
            if (denominator < 1e-15f) return 0f;
            return MathF.Acos(Mathf.Clamp(Dot(from, to) / denominator, -1f, 1f)) * Mathf.Rad2Deg;
        }

        /// <summary>Angle signed by the side of axis that the turn from -> to takes, as Mathf.Sign gives it.</summary>
        public static float SignedAngle(Vector3 from, Vector3 to, Vector3 axis)
        {
            return Angle(from, to) * Mathf.Sign(Dot(axis, Cross(from, to)));
        }

        public override string ToString() => $"({x:F3}, {y:F3}, {z:F3})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        internal Quaternion(Num.Quaternion q) { x = q.X; y = q.Y; z = q.Z; w = q.W; }
        internal Num.Quaternion N => new Num.Quaternion(x, y, z, w);

        public static Quaternion identity => new Quaternion(Num.Quaternion.Identity);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.N * b.N);
        public static Vector3 operator *(Quaternion q, Vector3 v) => new Vector3(Num.Vector3.Transform(v.N, q.N));

        public static Quaternion Inverse(Quaternion q) => new Quaternion(Num.Quaternion.Inverse(q.N));
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(Num.Quaternion.Slerp(a.N, b.N, Mathf.Clamp(t, 0f, 1f)));

        /// <summary>Degrees, turned about z first, then x, then y.</summary>
        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion(Num.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        /// <summary>The angles that Euler turns back into this rotation, each in 0..360.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                var q = Num.Quaternion.Normalize(N);
                float m02 = 2 * (q.X * q.Z + q.W * q.Y), m22 = 1 - 2 * (q.X * q.X + q.Y * q.Y);
                float m10 = 2 * (q.X * q.Y + q.W * q.Z), m11 = 1 - 2 * (q.X * q.X + q.Z * q.Z);
                float m12 = 2 * (q.Y * q.Z - q.W * q.X);
                float ex = MathF.Asin(Mathf.Clamp(-m12, -1f, 1f)), ey, ez;
                if (MathF.Abs(m12) < 0.99999f)
                {
                    ey = MathF.Atan2(m02, m22);
                    ez = MathF.Atan2(m10, m11);
                }
                else
                {
                    // At x = +-90 only y + z or y - z is known: z is taken as 0.
                    float m00 = 1 - 2 * (q.Y * q.Y + q.Z * q.Z), m20 = 2 * (q.X * q.Z - q.W * q.Y);
                    ey = MathF.Atan2(-m20, m00);
                    ez = 0f;
                }
                return new Vector3(Wrap(ex), Wrap(ey), Wrap(ez));
            }
        }

        static float Wrap(float radians)
        {
            float d = radians * Mathf.Rad2Deg % 360f;
            return d < 0f ? d + 360f : d;
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;
        public const float Rad2Deg = 180f / MathF.PI;

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);
        /// <summary>1 for zero and above, -1 below.</summary>
        public static float Sign(float f) => f >= 0f ? 1f : -1f;

        /// <summary>Eases in and out: t is clamped to 0..1 and shaped as 3t^2 - 2t^3.</summary>
        public static float SmoothStep(float from, float to, float t)
        {
            t = Clamp(t, 0f, 1f);
            return Lerp(from, to, t * t * (3f - 2f * t));
        }
    }
}
