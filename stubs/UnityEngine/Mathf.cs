// Stand-in for Unity's Mathf: the one helper the scripts call, Round (half to even, as Unity's).
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public static float Round(float f) => (float)Math.Round(f);
    }
}
