using System.Runtime.ConstrainedExecution;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm.InspectionPlan;
using AlbeNex.LR.Comm.ResultElements;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;


namespace Simulator6
{
    /// <summary>
    /// Connect handshake transaction built on the <see cref="Txn"/>
    /// implementation from <c>Comm6</c>.  Its payload carries the host type
    /// as a single 32-bit value.
    /// </summary>
    internal class TxnConnect : Txn, global::Simulator.ITxnConnect
    {
        const int c_nBinarySize = 4; // 32 Bits

        public HostType HostType { get { return _hostType; } set { _hostType = value; } }
        /// <summary>
        /// A connect packed without setting HostType sends e_Hexapod.
        /// </summary>
        private HostType _hostType = HostType.e_Hexapod;

        /// <summary>
        /// Ctor for <see cref="TxnConnect"/>.
        /// </summary>
        public TxnConnect() : base()
        {
            // Sets the code that identifies this transaction as the connect message.
            ClrCode = ClrCode.TxnConnect;
        }

        /// <summary>
        /// Packs this transaction's payload into the specified packer.  The
        /// payload for <see cref="TxnConnect"/> comprises a single 32‑bit integer
        /// holding the host type.
        /// </summary>
        /// <param name="bp">The packer to add our data to.</param>
        internal override void PackMainData(IBytePacker bp)
        {
            // The enum is cast to int so the host type always goes out as one 32-bit value,
            // matching the payload size. The reply carries nothing back, so this value is never
            // read in.
            bp.PackEnum((int)HostType);
        }

        /// <summary>
        /// Unpacks the packaged data - the counterpart to
        /// <see cref="PackMainData(IBytePacker)" />.  Nothing is read.
        /// </summary>
        /// <param name="bu">The byte unpacker. It is not used.</param>
        internal override void UnpackMainData(IByteUnpacker bu)
        {

        }
    }

}
