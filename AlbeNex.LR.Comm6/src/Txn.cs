/*
 * Base for transactions that turn their fields into bytes and back. Subclasses supply PackMainData
 * and UnpackMainData, and can add an extra data block through AuxDataSize, PackAuxData and
 * UnpackAuxData. Clone and IsDataEqual both work by packing, so Success, Id and ClrCode, which are
 * never packed here, are not copied by Clone and not compared by IsDataEqual.
 */
using System;

using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;

namespace AlbeNex.LR.Comm6
{
    abstract class Txn : ITxn, ICloneable
    {
        private bool _success = true;
        private int _transId;
        private ClrCode _code = ClrCode.Nil;

        /// <summary>
        /// Starting size of each main data packer; Clone and IsDataEqual both use it.
        /// </summary>
        internal const int c_nBinaryDataSize = 128;

        internal abstract void PackMainData(IBytePacker bp);
        internal abstract void UnpackMainData(IByteUnpacker bu);

        public bool Success
        {
            get { return this._success; }
            set { this._success = value; }
        }
        public int Id { get { return _transId; } set { _transId = value; } }
        public ClrCode ClrCode { get { return _code; } set { _code = value; } }

        internal virtual void PackAuxData(IBytePacker bp) { }
        /// <summary>
        /// Zero means there is no extra block, and Clone and IsDataEqual then skip every aux step.
        /// </summary>
        internal virtual int AuxDataSize { get { return 0; } }
        internal virtual void UnpackAuxData(IByteUnpacker bu, int nAuxSize) { }

        #region ICloneable Members
        public object Clone()
        {
            IBytePacker bp = new BytePacker(c_nBinaryDataSize);
            PackMainData(bp);
            IBytePacker axbp = null;

            if (AuxDataSize > 0)
            {
                axbp = new BytePacker(AuxDataSize);
                this.PackAuxData(axbp);
            }

            // Needs a public parameterless constructor on the runtime type. The clone's ClrCode
            // and Id are whatever that constructor sets, not this object's values.
            Txn clone = (Txn)Activator.CreateInstance(this.GetType());
            clone.UnpackMainData(new ByteUnpacker(bp.Bytes()));

            if (AuxDataSize > 0)
                clone.UnpackAuxData(new ByteUnpacker(axbp.Bytes()), AuxDataSize);
            return clone;
        }
        #endregion

        public bool IsDataEqual(ITxn other)
        {
            Txn txn = other as Txn;

            if (txn == null)
                return false;
            // Differing aux sizes return false before any bytes are packed. Equal sizes also let
            // the aux loop below index both arrays with a single bound.
            if (this.AuxDataSize != txn.AuxDataSize)
                return false;

            IBytePacker bp = new BytePacker(c_nBinaryDataSize);
            PackMainData(bp);
            IBytePacker bp2 = new BytePacker(c_nBinaryDataSize);
            txn.PackMainData(bp2);

            byte[] b = bp.Bytes();
            byte[] b2 = bp2.Bytes();

            if (b.Length != b2.Length)
                return false;

            for (int i = 0; i < b.Length; i++)
                if (b[i] != b2[i])
                    return false;

            if (AuxDataSize > 0)
            {
                IBytePacker axbp1 = new BytePacker(AuxDataSize);
                IBytePacker axbp2 = new BytePacker(AuxDataSize);
                this.PackAuxData(axbp1); txn.PackAuxData(axbp2);
                byte[] ax1 = axbp1.Bytes();
                byte[] ax2 = axbp2.Bytes();
                for (int i = 0; i < ax1.Length; i++)
                    if (ax1[i] != ax2[i])
                        return false;
            }
            return true;
        }
    }
}
