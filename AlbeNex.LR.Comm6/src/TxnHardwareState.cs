using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;

namespace AlbeNex.LR.Comm6
{
    /// <summary>
    /// Hardware state of the instrument (reply to ClrGetHardwareState and the asynchronous update).
    /// The state goes out as one 32-bit value.
    /// </summary>
    internal class TxnHardwareState : Txn, ITxnHardwareState
    {
        public TxnHardwareState()
        {
            ClrCode = ClrCode.ClrGetHardwareState;
        }

        public HardwareState State { get; set; }

        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackEnum((int)State);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            State = (HardwareState)bu.UnpackEnum();
        }
    }
}
