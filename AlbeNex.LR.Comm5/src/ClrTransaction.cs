/*
 * Frames a transaction as a 144-byte header followed by variable aux bytes, and parses such a
 * frame back into an existing transaction. The first int is a status word: bit 31 marks failure
 * and the low 16 bits hold the ClrCode. The second int is the transaction id. ToBytes and
 * FromBytes walk the same layout in the same order.
 */
using System.IO;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core5;

namespace AlbeNex.LR.Comm5
{
    internal class ClrTransaction
     : IBinaryMsg
    {
        /// <summary>
        /// Layout: 4 bytes of HR, 4 of id, 128 of padded main data, the aux size int and 4 pad
        /// bytes (8 + 128 + 4 + 4 = 144).
        /// </summary>
        public const int c_nBinarySize = 144;
        public const int c_nOffsetAuxByteSize = 136;
        public const int c_nOffsetHresult = 0;
        public const int c_nOffsetTransId = 4;
        public const int c_nOffsetData = 8;

        public ClrTransaction()
        {
            Success = true;
        }

        public ClrTransaction(ITxn txn)
        {
            Success = true;
            Transaction = txn;
        }

        /// <summary>
        /// txn must be a Txn, because FromBytes casts it. HR, and so Success, comes from the buffer
        /// and is not preset.
        /// </summary>
        public ClrTransaction(ITxn txn, byte[] buffer)
        {
            _txn = txn;
            FromBytes(buffer);
        }

        #region ClrTransaction interface

        public virtual int MsgSize
        {
            // Example: a transaction with 20 aux bytes gives a message of 164 bytes.
            get { return c_nBinarySize + ((Txn)Transaction).AuxDataSize; }
        }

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

        public int HR
        {
            get { return _nHresult; }
            set { _nHresult = value; }
        }

        public static ClrCode ClrCodeFromHresult(int hresult)
        {
            // Keeps only the low 16 bits; for example 0x80000005 yields code 5.
            return (ClrCode)(0xFFFF & hresult);
        }

        public static bool SuccessFromHresult(int hresult)
        {
            // The arithmetic shift gives -1 when bit 31 is set, so only non-negative words count
            // as success.
            bool b = ((hresult >> 31) == 0); // success if not an error
            return b;
        }

        public ClrCode ClrCode
        {
            get { return ClrCodeFromHresult(_nHresult); }
            // Replaces only the low 16 bits and keeps the error bit and bits 16 to 30.
            internal set { _nHresult = (_nHresult & ~0xFFFF) | (int)value; }
        }

        public bool Success
        {
            get
            {
                bool b = ((_nHresult >> 31) == 0); // success if not an error
                return b;
            }

            internal set
            {
                if (value)
                {
                    // Clears only bit 31, so the code bits stay.
                    _nHresult &= int.MaxValue;
                }
                else
                {
                    _nHresult |= int.MinValue;
                }
            }
        }

        public int TransID
        {
            get { return _nTransID; }
            internal set { _nTransID = value; }
        }

        // ========================================

        public virtual byte[] ToBytes()
        {
            // Remember: OBEY mandatory pad (0x00) bytes
            IBytePacker bp = new BytePacker(MsgSize);
            // The header is rebuilt from Transaction on every call, so the sent word never carries
            // the error bit and always matches the transaction's code and id.
            Success = true;
            ClrCode = Transaction.ClrCode;
            TransID = Transaction.Id;
            bp.PackInt(HR);
            bp.PackInt(TransID);
            int nCoordinate = bp.Location;
            Txn txn = Transaction as Txn;
            txn.PackMainData(bp);
            const int c_nPadTo = 128;
            // Pads the main data to 128 bytes past offset 8, so the aux size always lands at
            // offset 136.
            bp.PackZeros((nCoordinate + c_nPadTo) - bp.Location);
            bp.PackInt(txn.AuxDataSize);
            const int c_nPadSize = 4;
            bp.PackZeros(c_nPadSize);
            txn.PackAuxData(bp);
            return bp.Bytes();
        }

        public virtual void FromBytes(byte[] bytes)
        {
            Txn txn = Transaction as Txn;
            IByteUnpacker bu = new ByteUnpacker(bytes);
            HR = bu.UnpackInt();
            TransID = bu.UnpackInt();
            // Copies the header into the transaction before its main data is parsed.
            txn.Id = TransID;
            txn.Success = Success;
            txn.ClrCode = ClrCode;
            int nCoordinate = bu.Location;
            ((Txn)Transaction).UnpackMainData(bu);
            const int c_nPadTo = 128;
            bu.UnpackZeros((nCoordinate + c_nPadTo) - bu.Location);
            int nAuxByteSize = bu.UnpackInt();
            const int c_nPadSize = 4;
            bu.UnpackZeros(c_nPadSize);
            // Rejects a negative size, or one larger than the bytes left after the header, before
            // any aux data is read.
            if (nAuxByteSize < 0 || nAuxByteSize > bytes.Length - bu.Location)
            {
                throw new InvalidDataException("Aux data size " + nAuxByteSize + " does not match the message length.");
            }
            ((Txn)Transaction).UnpackAuxData(bu, nAuxByteSize);
            bu.Close();
        }

        #endregion ClrTransaction interface

        #region members

        private ITxn _txn;
        private int _nHresult;
        private int _nTransID;

        #endregion members
    }
}
