/*
 * Runs shell scripts on the scanner. Each method writes the script text to a local temporary file
 * in ASCII, uploads it with LRFileUtility into the bin folder under the embedded directory, and
 * asks the controller to execute it by name. ExecuteScript then waits for the completion event
 * carrying the returned transaction id or, for scripts that restart the device, pings the scanner
 * until it stops answering. The wait handle, transaction id and result fields are shared per
 * instance, so calls on one instance must not overlap. The two Request methods return the
 * scanner-side path of the file their script writes; they do not read it.
 */
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.FileTransfer;
using AlbeNex.LR.Core;
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;

namespace AlbeNex.LR.UI6
{
    internal class HostScripts
    {
        IClrControllerMV300Internal _controller;
        LRFileUtility _fileUtility = new LRFileUtility();

        #region Script Properties

        /// <summary>
        /// Signalled by OnExecuteScript when the matching completion arrives. ExecuteScript resets
        /// it before each run, so an earlier signal cannot end the next wait.
        /// </summary>
        private AutoResetEvent _are = new AutoResetEvent(false);
        private bool _success = false;
        /// <summary>
        /// Id returned by ExecuteEmbeddedScript for the script now running. Negative values are
        /// error codes, and OnExecuteScript ignores events whose id differs.
        /// </summary>
        private int _transID = -1;
        /// <summary>
        /// How long ExecuteScript waits for the completion event of a script that does not reboot.
        /// </summary>
        private int _timeoutMSEC = 10000;
        /// <summary>
        /// Total time budget given to the ping loop in RebootSuccess.
        /// </summary>
        private int _rebootTimeoutMSEC = 5000;
        private ClrError _error = ClrError.NONE;

        #endregion

        #region Constructor

        internal HostScripts(IClrControllerMV300Internal controller)
        {
            _controller = controller;
            // Points file transfer at the address of the live connection and loads its
            // credentials, so the controller must already be connected when this object is
            // created. The address is read only here.
            _fileUtility.LRAddress = _controller.Session.Connection.ConnectedEndPoint.Address;
            _fileUtility.SetupUsernamePassword();
        }

        #endregion

        #region Host Scripts

        /// <summary>
        /// Executes script that builds QNX.
        /// </summary>
        public void BuildQNXScript(int oldNodeNumber, int newNodeNumber)
        {
            // Pattern shared by every script method: the temp name starts empty, so the finally
            // block deletes only a file that GetTempFileName actually created, whether or not the
            // upload or the run throws.
            string tempFileName = String.Empty;
            try
            {
                tempFileName = Path.GetTempFileName();
                string scriptName = "buildqnx.scr";
                StringBuilder strBldr = new StringBuilder();
                // Rebuilds the boot image, installs it, clears the images folder, then renames the
                // node-numbered config files. With old 2 and new 5, sysinit.2 becomes sysinit.5
                // and tcpip.2 becomes tcpip.5.
                strBldr.Append("buildqnx /boot/build/install.1 /boot/images/install.1\n");
                strBldr.Append("cp /boot/images/install.1 /.boot\n");
                strBldr.Append("rm /boot/images/*\n");
                strBldr.Append("mv /etc/config/sysinit." + oldNodeNumber.ToString() + " /etc/config/sysinit." + newNodeNumber.ToString() + "\n");
                strBldr.Append("mv /etc/config/bin/tcpip." + oldNodeNumber.ToString() + " /etc/config/bin/tcpip." + newNodeNumber.ToString() + "\n");
                // The last line deletes the script by its bare name once it has run.
                strBldr.Append("rm " + scriptName + "\n");

                // Overwrites the empty temp file in ASCII, with each line ending in a bare \n as
                // built above.
                using (StreamWriter fileStream = new StreamWriter(tempFileName, false, Encoding.ASCII))
                {
                    fileStream.Write(strBldr.ToString());
                }
                // Uploads the temp file to <embedded directory>/bin/<script name>; ExecuteScript
                // then refers to it only by name.
                _fileUtility.RestoreLRFile(tempFileName, _fileUtility.GetEmbeddedDirectory() + @"/bin/" + scriptName);
                ExecuteScript(scriptName, false);
            }
            finally
            {
                if (!String.IsNullOrEmpty(tempFileName))
                {
                    File.Delete(tempFileName);
                }
            }
        }

        /// <summary>
        /// Executes scrpit that reboot scanner
        /// </summary>
        public void RebootScript()
        {
            String tempFileName = String.Empty;
            try
            {
                tempFileName = Path.GetTempFileName();
                String scriptName = "reboot.scr";
                StringBuilder strBldr = new StringBuilder();
                strBldr.Append("shutdown\n");
                using (StreamWriter fileStream = new StreamWriter(tempFileName, false, Encoding.ASCII))
                {
                    fileStream.Write(strBldr.ToString());
                }
                _fileUtility.RestoreLRFile(tempFileName, _fileUtility.GetEmbeddedDirectory() + @"/bin/" + scriptName);
                // Passed with reboot true, so ExecuteScript does not wait for a completion event
                // but requires the scanner to stop answering pings within the reboot budget.
                ExecuteScript(scriptName, true);
            }
            finally
            {
                if (!String.IsNullOrEmpty(tempFileName))
                {
                    File.Delete(tempFileName);
                }
            }
        }

