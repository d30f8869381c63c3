/*
 * Bundles a ConfigId, a CfgGeneric object and a file name into one holder; all three are set by
 * the constructor.
 */
using AlbeNex.LR.Core6;
using AlbeNex.LR.Comm;
namespace Simulator6
{
    class ConfigObject
    {
        private ConfigId _configId;
        private CfgGeneric _cfgObj;
        private string _fileName;

        public string FileName
        {
            get { return _fileName; }
        }
        public CfgGeneric CfgObj
        {
            get { return _cfgObj; }
            // Only the object can be replaced later, because ID and FileName have no setters and
            // keep their constructor values.
            set { _cfgObj = value; }
        }
        public ConfigId ID
        {
            get { return _configId; }
        }
        public ConfigObject(ConfigId configId, CfgGeneric cfgObj, string fileName)
        {
            _configId = configId;
            _cfgObj = cfgObj;
            _fileName = fileName;
        }
    }
}
