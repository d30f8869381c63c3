/*
 * Doppler acceleration measurement transaction: it extends TxnClrMeasure, whose main data is
 * packed first, and appends the window size and stream flags; both constructors call Init and then
 * set CLR_MEASURE_DOPPLER_ACCELERATION and the MV300 target type.
 */
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;


namespace AlbeNex.LR.Comm6
{
    internal class TxnClrMeasureDopplerAcceleration : TxnClrMeasure, ITxnClrMeasureDopplerAcceleration
    {
        #region Constructors

        public TxnClrMeasureDopplerAcceleration()
        {
            Init();
            WindowSize = 1024;
            // Only this constructor sets default flags; the windowSize overload leaves StreamFlags
            // at the enum's zero value.
            StreamFlags = DopplerAccelerationStreamFlags.MEASURE | DopplerAccelerationStreamFlags.IPVEL | DopplerAccelerationStreamFlags.SPEED;
            ClrCode = ClrCode.CLR_MEASURE_DOPPLER_ACCELERATION;
            TargetType = TargetType.TARGETTYPE_MV300;
        }

        public TxnClrMeasureDopplerAcceleration(uint windowSize)
        {
            Init();
            WindowSize = windowSize;
            ClrCode = ClrCode.CLR_MEASURE_DOPPLER_ACCELERATION;
            TargetType = TargetType.TARGETTYPE_MV300;
        }
        #endregion

        #region ITxnClrMeasureDopplerAcceleration Members

        public uint WindowSize { get; private set; }
        public DopplerAccelerationStreamFlags StreamFlags { get; set; }
        #endregion

        #region Txn Overrides

        internal override void PackMainData(IBytePacker bp)
        {
            base.PackMainData(bp);
            bp.PackUInt(WindowSize);
            bp.PackEnum((int)StreamFlags);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            // Must mirror PackMainData: base fields, then window size, then flags.
            base.UnpackMainData(bu);
            WindowSize = bu.UnpackUInt();
            StreamFlags = (DopplerAccelerationStreamFlags)bu.UnpackEnum();
        }
        #endregion
    }
}
