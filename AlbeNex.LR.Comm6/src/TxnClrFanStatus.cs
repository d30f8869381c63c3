using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;

namespace AlbeNex.LR.Comm6
{
    /// <summary>
    /// Fan (and sensor power) state. Mask names the fans the message speaks about; Status holds
    /// whether each of those fans is on. A fan outside the mask is left as it is.
    /// </summary>
    internal class TxnClrFanStatus : Txn, ITxnClrFanStatus
    {
        public TxnClrFanStatus() : this(ClrCode.ClrGetFanStatus)
        {
        }

        public TxnClrFanStatus(ClrCode code)
        {
            ClrCode = code;
        }

        public SystemFan Mask { get; set; }

        public SystemFan Status { get; set; }

        /// <summary>
        /// true/false for a fan in the mask, null for a fan the message does not name. Setting
        /// null takes the fan out of the mask.
        /// </summary>
        public bool? this[SystemFan fan]
        {
            get
            {
                if ((Mask & fan) != fan)
                    return null;
                return (Status & fan) == fan;
            }
            set
            {
                if (value == null)
                {
                    Mask &= ~fan;
                    Status &= ~fan;
                    return;
                }
                Mask |= fan;
                if (value.Value)
                    Status |= fan;
                else
                    Status &= ~fan;
            }
        }

        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackEnum((int)Mask);
            bp.PackEnum((int)Status);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            Mask = (SystemFan)bu.UnpackEnum();
            Status = (SystemFan)bu.UnpackEnum();
        }
    }
}
