using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;

namespace AlbeNex.LR.Comm6
{
    /// <summary>
    /// A block of streamed encoder positions. The main block holds the sample count and the number
    /// of raw read heads per angular axis; the auxiliary block holds, array after array: time
    /// stamps (two 32-bit halves, low first), azimuth raw/actual/commanded, elevation
    /// raw/actual/commanded and focus stage raw/actual/commanded counts.
    /// </summary>
    internal class TxnClrPositionStream : Txn, ITxnClrPositionStream
    {
        private int _size;
        private int _heads;

        public TxnClrPositionStream()
        {
            ClrCode = ClrCode.ClrPositionStream;
            Allocate(0, 0);
        }


        private void Allocate(int size, int heads)
        {
            _size = size;
            _heads = heads;
            TimeStamp = new long[size];
            AzEncoderRaw = new int[size, heads];
            AzEncoderAct = new int[size];
            AzEncoderCmd = new int[size];
            ElEncoderRaw = new int[size, heads];
            ElEncoderAct = new int[size];
            ElEncoderCmd = new int[size];
            FsEncoderRaw = new int[size];
            FsEncoderAct = new int[size];
            FsEncoderCmd = new int[size];
        }

        public int Size { get { return _size; } }
        public long[] TimeStamp { get; private set; }
        public int[,] AzEncoderRaw { get; private set; }
        public int[] AzEncoderAct { get; private set; }
        public int[] AzEncoderCmd { get; private set; }
        public int[,] ElEncoderRaw { get; private set; }
        public int[] ElEncoderAct { get; private set; }
        public int[] ElEncoderCmd { get; private set; }
        public int[] FsEncoderRaw { get; private set; }
        public int[] FsEncoderAct { get; private set; }
        public int[] FsEncoderCmd { get; private set; }

        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackInt(_size);
            bp.PackInt(_heads);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            int size = bu.UnpackInt();
            int heads = bu.UnpackInt();
            Allocate(size, heads);
        }

        // time stamps take two ints, raw axes _heads ints each, the seven other arrays one int
        internal override int AuxDataSize { get { return _size * (2 + 2 * _heads + 7) * 4; } }

        internal override void PackAuxData(IBytePacker bp)
        {
            for (int i = 0; i < _size; i++)
            {
                bp.PackUInt((uint)(TimeStamp[i] & 0xffffffffL));
                bp.PackUInt((uint)((ulong)TimeStamp[i] >> 32));
            }
            PackRaw(bp, AzEncoderRaw); PackAll(bp, AzEncoderAct); PackAll(bp, AzEncoderCmd);
            PackRaw(bp, ElEncoderRaw); PackAll(bp, ElEncoderAct); PackAll(bp, ElEncoderCmd);
            PackAll(bp, FsEncoderRaw); PackAll(bp, FsEncoderAct); PackAll(bp, FsEncoderCmd);
        }

        internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
        {
            for (int i = 0; i < _size; i++)
            {
                ulong lo = bu.UnpackUInt();
                ulong hi = bu.UnpackUInt();
                TimeStamp[i] = (long)(lo | (hi << 32));
            }
            UnpackRaw(bu, AzEncoderRaw); UnpackAll(bu, AzEncoderAct); UnpackAll(bu, AzEncoderCmd);
            UnpackRaw(bu, ElEncoderRaw); UnpackAll(bu, ElEncoderAct); UnpackAll(bu, ElEncoderCmd);
            UnpackAll(bu, FsEncoderRaw); UnpackAll(bu, FsEncoderAct); UnpackAll(bu, FsEncoderCmd);
        }

        private void PackRaw(IBytePacker bp, int[,] raw)
        {
            for (int i = 0; i < _size; i++)
                for (int h = 0; h < _heads; h++)
                    bp.PackInt(raw[i, h]);
        }

        private static void PackAll(IBytePacker bp, int[] values)
        {
            foreach (int v in values)
                bp.PackInt(v);
        }

        private void UnpackRaw(IByteUnpacker bu, int[,] raw)
        {
            for (int i = 0; i < _size; i++)
                for (int h = 0; h < _heads; h++)
                    raw[i, h] = bu.UnpackInt();
        }

        private static void UnpackAll(IByteUnpacker bu, int[] values)
        {
            for (int i = 0; i < values.Length; i++)
                values[i] = bu.UnpackInt();
        }
    }
}
