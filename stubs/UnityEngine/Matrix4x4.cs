// Stand-in for Unity's Matrix4x4: a transform matrix, handed on to System.Numerics.Matrix4x4.
using N = System.Numerics;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        // Unity's matrix transposed: System.Numerics multiplies row vectors, with the translation
        // in the last row.
        N.Matrix4x4 m;

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            return new Matrix4x4 { m = N.Matrix4x4.CreateScale(s.ToNumerics()) * N.Matrix4x4.CreateFromQuaternion(q.ToNumerics()) * N.Matrix4x4.CreateTranslation(pos.ToNumerics()) };
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            return new Matrix4x4 { m = b.m * a.m };
        }

        // The matrices made here are affine, so there is no w to divide by.
        public Vector3 MultiplyPoint(Vector3 p)
        {
            return Vector3.FromNumerics(N.Vector3.Transform(p.ToNumerics(), m));
        }

        public Vector3 MultiplyVector(Vector3 v)
        {
            return Vector3.FromNumerics(N.Vector3.TransformNormal(v.ToNumerics(), m));
        }

        // A singular matrix gives all zeros.
        public Matrix4x4 inverse
        {
            get
            {
                N.Matrix4x4 inv;
                return N.Matrix4x4.Invert(m, out inv) ? new Matrix4x4 { m = inv } : new Matrix4x4();
            }
        }
    }
}
