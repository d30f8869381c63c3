using System.Text;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
#if COMM5
using AlbeNex.LR.Core5;
#else
using AlbeNex.LR.Core6;
#endif

#if COMM5
namespace AlbeNex.LR.Comm5
#else
namespace AlbeNex.LR.Comm6
#endif
{
    /// <summary>
    /// Scanner identity: the scanner type and MCE revision in the main block and, from firmware 8
    /// on, the feature XML (ScannerInfoParser reads it) as a UTF-8 auxiliary block ending in a zero
    /// byte. Without XML the auxiliary block is empty and FeaturesXml stays null.
    /// </summary>
    internal class TxnClrScannerInfo : Txn, ITxnClrScannerInfo6
    {
        private string _featuresXml;

        public TxnClrScannerInfo()
        {
            ClrCode = ClrCode.ClrScannerInfo;
        }

        public ScannerType ScannerType { get; set; }

        public int MceRev { get; set; }

        public string FeaturesXml
        {
            get { return _featuresXml; }
            set { _featuresXml = value; }
        }

        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackEnum((int)ScannerType);
            bp.PackInt(MceRev);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            ScannerType = (ScannerType)bu.UnpackEnum();
            MceRev = bu.UnpackInt();
        }

        internal override int AuxDataSize
        {
            get { return _featuresXml == null ? 0 : Encoding.UTF8.GetByteCount(_featuresXml) + 1; }
        }

        internal override void PackAuxData(IBytePacker bp)
        {
            if (_featuresXml != null)
                bp.PackUTF8String(_featuresXml, AuxDataSize);
        }

        internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
        {
            _featuresXml = nAuxSize > 0 ? bu.UnpackUTF8String(nAuxSize) : null;
        }
    }
}
