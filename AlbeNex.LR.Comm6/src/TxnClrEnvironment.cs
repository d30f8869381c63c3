using System;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;

#if COMM5
namespace AlbeNex.LR.Comm5
#else
namespace AlbeNex.LR.Comm6
#endif
{
    /// <summary>
    /// CLR Environmental data command
    ///  This command reports the state of the latest process data.
    /// </summary>
    internal class TxnClrEnvironment : Txn, ITxnClrEnvironment, ITxnClrEnvironmentMV300
    {
        // members
        const int c_nBinarySize = 4;    // optional aux data size

        /// <summary>
        /// Sixteen doubles always go in the main block, so its size is fixed at 128 bytes. Only 0
        /// to 14 have named properties, but slot 15 is still sent.
        /// </summary>
        double[] _arrVals = new double[16];
        /// <summary>
        /// Null means the hygro flag is absent, and then no aux data is sent.
        /// </summary>
        bool? _bHygroValid = null;

        // construction
        public TxnClrEnvironment()
        { }
        /// <summary>
        /// Copies at most 16 values; a shorter source leaves the rest zero because of the clear.
        /// </summary>
        public TxnClrEnvironment(TxnClrEnvironmentGeneric other)
        {
            Array.Clear(_arrVals, 0, _arrVals.Length);
            double[] arrEnvGeneric = other.GetEnvironmentDataArray();
            Array.Copy(arrEnvGeneric, _arrVals, Math.Min(_arrVals.Length, arrEnvGeneric.Length));
            return;
        }


        public bool? HygroClipValid
        {
            get { return _bHygroValid; }
            set { _bHygroValid = value; }
        }

        public double AirPressure
        {
            get { return _arrVals[0]; }
            set { _arrVals[0] = value; }
        }

        public double TemperatureAir
        {
            get { return _arrVals[1]; }
            set { _arrVals[1] = value; }
        }

        public double TemperatureHead
        {
            get { return _arrVals[2]; }
            set { _arrVals[2] = value; }
        }

        public double TemperatureLOOven
        {
            get { return _arrVals[3]; }
            set { _arrVals[3] = value; }
        }

        public double Humidity
        {
            get { return _arrVals[4]; }
            set { _arrVals[4] = value; }
        }

        public double InclinationPitch
        {
            get { return _arrVals[5]; }
            set { _arrVals[5] = value; }
        }

        public double InclinationRoll
        {
            get { return _arrVals[6]; }
            set { _arrVals[6] = value; }
        }

        public double TemperatureOuterOven
        {
            get { return _arrVals[7]; }
            set { _arrVals[7] = value; }
        }

        public double IRLaserPD
        {
            get { return _arrVals[8]; }
            set { _arrVals[8] = value; }
        }

        public double FiberLaserCurrent
        {
            get { return _arrVals[9]; }
            set { _arrVals[9] = value; }
        }

        public double IRLaserCurrent
        {
            get { return _arrVals[10]; }
            set { _arrVals[10] = value; }
        }

        public double IRLaserTEC
        {
            get { return _arrVals[11]; }
            set { _arrVals[11] = value; }
        }

        public double InnerOvenTEC
        {
            get { return _arrVals[12]; }
            set { _arrVals[12] = value; }
        }

        public double OuterOvenTEC
        {
            get { return _arrVals[13]; }
            set { _arrVals[13] = value; }
        }

        public double FiberLaserPD
        {
            get { return _arrVals[14]; }
            set { _arrVals[14] = value; }
        }

        public double[] GetEnvironmentDataArray()
        {
            double[] arrRval = new double[_arrVals.Length];
            _arrVals.CopyTo(arrRval, 0);

            return arrRval;
        }

        internal override void PackMainData(IBytePacker bp)
        {
            for (int i = 0; i < _arrVals.Length; i++)
                bp.PackDouble(_arrVals[i]);
        }
        internal override void UnpackMainData(IByteUnpacker bu)
        {
            for (int i = 0; i < _arrVals.Length; i++)
                _arrVals[i] = bu.UnpackDouble();
        }

        internal override int AuxDataSize
        {
            get
            {
                // The flag is sent as a 4-byte BOOL whenever it is set.
                if (_bHygroValid != null)
                    return c_nBinarySize;
                else
                    return 0;
            }
        }
        internal override void PackAuxData(IBytePacker bp)
        {
            base.PackAuxData(bp);
            if (_bHygroValid == true)
                bp.PackBOOL(true);
            else if (_bHygroValid == false)
                bp.PackBOOL(false);
        }
        /// <summary>
        /// Accepts either a 1-byte bool or a 4-byte BOOL. Any other size leaves the previous flag
        /// untouched.
        /// </summary>
        internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
        {
            if (nAuxSize == 0)
                _bHygroValid = null;
            else if (nAuxSize == 1)
                _bHygroValid = bu.UnpackBool();
            else if (nAuxSize == 4)
                _bHygroValid = bu.UnpackBOOL();
        }
    }
}
