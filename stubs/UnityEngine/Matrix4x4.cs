// Stand-in for Unity's Matrix4x4: a 4x4 float matrix (mRowColumn, column vectors) for transforms and projection.
using System;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;

        public static Matrix4x4 identity => new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f };

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            float xx = q.x * q.x, yy = q.y * q.y, zz = q.z * q.z;
            float xy = q.x * q.y, xz = q.x * q.z, yz = q.y * q.z;
            float wx = q.w * q.x, wy = q.w * q.y, wz = q.w * q.z;
            Matrix4x4 m;
            m.m00 = (1f - 2f * (yy + zz)) * s.x;
            m.m10 = 2f * (xy + wz) * s.x;
            m.m20 = 2f * (xz - wy) * s.x;
            m.m30 = 0f;
            m.m01 = 2f * (xy - wz) * s.y;
            m.m11 = (1f - 2f * (xx + zz)) * s.y;
            m.m21 = 2f * (yz + wx) * s.y;
            m.m31 = 0f;
            m.m02 = 2f * (xz + wy) * s.z;
            m.m12 = 2f * (yz - wx) * s.z;
            m.m22 = (1f - 2f * (xx + yy)) * s.z;
            m.m32 = 0f;
            m.m03 = pos.x;
            m.m13 = pos.y;
            m.m23 = pos.z;
            m.m33 = 1f;
            return m;
        }

        float Get(int row, int col)
        {
            switch (row * 4 + col)
            {
                case 0: return m00;
                case 1: return m01;
                case 2: return m02;
                case 3: return m03;
                case 4: return m10;
                case 5: return m11;
                case 6: return m12;
                case 7: return m13;
                case 8: return m20;
                case 9: return m21;
                case 10: return m22;
                case 11: return m23;
                case 12: return m30;
                case 13: return m31;
                case 14: return m32;
                default: return m33;
            }
        }

        static Matrix4x4 FromArray(double[] a)
        {
            return new Matrix4x4
            {
                m00 = (float)a[0], m01 = (float)a[1], m02 = (float)a[2], m03 = (float)a[3],
                m10 = (float)a[4], m11 = (float)a[5], m12 = (float)a[6], m13 = (float)a[7],
                m20 = (float)a[8], m21 = (float)a[9], m22 = (float)a[10], m23 = (float)a[11],
                m30 = (float)a[12], m31 = (float)a[13], m32 = (float)a[14], m33 = (float)a[15],
            };
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            double[] r = new double[16];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    double sum = 0;
                    for (int k = 0; k < 4; k++)
                    {
                        sum += (double)a.Get(i, k) * b.Get(k, j);
                    }
                    r[i * 4 + j] = sum;
                }
            }
            return FromArray(r);
        }

        public Vector3 MultiplyPoint(Vector3 p)
        {
            float x = m00 * p.x + m01 * p.y + m02 * p.z + m03;
            float y = m10 * p.x + m11 * p.y + m12 * p.z + m13;
            float z = m20 * p.x + m21 * p.y + m22 * p.z + m23;
            float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
            w = 1f / w;
            return new Vector3(x * w, y * w, z * w);
        }

        public Vector3 MultiplyPoint3x4(Vector3 p)
        {
            return new Vector3(
                m00 * p.x + m01 * p.y + m02 * p.z + m03,
                m10 * p.x + m11 * p.y + m12 * p.z + m13,
                m20 * p.x + m21 * p.y + m22 * p.z + m23);
        }

        public Vector3 MultiplyVector(Vector3 v)
        {
            return new Vector3(
                m00 * v.x + m01 * v.y + m02 * v.z,
                m10 * v.x + m11 * v.y + m12 * v.z,
                m20 * v.x + m21 * v.y + m22 * v.z);
        }

        // General inverse by cofactors (in double); a singular matrix gives all zeros.
        public Matrix4x4 inverse
        {
            get
            {
                double[] m = new double[16];
                for (int i = 0; i < 16; i++)
                {
                    m[i] = Get(i / 4, i % 4);
                }
                double[] inv = new double[16];
                for (int r = 0; r < 4; r++)
                {
                    for (int c = 0; c < 4; c++)
                    {
                        // inv[r][c] = cofactor(c, r) / det
                        inv[r * 4 + c] = ((r + c) % 2 == 0 ? 1 : -1) * Minor(m, c, r);
                    }
                }
                double det = 0;
                for (int c = 0; c < 4; c++)
                {
                    det += m[c] * inv[c * 4];
                }
                if (det == 0 || double.IsNaN(det))
                {
                    return new Matrix4x4();
                }
                for (int i = 0; i < 16; i++)
                {
                    inv[i] /= det;
                }
                return FromArray(inv);
            }
        }

        static double Minor(double[] m, int skipRow, int skipCol)
        {
            double[] s = new double[9];
            int n = 0;
            for (int r = 0; r < 4; r++)
            {
                if (r == skipRow)
                {
                    continue;
                }
                for (int c = 0; c < 4; c++)
                {
                    if (c != skipCol)
                    {
                        s[n++] = m[r * 4 + c];
                    }
                }
            }
            return s[0] * (s[4] * s[8] - s[5] * s[7])
                 - s[1] * (s[3] * s[8] - s[5] * s[6])
                 + s[2] * (s[3] * s[7] - s[4] * s[6]);
        }
    }
}