        /// <summary>
        /// Request the scanner to pass back its net mask.
        /// </summary>
        public String RequestNetMaskScript()
        {
            String tempFileName = String.Empty;
            try
            {
                tempFileName = Path.GetTempFileName();
                String scriptName = "netmask.scr";
                String resultFile = "ifconfig.txt";
                StringBuilder strBldr = new StringBuilder();
                // Redirects the en1 interface listing into ifconfig.txt; the returned path names
                // that file on the scanner for a later download.
                strBldr.Append("/usr/ucb/ifconfig en1 > " + resultFile + "\n");
                strBldr.Append("rm " + scriptName + "\n");
                using (StreamWriter fileStream = new StreamWriter(tempFileName, false, Encoding.ASCII))
                {
                    fileStream.Write(strBldr.ToString());
                }
                _fileUtility.RestoreLRFile(tempFileName, _fileUtility.GetEmbeddedDirectory() + @"/bin/" + scriptName);
                ExecuteScript(scriptName, false);
                return _fileUtility.GetEmbeddedDirectory() + @"/bin/" + resultFile;
            }
            finally
            {
                if (!String.IsNullOrEmpty(tempFileName))
                {
                    File.Delete(tempFileName);
                }
            }
        }

        /// <summary>
        /// Set date and time in the scanner.
        /// </summary>
        /// <param name="dateTime">Local time. </param>
        public void SetDateTimeScript(DateTime dateTime)
        {
            string tempFileName = String.Empty;
            try
            {
                tempFileName = Path.GetTempFileName();
                string scriptName = "datetime.scr";
                StringBuilder strBldr = new StringBuilder();
                // The date argument depends on scanner type. G4 Plus models get month, day, hour,
                // minute and a two-digit year with no flag; the others get a four-digit-year
                // timestamp with -u. Neither includes seconds, and the invariant culture keeps the
                // digits independent of the PC's locale.
                if (ScannerTypeHelper.IsG4Plus(_controller.Session.ScannerType))
                {
                    strBldr.Append("date " + dateTime.ToString("MMddHHmmyy", System.Globalization.CultureInfo.InvariantCulture) + " \n");
                }
                else
                {
                    strBldr.Append("date -u " + dateTime.ToString("yyyyMMddHHmm", System.Globalization.CultureInfo.InvariantCulture) + " \n");
                }
                // Both rtc lines come after the date line, so they run once the new time has been
                // set.
                strBldr.Append("rtc -s hw\n");
                strBldr.Append("rtc -l hw\n");
                strBldr.Append("rm " + scriptName + "\n");

                using (StreamWriter fileStream = new StreamWriter(tempFileName, false, Encoding.ASCII))
                {
                    fileStream.Write(strBldr.ToString());
                }
                _fileUtility.RestoreLRFile(tempFileName, _fileUtility.GetEmbeddedDirectory() + @"/bin/" + scriptName);
                ExecuteScript(scriptName, false);
            }
            finally
            {
                if (!String.IsNullOrEmpty(tempFileName))
                {
                    File.Delete(tempFileName);
                }
            }
        }

        /// <summary>
        /// Executes script of netmanager.
        /// </summary>
        public void NetmanagerScript()
        {
            String tempFileName = String.Empty;
            try
            {
                tempFileName = Path.GetTempFileName();
                String scriptName = "netmanager.scr";
                StringBuilder strBldr = new StringBuilder();
                // Runs netmanager, then starts startG3m from its folder. The script is executed
                // with reboot true, so success means the scanner stopped answering pings
                // afterwards.
                strBldr.Append("netmanager\n");
                strBldr.Append("cd /root/mv300m/bin\n");
                strBldr.Append("./startG3m\n");
                strBldr.Append("rm " + scriptName + "\n");
                using (StreamWriter fileStream = new StreamWriter(tempFileName, false, Encoding.ASCII))
                {
                    fileStream.Write(strBldr.ToString());
                }
                _fileUtility.RestoreLRFile(tempFileName, _fileUtility.GetEmbeddedDirectory() + @"/bin/" + scriptName);
                ExecuteScript(scriptName, true);
            }
            finally
            {
                if (!String.IsNullOrEmpty(tempFileName))
                {
                    File.Delete(tempFileName);
                }
            }
        }

