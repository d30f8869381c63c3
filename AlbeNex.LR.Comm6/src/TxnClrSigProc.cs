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
    /// Signal processing settings command from CLR
    /// </summary>
    internal class TxnClrSigProc : Txn, ITxnClrSigProc
    {
        // members
        private const int c_nBinarySize = 112;
        double _Sig1MixingFreq;
        double _RefMixingFreq;
        double _Sig2MixingFreq;
        SignalSource _Sig1Source;
        SignalSource _RefSource;
        SignalSource _Sig2Source;
        /// <summary>
        /// The unsigned counts and sizes are packed as UInt values rather than signed ints.
        /// </summary>
        UInt32 _Stacking;
        UInt32 _Decimation;
        /// <summary>
        /// The flags in this message go out as 4-byte BOOL values, not 1-byte bools.
        /// </summary>
        bool _CalculateVLO;
        bool _DoAlternateLO;
        bool _CalculateAltVLO;
        SignalType _PrimarySignal;
        SignalType _PrimaryRef;
        SignalType _AltSignal;
        SignalType _AltRef;
        UInt32 _FFTSize;
        WindowType _WindowType;
        UInt32 _Averaging;
        Interpolation _Interpolation;
        bool _Doppler;
        bool _Set;
        UInt32 _Debug;
        UInt32 _OpParms;
        bool _SwitchEnabled;
        bool _FarLosActive;

        // constructor
        public TxnClrSigProc()
        {
            ClrCode = ClrCode.SigProc;
        }

        public double Sig1MixingFreq
        {
            get { return _Sig1MixingFreq; }
            set { _Sig1MixingFreq = value; }
        }
        public double RefMixingFreq
        {
            get { return _RefMixingFreq; }
            set { _RefMixingFreq = value; }
        }
        public double Sig2MixingFreq
        {
            get { return _Sig2MixingFreq; }
            set { _Sig2MixingFreq = value; }
        }
        public SignalSource Sig1Source
        {
            get { return _Sig1Source; }
            set { _Sig1Source = value; }
        }
        public SignalSource RefSource
        {
            get { return _RefSource; }
            set { _RefSource = value; }
        }
        public SignalSource Sig2Source
        {
            get { return _Sig2Source; }
            set { _Sig2Source = value; }
        }
        public UInt32 Stacking
        {
            get { return _Stacking; }
            set { _Stacking = value; }
        }
        public UInt32 Decimation
        {
            get { return _Decimation; }
            set { _Decimation = value; }
        }
        public bool CalculateVLO
        {
            get { return _CalculateVLO; }
            set { _CalculateVLO = value; }
        }
        public bool DoAlternateLO
        {
            get { return _DoAlternateLO; }
            set { _DoAlternateLO = value; }
        }
        public bool CalculateAltVLO
        {
            get { return _CalculateAltVLO; }
            set { _CalculateAltVLO = value; }
        }
        public SignalType PrimarySignal
        {
            get { return _PrimarySignal; }
            set { _PrimarySignal = value; }
        }
        public SignalType PrimaryRef
        {
            get { return _PrimaryRef; }
            set { _PrimaryRef = value; }
        }
        public SignalType AltSignal
        {
            get { return _AltSignal; }
            set { _AltSignal = value; }
        }
        public SignalType AltRef
        {
            get { return _AltRef; }
            set { _AltRef = value; }
        }
        public UInt32 FFTSize
        {
            get { return _FFTSize; }
            set { _FFTSize = value; }
        }
        public WindowType WindowType
        {
            get { return _WindowType; }
            set { _WindowType = value; }
        }
        public UInt32 Averaging
        {
            get { return _Averaging; }
            set { _Averaging = value; }
        }
        public Interpolation Interpolation
        {
            get { return _Interpolation; }
            set { _Interpolation = value; }
        }
        public bool Doppler
        {
            get { return _Doppler; }
            set { _Doppler = value; }
        }
        public bool Set
        {
            get { return _Set; }
            set { _Set = value; }
        }
        public UInt32 Debug
        {
            get { return _Debug; }
            set { _Debug = value; }
        }
        public UInt32 OpParms
        {
            get { return _OpParms; }
            set { _OpParms = value; }
        }
        public bool SwitchEnabled
        {
            get { return _SwitchEnabled; }
            set { _SwitchEnabled = value; }
        }

        public bool FarLosActive
        {
            get { return _FarLosActive; }
            set { _FarLosActive = value; }
        }

        /// <summary>
        /// Three doubles come first, then the sources, counts, flags and signal types interleaved.
        /// Reordering a line shifts every later field on the wire.
        /// </summary>
        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackDouble(Sig1MixingFreq);
            bp.PackDouble(RefMixingFreq);
            bp.PackDouble(Sig2MixingFreq);
            bp.PackEnum((int)Sig1Source);
            bp.PackEnum((int)RefSource);
            bp.PackEnum((int)Sig2Source);
            bp.PackUInt(Stacking);
            bp.PackUInt(Decimation);
            bp.PackBOOL(CalculateVLO);
            bp.PackBOOL(DoAlternateLO);
            bp.PackBOOL(CalculateAltVLO);
            bp.PackEnum((int)PrimarySignal);
            bp.PackEnum((int)PrimaryRef);
            bp.PackEnum((int)AltSignal);
            bp.PackEnum((int)AltRef);
            bp.PackUInt(FFTSize);
            bp.PackEnum((int)WindowType);
            bp.PackUInt(Averaging);
            bp.PackEnum((int)Interpolation);
            bp.PackBOOL(Doppler);
            bp.PackBOOL(Set);
            bp.PackUInt(Debug);
            bp.PackUInt(OpParms);
            bp.PackBOOL(SwitchEnabled);
            bp.PackBOOL(FarLosActive);
        }
        /// <summary>
        /// Mirrors PackMainData exactly, BOOL for BOOL and UInt for UInt, so a round trip restores
        /// every field.
        /// </summary>
        internal override void UnpackMainData(IByteUnpacker bu)
        {
            Sig1MixingFreq = bu.UnpackDouble();
            RefMixingFreq = bu.UnpackDouble();
            Sig2MixingFreq = bu.UnpackDouble();
            Sig1Source = (SignalSource)bu.UnpackEnum();
            RefSource = (SignalSource)bu.UnpackEnum();
            Sig2Source = (SignalSource)bu.UnpackEnum();
            Stacking = bu.UnpackUInt();
            Decimation = bu.UnpackUInt();
            CalculateVLO = bu.UnpackBOOL();
            DoAlternateLO = bu.UnpackBOOL();
            CalculateAltVLO = bu.UnpackBOOL();
            PrimarySignal = (SignalType)bu.UnpackEnum();
            PrimaryRef = (SignalType)bu.UnpackEnum();
            AltSignal = (SignalType)bu.UnpackEnum();
            AltRef = (SignalType)bu.UnpackEnum();
            FFTSize = bu.UnpackUInt();
            WindowType = (WindowType)bu.UnpackEnum();
            Averaging = bu.UnpackUInt();
            Interpolation = (Interpolation)bu.UnpackEnum();
            Doppler = bu.UnpackBOOL();
            Set = bu.UnpackBOOL();
            Debug = bu.UnpackUInt();
            OpParms = bu.UnpackUInt();
            SwitchEnabled = bu.UnpackBOOL();
            FarLosActive = bu.UnpackBOOL();
        }
    }
}
