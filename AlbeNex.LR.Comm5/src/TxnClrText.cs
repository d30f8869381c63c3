/*
 * Carries a log action byte and a filename as main data, and raw text bytes as aux data. The
 * length of those bytes becomes the aux size in the ClrTransaction frame. The filename is checked
 * on every set, including during unpacking, so a bad name in a message also fails through
 * MError.Throw.
 */
using System;
using System.Text;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core5;
using System.Diagnostics.CodeAnalysis;

namespace AlbeNex.LR.Comm5
{
    internal class TxnClrText
     : Txn
     , ITxnClrText
    {
        public const int MAX_FILENAME_LENGTH = 99;
        /// <summary>
        /// One action byte plus a filename field one byte longer than the longest name: 1 + (99 +
        /// 1) = 101.
        /// </summary>
        private const int c_nBinarySize = 1 + (MAX_FILENAME_LENGTH + 1);

        public TxnClrText()
        {
        }

        #region ITxnClrText interface

        public TxnClrTextLogAction Action
        {
            get { return _action; }
            set { _action = value; }
        }

        public string Filename
        {
            get { return _filename; }
            set
            {
                // Null and names over 99 characters are rejected; a name of exactly 99 characters
                // fits the 100-byte field.
                if (value == null || value.Length > MAX_FILENAME_LENGTH)
                {
                    MError.Throw("FilenameNullOrTooLong", "length", value == null ? 0 : value.Length, "maxLength", MAX_FILENAME_LENGTH);
                }
                _filename = value;
            }
        }

        public byte[] TextData
        {
            get { return _data; }
            set { _data = value; }
        }

        public string Text
        {
            get
            {
                if (_data == null)
                {
                    return null;
                }
                // The bytes are read as ASCII, so any byte above 127 does not come through as its
                // original value.
                byte[] bytesUnicode = Encoding.Convert(Encoding.ASCII, Encoding.Unicode, _data);
                return new string(Encoding.Unicode.GetChars(bytesUnicode));
            }
        }

        #endregion ITxnClrText interface

        #region Txn overrides

        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackByte((byte)Action);
            bp.PackString(Filename, MAX_FILENAME_LENGTH + 1);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            Action = (TxnClrTextLogAction)bu.UnpackByte();
            Filename = bu.UnpackString(MAX_FILENAME_LENGTH + 1);
        }

        internal override int AuxDataSize
        {
            // Null data counts as zero aux bytes, which matches PackAuxData writing nothing in
            // that case.
            get { return _data == null ? 0 : _data.Length; }
        }

        internal override void PackAuxData(IBytePacker bp)
        {
            if (_data != null)
            {
                bp.PackBytes(_data);
            }
        }

        internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
        {
            // When called from ClrTransaction.FromBytes, nAuxSize has already been checked against
            // the bytes left in the message.
            _data = bu.UnpackBytes(nAuxSize);
        }

        #endregion Txn overrides

        #region members

        TxnClrTextLogAction _action;
        string _filename;
        byte[] _data;

        #endregion members
    }
}
