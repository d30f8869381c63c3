/*
 * Reads values one after another out of a byte array supplied by the caller. The array is pinned
 * so each Unpack method can load through a raw pointer at the cursor and then move the cursor
 * forward. Each read first checks the length left and throws IndexOutOfRangeException if the field
 * would run past the end. Numbers are read in native byte order, the same layout BytePacker
 * writes, so fields must be read in the order and widths they were packed. When the cursor reaches
 * the end, CloseIfDone frees the pin. Close also moves the cursor to the end, so any later read of
 * one or more bytes throws.
 */
using AlbeNex.LR.Core;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace AlbeNex.LR.Core6
{
    internal class ByteUnpacker : IByteUnpacker, IDisposable
    {
        /// <summary>
        /// Points into the caller's own array, which is not copied; that array stays pinned until
        /// the last byte is read or Close runs.
        /// </summary>
        unsafe private byte* _pByteArr = null;
        private int _nLen = 0;
        private int _nCur = 0;
        private GCHandle _gcFix;

        public unsafe ByteUnpacker(byte[] bytes)
        {
            _gcFix = GCHandle.Alloc(bytes, GCHandleType.Pinned);

            unsafe
            {
                _pByteArr = (byte*)_gcFix.AddrOfPinnedObject();
            }

            _nLen = bytes.Length;
            _nCur = 0;
        }

        public int Location { get { return _nCur; } }

        #region IByteUnpacker

        /// <summary>
        /// Skips qty bytes without reading them, for example padding written by PackZeros.
        /// </summary>
        public void UnpackZeros(int qty)
        {
            if ((_nCur + qty) > _nLen)
            { throw (new IndexOutOfRangeException()); }
            _nCur += qty; CloseIfDone();
        }

        public string UnpackString(int maxlen) { return UnpackString(maxlen, true); }

        public unsafe string UnpackString(int maxlen, bool nullterm)
        {
            if ((_nCur + maxlen) > _nLen)
            { throw (new IndexOutOfRangeException()); }

            unsafe
            {
                // NOTE: ADDITIONAL STEP FOR GENERATING NON-NULL-TERM STRING ADDED 04/20/2018
                string str = new string((sbyte*)_pByteArr, _nCur, maxlen, Encoding.ASCII);
                // With nullterm the result stops at the first zero; for bytes 41 42 00 43 and
                // maxlen 4 it gives "AB", and without nullterm "AB\0C". Either way the cursor
                // moves forward the full maxlen.
                if (nullterm) { int idx = str.IndexOf('\0'); if (idx >= 0) { str = str.Substring(0, idx); } }
                _nCur += maxlen; CloseIfDone();
                return str;
            }
        }

        public string UnpackUTF8String(int maxlen) { return UnpackUTF8String(maxlen, true); }

        public unsafe string UnpackUTF8String(int maxlen, bool nullterm)
        {
            if ((_nCur + maxlen) > _nLen)
            { throw (new IndexOutOfRangeException()); }

            unsafe
            {
                // NOTE: ADDITIONAL STEP FOR GENERATING NON-NULL-TERM STRING ADDED 04/20/2018
                string str = new string((sbyte*)_pByteArr, _nCur, maxlen, Encoding.UTF8);
                // Same as UnpackString, but the maxlen bytes are decoded as UTF-8 before the
                // search for the first '\0'.
                if (nullterm) { int idx = str.IndexOf('\0'); if (idx >= 0) { str = str.Substring(0, idx); } }
                _nCur += maxlen; CloseIfDone();
                return str;
            }
        }

        public unsafe uint UnpackUInt()
        {
            if ((_nCur + 4) > _nLen)
            { throw (new IndexOutOfRangeException()); }

            unsafe
            {
                // Reads the four bytes at the cursor as one native-order value, at whatever offset
                // the cursor holds.
                uint* pInt = (uint*)(&(_pByteArr[_nCur]));
                uint val = *pInt;
                _nCur += 4; CloseIfDone();
                return val;
            }
        }

        public unsafe byte UnpackByte()
        {
            if ((_nCur + 1) > _nLen)
            { throw (new IndexOutOfRangeException()); }

            unsafe
            {
                byte val = _pByteArr[_nCur]; _nCur++; CloseIfDone();
                return val;
            }
        }

        public unsafe int UnpackInt()
        {
            if ((_nCur + 4) > _nLen)
            { throw (new IndexOutOfRangeException()); }

            unsafe
            {
                int* pInt = (int*)(&(_pByteArr[_nCur]));
                int val = *pInt;
                _nCur += 4; CloseIfDone();
                return val;
            }
        }

        public unsafe int UnpackInt16()
        {
            if ((_nCur + 2) > _nLen)
            { throw (new IndexOutOfRangeException()); }

            unsafe
            {
                // The short is sign-extended into the int result, so bytes FF FF give -1, not
                // 65535.
                short* pInt = (short*)(&(_pByteArr[_nCur]));
                short val = *pInt;
                _nCur += 2; CloseIfDone();
                return val;
            }
        }

        public unsafe int UnpackInt64()
        {
            // RULE OF THUMB:  16-bit ints are called 'short'; 32-bit ints are called 'int'; 64-bit ints are called 'long'.  
            // Double-long ints are 'byte[nCnt]' ... hmm, could also be an unsigned long, e.g. something to do with encoder counts
            // IMPORTANT NOTE: 02-Mar-2013  based on the way SPIDER development has started using UnpackInt64 for unpacking 64-bit 
            // integers, I've reduced this to unpack 32-bit integers to prevent misunderstanding.

            if ((_nCur + 4) > _nLen)
            { throw (new IndexOutOfRangeException()); }

            unsafe
            {
                // Reads four bytes and moves the cursor forward four, exactly like UnpackInt.
                int* pInt = (int*)(&(_pByteArr[_nCur]));
                int val = *pInt;
                _nCur += 4; CloseIfDone();
                return val;
            }
        }

        /// <summary>
        /// Reads the four bytes PackEnum wrote, but as unsigned, so a packed -1 comes back as
        /// 4294967295.
        /// </summary>
        public uint UnpackEnum() { return UnpackUInt(); }

        public unsafe double UnpackDouble()
        {
            if ((_nCur + 8) > _nLen)
            { throw (new IndexOutOfRangeException()); }

            unsafe
            {
                double* pd = (double*)(&(_pByteArr[_nCur]));
                double val = *pd;
                _nCur += 8; CloseIfDone();
                return val;
            }
        }

        public unsafe float UnpackFloat()
        {
            if ((_nCur + 4) > _nLen)
            { throw (new IndexOutOfRangeException()); }

            unsafe
            {
                float* pf = (float*)(&(_pByteArr[_nCur]));
                float fVal = *pf;
                _nCur += 4; CloseIfDone();
                return fVal;
            }
        }

        /// <summary>
        /// Decodes the 8-byte OLE Automation value written by PackDateTimeAsDouble.
        /// </summary>
        public DateTime UnpackDateTimeAsDouble() { return DateTime.FromOADate(UnpackDouble()); }

        /// <summary>
        /// Any nonzero 4-byte value counts as true, not only 1.
        /// </summary>
        public bool UnpackBOOL() { return UnpackInt() == 0 ? false : true; }

        public unsafe bool UnpackBool()
        {
            if ((_nCur + 1) > _nLen)
            { throw (new IndexOutOfRangeException()); }

            unsafe
            {
                byte val = _pByteArr[_nCur]; _nCur += 1; CloseIfDone();
                return (val == 0 ? false : true);
            }
        }


        public unsafe byte[] UnpackBytes(int nCnt)
        {
            if ((_nCur + nCnt) > _nLen)
            { throw (new IndexOutOfRangeException()); }

            unsafe
            {
                byte[] vals = new byte[nCnt];
                // Copies into a new array, so the result stays usable after the pin is released; a
                // count of zero returns an empty array.
                for (int i = 0; i < nCnt; i++) { vals[i] = _pByteArr[_nCur + i]; }

                _nCur += nCnt; CloseIfDone();
                return vals;
            }
        }

        public bool IsFull { get { return (_nCur == _nLen); } }

        public void Close()
        {
            // Moving the cursor to the end makes IsFull true, and any later read of one or more
            // bytes throws, even after an early Close.
            _nCur = _nLen;
            if (_gcFix.IsAllocated) { _gcFix.Free(); }
        }

        /// <summary>
        /// Called after every read, so the pin is freed as soon as the last byte is used rather
        /// than waiting for Dispose.
        /// </summary>
        private void CloseIfDone() { if (IsFull) { Close(); } }


        #endregion IByteUnpacker

        #region IDisposable Support    
 
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Close runs on both the Dispose path and the finalizer path; a second call is
                // harmless because Close checks IsAllocated.
                Close();
                disposedValue = true;
            }
         }      
 
 
        bool disposedValue = false;
 
         ~ByteUnpacker()
        {
            Dispose(false);
         }

        public void Dispose()
        {
            Dispose(true);
            // Close has already freed the pin, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }
        #endregion
    }   
}
