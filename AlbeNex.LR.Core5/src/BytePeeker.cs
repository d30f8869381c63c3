/*
 * Reads 4-byte integers at an absolute offset of a byte array without any cursor, so bytes can be
 * inspected in place before they are unpacked; Set swaps in another array.
 */
using System;

namespace AlbeNex.LR.Core5
{
    internal class BytePeeker
    {
        byte[] _bytes;

        public BytePeeker(byte[] bytes)
        {
            Set(bytes);
        }

        public void Set(byte[] bytes)
        {
            _bytes = bytes;
        }

        /// <summary>
        /// Returns the same bits as PeekUInt.
        /// </summary>
        public uint PeekEnum(int nOffset) { return PeekUInt(nOffset); }

        public unsafe uint PeekUInt(int nOffset)
        {
            if (nOffset + 4 > _bytes.Length)
                throw new IndexOutOfRangeException();
            uint res;
            // fixed pins the array only for this one read, and the value is taken in native byte
            // order. The offset check above rejects a read that would run past the end, and a null
            // array throws on _bytes.Length.
            fixed (byte* arr = _bytes)
            {
                uint* pVal = (uint*)(arr + nOffset);
                res = *pVal;
            }
            return res;
        }

        public unsafe int PeekInt(int nOffset)
        {
            if (nOffset + 4 > _bytes.Length)
                throw new IndexOutOfRangeException();
            int res;
            fixed (byte* arr = _bytes)
            {
                int* pVal = (int*)(arr + nOffset);
                res = *pVal;
            }
            return res;
        }
    }
}
