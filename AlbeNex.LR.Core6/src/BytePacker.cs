/*
 * Writes values one after another into a fixed-size byte array. The array stays pinned for the
 * packer's life, so each Pack method can store through a raw pointer at the cursor and then move
 * the cursor forward. Each Pack method first checks that the value fits in the space left. If it
 * does not, it throws IndexOutOfRangeException before writing anything, so the cursor does not
 * move. Multi-byte numbers are stored in the machine's native byte order, with no padding or
 * alignment between fields. Bytes() is meant to be the last call: it zero-fills the rest of the
 * buffer, releases the pin and hands the array to the caller.
 */
using AlbeNex.LR.Core;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace AlbeNex.LR.Core6
{
    internal class BytePacker : IBytePacker, IDisposable
    {
        /// <summary>
        /// Address of the pinned _bytes buffer; it is usable only while _gcFix is allocated.
        /// </summary>
        unsafe private byte* _pByteArr = null;
        private byte[] _bytes = null;
        private int _nLen = 0;
        /// <summary>
        /// Offset of the next byte to write, from 0 up to _nLen; it equals _nLen once the buffer is
        /// full.
        /// </summary>
        private int _nCur = 0;
        private GCHandle _gcFix;

        public BytePacker(int nSize)
        {
            _bytes = new byte[nSize];
            // Pinning stops the garbage collector from moving the array, so the pointer taken
            // below stays valid until Close frees the handle.
            _gcFix = GCHandle.Alloc(_bytes, GCHandleType.Pinned);

            unsafe
            {
                _pByteArr = (byte*)_gcFix.AddrOfPinnedObject();
            }
            _nLen = nSize;
            _nCur = 0;
        }

        #region IBytePacker implementation

        public int Location { get { return _nCur; } }

        unsafe public void PackZeros(int qty)
        {
            unsafe
            {
                if ((_nCur + qty) > _nLen)
                { throw (new IndexOutOfRangeException()); }
                for (int i = 0; i < qty; i++)
                { _pByteArr[_nCur++] = 0; }
            }
        }

        unsafe public void PackByte(byte val)
        {
            unsafe
            {
                if ((_nCur + 1) > _nLen)
                { throw (new IndexOutOfRangeException()); }
                _pByteArr[_nCur] = val; _nCur++;
            }
        }

        unsafe public void PackString(String str, int maxlen)
        {
            // Encoding.ASCII replaces characters outside ASCII with '?', so each character becomes
            // exactly one byte.
            byte[] bytes = Encoding.ASCII.GetBytes(str);

            unsafe
            {
                if ((_nCur + maxlen) > _nLen)
                { throw (new IndexOutOfRangeException()); }
                // Always writes exactly maxlen bytes: at most maxlen - 1 string bytes, then zeros,
                // so the field ends in at least one zero when maxlen is at least 1. For example,
                // "ABC" with maxlen 5 gives 41 42 43 00 00, and "ABCDEF" with maxlen 4 gives 41 42
                // 43 00.
                for (int i = 0; i < maxlen; i++)
                {
                    if ((i < bytes.Length) && (i < (maxlen - 1)))
                    {
                        _pByteArr[_nCur++] = bytes[i];
                    }
                    else
                    {
                        _pByteArr[_nCur++] = 0;
                    }
                }
            }
        }

        unsafe public void PackUTF8String(String str, int maxlen)
        {
            // Uses the same fixed-width layout as PackString, but the bytes come from UTF-8, so
            // one character may take several of the maxlen - 1 bytes.
            byte[] bytes = Encoding.UTF8.GetBytes(str);

            unsafe
            {
                if ((_nCur + maxlen) > _nLen)
                { throw (new IndexOutOfRangeException()); }
                for (int i = 0; i < maxlen; i++)
                {
                    if ((i < bytes.Length) && (i < (maxlen - 1)))
                    {
                        _pByteArr[_nCur++] = bytes[i];
                    }
                    else
                    {
                        _pByteArr[_nCur++] = 0;
                    }
                }
            }
        }

        unsafe public void PackUInt(uint val)
        {
            unsafe
            {
                if ((_nCur + 4) > _nLen)
                { throw (new IndexOutOfRangeException()); }
                // Casting the cursor address stores all four bytes at once in native byte order,
                // at whatever offset the cursor holds.
                uint* pInt = (uint*)(&(_pByteArr[_nCur]));
                *pInt = val; _nCur += 4;
            }
        }

        unsafe public void PackInt16(short val)
        {
            unsafe
            {
                if ((_nCur + 2) > _nLen)
                { throw (new IndexOutOfRangeException()); }
                short* pInt = (short*)(&(_pByteArr[_nCur]));
                *pInt = val; _nCur += 2;
            }
        }

        unsafe public void PackInt(int val)
        {
            unsafe
            {
                if ((_nCur + 4) > _nLen)
                { throw (new IndexOutOfRangeException()); }
                int* pInt = (int*)(&(_pByteArr[_nCur]));
                *pInt = val; _nCur += 4;
            }
        }

        /// <summary>
        /// Enums are written as a 4-byte int, which matches the 4-byte read in UnpackEnum.
        /// </summary>
        public void PackEnum(int val) { PackInt(val); }

        unsafe public void PackBytes(byte[] bytes)
        {
            // A null array writes nothing and leaves the cursor where it was.
            if (null == bytes) return;
            unsafe
            {
                if ((_nCur + bytes.Length) > _nLen)
                { throw (new IndexOutOfRangeException()); }
                for (int i = 0; i < bytes.Length; i++)
                {
                    _pByteArr[_nCur + i] = bytes[i];
                }
                _nCur += bytes.Length;
            }
        }

        public void PackMsg(AlbeNex.LR.Core.IBinaryMsg msg)
        {
            PackBytes(msg.ToBytes());
        }

        unsafe public void PackDouble(double r)
        {
            unsafe
            {
                if ((_nCur + 8) > _nLen)
                { throw (new IndexOutOfRangeException()); }
                double* pd = (double*)(&(_pByteArr[_nCur]));
                *pd = r; _nCur += 8;
            }
        }

        unsafe public void PackFloat(float f)
        {
            unsafe
            {
                if ((_nCur + 4) > _nLen)
                { throw (new IndexOutOfRangeException()); }
                float* pf = (float*)(&(_pByteArr[_nCur]));
                *pf = f; _nCur += 4;
            }
        }

        /// <summary>
        /// PackBOOL takes four bytes (1 or 0 as an int), while PackBool below takes one byte; the
        /// reader must use the matching Unpack method.
        /// </summary>
        public void PackBOOL(bool b) { PackInt(b == true ? 1 : 0); }

        unsafe public void PackBool(bool b)
        {
            unsafe
            {
                if ((_nCur + 1) > _nLen)
                { throw (new IndexOutOfRangeException()); }
                _pByteArr[_nCur] = (byte)(b == true ? 1 : 0);
                _nCur += 1;
            }
        }

        public void PackDateTimeAsDouble(DateTime tm)
        {
            // Stored as the 8-byte OLE Automation value, a day count with the time of day as its
            // fraction; UnpackDateTimeAsDouble turns it back into a DateTime.
            PackDouble(tm.ToOADate());
        }

        public bool IsFull { get { return (_nCur == _nLen); } }

        public void Close()
        {
            // Checking IsAllocated lets Close run more than once, for example from Bytes and later
            // from Dispose.
            if (_gcFix.IsAllocated) { _gcFix.Free(); }
        }

        public byte[] Bytes()
        {
            // done with this packer.  try auto close
            if (false == IsFull) { PackZeros(_nLen - _nCur); }
            // After the pin is freed the pointer must not be used again, so no Pack call should
            // follow Bytes.
            Close();
            byte[] bytes = _bytes;
            // Clearing the field hands the array over to the caller; a second call to Bytes
            // returns null.
            _bytes = null;
            return bytes;
        }

        #endregion IBytePacker implementation

        #region IDisposable Support    
 
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Only an explicit Dispose calls Close here; the finalizer passes false and skips
                // it.
                if (disposing) {  Close(); }
                disposedValue = true;
            }
         }      
 
 
        bool disposedValue = false;
 
         ~BytePacker()
        {
            Dispose(false);
         }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
     }
 }
