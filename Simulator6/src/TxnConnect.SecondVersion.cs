/*
 * The connect transaction the simulator sends to each newly connected client. It carries only the
 * host type, Sim unless changed, packed as one int-sized enum.
 */
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.Math;
using AlbeNex.LR.Comm6;

namespace Simulator6
{
   #region Client In Transactions

   #region TxnConnect
   internal class TxnConnect : Txn, global::Simulator.ITxnConnect
   {
      private HostType _hostType = HostType.Sim;
      public HostType HostType { get { return this._hostType; } set { this._hostType = value; } }

      private const int c_nBinarySize = sizeof(int);

      public TxnConnect()
      {
         ClrCode = ClrCode.Connect;
      }

      internal override void PackMainData(IBytePacker bp)
      {
         bp.PackEnum((int)this.HostType);
      }

      /// <summary>
      /// Nothing is read back, so inbound connect data is ignored.
      /// </summary>
      internal override void UnpackMainData(IByteUnpacker bu)
      {

      }
   }
   #endregion
   #endregion
}
