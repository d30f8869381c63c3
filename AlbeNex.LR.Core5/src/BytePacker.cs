/*
 * Serializes values into a fixed-size byte array through a write cursor. The constructor allocates
 * the array and pins it with a GCHandle, so every Pack method can write through a raw pointer.
 * Each Pack method checks that the value fits, writes it in the machine's native byte order and
 * advances the cursor. Close pads the rest with zeros and releases the pin, and Bytes calls Close
 * and then hands over the array. One of the two must run before the object is finalized, because
 * the finalizer throws while the pin is still held.
 */
using System.Text;
using System;
using AlbeNex.LR.Common;
using System.Runtime.InteropServices;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Core5
{
    internal class BytePacker : IBytePacker
    {
        /// <summary>
        /// Points at the first element of _bytes; it is valid only while _gcFix keeps the array
        /// pinned.
        /// </summary>
        private unsafe byte* _pByteArr = null;
        private byte[] _bytes;
        int _nLen;
        /// <summary>
        /// Write cursor: the index of the next byte to write, which is also the count written so
        /// far that Location reports.
        /// </summary>
        int _nCur;
        GCHandle _gcFix;

        public unsafe BytePacker(int nSize)
        {
            _bytes = new byte[nSize];
            // Pinning stops the garbage collector from moving the array, so the pointer taken next
            // stays valid until Close frees the handle.
            _gcFix = GCHandle.Alloc(_bytes, GCHandleType.Pinned);
            _pByteArr =
                (byte*)_gcFix.AddrOfPinnedObject().ToPointer();
            _nLen = nSize;
            _nCur = 0;
        }
        ~BytePacker()
        {
            if (_gcFix.IsAllocated)
                throw new Exception("BytePacker was not properly closed!!");
        }

        public int Location
        {
            get
            {
                return _nCur;
            }
        }

        public unsafe void PackZeros(int qty)
        {
            // The whole run is checked up front, so an overflowing request writes nothing and
            // leaves the cursor unchanged; the other Pack methods follow the same pattern.
            if (_nCur + qty > _nLen)
                throw new IndexOutOfRangeException();
            for (int i = 0; i < qty; ++i)
                _pByteArr[_nCur++] = 0;
        }

        public unsafe void PackByte(byte val)
        {
            if (_nCur + 1 > _nLen)
                throw new IndexOutOfRangeException();
            byte* p = _pByteArr + _nCur;
            (*p) = val;
            ++_nCur;
        }

        /// <summary>
        /// Writes exactly maxlen bytes: up to maxlen-1 characters, each cut to its low 8 bits by
        /// the byte cast, then zeros, so a field of 1 or more bytes always ends in a zero. For
        /// "ABC" with maxlen 5 the bytes are 41 42 43 00 00; for "ABCDE" with maxlen 3 they are 41
        /// 42 00; a null string gives all zeros.
        /// </summary>
        public unsafe void PackString(String str, int maxlen)
        {
            if (_nCur + maxlen > _nLen)
                throw new IndexOutOfRangeException();
            for (int i = 0; i < maxlen; ++i)
            {
                if (str != null && (i < str.Length) && i < maxlen - 1)
                    _pByteArr[_nCur++] = (byte)str[i];
                else
                    _pByteArr[_nCur++] = 0;
            }
        }

        public unsafe void PackUTF8String(String str, int maxlen)
        {
            // As PackString, but the text is UTF-8 encoded and cut by byte count.
            byte[] bytes = str == null ? new byte[0] : Encoding.UTF8.GetBytes(str);
            if (_nCur + maxlen > _nLen)
                throw new IndexOutOfRangeException();
            for (int i = 0; i < maxlen; ++i)
            {
                // The maxlen-1 limit keeps the last byte of the field zero; for example, "é" (2
                // UTF-8 bytes) in a 4-byte field writes C3 A9 00 00.
                if (i < bytes.Length && i < maxlen - 1)
                    _pByteArr[_nCur++] = bytes[i];
                else
                    _pByteArr[_nCur++] = 0;
            }
        }

        public unsafe void PackUInt(uint val)
        {
            if (_nCur + 4 > _nLen)
                throw new IndexOutOfRangeException();
            // The pointer cast stores the 4 bytes in native byte order, so 1 becomes 01 00 00 00
            // on a little-endian machine, and ByteUnpacker.UnpackUInt reads it back the same way.
            uint* p = (uint*)(_pByteArr + _nCur);
            (*p) = val;
            _nCur += sizeof(uint);
        }

        public unsafe void PackInt(int val)
        {
            if (_nCur + 4 > _nLen)
                throw new IndexOutOfRangeException();
            int* p = (int*)(_pByteArr + _nCur);
            (*p) = val;
            _nCur += sizeof(int);
        }

        public void PackEnum(int val) { this.PackInt(val); }

        public unsafe void PackBytes(byte[] bytes)
        {
            // A null array is skipped without moving the cursor, while an empty one passes the
            // check and writes nothing.
            if (bytes == null)
                return;
            if (_nCur + bytes.Length > _nLen)
                throw new IndexOutOfRangeException();
            for (int i = 0; i < bytes.Length; ++i)
                _pByteArr[_nCur + i] = bytes[i];
            _nCur += bytes.Length;
        }

        public void PackMsg(IBinaryMsg msg)
        {
            // Packs whatever bytes msg.ToBytes returns, at their full length, with no length
            // prefix ahead of them.
            this.PackBytes(msg.ToBytes());
        }

        public unsafe void PackDouble(double r)
        {
            if (_nCur + 8 > _nLen)
                throw new IndexOutOfRangeException();
            double* p = (Double*)(_pByteArr + _nCur);
            (*p) = r;
            _nCur += sizeof(double);
        }

        public unsafe void PackFloat(float f)
        {
            if (_nCur + 4 > _nLen)
                throw new IndexOutOfRangeException();
            float* p = (float*)(_pByteArr + _nCur);
            (*p) = f;
            _nCur += sizeof(float);
        }

        /// <summary>
        /// PackBOOL takes 4 bytes (1 or 0 as an int) while PackBool takes one, so the reader must
        /// use the matching ByteUnpacker method to stay aligned.
        /// </summary>
        public void PackBOOL(bool b) { this.PackInt(b ? 1 : 0); }

        public unsafe void PackBool(bool b)
        {
            if (_nCur + 1 > _nLen)
                throw new IndexOutOfRangeException();
            byte* p = _pByteArr + _nCur;
            (*p) = b ? (byte)1 : (byte)0;
            ++_nCur;
        }

        public void PackDateTimeAsDouble(DateTime tm)
        {
            // Stored as the 8-byte OLE Automation date from ToOADate; UnpackDateTimeAsDouble
            // reverses it with FromOADate.
            this.PackDouble(tm.ToOADate());
        }

        public bool IsFull { get { return (_nCur == _nLen); } }

        /// <summary>
        /// Padding first makes the result always the full size given to the constructor; for
        /// example, a 10-byte packer with 6 bytes written gets 4 zeros. A second call finds the
        /// buffer full and the handle freed and does nothing. After Close, any Pack of one or more
        /// bytes throws, because the cursor sits at the end.
        /// </summary>
        public void Close()
        {
            if (!this.IsFull)
            {
                this.PackZeros(_nLen - _nCur);
            }
            if (_gcFix.IsAllocated)
            {
                _gcFix.Free();
            }
        }

        /// <summary>
        /// Gives up ownership of the array: _bytes is cleared, so a later call returns null.
        /// </summary>
        public byte[] Bytes()
        {
            this.Close();
            byte[] ret = _bytes;
            _bytes = null;
            return ret;
        }
    }
}
