using System;

using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
#if COMM5
using AlbeNex.LR.Core5;
#else
using AlbeNex.LR.Core6;
#endif

#if COMM5
namespace AlbeNex.LR.Comm5
#else
namespace AlbeNex.LR.Comm6
#endif
{
    /// <summary>
    /// Focus stage state: limits, current position, an optional range to focus at, laser type and
    /// status flags.
    /// </summary>
    class TxnClrFocusStage : Txn, ITxnClrFocusStage
    {
        /// <summary>
        /// The value of 31 assumes 4-byte ints and enums, 1-byte BOOLs and an 8-byte double: 3*4 +
        /// 1 + 8 + 4 + 3*1 = 28, so the packer's BOOL size decides whether the layout matches.
        /// </summary>
        private const int c_nBinarySize = 31;

        private int _nMinFocus;
        private int _nMaxFocus;
        private int _nCurrentFocus;
        private bool _bUseRange;
        private double _dRange;
        private LaserType _laserType;
        private bool _bFocusStalled;
        private bool _bIsHomed;
        private bool _bMoveFocusStage;

        public TxnClrFocusStage() { }
        public TxnClrFocusStage(ClrCode code) { this.ClrCode = code; }

        public int MinFocus { get { return _nMinFocus; } set { _nMinFocus = value; } }
        public int MaxFocus { get { return _nMaxFocus; } set { _nMaxFocus = value; } }
        public int CurrentFocus { get { return _nCurrentFocus; } set { _nCurrentFocus = value; } }
        public bool UseRange { get { return _bUseRange; } set { _bUseRange = value; } }
        public double Range { get { return _dRange; } set { _dRange = value; } }
        public LaserType LaserType { get { return _laserType; } set { _laserType = value; } }
        public bool FocusStalled { get { return _bFocusStalled; } set { _bFocusStalled = value; } }
        public bool IsHomed { get { return _bIsHomed; } set { _bIsHomed = value; } }
        public bool MoveFocusStage { get { return _bMoveFocusStage; } set { _bMoveFocusStage = value; } }

        /// <summary>
        /// The receiver reads these fields by position, so keep this order in step with
        /// UnpackMainData.
        /// </summary>
        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackInt(MinFocus);
            bp.PackInt(MaxFocus);
            bp.PackInt(CurrentFocus);
            bp.PackBOOL(UseRange);
            bp.PackDouble(Range);
            bp.PackEnum((int)LaserType);
            bp.PackBOOL(FocusStalled);
            bp.PackBOOL(IsHomed);
            bp.PackBOOL(MoveFocusStage);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            MinFocus = bu.UnpackInt();
            MaxFocus = bu.UnpackInt();
            CurrentFocus = bu.UnpackInt();
            UseRange = bu.UnpackBOOL();
            Range = bu.UnpackDouble();
            LaserType = (LaserType)bu.UnpackEnum();
            FocusStalled = bu.UnpackBOOL();
            IsHomed = bu.UnpackBOOL();
            MoveFocusStage = bu.UnpackBOOL();
        }
    }
}
