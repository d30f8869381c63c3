/*
 * Single-axis home command transaction: the constructor maps an AxisType to its wire number and
 * sets CLR_HOME_AXIS, and that number is packed and unpacked as a 32-bit unsigned value in the
 * main data.
 */
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;

#pragma warning disable 0108, 0114



namespace AlbeNex.LR.Comm6
{
    internal class TxnClrHomeAxis : Txn, ITxnClrHomeAxis
    {
        #region Constructor

        public TxnClrHomeAxis(AxisType axis)
        {
            _axis = ConvertAxisTypeToAxis(axis);
            ClrCode = ClrCode.CLR_HOME_AXIS;
        }
        #endregion

        #region ITxnClrHomeAxis Members

        /// <summary>
        /// Holds the raw wire number, not an AxisType, so values above 2 that are set or unpacked
        /// are kept unchanged.
        /// </summary>
        public uint Axis
        {
            get { return _axis; }
            set { _axis = value; }
        }
        uint _axis;

        /// <summary>
        /// Wire numbering is Y as 0, Z as 1 and X as 2; any other axis becomes 0, the same as Y.
        /// </summary>
        private uint ConvertAxisTypeToAxis(AlbeNex.LR.Core.AxisType axis)
        {
            switch (axis)
            {
                case AxisType.AXIS_Y:
                    return 0u;
                case AxisType.AXIS_Z:
                    return 1u;
                case AxisType.AXIS_X:
                    return 2u;
                default:
                    return 0u;
            }
        }

        /// <summary>
        /// Inverse of ConvertAxisTypeToAxis; numbers other than 0, 1 and 2 map to AXIS_Y.
        /// </summary>
        private AxisType ConvertAxisToAxisType(uint axis)
        {
            switch (axis)
            {
                case 0u:
                    return AxisType.AXIS_Y;
                case 1u:
                    return AxisType.AXIS_Z;
                case 2u:
                    return AxisType.AXIS_X;
                default:
                    return AxisType.AXIS_Y;
            }
        }
        #endregion

        #region Constants

        private const int c_nBinarySize = 4;

        #endregion

        #region Txn Overrides
        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackUInt(Axis);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            Axis = bu.UnpackUInt();
        }
        #endregion
    }
}
