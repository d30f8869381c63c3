/*
 * Stores one time series of encoder samples for the az, el and fs axes and exposes it through
 * ITxnClrPositionStream. The constructor copies parallel lists, one per signal, into fixed-size
 * arrays sample by sample. Az and el each have four raw channels, kept as rows of a
 * two-dimensional array, while fs has a single raw channel. The interface members return
 * constants: Success is true, Id is 0, ClrCode is a fixed code, and IsDataEqual reports false.
 */
using System.Collections.Generic;
using AlbeNex.LR.Comm;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    class NmTimeMotionData : ITxnClrPositionStream
    {
        #region Data Member
        /// <summary>
        /// Set only by the constructor, so it can stop matching the array lengths once a setter
        /// replaces an array.
        /// </summary>
        private int _size;
        private long[] _timeStamp;
        /// <summary>
        /// Indexed [channel, sample], with channel 0 to 3 holding azEncoderRaw1 to azEncoderRaw4
        /// from the constructor; the el raw array uses the same layout.
        /// </summary>
        private int[,] _azEncoderRaw;
        private int[] _azEncoderAct;
        private int[] _azEncoderCmd;
        private int[,] _elEncoderRaw;
        private int[] _elEncoderAct;
        private int[] _elEncoderCmd;
        private int[] _fsEncoderRaw;
        private int[] _fsEncoderAct;
        private int[] _fsEncoderCmd;
        #endregion

        #region Property
        public int Size
        {
            get { return _size; }
        }

        public long[] TimeStamp
        {
            get { return _timeStamp; }
            // Setters swap in the caller's array without checking its length against Size or the
            // other arrays.
            set { _timeStamp = value; }
        }

        public int[,] AzEncoderRaw
        {
            get { return _azEncoderRaw; }
            set { _azEncoderRaw = value; }
        }

        public int[] AzEncoderAct
        {
            get { return _azEncoderAct; }
            set { _azEncoderAct = value; }
        }

        public int[] AzEncoderCmd
        {
            get { return _azEncoderCmd; }
            set { _azEncoderCmd = value; }
        }

        public int[,] ElEncoderRaw
        {
            get { return _elEncoderRaw; }
            set { _elEncoderRaw = value; }
        }

        public int[] ElEncoderAct
        {
            get { return _elEncoderAct; }
            set { _elEncoderAct = value; }
        }

        public int[] ElEncoderCmd
        {
            get { return _elEncoderCmd; }
            set { _elEncoderCmd = value; }
        }

        public int[] FsEncoderRaw
        {
            get { return _fsEncoderRaw; }
            set { _fsEncoderRaw = value; }
        }

        public int[] FsEncoderAct
        {
            get { return _fsEncoderAct; }
            set { _fsEncoderAct = value; }
        }

        public int[] FsEncoderCmd
        {
            get { return _fsEncoderCmd; }
            set { _fsEncoderCmd = value; }
        }

        public bool Success
        {
            get {
                // Always true, since the data is built locally rather than read back from a
                // transaction result.
                return true;
            }
        }

        public int Id
        {
            get { return 0; }
        }

        public AlbeNex.LR.Core.ClrCode ClrCode
        {
            get { return (AlbeNex.LR.Core.ClrCode)4643; }
        }
        #endregion

        #region Public Function
        /// <summary>
        /// Returns false for any argument, including this same instance.
        /// </summary>
        public bool IsDataEqual(ITxn other)
        {
            return false;
        }
        #endregion

        #region Constructor
        public NmTimeMotionData(int size,
                                List<long> timeStamp,
                                List<int> azEncoderRaw1,
                                List<int> azEncoderRaw2,
                                List<int> azEncoderRaw3,
                                List<int> azEncoderRaw4,
                                List<int> azEncoderAct,
                                List<int> azEncoderCmd,
                                List<int> elEncoderRaw1,
                                List<int> elEncoderRaw2,
                                List<int> elEncoderRaw3,
                                List<int> elEncoderRaw4,
                                List<int> elEncoderAct,
                                List<int> elEncoderCmd,
                                List<int> fsEncoderRaw,
                                List<int> fsEncoderAct,
                                List<int> fsEncoderCmd)
        {
            // Each list must hold at least size elements, or its indexer throws
            // ArgumentOutOfRangeException partway through the copy; elements past size are
            // ignored. A negative size makes the array allocation throw OverflowException. With
            // size 0 the arrays are empty and no list is read, so even null lists pass.
            _size = size;
            _timeStamp = new long[_size];
            _azEncoderRaw = new int[4, _size];
            _azEncoderAct = new int[_size];
            _azEncoderCmd = new int[_size];
            _elEncoderRaw = new int[4, _size];
            _elEncoderAct = new int[_size];
            _elEncoderCmd = new int[_size];
            _fsEncoderRaw = new int[_size];
            _fsEncoderAct = new int[_size];
            _fsEncoderCmd = new int[_size];
            // Every array is allocated before this loop, because the loop writes through the
            // properties, which return those same fields. For i = 2, the az raw column [0..3, 2]
            // takes element 2 of azEncoderRaw1 through azEncoderRaw4.
            for (int i = 0; i < _size; i++)
            {
                TimeStamp[i] = timeStamp[i];
                AzEncoderRaw[0, i] = azEncoderRaw1[i];
                AzEncoderRaw[1, i] = azEncoderRaw2[i];
                AzEncoderRaw[2, i] = azEncoderRaw3[i];
                AzEncoderRaw[3, i] = azEncoderRaw4[i];
                AzEncoderAct[i] = azEncoderAct[i];
                AzEncoderCmd[i] = azEncoderCmd[i];
                ElEncoderRaw[0, i] = elEncoderRaw1[i];
                ElEncoderRaw[1, i] = elEncoderRaw2[i];
                ElEncoderRaw[2, i] = elEncoderRaw3[i];
                ElEncoderRaw[3, i] = elEncoderRaw4[i];
                ElEncoderAct[i] = elEncoderAct[i];
                ElEncoderCmd[i] = elEncoderCmd[i];
                FsEncoderRaw[i] = fsEncoderRaw[i];
                FsEncoderAct[i] = fsEncoderAct[i];
                FsEncoderCmd[i] = fsEncoderCmd[i];
            }
        }
        #endregion
    }
}
