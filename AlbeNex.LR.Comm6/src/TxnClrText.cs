/*
 * Text log transaction: the main-data block holds a one-byte action and a 100-byte filename field,
 * and the text travels as raw ASCII bytes in the auxiliary data. The auxiliary size follows the
 * byte array, so the frame carries no text when TextData is null.
 */
using System;
using System.Text;
using AlbeNex.LR.Core;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;

namespace AlbeNex.LR.Comm6
{
    //NEVER REMOVE CLASS
    internal class TxnClrText :
        Txn,
        ITxnClrText
    {
        TxnClrTextLogAction _action;
        string _filename;

        // 99 chars + 1 string terminator
        public const int MAX_FILENAME_LENGTH = 99;

        byte[] _data;

        // FileAction(1) + MAX_FILENAME_LENGTH+1
        private const int c_nBinarySize = 1 + 99 + 1;

        public TxnClrText()
        {
        }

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
                if (value == null || value.Length > MAX_FILENAME_LENGTH)
                {
                    // Rejects null and names over 99 characters so the name plus terminator fits
                    // the 100-byte field; the error reports the actual length, or 0 for null.
                    MError.Throw("FilenameNullOrTooLong", new object[] { "length", value == null ? 0 : value.Length, 
                        "maxLength", MAX_FILENAME_LENGTH });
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
                // Widens the ASCII bytes to UTF-16 before building the string; bytes outside the
                // ASCII range come back replaced.
                byte[] data = System.Text.Encoding.Convert(System.Text.Encoding.ASCII, System.Text.Encoding.Unicode, _data);
                char[] chDataUnicode = System.Text.Encoding.Unicode.GetChars(data);
                return new string(chDataUnicode);
            }
            // Stored as ASCII bytes, the form the getter reads back.
            set { _data = value == null ? null : System.Text.Encoding.ASCII.GetBytes(value); }
        }

        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackByte((byte)Action);
            bp.PackString(Filename, 100);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            Action = (TxnClrTextLogAction)bu.UnpackByte();
            Filename = bu.UnpackString(100);
        }

        internal override int AuxDataSize
        {
            get
            {
                // Null data gives zero aux bytes, and PackAuxData then writes nothing, matching
                // the size field.
                if (_data == null)
                    return 0;
                return _data.Length;
            }
        }

        internal override void PackAuxData(IBytePacker bp)
        {
            if (_data != null)
                bp.PackBytes(_data);
        }

        internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
        {
            _data = new byte[nAuxSize];
            // The length comes from the size field that ClrTransaction.FromBytes read at offset
            // 136.
            _data = bu.UnpackBytes(nAuxSize);
        }
    }
}
