/*
 * Wraps a transaction in a fixed binary frame and converts it to and from bytes. The frame starts
 * with a 4-byte HR word and a 4-byte transaction id. Next comes a 128-byte main-data block that
 * the Txn fills and that is zero-padded. Then come a 4-byte auxiliary size, 4 zero bytes and the
 * auxiliary data. HR holds the ClrCode in its low 16 bits and a failure flag in bit 31, so ClrCode
 * and Success are two views of one int. ToBytes copies code and id from the transaction before
 * packing, and FromBytes copies them into the transaction before it unpacks its own data.
 */
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core6;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Comm6
{
    /// <summary>
    /// CLR Transaction.
    /// </summary>
    internal class ClrTransaction : IBinaryMsg
    {
        /// <summary>
        /// Transaction being packed or filled; MsgSize, ToBytes and FromBytes cast it to Txn.
        /// </summary>
        private ITxn _txn;
        private int _nHresult;
        private int _nTransID;
        public const int c_nOffsetHresult = 0;
        public const int c_nOffsetTransId = 4;
        // byte Auxiliary Data
        public const int c_nOffsetAuxByteSize = 8 + 128;
        // start of packed transaction data
        public const int c_nOffsetData = 8;
        // The length of the binary data for this transaction packet
        public const int c_nBinarySize = c_nOffsetAuxByteSize + 4 + 4;
        public ClrTransaction()
        {
            Success = true;
        }
        public ClrTransaction(ITxn txn)
        {
            // Clears bit 31 so the word reads as success before the transaction's code and id are
            // copied in.
            Success = true;
            Transaction = txn;
            if (txn != null)
            {
                Success = txn.Success;
            }
        }

        public ClrTransaction(ITxn txn, byte[] buffer)
        {
            _txn = txn;
            FromBytes(buffer);
        }



        /// <summary>
        /// Fills txn from buffer as a side effect of the constructor; the wrapper object is
        /// discarded.
        /// </summary>
        public static void FillTxnFromBuffer(ITxn txn, byte[] buffer)
        {
            new ClrTransaction(txn, buffer);
        }

        /// <summary>
        /// Transaction.
        /// </summary>
        public ITxn Transaction
        {
            get { return _txn; }
            set
            {
                _txn = value;
                if (_txn != null)
                {
                    ClrCode = _txn.ClrCode;
                    TransID = _txn.Id;
                }
            }
        }

        /// <summary>
        /// Hresult
        /// </summary>
        public int HR
        {
            get { return _nHresult; }
            set { _nHresult = value; }
        }

        public static ClrCode ClrCodeFromHresult(int hresult)
        {
            return (ClrCode)(hresult & 0xffff);
        }

        public static bool SuccessFromHresult(int hresult)
        {
            // Arithmetic shift gives 0 when bit 31 is clear and -1 when it is set; e.g. 0x80000005
            // gives false with ClrCode 5.
            return (hresult >> 31) == 0;
        }

        public ClrCode ClrCode
        {
            get
            {
                return ClrCodeFromHresult(_nHresult);
            }
            internal set
            {
                // Keeps the upper 16 bits, including the success flag, and replaces the low 16; a
                // code must fit in 16 bits to read back unchanged.
                _nHresult = (_nHresult & (~0xffff)) | (int)value;
            }
        }

        public bool Success
        {
            get
            {
                return SuccessFromHresult(_nHresult);
            }
            internal set
            {
                if (value)
                    _nHresult &= ~(1 << 31);
                else
                    _nHresult |= (1 << 31);
            }
        }

        /// <summary> Transaction ID </summary> 
        public int TransID
        {
            get { return _nTransID; }
            internal set { _nTransID = value; }
        }


        public virtual int MsgSize
        {
            get
            {
                // Fixed 144-byte frame plus the transaction's auxiliary bytes.
                return c_nBinarySize + ((Txn)this.Transaction).AuxDataSize;
            }
        }

        public virtual byte[] ToBytes()
        {
            IBytePacker bytePacker = new BytePacker(MsgSize);

            // Every outgoing message keeps its success flag (a device reply may report failure)
            // and takes its code and id from the transaction.
            ClrCode = Transaction.ClrCode;
            TransID = Transaction.Id;

            bytePacker.PackInt(HR);
            bytePacker.PackInt(TransID);

            // serialize txn
            int beginning = bytePacker.Location;
            Txn txn = Transaction as Txn;
            txn.PackMainData(bytePacker);
            // Pads main data up to offset 136: with the packer starting at 0, beginning is 8, so
            // the count is 136 minus Location; e.g. 100 bytes of main data ends at 108 and adds 28
            // zeros.
            bytePacker.PackZeros((beginning + c_nOffsetAuxByteSize - c_nOffsetData - bytePacker.Location));

            // serialize auxiliary data
            bytePacker.PackInt(txn.AuxDataSize);
            bytePacker.PackZeros(4);
            txn.PackAuxData(bytePacker);

            return bytePacker.Bytes();
        }

        public virtual void FromBytes(byte[] bytes)
        {
            Txn txn = Transaction as Txn;
            IByteUnpacker bu = new ByteUnpacker(bytes);

            HR = bu.UnpackInt();
            TransID = bu.UnpackInt();

            txn.Id = TransID;
            txn.Success = Success;
            txn.ClrCode = ClrCode;

            // deserialize txn
            int beginning = bu.Location;
            txn.UnpackMainData(bu);
            // Skips whatever the transaction left unread of the 128-byte main block, so the aux
            // size is read at offset 136 even when UnpackMainData reads nothing.
            bu.UnpackZeros((beginning + c_nOffsetAuxByteSize - c_nOffsetData - bu.Location));

            // desrialize auxiliary data
            int auxDataSize = bu.UnpackInt();
            bu.UnpackZeros(4);
            txn.UnpackAuxData(bu, auxDataSize);

            bu.Close();
        }
    }
}
