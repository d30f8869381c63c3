using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;

#if COMM5
namespace AlbeNex.LR.Comm5
#else
namespace AlbeNex.LR.Comm6
#endif
{
    /// <summary>
    /// Switches the motor amplifier of one axis on or off. The body is an enum followed by a bool.
    /// </summary>
    internal class TxnClrSetAmp : Txn, ITxnClrSetAmp
    {
        // members
        private const int c_nBinarySize = 5;

        /// <summary>
        /// Defaults to the azimuth axis, so a command that never has Axis set still targets
        /// azimuth.
        /// </summary>
        AxisType _axis = AxisType.Azimuth;
        bool _powerON;

        // constructor
        public TxnClrSetAmp()
        {
            ClrCode = ClrCode.SetAmp;
        }

        public AxisType Axis
        {
            get { return _axis; }
            set { _axis = value; }
        }
        public bool MotorEnabled
        {
            get { return _powerON; }
            set { _powerON = value; }
        }

        internal override void PackMainData(IBytePacker bp)
        {
            // Axis must come first, since UnpackMainData reads the enum before the bool.
            bp.PackEnum((int)Axis);
            bp.PackBool(MotorEnabled);
        }
        internal override void UnpackMainData(IByteUnpacker bu)
        {
            Axis = (AxisType)bu.UnpackEnum();
            MotorEnabled = bu.UnpackBool();
        }
    }
}
