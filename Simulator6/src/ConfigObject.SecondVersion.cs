using System.Linq;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core6;

namespace Simulator6
{
    /// <summary>
    /// An internal class that holds a configuration object together with its id and the file it came from.
    /// </summary>
    internal class ConfigObject
    {
        #region MemberVariables
        /// <summary>
        /// Id and file name are set only in the constructor, so they stay fixed while the
        /// configuration object itself can be replaced.
        /// </summary>
        private ConfigId _configId;
        private CfgGeneric _cfgObj;
        private string _fileName;
        #endregion
          #region Properies
        public string FileName
        {
            get { return _fileName; }
        }
        /// <summary>
        /// Replacing the object keeps the original id and file name, so they describe where the
        /// first object came from.
        /// </summary>
        public CfgGeneric CfgObj  
        {
            get { return _cfgObj; }
            set { _cfgObj = value; }
        }
        public ConfigId ID
        {
            get { return _configId; }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Arguments are stored as given, with no null check, so any of them may be null.
        /// </summary>
        public ConfigObject(ConfigId configId, CfgGeneric cfgObj, string fileName)
        {
            _configId = configId;
            _cfgObj = cfgObj;
            _fileName = fileName;
        }
        #endregion
    }
}
