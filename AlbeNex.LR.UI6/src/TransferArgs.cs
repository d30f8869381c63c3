using System.Net;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// What BackupProgressForm saves: the LR at Address into the cab file BackupName.
    /// </summary>
    internal class BackupArgs
    {
        public BackupArgs(string backupName, IPAddress address, BackupType type)
        {
            BackupName = backupName;
            Address = address;
            Type = type;
        }

        public string BackupName { get; private set; }

        public IPAddress Address { get; private set; }

        public BackupType Type { get; private set; }
    }

    /// <summary>
    /// What InstallProgressForm installs: the firmware cab at FirmwarePath onto the LR at Address.
    /// </summary>
    internal class InstallArgs
    {
        public InstallArgs(string firmwarePath, IPAddress address)
        {
            FirmwarePath = firmwarePath;
            Address = address;
        }

        public string FirmwarePath { get; private set; }

        public IPAddress Address { get; private set; }
    }
}