        /// <summary>
        /// Request the scanner to pass back its host name.
        /// </summary>
        public String RequestHostNameScript()
        {
            String tempFileName = String.Empty;
            try
            {
                tempFileName = Path.GetTempFileName();
                String scriptName = "hostname.scr";
                String resultFile = "hostname.txt";
                StringBuilder strBldr = new StringBuilder();
                // Writes the host name into hostname.txt; the returned path names that
                // scanner-side file.
                strBldr.Append("/usr/ucb/hostname > " + resultFile + "\n");
                strBldr.Append("rm " + scriptName + "\n");
                using (StreamWriter fileStream = new StreamWriter(tempFileName, false, Encoding.ASCII))
                {
                    fileStream.Write(strBldr.ToString());
                }
                _fileUtility.RestoreLRFile(tempFileName, _fileUtility.GetEmbeddedDirectory() + @"/bin/" + scriptName);
                ExecuteScript(scriptName, false);
                return _fileUtility.GetEmbeddedDirectory() + @"/bin/" + resultFile;
            }
            finally
            {
                if (!String.IsNullOrEmpty(tempFileName))
                {
                    File.Delete(tempFileName);
                }
            }
        }

        #endregion

        #region Task Response Methods

        /// <summary>
        /// The handler is attached before the request and detached in finally, so a quick
        /// completion is still seen and no handler is left attached on any exit path.
        /// </summary>
        private void ExecuteScript(String scriptName, bool reboot)
        {
            try
            {
                _controller.OnExecuteEmbeddedScript += OnExecuteScript;
                _are.Reset();
                _transID = _controller.ExecuteEmbeddedScript(scriptName);

                // A negative id is an error code, which is cast to ClrError for the thrown error.
                if (_transID < 0)
                {
                    MError.Throw("ExecuteScriptFailed", "ret", (ClrError)_transID);
                }
                else if (!reboot && !_are.WaitOne(_timeoutMSEC, false))
                {
                    // A script that timed out is stopped on the controller before the timeout
                    // error is thrown.
                    _controller.StopAll();
                    MError.Throw("ExecuteScriptTimeout");
                }
                else if (reboot)
                {
                    // Reboot scripts never wait on _are; success here means only that the pings
                    // stopped.
                    if (!RebootSuccess(_rebootTimeoutMSEC))
                    {
                        MError.Throw("ExecuteScriptTimeout");
                    }
                }
                else if (!_success)
                {
                    // Reached only after a non-reboot script signalled in time; OnExecuteScript
                    // filled _success and _error for this transaction.
                    MError.Throw("ExecuteScriptError", "error", _error);
                }
            }
            finally
            {
                _controller.OnExecuteEmbeddedScript -= OnExecuteScript;
            }
        }

        /// <summary>
        /// Returns true once the scanner has missed two pings in a row before the budget is spent.
        /// With the 5000 ms budget, a scanner that never answers is declared offline after two 1 s
        /// timeouts, about 2 s. One that keeps replying in under 1 ms runs up to 5000 pings and
        /// returns false.
        /// </summary>
        private bool RebootSuccess(int timeoutMSEC)
        {
            Ping pingSender = new Ping();
            PingOptions options = new PingOptions();
            options.DontFragment = true;
            // 32-byte payload sent with each ping.
            byte[] buffer = Encoding.ASCII.GetBytes("12345678901234567890123456789012");
            int pingTimeout = 1000;
            int totalPingTime = 0;
            int offlineTimer = 0;
            int offlineTimeout = 2000;

            // The loop ends once pings have failed for 2000 ms in a row (two 1 s timeouts) or the
            // summed time reaches timeoutMSEC. A successful reply resets the offline count and
            // adds only its round trip, counted as at least 1 ms.
            while (offlineTimer < offlineTimeout && totalPingTime < timeoutMSEC)
            {
                PingReply reply = pingSender.Send(_controller.Session.Connection.ConnectedEndPoint.Address, pingTimeout, buffer, options);
                if (reply.Status == IPStatus.Success)
                {
                    totalPingTime += Math.Max(1, (int)reply.RoundtripTime);
                    offlineTimer = 0;
                }
                else
                {
                    totalPingTime += pingTimeout;
                    offlineTimer += pingTimeout;
                }
            }
            // False means the budget ran out while the scanner was still answering, or after only
            // a single miss at the end.
            return offlineTimer >= offlineTimeout;
        }

        /// <summary>
        /// Events for other transactions are ignored. The results are stored before Set, so
        /// ExecuteScript reads them after its wait returns; a null Error counts as NONE.
        /// </summary>
        private void OnExecuteScript(object sender, ClrEventArgs e)
        {
            if (e.TransID == _transID)
            {
                _success = e.Success;
                _error = (e.Error == null) ? ClrError.NONE : e.Error.ErrorCode;

                _are.Set();
            }
        }

        #endregion
    }
}
