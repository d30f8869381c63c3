using System.Collections.Generic;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;

#if COMM5
namespace AlbeNex.LR.Comm5
#else
namespace AlbeNex.LR.Comm6
#endif
{
    /// <summary>
    /// Command carrying a variable list of configuration ids
    /// </summary>
    internal class TxnConfigIds : Txn, ITxnConfigIds
    {
        // constants
        const int c_nBinarySize = 0;

        // Members
        List<ConfigId> _ConfigIds = new List<ConfigId>();  // list so that a variable amount could be passed

        /// <summary>
        /// The main block is empty; all ids travel as aux data, 44 bytes each.
        /// </summary>
        public TxnConfigIds()
        {
            // Constructor which takes no parameters.
            ClrCode = ClrCode.EventTest;
        }


        /// <summary>
        /// ConfigIds property
        /// </summary>
        public List<ConfigId> ConfigIds
        {
            get { return _ConfigIds; }
            set { _ConfigIds = value; }
        }


        internal override void PackMainData(IBytePacker bp)
        {
        }
        internal override void UnpackMainData(IByteUnpacker bu)
        {
        }
        internal const int ConfigIdSize = 44;  // size of variable list element
        internal override int AuxDataSize
        {
            get
            {
                // For example, 3 ids give 132 bytes. A null list here would throw.
                return ConfigIds.Count * ConfigIdSize;
            }
        }
        internal override void PackAuxData(IBytePacker bp)
        {
            foreach (ConfigId C in ConfigIds)
            {
                C.Pack(bp);
            }
        }
        internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
        {
            // A trailing partial record is ignored. The list is cleared first, so an empty block
            // yields an empty list.
            int nLen = nAuxSize / ConfigIdSize;
            ConfigIds.Clear();
            for (int i = 0; i < nLen; i++)
            {
                ConfigId configId = new ConfigId();
                configId.Unpack(bu);
                ConfigIds.Add(configId);
            }

        }
    }
}
