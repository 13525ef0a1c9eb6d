// Stand-in for Unity's Quaternion: a rotation with Unity's Euler order (Z, then X, then Y), handed on
// to System.Numerics.Quaternion; Euler angles (both ways) and the angle between two rotations are
// worked out here.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Quaternion
    {
        const float deg_to_rad = MathF.PI / 180f;

        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        internal N.Quaternion ToNumerics()
        {
            return new N.Quaternion(x, y, z, w);
        }

        static Quaternion FromNumerics(N.Quaternion q)
        {
            return new Quaternion(q.X, q.Y, q.Z, q.W);
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return FromNumerics(a.ToNumerics() * b.ToNumerics());
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            return Vector3.FromNumerics(N.Vector3.Transform(v.ToNumerics(), q.ToNumerics()));
        }

        public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 1f - 1e-6f;
        public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);

        static float Dot(Quaternion a, Quaternion b)
        {
            return N.Quaternion.Dot(a.ToNumerics(), b.ToNumerics());
        }

        // CreateFromYawPitchRoll builds the same Y * X * Z, but in float: a half turn would leave a
        // residue of 4e-8 (a ball rolled straight along Z would drift to x -0.00).
        public static Quaternion Euler(float x, float y, float z)
        {
            double hx = x * Math.PI / 360.0, hy = y * Math.PI / 360.0, hz = z * Math.PI / 360.0;
            double sx = Math.Sin(hx), cx = Math.Cos(hx);
            double sy = Math.Sin(hy), cy = Math.Cos(hy);
            double sz = Math.Sin(hz), cz = Math.Cos(hz);
            // qY * qX * qZ, expanded
            return new Quaternion(
                (float)(cy * sx * cz + sy * cx * sz),
                (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz),
                (float)(cy * cx * cz + sy * sx * sz));
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        public Vector3 eulerAngles
        {
            get
            {
                double qx = x, qy = y, qz = z, qw = w;
                // Elements of the rotation matrix R = Ry * Rx * Rz.
                double m00 = 1 - 2 * (qy * qy + qz * qz);
                double m02 = 2 * (qx * qz + qy * qw);
                double m10 = 2 * (qx * qy + qz * qw);
                double m11 = 1 - 2 * (qx * qx + qz * qz);
                double m12 = 2 * (qy * qz - qx * qw);
                double m20 = 2 * (qx * qz - qy * qw);
                double m22 = 1 - 2 * (qx * qx + qy * qy);
                double ex, ey, ez;
                if (Math.Abs(m12) < 1 - 1e-6)
                {
                    ex = Math.Atan2(-m12, Math.Sqrt(m02 * m02 + m22 * m22));
                    ey = Math.Atan2(m02, m22);
                    ez = Math.Atan2(m10, m11);
                }
                else
                {
                    // Gimbal lock: X is +-90 and only Y -+ Z is defined; put it all in Y.
                    ex = m12 < 0 ? Math.PI / 2 : -Math.PI / 2;
                    ey = Math.Atan2(-m20, m00);
                    ez = 0;
                }
                return new Vector3(Wrap(ex), Wrap(ey), Wrap(ez));
            }
        }

        static float Wrap(double radians)
        {
            double d = radians * 180.0 / Math.PI % 360.0;
            if (d < 0)
            {
                d += 360.0;
            }
            float f = (float)d;
            return f >= 360f || f == 0f ? 0f : f;
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            if (n.sqrMagnitude == 0f)
            {
                return identity;
            }
            return FromNumerics(N.Quaternion.CreateFromAxisAngle(n.ToNumerics(), angle * deg_to_rad));
        }

        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            if (f.sqrMagnitude == 0f)
            {
                return identity;
            }
            if (Vector3.Cross(Vector3.up, f).sqrMagnitude < 1e-12f)
            {
                // Straight up or down: the shortest turn from +Z, about X.
                return AngleAxis(f.y > 0 ? -90f : 90f, Vector3.right);
            }
            // CreateWorld looks along -Z; its rows are right, up and forward.
            return FromNumerics(N.Quaternion.CreateFromRotationMatrix(N.Matrix4x4.CreateWorld(N.Vector3.Zero, -f.ToNumerics(), N.Vector3.UnitY)));
        }

        public static Quaternion Inverse(Quaternion q)
        {
            return FromNumerics(N.Quaternion.Inverse(q.ToNumerics()));
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            return FromNumerics(N.Quaternion.Lerp(a.ToNumerics(), b.ToNumerics(), Math.Clamp(t, 0f, 1f)));
        }

        public Quaternion normalized
        {
            get { return FromNumerics(N.Quaternion.Normalize(ToNumerics())); }
        }

        public static float Angle(Quaternion a, Quaternion b)
        {
            float d = Math.Min(Math.Abs(Dot(a, b)), 1f);
            return d > 1f - 1e-6f ? 0f : (float)(Math.Acos(d) * 2.0 * 180.0 / Math.PI);
        }
    }
}
