/*
 * Drives a QNX reinstall on a Laser Radar over FTP through LRFileUtility and Telnet through
 * TelnetHelper, reporting every step through three events. Connect must run first: it opens both
 * links, reads the OS version into _qnxInfo and chooses the install type, which the form may
 * change before calling Install. Install runs SetupInstallation, which backs up device files and,
 * for a full install, uploads an upgrade boot image and network file and waits through a restart.
 * It then runs ContinueInstallation, which rebuilds the system tree, restores device data, uploads
 * firmware and shuts down. Local working files go under AppData\AlbeNex\QnxInstaller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.FileTransfer;


namespace AlbeNex.LR.QnxOsInstallerTKPlugIn
{
    class QnxOsInstallerHelper
    {
        private static readonly ILog _log = LogManager.GetLogger();

        private LRFileUtility _lrFileUtility = new LRFileUtility();
        /// <summary>
        /// Replaced on every Connect and on every reconnect attempt after a restart, so no session
        /// object outlives a reboot.
        /// </summary>
        private TelnetHelper _telnetHelper = new TelnetHelper(100, 1);
        /// <summary>
        /// Passed to every new TelnetHelper; the field initializer above uses the same values.
        /// </summary>
        private int _telnetWaitForCmdPromptRetryLimit = 1;
        private int _telnetTimeoutMsec = 100;

        /// <summary>
        /// Null until GetCurrentVersion succeeds. While it is null, the properties below return
        /// defaults and ignore writes.
        /// </summary>
        private QnxInfo _qnxInfo = null;

        public OsType OsTypeCurrent { get { return _qnxInfo?.OsTypeCurrent ?? OsType.Unknown; } }
        public InstallType InstallType
        {
            // Reports Full, not None, when nothing is known yet.
            get { return _qnxInfo?.InstallType ?? InstallType.Full; }
            set { if (_qnxInfo != null) { _qnxInfo.InstallType = value; } }
        }
        public OsType OsTypeInstall
        {
            get { return _qnxInfo?.OsTypeInstall ?? OsType.Unknown; }
            set { if (_qnxInfo != null) { _qnxInfo.OsTypeInstall = value; } }
        }

        /// <summary>
        /// OnUpdateProgress carries status lines, OnTransferProgress a percentage with text, and
        /// OnNotifyUser a message that needs the user's attention.
        /// </summary>
        public event EventHandler<UpdateProgressArgs> OnUpdateProgress;
        public event EventHandler<TransferProgressArgs> OnTransferProgress;
        public event EventHandler<UpdateProgressArgs> OnNotifyUser;

        public QnxOsInstallerHelper()
        {

        }

        /// <summary>
        /// Deletes the working folder with all its contents and recreates it empty; the form calls
        /// this once when it is built.
        /// </summary>
        public void SetupAppDataDirectory()
        {
            string appDataDir = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "AlbeNex\\QnxInstaller\\");
            if (Directory.Exists(appDataDir))
            {
                Directory.Delete(appDataDir, true);
            }
            if (!Directory.Exists(appDataDir))
            {
                Directory.CreateDirectory(appDataDir);
            }
        }

        /// <summary>
        /// Every refusal is reported through OnUpdateProgress before false is returned. On success,
        /// _qnxInfo holds the current OS and InstallType is Full, Continue or Fast. QNX 4.25 and
        /// unknown versions are refused.
        /// </summary>
        public bool Connect(IPAddress ipAddress)
        {
            _lrFileUtility = new LRFileUtility();
            _telnetHelper = new TelnetHelper(_telnetTimeoutMsec, _telnetWaitForCmdPromptRetryLimit);

            // FTP is set up before Telnet; a failure of either ends the connect.
            if (!SetupFtp(ipAddress))
            {
                return false;
            }
            if (!SetupTelnet(ipAddress))
            {
                return false;
            }

            OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Gathering information for the installation ..."));
            try
            {
                // The embedded directory is compared after removing "/root/", so "/root/mv400"
                // becomes "mv400" and the connect stops. A null directory never matches, and an
                // exception here is reported as an unknown hardware type.
                if (_lrFileUtility.GetEmbeddedDirectory()?.Replace("/root/", "") == "mv400")
                {
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to perform upgrade for APDIS."));
                    return false;
                }
            }
            catch
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to determine hardware type."));
                return false;
            }

            // A failed version read stops here; on success _qnxInfo is a new QnxInfo whose install
            // type is None until it is set below.
            if (!GetCurrentVersion() || _qnxInfo == null)
            {
                return false;
            }

            if (_qnxInfo.OsTypeCurrent == OsType.Qnx425)
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to perform upgrade for QNX 4.25"));
                return false;
            }
            if (_qnxInfo.OsTypeCurrent == OsType.Unknown)
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unknown OS version, unable to perform upgrade."));
                return false;
            }
            // QNX 6.5 always gets a full install. Otherwise an existing /fs selects Continue, an
            // /etc/upgrade file selects Fast, and neither selects Full. ContinueInstallation
            // writes that upgrade file as /fs/etc/upgrade.
            if (_qnxInfo.OsTypeCurrent == OsType.Qnx65)
            {
                _qnxInfo.InstallType = InstallType.Full;
            }
            else
            {
                if (_lrFileUtility.LRDirectoryExists("/fs"))
                {
                    _qnxInfo.InstallType = InstallType.Continue;
                }
                else
                {
                    if (_lrFileUtility.LRFileExists("/etc/upgrade"))
                    {
                        _qnxInfo.InstallType = InstallType.Fast;
                    }
                    else
                    {
                        _qnxInfo.InstallType = InstallType.Full;
                    }
                }
            }

            return true;
        }

        private bool SetupFtp(IPAddress ipAddress)
        {
            // The 2000 timeout applies only to the login attempt; it is raised tenfold afterwards
            // for transfers.
            _lrFileUtility.LRAddress = ipAddress;
            _lrFileUtility.FtpConnectTimeout = 2000;

            bool connected = _lrFileUtility.SetupUsernamePassword();
            _lrFileUtility.FtpConnectTimeout = 20000;

            OnUpdateProgress?.Invoke(this, new UpdateProgressArgs(connected ? "Connected to Laser Radar via FTP." : "Unable to connect to Laser Radar via FTP."));
            return connected;
        }

        private bool SetupTelnet(IPAddress ipAddress)
        {
            // Telnet uses the timeout and retry limit the helper was built with.
            bool connected = _telnetHelper.Connect(ipAddress.ToString());
            OnUpdateProgress?.Invoke(this, new UpdateProgressArgs(connected ? "Connected to Laser Radar via Telnet." : "Unable to connect to Laser Radar via Telnet."));
            return connected;
        }

        private bool GetCurrentVersion()
        {
            // Any non-empty error from uname counts as failure and is shown as the status message
            // instead of a version.
            string qnxVersion = _telnetHelper.UNameAll(out string error);
            bool isValidVersion = string.IsNullOrEmpty(error);
            OnUpdateProgress?.Invoke(this, new UpdateProgressArgs(isValidVersion ? "Determined Current QNX OS Version: " + qnxVersion : error));
            if (!isValidVersion)
            {
                return false;
            }
            _qnxInfo = new QnxInfo(qnxVersion, InstallType.None);
            return true;
        }

        /// <summary>
        /// Both phases must succeed; the form treats false as a failed install.
        /// </summary>
        public bool Install(IPAddress ipAddress, string backupDir)
        {
            if (!SetupInstallation(ipAddress, backupDir))
            {
                return false;
            }
            if (!ContinueInstallation())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Continue skips backup and restart and goes straight to ContinueInstallation. Fast stops
        /// after the backup. Full converts the 6.5 network file if needed, uploads the upgrade boot
        /// image into /.boot, uploads net.cfg.upgrade and restarts the device.
        /// </summary>
        private bool SetupInstallation(IPAddress ipAddress, string backupDir)
        {
            if (_qnxInfo.InstallType == InstallType.Continue)
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Installation in progress detected."));
                return true;
            }

            // The backup runs before any change, so net.cfg and the device data exist locally
            // before files on the device are touched.
            if (!Backup(backupDir))
            {
                return false;
            }

            if (_qnxInfo.InstallType == InstallType.Fast)
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Performing fast installation, installation setup complete ."));
                return true;
            }

            if (_qnxInfo.OsTypeCurrent == OsType.Qnx65)
            {
                if (!ConvertNetCfg())
                {
                    return false;
                }
            }

            if (!HandleBootImage("/.boot", true))
            {
                return false;
            }
            
            if (!RestoreUpgradeNetCfg())
            {
                return false;
            }

            if (!ShutdownAndWait(ipAddress))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Steps run in order, and the first failure stops the backup. net.cfg goes to the working
        /// folder and is required. The waveform, MCM database and settings folder go to backupDir,
        /// and their absence on the device is only reported. Each local target is deleted first, so
        /// no older copy remains when the device has none.
        /// </summary>
        private bool Backup(string backupDir)
        {
            string embDir = _lrFileUtility.GetEmbeddedDirectory();

            try
            {
                string tempPathNetCfg = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "AlbeNex\\QnxInstaller\\net.cfg");
                if (File.Exists(tempPathNetCfg))
                {
                    File.Delete(tempPathNetCfg);
                }
                _lrFileUtility.BackupLRFile("/etc/net.cfg", tempPathNetCfg);
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Network configuration file downloaded."));
            }
            catch
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to download network configuration file."));
                return false;
            }

            try
            {
                string backupPathWaveform = Path.Combine(backupDir, "G3Waveform1.txt");
                if (File.Exists(backupPathWaveform))
                {
                    File.Delete(backupPathWaveform);
                }
                if (_lrFileUtility.LRFileExists(embDir + "/bin/G3Waveform1.txt"))
                {
                    _lrFileUtility.BackupLRFile(embDir + "/bin/G3Waveform1.txt", backupPathWaveform);
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Laser Radar waveform file downloaded."));
                }
                else
                {
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("No Laser Radar waveform file detected."));
                }
            }
            catch
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to download Laser Radar waveform file."));
                return false;
            }

            try
            {
                string backupPathMCMDB = Path.Combine(backupDir, "MCMDB.db");
                if (File.Exists(backupPathMCMDB))
                {
                    File.Delete(backupPathMCMDB);
                }
                if (_lrFileUtility.LRFileExists(embDir + "/bin/MCMDB.db"))
                {
                    _lrFileUtility.BackupLRFile(embDir + "/bin/MCMDB.db", backupPathMCMDB);
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Laser Radar MCM Database file downloaded."));
                }
                else
                {
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("No Laser Radar MCM Database file detected."));
                }
            }
            catch
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to download Laser Radar MCM Database file."));
                return false;
            }

            try
            {
                // Settings are copied as a tree, so transfer progress is forwarded; the finally
                // block unsubscribes even when the copy throws.
                _lrFileUtility.TransferProgress += TransferProgress;
                string backupPathSettings = Path.Combine(backupDir, "settings\\");
                if (Directory.Exists(backupPathSettings))
                {
                    Directory.Delete(backupPathSettings, true);
                }
                if (_lrFileUtility.LRDirectoryExists(embDir + "/bin/settings/"))
                {
                    _lrFileUtility.CopyDirectory(embDir + "/bin/settings/", backupPathSettings, false);
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Laser Radar settings directory downloaded."));
                }
                else
                {
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("No Laser Radar settings directory detected."));
                }
            }
            catch
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to downloaded Laser Radar settings directory."));
                return false;
            }
            finally
            {
                _lrFileUtility.TransferProgress -= TransferProgress;
            }

            return true;
        }

        /// <summary>
        /// Overall progress uses the cab byte counts if known, then the file counts, and is
        /// otherwise 100; e.g. CabProgress 50 of CabSize 200 gives 25. It is clamped to 0-100
        /// before reaching the progress bar. The per-file percent is 100 for a zero-size file,
        /// which avoids dividing by zero.
        /// </summary>
        private void TransferProgress(object sender, LRCabProgressEventArgs e)
        {
            int progress = 0;
            if (e.CabSize > 0)
            {
                progress = ProgressCalc(e.CabProgress, e.CabSize);
            }
            else if (e.TotalFileCount != 0)
            {
                progress = ProgressCalc(e.CurrentFileNum, e.TotalFileCount);
            }
            else
            {
                progress = 100;
            }
            progress = (progress > 100) ? 100 : (progress < 0) ? 0 : progress;
            int currentProgress = (e.CurrentFileSize == 0) ? 100 : ProgressCalc(e.CurrentFileProgress, e.CurrentFileSize);
            OnTransferProgress?.Invoke(this, new TransferProgressArgs(progress, $"Transferring {e.CurrentFileName} ({currentProgress} %)"));
        }

        /// <summary>
        /// Truncates toward zero: 2 of 3 gives 66, not 67.
        /// </summary>
        private int ProgressCalc(int completed, int total)
        {
            return (int)(((double)completed / (double)total) * 100.0);
        }

        /// <summary>
        /// Rewrites the downloaded 6.5 net.cfg in place as four key=value lines, with mode fixed to
        /// manual. Each value is the second token after splitting on space and '=', so
        /// "hostname=lr1" gives "lr1", and a later matching line overwrites an earlier one. If
        /// hostname, ip or netmask is missing, the file is left unchanged and the step fails. A
        /// line too short to split is caught and also fails the step.
        /// </summary>
        private bool ConvertNetCfg()
        {
            string tempPath = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "AlbeNex\\QnxInstaller\\net.cfg");

            try
            {
                string hostname = string.Empty;
                string mode = "manual";
                string ipaddress = string.Empty;
                string netmask = string.Empty;
                using (StreamReader reader = new StreamReader(tempPath))
                {
                    string currentLine = string.Empty;
                    while ((currentLine = reader.ReadLine()) != null)
                    {
                        if (currentLine.Contains("hostname"))
                        {
                            hostname = currentLine.Split(' ', '=')[1];
                        }
                        if (currentLine.Contains("manual_ip") || currentLine.Contains("ip"))
                        {
                            ipaddress = currentLine.Split(' ', '=')[1];
                        }
                        if (currentLine.Contains("manual_netmask") || currentLine.Contains("net_mask"))
                        {
                            netmask = currentLine.Split(' ', '=')[1];
                        }
                    }
                }

                if (string.IsNullOrEmpty(hostname) || string.IsNullOrEmpty(ipaddress) || string.IsNullOrEmpty(netmask))
                {
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to convert network configuration file."));
                    return false;
                }

                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("hostname=" + hostname + "\n");
                sb.AppendFormat("mode=" + mode + "\n");
                sb.AppendFormat("manual_ip=" + ipaddress + "\n");
                sb.AppendFormat("manual_netmask=" + netmask + "\n");

                using (StreamWriter writer = new StreamWriter(tempPath, false))
                {
                    writer.Write(sb.ToString());
                }
            }
            catch (Exception ex)
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to convert network configuration file: " + ex.Message + "."));
                return false;
            }

            return true;
        }

        private bool RestoreUpgradeNetCfg()
        {
            try
            {
                string tempPath = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "AlbeNex\\QnxInstaller\\net.cfg");
                if (!File.Exists(tempPath))
                {
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to upload network configuration for upgrade."));
                    return false;
                }
                // Uploaded as /etc/net.cfg.upgrade; the live /etc/net.cfg is not touched here.
                _lrFileUtility.RestoreLRFile(tempPath, "/etc/net.cfg.upgrade");
                return true;
            }
            catch (Exception ex)
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to upload network configuration for upgrade: " + ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Issues a Telnet shutdown, then rebuilds both links in a loop until FTP login and Telnet
        /// connect both succeed. Each failed pass checks the time since the last notice. After more
        /// than two minutes, OnNotifyUser asks for a manual reset and the clock restarts. A
        /// shutdown error is reported and returns false before any waiting.
        /// </summary>
        private bool ShutdownAndWait(IPAddress ipAddress)
        {
            try
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Restarting the system to enable changes ..."));
                _telnetHelper.Shutdown(out string error);
                if (!string.IsNullOrEmpty(error))
                {
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to shutdown the system: " + error + "."));
                    return false;
                }

                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("This system has been restarted."));
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Please wait while the software reacquires the connection ..."));

                bool success = false;
                DateTime lastTime = DateTime.Now;
                while (!success)
                {
                    try
                    {
                        _lrFileUtility = new LRFileUtility();
                        _telnetHelper = new TelnetHelper(_telnetTimeoutMsec, _telnetWaitForCmdPromptRetryLimit);
                        
                        _lrFileUtility.LRAddress = ipAddress;
                        _lrFileUtility.FtpConnectTimeout = 2000;
                        // A fresh utility and helper are built on every pass, so nothing from
                        // before the restart is reused.
                        if (!(_lrFileUtility.SetupUsernamePassword()))
                        {
                            if ((DateTime.Now - lastTime).TotalMinutes > 2.0)
                            {
                                OnNotifyUser?.Invoke(this, new UpdateProgressArgs("The Laser Radar is not responding, please try to manually reset the system."));
                                lastTime = DateTime.Now;
                            }
                            continue;
                        }

                        _lrFileUtility.FtpConnectTimeout = 20000;
                        if (!(_telnetHelper.Connect(ipAddress.ToString())))
                        {
                            if ((DateTime.Now - lastTime).TotalMinutes > 2.0)
                            {
                                OnNotifyUser?.Invoke(this, new UpdateProgressArgs("The Laser Radar is not responding, please try to manually reset the system."));
                                lastTime = DateTime.Now;
                            }
                            continue;
                        }

                        success = true;
                    }
                    catch
                    {
                        if ((DateTime.Now - lastTime).TotalMinutes > 2.0)
                        {
                            OnNotifyUser?.Invoke(this, new UpdateProgressArgs("The Laser Radar is not responding, please try to manually reset the system."));
                            lastTime = DateTime.Now;
                        }
                    }
                }        
            }
            catch
            {
                return false;
            }
            OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Connection acquired."));
            return true;
        }

        private bool ContinueInstallation()
        {
            // Full and Continue installs work on the tree under /fs. They clear old content, copy
            // /etc in, patch netmanager, restore net.cfg and write the upgrade file. A fast
            // install skips all of this and works directly on the live root.
            if (InstallType != InstallType.Fast)
            {
                if (!RemoveOldFileSystem())
                {
                    return false;
                }
                if (!SetupNewFileSystem())
                {
                    return false;
                }

                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Fixing netmanager ..."));
                // Any non-empty error from the Telnet command stops the install.
                _telnetHelper.SedNetmanager(out string sedError);
                if (!string.IsNullOrEmpty(sedError))
                {
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to fix netmanager': " + sedError + "."));
                    return false;
                }

                try
                {
                    string tempPathNetCfg = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "AlbeNex\\QnxInstaller\\net.cfg");
                    if (File.Exists(tempPathNetCfg))
                    {
                        _lrFileUtility.RestoreLRFile(tempPathNetCfg, "/fs/etc/net.cfg");
                    }
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Network configuration file restored."));
                }
                catch
                {
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to restore network configuration file."));
                    return false;
                }

                try
                {
                    string tempPathUpgrade = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "AlbeNex\\QnxInstaller\\upgrade");
                    using (StreamWriter writer = new StreamWriter(tempPathUpgrade, false))
                    {
                        // Connect chooses a fast install when it finds a file at /etc/upgrade;
                        // this writes that file under /fs/etc.
                        writer.WriteLine("Version=1.0");
                    }
                    _lrFileUtility.RestoreLRFile(tempPathUpgrade, "/fs/etc/upgrade");
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Setting up upgrade file."));
                }
                catch
                {
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to set up the upgrade file."));
                    return false;
                }
            }

            OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Setting up root directory ..."));
            // baseDir is "/fs" for Full and Continue and empty for Fast, so the same paths address
            // either the new tree or the live root; e.g. "/fs/.boot" versus "/.boot".
            string baseDir = (InstallType != InstallType.Fast) ? "/fs" : "";

            if (!SetupRootDirectory(baseDir))
            {
                return false;
            }
            // The non-upgrade boot image goes into that tree's boot folder, and the older images
            // there are removed.
            if (!HandleBootImage(baseDir + "/.boot", false))
            {
                return false;
            }

            // mv300m is the folder name used for a 6.6 target, and mv300g for any other target.
            string embDir = (OsTypeInstall == OsType.Qnx66) ? "mv300m" : "mv300g";
            List<string> binFiles = _telnetHelper.ListAll(baseDir + "/root/" + embDir + "/bin/", out string error);
            List<string> binSettings = _telnetHelper.ListAll(baseDir + "/root/" + embDir + "/bin/settings", out error);
            // Firmware is uploaded only when the new bin folder holds G3Waveform1.txt and the
            // settings listing has more than one entry. The flag makes InstallFirmware restore
            // under /fs unless this is a fast install. The listing errors are not checked here.
            if (binFiles.Contains("G3Waveform1.txt") && binSettings.Count > 1)
            {
                if (!InstallFirmware(InstallType != InstallType.Fast))
                {
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to install Laser Radar software."));
                    return false;
                }
            }

            // A fast install also resets /etc/shadow to the default accounts and adjusts the start
            // script for the target OS.
            if (InstallType == InstallType.Fast)
            {
                if (!UploadShadow())
                {
                    return false;
                }

                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Fixing Start LR Script ..."));
                _telnetHelper.SedStartLr(ConvertToFileTransferOsType(OsTypeInstall), out error);
                if (!string.IsNullOrEmpty(error))
                {
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to fix Start LR Script': " + error + "."));
                    return false;
                }
            }

            // Only 6.6 targets receive the root directory patch.
            if (embDir == "mv300m" && !PatchRootDirectory(embDir))
            {
                return false;
            }

            // The final shutdown ends the install; the caller does not wait for the device to
            // return.
            _telnetHelper.Shutdown(out error);
            if (!string.IsNullOrEmpty(error))
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to shutdown the system: " + error + "."));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Moves /root/&lt;embDir&gt; to /mv300 and back, twice, each time copying recursively and
        /// then removing the source. It works on /root, not under /fs. Any error stops the
        /// sequence, so a failure after a remove leaves the data only in the other location.
        /// </summary>
        private bool PatchRootDirectory(string embDir)
        {
            OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Applying first QNX 6.6 specific patch to root directory ..."));
            _telnetHelper.CopyRecursive($"/root/{embDir}/", $"/mv300", out string error);
            if (!string.IsNullOrEmpty(error))
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to patch root directory, copy returned': " + error + "."));
                return false;
            }
            _telnetHelper.RemoveRecursive($"/root/{embDir}", out error);
            if (!string.IsNullOrEmpty(error))
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to patch root directory, remove returned': " + error + "."));
                return false;
            }

            OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Cleaning up first QNX 6.6 specific patch to root directory ..."));
            _telnetHelper.CopyRecursive($"/mv300/", $"/root/{embDir}", out error);
            if (!string.IsNullOrEmpty(error))
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to patch root directory, copy returned': " + error + "."));
                return false;
            }
            _telnetHelper.RemoveRecursive($"/mv300/", out error);
            if (!string.IsNullOrEmpty(error))
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to patch root directory, remove returned': " + error + "."));
                return false;
            }

            OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Applying second QNX 6.6 specific patch to root directory ..."));
            _telnetHelper.CopyRecursive($"/root/{embDir}/", $"/mv300", out error);
            if (!string.IsNullOrEmpty(error))
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to patch root directory, copy returned': " + error + "."));
                return false;
            }
            _telnetHelper.RemoveRecursive($"/root/{embDir}", out error);
            if (!string.IsNullOrEmpty(error))
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to patch root directory, remove returned': " + error + "."));
                return false;
            }

            OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Cleaning up second QNX 6.6 specific patch to root directory ..."));
            _telnetHelper.CopyRecursive($"/mv300/", $"/root/{embDir}", out error);
            if (!string.IsNullOrEmpty(error))
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to patch root directory, copy returned': " + error + "."));
                return false;
            }
            _telnetHelper.RemoveRecursive($"/mv300/", out error);
            if (!string.IsNullOrEmpty(error))
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to patch root directory, remove returned': " + error + "."));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps the plug-in's OsType onto FileTransfer.OsType member by member; any other value
        /// becomes Invalid.
        /// </summary>
        private FileTransfer.OsType ConvertToFileTransferOsType(OsType type)
        {
            switch (type)
            {
                case OsType.Qnx425:
                    return FileTransfer.OsType.Qnx425;
                case OsType.Qnx65:
                    return FileTransfer.OsType.Qnx65;
                case OsType.Qnx66:
                    return FileTransfer.OsType.Qnx66;
                case OsType.Qnx70:
                    return FileTransfer.OsType.Qnx70;
                default:
                    return FileTransfer.OsType.Invalid;
            }
        }

        private bool RemoveOldFileSystem()
        {
            // .boot, .diskroot and root are kept; everything else directly under /fs is removed.
            RemoveFsFiles(new List<string> { ".boot", ".diskroot", "root" }, out string error);
            if (!string.IsNullOrEmpty(error))
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to remove old FS files: " + error + " ..."));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the whole delete list first, then removes the entries one by one, raising
        /// OnTransferProgress before each removal. An entry whose DiskUsage exceeds 150000 is
        /// split: its children, and deeper entries above 100000, are queued ahead of it, so large
        /// trees are removed in smaller steps. Progress for n entries rounds count*100/n, e.g. 4
        /// entries report 0, 25, 50 and 75.
        /// </summary>
        private bool RemoveFsFiles(List<string> exceptions, out string error)
        {
            error = string.Empty;
            // An error from listing /fs stops the removal before anything is deleted.
            List<string> existing = _telnetHelper.ListAll("/fs", out error);
            if (!string.IsNullOrEmpty(error))
            {
                return false;
            }

            OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Preparing to remove old OS files ..."));
            List<string> removeDirs = new List<string>();
            foreach (string s in existing)
            {
                if (!exceptions.Contains(s))
                {
                    // DiskUsage is queried only for entries that will be removed; an error ends
                    // the whole removal.
                    int usage = _telnetHelper.DiskUsage("/fs/" + s, out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        return false;
                    }
                    if (usage > 150000)
                    {
                        SplitFolderForRemove(removeDirs, "/fs/" + s, out error);
                    }
                    removeDirs.Add("/fs/" + s);
                }
            }

            int count = 0;
            OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Removing old OS files ..."));
            foreach (string s in removeDirs)
            {
                OnTransferProgress?.Invoke(this, new TransferProgressArgs((int)((double)count * 100.0 / removeDirs.Count + 0.5), "Removing " + s + " ..."));
                _telnetHelper.RemoveRecursive(s, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    return false;
                }
                count++;
            }
            OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Finished removing old OS files."));
            return true;
        }

        /// <summary>
        /// Depth first: each child's own children are added before the child, and the caller adds
        /// dir after this returns, so every path comes before its parent in the list.
        /// </summary>
        private bool SplitFolderForRemove(List<string> deleteList, string dir, out string error)
        {
            List<string> existing = _telnetHelper.ListAll(dir, out error);
            if (!string.IsNullOrEmpty(error))
            {
                return false;
            }

            foreach (string s in existing)
            {
                int usage = _telnetHelper.DiskUsage(dir + "/" + s, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    return false;
                }
                if (usage > 100000)
                {
                    SplitFolderForRemove(deleteList, dir + "/" + s, out error);
                }
                deleteList.Add(dir + "/" + s);
            }
            return true;
        }

        /// <summary>
        /// Copies the live /etc into /fs/etc, so the new tree starts with the system's current
        /// configuration files.
        /// </summary>
        private bool SetupNewFileSystem()
        {
            OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Copying new OS files to harddrive ..."));
            _telnetHelper.CopyRecursive("/etc/", "/fs/etc/", out string error);
            if (!string.IsNullOrEmpty(error))
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to remove old FS files: " + error + " ..."));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the embedded folder under baseDir for the target OS while keeping device data.
        /// Settings, waveform and MCM database are staged from the current OS folder (mv300m for
        /// 6.5 and 6.6, mv300g otherwise) into baseDir. The old folder is removed, the new tree
        /// created, the staged items copied into its bin folder, and the staged copies deleted.
        /// Syncs separate the phases. E.g. 6.6 to 7.0 moves the data from /fs/root/mv300m/bin to
        /// /fs/root/mv300g/bin.
        /// </summary>
        private bool SetupRootDirectory(string baseDir)
        {
            string curEmbDir = (OsTypeCurrent == OsType.Qnx66 || OsTypeCurrent == OsType.Qnx65) ? "mv300m" : "mv300g";

            if (_lrFileUtility.LRDirectoryExists(baseDir + "/root/" + curEmbDir + "/bin/settings/"))
            {
                _telnetHelper.CopyRecursive(baseDir + "/root/" + curEmbDir + "/bin/settings/", baseDir + "/settings/", out string error);
                if (!string.IsNullOrEmpty(error))
                {
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to copy LR settings: " + error + "."));
                    return false;
                }
            }
            if (_lrFileUtility.LRFileExists(baseDir + "/root/" + curEmbDir + "/bin/G3Waveform1.txt"))
            {
                _telnetHelper.CopyRecursive(baseDir + "/root/" + curEmbDir + "/bin/G3Waveform1.txt", baseDir + "/", out string error);
                if (!string.IsNullOrEmpty(error))
                {
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to copy LR waveform: " + error + "."));
                    return false;
                }
            }
            if (_lrFileUtility.LRFileExists(baseDir + "/root/" + curEmbDir + "/bin/MCMDB.db"))
            {
                _telnetHelper.CopyRecursive(baseDir + "/root/" + curEmbDir + "/bin/MCMDB.db", baseDir + "/", out string error);
                if (!string.IsNullOrEmpty(error))
                {
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to copy LR MCM Database: " + error + "."));
                    return false;
                }
            }

            // When current and target use the same folder name, the folder is still removed here
            // and recreated below, so only the staged items carry over.
            if (_lrFileUtility.LRDirectoryExists(baseDir + "/root/" + curEmbDir + "/"))
            {
                _telnetHelper.RemoveRecursive(baseDir + "/root/" + curEmbDir, out string error);
                if (!string.IsNullOrEmpty(error))
                {
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to remove LR folder: " + error + "."));
                    return false;
                }
            }

            // Syncing after the removal and again after the directories are created flushes each
            // phase before the next one starts.
            _telnetHelper.Sync(out string syncError);
            if (!string.IsNullOrEmpty(syncError))
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to sync the system: " + syncError + "."));
                return false;
            }

            if (!CreateMissingRootDirectories(baseDir))
            {
                return false;
            }

            _telnetHelper.Sync(out syncError);
            if (!string.IsNullOrEmpty(syncError))
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to sync the system: " + syncError + "."));
                return false;
            }

            string newEmbDir = (OsTypeInstall == OsType.Qnx66) ? "mv300m" : "mv300g";

            // Settings are copied back only when the staged folder exists and lists at least one
            // entry.
            if (_lrFileUtility.LRDirectoryExists(baseDir + "/settings/") && _telnetHelper.ListAll(baseDir + "/settings/", out string settingsError).Count > 0)
            {
                _telnetHelper.CopyRecursive(baseDir + "/settings/*", baseDir + "/root/" + newEmbDir + "/bin/settings/", out settingsError);
                if (!string.IsNullOrEmpty(settingsError))
                {
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to return copy LR settings: " + settingsError + "."));
                    return false;
                }
            }
            if (_lrFileUtility.LRFileExists(baseDir + "/G3Waveform1.txt"))
            {
                _telnetHelper.CopyRecursive(baseDir + "/G3Waveform1.txt", baseDir + "/root/" + newEmbDir + "/bin/", out string error);
                if (!string.IsNullOrEmpty(error))
                {
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to copy LR waveform: " + error + "."));
                    return false;
                }
            }
            if (_lrFileUtility.LRFileExists(baseDir + "/MCMDB.db"))
            {
                _telnetHelper.CopyRecursive(baseDir + "/MCMDB.db", baseDir + "/root/" + newEmbDir + "/bin/", out string error);
                if (!string.IsNullOrEmpty(error))
                {
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to copy LR MCM Database: " + error + "."));
                    return false;
                }
            }

            _telnetHelper.Sync(out syncError);
            if (!string.IsNullOrEmpty(syncError))
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to sync the system: " + syncError + "."));
                return false;
            }

            // The staged copies are removed only after the sync that follows the copy-back.
            if (_lrFileUtility.LRDirectoryExists(baseDir + "/settings/"))
            {
                _telnetHelper.RemoveRecursive(baseDir + "/settings/", out string error);
                if (!string.IsNullOrEmpty(error))
                {
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to remove stored copy of LR settings: " + error + "."));
                    return false;
                }
            }
            if (_lrFileUtility.LRFileExists(baseDir + "/G3Waveform1.txt"))
            {
                _telnetHelper.RemoveRecursive(baseDir + "/G3Waveform1.txt", out string error);
                if (!string.IsNullOrEmpty(error))
                {
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to remove stored copy of LR waveform: " + error + "."));
                    return false;
                }
            }
            if (_lrFileUtility.LRFileExists(baseDir + "/MCMDB.db"))
            {
                _telnetHelper.RemoveRecursive(baseDir + "/MCMDB.db", out string error);
                if (!string.IsNullOrEmpty(error))
                {
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to remove stored copy of LR MCM Database: " + error + "."));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Creates root/&lt;embDir&gt;, then bin and doc inside it, then settings and log inside
        /// bin, listing each level before creating what is missing there.
        /// </summary>
        private bool CreateMissingRootDirectories(string baseDir)
        {
            string embDir = (OsTypeInstall == OsType.Qnx66) ? "mv300m" : "mv300g";
            if (!CreateMissingDirectories(baseDir + "/root/", new List<string> { embDir }))
            {
                return false;
            }
            if (!CreateMissingDirectories(baseDir + "/root/" + embDir + "/", new List<string> { "bin", "doc" }))
            {
                return false;
            }
            if (!CreateMissingDirectories(baseDir + "/root/" + embDir + "/bin/", new List<string> { "settings", "log" }))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only names missing from the listing are created; an existing entry of the same name is
        /// left alone.
        /// </summary>
        private bool CreateMissingDirectories(string baseDir, List<string> createList)
        {
            List<string> existing = _telnetHelper.ListAll(baseDir, out string error);
            if (!string.IsNullOrEmpty(error))
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to list embedded directory '" + baseDir + ": " + error + "."));
                return false;
            }
            foreach (string s in createList)
            {
                if (!existing.Contains(s))
                {
                    _telnetHelper.MakeDirectoryRecursive(baseDir + s, out error);
                }
                if (!string.IsNullOrEmpty(error))
                {
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to create embedded directory '" + baseDir + "/" + s + ": " + error + "."));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes two account lines for the target OS into a local shadow file, uploads it over
        /// /etc/shadow and sets mode 0600 through Telnet. A target other than 6.6 or 7.0 returns
        /// false without uploading or logging.
        /// </summary>
        private bool UploadShadow()
        {
            try
            {
                string tempPathShadow = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "AlbeNex\\QnxInstaller\\shadow");
                using (StreamWriter writer = new StreamWriter(tempPathShadow, false))
                {
                    if (_qnxInfo.OsTypeInstall == OsType.Qnx66)
                    {
                        writer.WriteLine(@"root:@S@<QNX66_ROOT_PASSWORD_HASH>@<QNX66_ROOT_SALT>:1350932103:0:0");
                        writer.WriteLine(@"clruser:@S@<QNX66_CLRUSER_PASSWORD_HASH>@<QNX66_CLRUSER_SALT>:1350932249:0:0");
                    }
                    else if (_qnxInfo.OsTypeInstall == OsType.Qnx70)
                    {
                        writer.WriteLine(@"root:@S@<QNX70_ROOT_PASSWORD_HASH>@<QNX70_ROOT_SALT>:1322150405:0:0:0:0:0:0");
                        writer.WriteLine(@"clruser:@S@<QNX70_CLRUSER_PASSWORD_HASH>@<QNX70_CLRUSER_SALT>:1350933821:0:0:0:0:0:0");
                    }
                    else
                    {
                        return false;
                    }
                }
                string remotePath = "/etc/shadow";
                string fileMode = "0600";
                _lrFileUtility.RestoreLRFile(tempPathShadow, remotePath);
                _telnetHelper.ChangeFileMode(remotePath, fileMode, out string error);
                if (!string.IsNullOrEmpty(error))
                {
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to change file mode: " + error + "."));
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to restore default password information."));
                    return false;
                }
            }
            catch
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to restore default password information."));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Picks the firmware cab from AlbeNex.LR.Core's embedded resources. Names containing "cab"
        /// are split on space and '.', and the token at index 5 must be 8 for 6.6 or 9 for 7.0.
        /// E.g. "AlbeNex.LR.Core.Resources.fw.8.cab" splits into AlbeNex, LR, Core, Resources, fw,
        /// 8, cab and matches 6.6. The last match wins. The chosen cab is written to the working
        /// folder and restored on the device.
        /// </summary>
        private bool InstallFirmware(bool upgrade)
        {
            string resrc = string.Empty;
            foreach (var res in Assembly.GetAssembly(typeof(AxisType)).GetManifestResourceNames().Where(x => x.Contains("cab")))
            {
                string[] ss = res.Split(' ', '.');
                if (ss.Length > 5)
                {
                    if (int.TryParse(ss[5], out int ver))
                    {
                        if (OsTypeInstall == OsType.Qnx66 && ver == 8)
                        {
                            resrc = res.Replace("AlbeNex.LR.Core.Resources.", "");
                        }
                        if (OsTypeInstall == OsType.Qnx70 && ver == 9)
                        {
                            resrc = res.Replace("AlbeNex.LR.Core.Resources.", "");
                        }
                    }
                }
            }
            // No matching resource fails the step before anything is written.
            if (string.IsNullOrEmpty(resrc))
            {
                return false;
            }

            try
            {
                Stream stream = Assembly.GetAssembly(typeof(AxisType)).GetManifestResourceStream("AlbeNex.LR.Core.Resources." + resrc);
                string tempPath = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "AlbeNex\\QnxInstaller\\" + resrc);
                if (File.Exists(tempPath))
                {
                    File.Delete(tempPath);
                }
                using (Stream outputStream = File.Open(tempPath, FileMode.Create))
                {
                    CopyStream(stream, outputStream);
                    outputStream.Close();
                }

                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Uploading Laser Radar software ..."));
                // upgrade is true for Full and Continue installs, so the cab is restored relative
                // to /fs; for a fast install the root directory is empty.
                _lrFileUtility.RestoreRootDirectory = upgrade ? "/fs" : string.Empty;
                _lrFileUtility.TransferProgress += TransferProgress;
                _lrFileUtility.Restore(tempPath, false);
                _lrFileUtility.TransferProgress -= TransferProgress;
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The folder is listed before the upload, so the list holds only older files. Each one is
        /// removed except one whose path equals the new image, which happens only when an image of
        /// the same name was already there. The first failed removal stops the step with an error.
        /// </summary>
        private bool HandleBootImage(string bootDir, bool upgrade)
        {
            string upString = upgrade ? " upgrade" : "";
            List<string> bootList = _telnetHelper.ListAll(bootDir, out string error);
            if (!string.IsNullOrEmpty(error))
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to list '" + bootDir + "': " + error + "."));
                return false;
            }

            if (!UploadIfsResource(upgrade, bootDir, out string image))
            {
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to upload the new OS" + upString + " image file."));
                return false;
            }
            OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("New" + upString + " image file has been uploaded."));

            foreach (string i in bootList)
            {
                if (bootDir + "/" + i == image)
                {
                    // This is the just uploaded image, don't delete it.
                    continue;
                }
                if (_telnetHelper.RemoveRecursive(bootDir + "/" + i, out error))
                {
                    // File removed
                    continue;
                }
                OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Unable to remove old image file(s) from '" + bootDir + ": " + error + "."));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Chooses the raw boot image by target OS and upgrade flag, taking the _up variant when
        /// upgrade is true. The image is copied from this assembly's resources into the working
        /// folder and uploaded to dir, and image returns the remote path, e.g.
        /// "/.boot/ifs_qnx70_x86_up.raw". Any exception, including a missing resource stream,
        /// returns false.
        /// </summary>
        private bool UploadIfsResource(bool upgrade, string dir, out string image)
        {
            image = string.Empty;
            try
            {
                string resource = string.Empty;
                if (OsTypeInstall == OsType.Qnx66)
                {
                    if (upgrade)
                    {
                        resource = "ifs_qnx66_x86_up.raw";
                    }
                    else
                    {
                        resource = "ifs_qnx66_x86.raw";
                    }
                }
                if (OsTypeInstall == OsType.Qnx70)
                {
                    if (upgrade)
                    {
                        resource = "ifs_qnx70_x86_up.raw";
                    }
                    else
                    {
                        resource = "ifs_qnx70_x86.raw";
                    }
                }

                if (string.IsNullOrEmpty(resource))
                {
                    OnUpdateProgress?.Invoke(this, new UpdateProgressArgs("Invalid installation version requested."));
                    return false;
                }
                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("AlbeNex.LR.QnxOsInstallerTKPlugIn.Resources." + resource);
                string tempPath = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "AlbeNex\\QnxInstaller\\" + resource);
                if (File.Exists(tempPath))
                {
                    File.Delete(tempPath);
                }
                using (Stream outputStream = File.Open(tempPath, FileMode.Create))
                {
                    CopyStream(stream, outputStream);
                    outputStream.Close();
                }

                // image is set before the upload, so after a failed upload it holds a path the
                // device may not have.
                image = dir + "/" + resource;
                _lrFileUtility.RestoreLRFile(tempPath, image);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Copies in 32768-byte chunks until Read returns 0; neither stream is closed here.
        /// </summary>
        private void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[32768];
            while (true)
            {
                int bytesRead = input.Read(buffer, 0, buffer.Length);
                if (bytesRead <= 0)
                {
                    break;
                }
                output.Write(buffer, 0, bytesRead);
            }
        }
    }
}
