using System;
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
    /// Gets or sets one configuration block. The main data names the block type and the file flag,
    /// and the extra data carries the configuration as ASCII text.
    /// </summary>
    class TxnClrConfiguration : Txn, ITxnClrConfiguration
    {
        private const int c_nBinarySize = 8;

        private ConfigType _cfgType = ConfigType.CfgBasicFx;

        private bool _bFile;
        private ICfgGeneric _configData;
        private FirmwareVersion _firmwareVersion;

        public ICfgGeneric ConfigData { get { return _configData; } set { _configData = value; } }

        public TxnClrConfiguration() { }
        /// <summary>
        /// Get request: only the type is sent, and ConfigData is created when the reply is
        /// unpacked.
        /// </summary>
        public TxnClrConfiguration(ConfigType getWhichConfig) 
        { 
            this.ClrCode = ClrCode.OnlineGetConfig; 
            _cfgType = getWhichConfig; 
        }
        public TxnClrConfiguration(ICfgGeneric cfg) 
        { 
            this.ClrCode = ClrCode.OnlineSetConfig; 
            _cfgType = cfg.ConfigType; 
            _configData = cfg; 
        }
        /// <summary>
        /// Stores the firmware version that UnpackMainData passes to the config object it creates.
        /// ClrCode is left at its default.
        /// </summary>
        public TxnClrConfiguration(FirmwareVersion firmwareVersion)
        {
            _firmwareVersion = firmwareVersion;
        }

        public ConfigType Type 
        {
            get { return _cfgType; }
            set { _cfgType = value; }
        }

        public bool File
        {
            get { return _bFile; }
            set { _bFile = value; }
        }
        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackEnum((int)Type);
            bp.PackBOOL(File);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            Type = (ConfigType)(int)bu.UnpackEnum();
            File = bu.UnpackBOOL();

            // ConfigData must exist before UnpackAuxData runs, or the text is not read. This
            // switch chooses the concrete parser from the type that was received.
            switch(Type)
            {
                case ConfigType.CfgCompensation:
                    ConfigData = new CfgCompensation(_firmwareVersion);
                    break;
                case ConfigType.CfgLinearization:
                    ConfigData = new CfgLinearization(_firmwareVersion);
                    break;
                default:
                    ConfigData = new CfgGeneric(Type, _firmwareVersion);
                    break;
            }
        }

        internal override int AuxDataSize
        {
            get
            {
                if (ConfigData != null)
                {
                    // The count must equal the byte length packed in PackAuxData, because both
                    // encode the same string as ASCII.
                    return Encoding.ASCII.GetByteCount(ConfigData.ToString()); 
                }
                else
                {
                    return 0; 
                }
            }
        }
        internal override void PackAuxData(IBytePacker bp)
        {
            if (ConfigData != null)
            {
                byte[] b = Encoding.ASCII.GetBytes(ConfigData.ToString());
                bp.PackBytes(b);
            }
        }

        internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
        {
            if (ConfigData != null)
            {
                // Reads exactly nAuxSize bytes. If ConfigData is null they are not consumed.
                string S = bu.UnpackString(nAuxSize, false);
                ConfigData.FromString(S);
            }
        }
    }
}
