using System;

using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;

#if COMM5
namespace AlbeNex.LR.Comm5
#else
namespace AlbeNex.LR.Comm6
#endif
{
    class TxnUnknown : Txn, ITxnUnknown
    {
        byte[] _arrMain;
        byte[] _arrAux;

        public TxnUnknown()
        {
        }

        public TxnUnknown(ClrCode code)
        {
            ClrCode = code;
        }

        public TxnUnknown(byte[] byteMain, byte[] byteAux, int nAuxSize)
        {
            // Main data
            _arrMain = new byte[128];
            Array.Copy(byteMain, _arrMain, 128);

            // Aux data
            if (nAuxSize > 0)
            {
                _arrAux = new byte[nAuxSize];
                Array.Copy(byteAux, _arrAux, nAuxSize);
            }
        }

        #region ITxnUnknown Members

        public byte[] MainData
        {
            get { return _arrMain; }
            set
            {
                if (value != null && value.Length != 128)
                    throw new Exception("MainData size mismatch");
                if (value == null)
                {
                    _arrMain = null;
                    return;
                }
                _arrMain = value;
            }
        }

        public virtual byte[] AuxData
        {
            get { return _arrAux; }
            set
            {
                if (value == null)
                {
                    _arrAux = null;
                    return;
                }
                _arrAux = value;
            }
        }

        #endregion

        #region Serialization

        internal override void PackMainData(IBytePacker bp)
        {
            if (_arrMain != null)
                bp.PackBytes(_arrMain);
            else
                bp.PackZeros(128);
        }

        internal override void PackAuxData(IBytePacker bp)
        {
            if (_arrAux != null)
                bp.PackBytes(_arrAux);
        }

        internal override int AuxDataSize
        {
            get
            {
                if (_arrAux != null)
                    return _arrAux.Length;
                else
                    return 0;
            }
        }





        internal override void UnpackMainData(IByteUnpacker bu)
        {
            _arrMain = bu.UnpackBytes(128);
        }

        internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
        {
            if (nAuxSize > 0)
                _arrAux = bu.UnpackBytes(nAuxSize);
            else
                _arrAux = null;
        }

        #endregion
    }
}
