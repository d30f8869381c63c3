using AlbeNex.LR.Common;
using System;
using System.Linq;
using AlbeNex.LR.CabinetLib;

namespace AlbeNex.LR.QnxOsInstallerTKPlugIn
{
    /// <summary>
    /// The Description text is what the log shows. Qnx425 and Qnx65 can be detected but have no
    /// radio button to install them.
    /// </summary>
    internal enum OsType
    {
        [System.ComponentModel.Description("6.6.0")]
        Qnx66,
        [System.ComponentModel.Description("7.0.0")]
        Qnx70,
        [System.ComponentModel.Description("Unknown")]
        Unknown,
        [System.ComponentModel.Description("4.2.5")]
        Qnx425,
        [System.ComponentModel.Description("6.5.0")]
        Qnx65,
    }

    /// <summary>
    /// None means the state could not be determined, and the form then shows no version choice.
    /// Continue locks the choice to the current version. Fast onto the same version becomes Full
    /// once the user confirms a repair.
    /// </summary>
    internal enum InstallType
    {
        None,
        Fast,
        Full,
        Continue,
    }

    public class UpdateProgressArgs
    {
        public UpdateProgressArgs(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
    }

    public class TransferProgressArgs
    {
        public TransferProgressArgs(int progress, string message)
        {
            Progress = progress;
            Message = message;
        }

        public int Progress { get; set; }

        public string Message { get; set; }
    }

    internal class QnxInfo
    {
        /// <summary>
        /// Stays Unknown until the form sets the version to install.
        /// </summary>
        public OsType OsTypeInstall { get; set; } = OsType.Unknown;

        /// <summary>
        /// Tokens are tested in this order and the first match wins. For example, "6.6.0" gives
        /// Qnx66, and a string with none of the tokens gives Unknown. A null version throws
        /// NullReferenceException.
        /// </summary>
        public QnxInfo(string version, InstallType installType = InstallType.None)
        {
            if (version.Contains("425"))
            {
                OsTypeCurrent = OsType.Qnx425;
            }
            else if (version.Contains("6.5"))
            {
                OsTypeCurrent = OsType.Qnx65;
            }
            else if (version.Contains("6.6"))
            {
                OsTypeCurrent = OsType.Qnx66;
            }
            else if (version.Contains("7.0"))
            {
                OsTypeCurrent = OsType.Qnx70;
            }
            else
            {
                OsTypeCurrent = OsType.Unknown;
            }

            InstallType = installType;
        }

        public OsType OsTypeCurrent { get; set; }

        public InstallType InstallType { get; set; }
    }
}
