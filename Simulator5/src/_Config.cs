/*
 * Holds two simulator data types. ConfigObject pairs a configuration id with its configuration
 * object and a file name, and RetrieveFromFileArgs carries a status text and a percentage to event
 * handlers.
 */
using System;
using System.Windows.Forms;

using AlbeNex.LR.Core5;
using AlbeNex.LR.Comm;
using AlbeNex.LR.CabinetLib;

namespace Simulator5
{
    class ConfigObject
    {
        private ConfigId _configId;
        private CfgGeneric _cfgObj;
        private string _fileName;

        public string FileName { get { return _fileName; } }
        /// <summary>
        /// Only the configuration object can be replaced after construction; the id and file name
        /// stay as the constructor set them.
        /// </summary>
        public CfgGeneric CfgObj
        {
            get { return _cfgObj; }
            set { _cfgObj = value; }
        }

        public ConfigId ID { get { return _configId; } }

        public ConfigObject(ConfigId configId, CfgGeneric cfgObj, string fileName)
        {
            _configId = configId;
            _cfgObj = cfgObj;
            _fileName = fileName;
        }
    }

    public class RetrieveFromFileArgs : EventArgs
    {
        #region Construction
        public RetrieveFromFileArgs(string status, int percentComplete)
        {
            Status = status;
            PercentComplete = percentComplete;
        }

        #endregion

        #region Data
        public String Status;
        /// <summary>
        /// Stored exactly as passed, with no range check.
        /// </summary>
        public int PercentComplete;
        #endregion
    }
}
