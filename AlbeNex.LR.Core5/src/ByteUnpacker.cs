/*
 * Reads values back through a read cursor from a byte array laid out the way BytePacker writes it.
 * The constructor pins the caller's array with a GCHandle. Every Unpack method checks that the
 * value fits, reads it through the pointer in native byte order, advances and calls CloseIfDone,
 * which releases the pin as soon as the last byte is consumed. Close can also be called early to
 * end reading, and the finalizer frees the pin if neither of these happened.
 */
using System;
using System.Text;
using AlbeNex.LR.Common;
using System.Runtime.InteropServices;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Core5
{
    internal class ByteUnpacker : IByteUnpacker
    {
        unsafe byte* _pByteArr = null;
        int _nLen;
        int _nCur;
        GCHandle _gcFix;

        public unsafe ByteUnpacker(byte[] bytes)
        {
            // The array is pinned, not copied, so changes the caller makes to it before the bytes
            // are read show up in the values returned.
            _gcFix = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            _pByteArr =
                (byte*)_gcFix.AddrOfPinnedObject().ToPointer();
            _nLen = bytes.Length;
            _nCur = 0;
        }

        ~ByteUnpacker()
        {
            if (_gcFix.IsAllocated)
                _gcFix.Free();
        }

        public int Location
        {
            get
            {
                return _nCur;
            }
        }

        /// <summary>
        /// Skips padding without checking that the skipped bytes are zero.
        /// </summary>
        public void UnpackZeros(int qty)
        {
            if (_nCur + qty > _nLen)
                throw new IndexOutOfRangeException();
            _nCur += qty;
            CloseIfDone();
        }

        public String UnpackString(int maxlen)
        {
            return UnpackString(maxlen, true);
        }

        public String UnpackString(int maxlen, bool nullterm)
        {
            return UnpackString(maxlen, nullterm, Encoding.ASCII);
        }

        public String UnpackUTF8String(int maxlen)
        {
            return UnpackUTF8String(maxlen, true);
        }

        public String UnpackUTF8String(int maxlen, bool nullterm)
        {
            return UnpackString(maxlen, nullterm, Encoding.UTF8);
        }

        private unsafe String UnpackString(int maxlen, bool nullterm, Encoding encoding)
        {
            // Checked before decoding, so a field that runs past the end throws without moving the
            // cursor.
            if (_nCur + maxlen > _nLen)
                throw new IndexOutOfRangeException();
            // Always consumes maxlen bytes, decoded as ASCII or UTF-8. With nullterm, the text is cut at
            // the first zero, matching PackString's zero padding.
            String s = new String((sbyte*)_pByteArr, _nCur, maxlen, encoding);
            // Without nullterm, padding zeros stay in the result as '\0' characters. Under ASCII,
            // any byte above 127 decodes as '?'.
            if (nullterm)
            {
                int i = s.IndexOf('\0');
                if (i >= 0)
                    s = s.Substring(0, i);
            }
            _nCur += maxlen;
            CloseIfDone();
            return s;
        }

        public unsafe uint UnpackUInt()
        {
            if (_nCur + 4 > _nLen)
                throw new IndexOutOfRangeException();
            uint* p = (uint*)(_pByteArr + _nCur);
            uint ret = *p;
            _nCur += sizeof(uint);
            CloseIfDone();
            return ret;
        }

        public unsafe byte UnpackByte()
        {
            if (_nCur + 1 > _nLen)
                throw new IndexOutOfRangeException();
            byte* p = _pByteArr + _nCur;
            byte ret = *p;
            ++_nCur;
            CloseIfDone();
            return ret;
        }

        public unsafe int UnpackInt()
        {
            if (_nCur + 4 > _nLen)
                throw new IndexOutOfRangeException();
            int* p = (int*)(_pByteArr + _nCur);
            int ret = *p;
            _nCur += sizeof(int);
            CloseIfDone();
            return ret;
        }


        /// <summary>
        /// PackEnum writes a signed int; reading it here as unsigned keeps the bits, so -1 comes
        /// back as 4294967295.
        /// </summary>
        public UInt32 UnpackEnum() { return UnpackUInt(); }

        public unsafe double UnpackDouble()
        {
            if (_nCur + 8 > _nLen)
                throw new IndexOutOfRangeException();
            double* p = (double*)(_pByteArr + _nCur);
            double ret = *p;
            _nCur += sizeof(double);
            CloseIfDone();
            return ret;
        }

        public unsafe float UnpackFloat()
        {
            if (_nCur + 4 > _nLen)
                throw new IndexOutOfRangeException();
            float* p = (float*)(_pByteArr + _nCur);
            float ret = *p;
            _nCur += sizeof(float);
            CloseIfDone();
            return ret;
        }

        public DateTime UnpackDateTimeAsDouble()
        {
            return DateTime.FromOADate(UnpackDouble());
        }

        public bool UnpackBOOL()
        {
            // Reads 4 bytes, matching PackBOOL; any nonzero value is true.
            if (UnpackInt() != 0) return true;
            return false;
        }
        public unsafe bool UnpackBool()
        {
            if (_nCur + 1 > _nLen)
                throw new IndexOutOfRangeException();
            byte* p = _pByteArr + _nCur;
            byte ret = *p;
            ++_nCur;
            CloseIfDone();
            // Any nonzero byte counts as true, not only 1.
            if (ret != 0) return true;
            return false;
        }

        /// <summary>
        /// Copies the bytes, so the returned array stays valid after the pin is released.
        /// </summary>
        public unsafe byte[] UnpackBytes(int nCnt)
        {
            if (_nCur + nCnt > _nLen)
                throw new IndexOutOfRangeException();
            byte[] ret = new byte[nCnt];
            for (int i = 0; i < nCnt; ++i)
            {
                ret[i] = _pByteArr[_nCur + i];
            }
            _nCur += nCnt;
            CloseIfDone();
            return ret;
        }

        public bool IsFull { get { return (_nCur == _nLen); } }

        /// <summary>
        /// Moving the cursor to the end makes every later read of one or more bytes fail its bounds
        /// check, so the pointer is not used after the pin is freed; a zero-length read still
        /// passes.
        /// </summary>
        public void Close()
        {
            _nCur = _nLen;
            if (_gcFix.IsAllocated)
            {
                _gcFix.Free();
            }
        }

        /// <summary>
        /// Runs after each read, so the pin is released without an explicit Close once the data is
        /// fully consumed. Reading fewer bytes than the array holds leaves it pinned until Close or
        /// finalization.
        /// </summary>
        private void CloseIfDone()
        {
            if (this.IsFull)
                this.Close();
        }
    }
}
