/*
 * Sends a motion file name under SET_MOTION_FILE entirely in the auxiliary data; the main-data
 * block stays empty and ClrTransaction zero-pads it.
 */
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Comm6
{
    /// <summary> 
    /// Implements the process motion specification
    /// </summary> 
    internal class TxnClrMotionFile :
        Txn,
        ITxnClrMotionFile
    {
        string _file = "";

        /// <summary> 
        /// Constructor. 
        /// </summary> 
        public TxnClrMotionFile()
        {
            ClrCode = ClrCode.SET_MOTION_FILE;
        }

        /// <summary> 
        /// The file name
        /// </summary> 
        public string FileName
        {
            get { return string.Copy(_file); }
            set { _file = string.Copy(value); }
        }

        internal override void PackMainData(IBytePacker bp)
        {
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
        }

        /// <summary>
        /// Adds one byte for the string terminator; e.g. a 5-character name gives 6 aux bytes and a
        /// 150-byte message.
        /// </summary>
        internal override int AuxDataSize => _file.Length + 1;

        internal override void PackAuxData(IBytePacker bp)
        {
            bp.PackString(_file, AuxDataSize);
        }

        internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
        {
            // Reads a fixed 13-character field whatever nAuxSize says.
            _file = bu.UnpackString(13); // MAX_SETUP_FILENAME=13
        }
    }
}
