/*
 * Turns a signed 16-bit count into a double by dividing by 256, so 384 gives 1.5.
 */
using System;

namespace AlbeNex.LR.Geom11
{
    internal class Velocity
    {
        public static double FixedToVel(Int16 cnt)
        {
            return (((double)cnt) / 256.0);
        }

        public static double FixedToVel(Int32 cnt)
        {
            // Only the low 16 bits are kept, so 65535 becomes -1.
            Int16 _cnt = (Int16)cnt;

            return (((double)_cnt) / 256.0);
        }

    }
}
