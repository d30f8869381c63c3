using System;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// IEEE 754 half-precision (binary16) number, as the binary scan-data formats store quality
    /// values (.NET Framework has no System.Half).
    /// </summary>
    internal struct Half
    {
        private readonly ushort _bits;

        private Half(ushort bits)
        {
            _bits = bits;
        }

        public static explicit operator Half(double value)
        {
            return new Half(FromSingle((float)value));
        }

        public static explicit operator double(Half value)
        {
            return ToSingle(value._bits);
        }

        /// <summary>
        /// The two bytes of the value, little endian.
        /// </summary>
        public static byte[] GetBytes(Half value)
        {
            return new[] { (byte)(value._bits & 0xFF), (byte)(value._bits >> 8) };
        }

        public static Half ToHalf(byte[] value, int startIndex)
        {
            return new Half((ushort)(value[startIndex] | (value[startIndex + 1] << 8)));
        }

        private static ushort FromSingle(float f)
        {
            uint x = BitConverter.ToUInt32(BitConverter.GetBytes(f), 0);
            uint sign = (x >> 16) & 0x8000;
            int exp = (int)((x >> 23) & 0xFF);
            uint mant = x & 0x7FFFFF;

            if (exp == 0xFF) // Inf or NaN
                return (ushort)(sign | 0x7C00 | (mant != 0 ? 0x200 : 0));

            int e = exp - 127 + 15;
            if (e >= 0x1F) // too large: infinity
                return (ushort)(sign | 0x7C00);
            if (e <= 0)
            {
                if (e < -10) // too small: signed zero
                    return (ushort)sign;
                // subnormal: shift the mantissa (with its hidden bit) into place, rounding to nearest
                mant |= 0x800000;
                int shift = 14 - e;
                uint half = mant >> shift;
                if (((mant >> (shift - 1)) & 1) != 0)
                    half++;
                return (ushort)(sign | half);
            }
            uint bits = sign | ((uint)e << 10) | (mant >> 13);
            // round to nearest; a carry into the exponent is correct (it may reach infinity)
            if ((mant & 0x1000) != 0)
                bits++;
            return (ushort)bits;
        }

        private static float ToSingle(ushort h)
        {
            uint sign = (uint)(h & 0x8000) << 16;
            int exp = (h >> 10) & 0x1F;
            uint mant = (uint)(h & 0x3FF);
            uint bits;
            if (exp == 0x1F)
                bits = sign | 0x7F800000 | (mant << 13);
            else if (exp != 0)
                bits = sign | ((uint)(exp - 15 + 127) << 23) | (mant << 13);
            else if (mant == 0)
                bits = sign;
            else
            {
                // subnormal: normalise
                int e = -1;
                do { e++; mant <<= 1; } while ((mant & 0x400) == 0);
                bits = sign | ((uint)(127 - 15 - e) << 23) | ((mant & 0x3FF) << 13);
            }
            return BitConverter.ToSingle(BitConverter.GetBytes(bits), 0);
        }
    }
}
