/*
 * Runs a chosen set of host configuration steps in a fixed order and reports progress, errors,
 * prompts and completion only through events. Run counts the enabled steps with
 * ProcessTaskWorkInfo, then does each enabled step in turn, handing file edits to
 * _args.FileUtility and script work to _args.Scripts, and stops at the first failure after raising
 * OnError. A reboot prompt blocks Run on a shared ManualResetEvent until the OnUserInteraction
 * handler signals it. OnComplete is raised only when every step succeeds, so a run ends with
 * either OnError or OnComplete.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Common;
using AlbeNex.LR.FileTransfer;
using AlbeNex.LR.ToolkitUI6.Properties;

namespace AlbeNex.LR.ToolkitUI6
{
    /// <summary>
    /// Rebooted is set only by the four-argument constructor, which FireComplete uses; progress
    /// updates leave it false.
    /// </summary>
    internal class HostConfigurationProgressArgs : EventArgs
    {
        public string OverviewMessage;
        public string TaskMessage;
        public int ProgressPercent;
        public bool Rebooted;

        public HostConfigurationProgressArgs(string OverviewMessage, string TaskMessage, int ProgressPercent)
        {
            this.OverviewMessage = OverviewMessage;
            this.TaskMessage = TaskMessage;
            this.ProgressPercent = ProgressPercent;
        }
        public HostConfigurationProgressArgs(string OverviewMessage, string TaskMessage, int ProgressPercent, bool Rebooted)
        {
            this.OverviewMessage = OverviewMessage;
            this.TaskMessage = TaskMessage;
            this.ProgressPercent = ProgressPercent;
            this.Rebooted = Rebooted;
        }
    }
    internal class HostConfigurationErrorArgs : EventArgs
    {
        public string ErrorMessage;

        public HostConfigurationErrorArgs(string ErrorMessage)
        {
            this.ErrorMessage = ErrorMessage;
        }
    }

    internal class HostConfigurationUIArgs : EventArgs
    {
        /// <summary>
        /// This is the worker's shared _mre, and FireUserInteraction reads Result right after
        /// WaitOne returns, so a handler must set Result before calling Set on it.
        /// </summary>
        public ManualResetEvent EventDone;
        public string Title;
        public string Message;
        /// <summary>
        /// If a handler never assigns this, it stays DialogResult.None, which Run treats as "not
        /// Yes" and so turns the scripted reboot off.
        /// </summary>
        public DialogResult Result;
        public HostConfigurationUIType UIType;
        public HostConfigurationUIArgs(ManualResetEvent mre, string Message, string Title, HostConfigurationUIType UIType)
        {
            this.EventDone = mre;
            this.Title = Title;
            this.Message = Message;
            this.UIType = UIType;
        }
    }

    internal class HostConfigurationWorker
    {
        ILog _log = LogManager.GetLogger("CallLog");
        private HostConfigurationArgs _args;
        /// <summary>
        /// One event is reused for every prompt; it starts unsignaled and is reset before each
        /// prompt.
        /// </summary>
        private ManualResetEvent _mre = new ManualResetEvent(false);

        internal HostConfigurationWorker()
        {

        }

        public event EventHandler<HostConfigurationProgressArgs> OnProgress;
        public event EventHandler<HostConfigurationProgressArgs> OnComplete;
        public event EventHandler<HostConfigurationErrorArgs> OnError;
        public event EventHandler<HostConfigurationUIArgs> OnUserInteraction;

        /// <summary>
        /// A failed step returns at once and nothing undoes the steps already applied in this run.
        /// </summary>
        public void Run(HostConfigurationArgs args)
        {
            _args = args;

            if (_args == null)
            {
                FireError(Resources.InvalidArgs);
                return;
            }

            var task = 0;
            // AdjustNodeNumber is counted twice, once in the shared IP/node hosts step and once in
            // its own install-file step; e.g. AdjustNodeNumber plus AdjustDateTime gives 3.
            var taskCount = ProcessTaskWorkInfo(); //taskCount = number of tasks

            // Stopping here also keeps the percent formulas below from dividing by zero, and no
            // reboot prompt is shown.
            if (taskCount == 0)
            {
                FireError(Resources.NoWorkError);
                return;
            }

            //adjust ip address
            if (_args.AdjustIPAddress || _args.AdjustNodeNumber)
            {
                try
                {
                    task++;
                    // The percent is the share finished before this step starts: task 2 of 4 gives
                    // (1*100/4) = 25.
                    FireUpdate(String.Format(Resources.StartingTask, task, taskCount), Resources.SetIPAddressNodeNumber,
                        (int) ((task - 1)*100.00/taskCount));
                    // The replacement path edits only lines for OldIPAddress and ignores node
                    // numbers; the other path rewrites the whole hosts file with NewIPAddress and
                    // NewNodeNumber.
                    if (_args.AdjustIPAddressbyReplacement)
                    {
                        _args.FileUtility.ReplaceHostsFileIPAddress(_args.NewIPAddress, _args.OldIPAddress);
                        if (_log.IsInfoEnabled) _log.InfoFormat("ReplaceHostsFileIPAddress (new){0}, (old){1}",
                            _args.NewIPAddress, _args.OldIPAddress);
                    }
                    else
                    {
                        _args.FileUtility.SetHostsFileIPAddressNodeNumber(_args.NewIPAddress, _args.NewNodeNumber);
                        if (_log.IsInfoEnabled) _log.InfoFormat("SetHostsFileIPAddressNodeNumber (new IP){0}, (new Node){1}",
                            _args.NewIPAddress, _args.NewNodeNumber);
                    }
                }
                catch (Exception dex)
                {
                    // Each step reports its own resource message followed by the full exception
                    // text.
                    MError.Dismiss("Adjust IP Address or Node Number Failed", dex);
                    FireError($"{Resources.SetIPAddressFailed}{Environment.NewLine}{MError.GetFullMessage(dex)}");
                    return;
                }
            }

            //adjust net mask
            if (_args.AdjustNetMask)
            {
                try
                {
                    task++;
                    FireUpdate(String.Format(Resources.StartingTask, task, taskCount), Resources.SetNetMask,
                        (int) ((task - 1)*100.00/taskCount));
                    // The tcpip file is chosen by OldNodeNumber, even when this run also changes
                    // the node number in a later step.
                    _args.FileUtility.SetTcpIpFileNetMask(_args.NewNetMask, _args.OldNodeNumber);
                    if (_log.IsInfoEnabled) _log.InfoFormat("SetTcpIpFileNetMask (new Mask){0}, (old Node){1}",
                        _args.NewNetMask, _args.OldNodeNumber);
                }
                catch (Exception dex)
                {
                    MError.Dismiss("Adjust Net Mask Failed", dex);
                    FireError($"{Resources.SetNetMaskFailed}{Environment.NewLine}{MError.GetFullMessage(dex)}");
                    return;
                }
            }

            //remove net mask
            if (_args.RemoveNetMask)
            {
                try
                {
                    task++;
                    FireUpdate(String.Format(Resources.StartingTask, task, taskCount), Resources.RemoveNetMask,
                        (int) ((task - 1)*100.00/taskCount));
                    _args.FileUtility.RemoveTcpIpFileNetMask(_args.OldNodeNumber);
                    if (_log.IsInfoEnabled)
                        _log.InfoFormat("RemoveTcpIpFileNetMask (old Node){0}", _args.OldNodeNumber);
                }
                catch (Exception dex)
                {
                    MError.Dismiss("Remove Net Mask Failed", dex);
                    FireError($"{Resources.RemoveNetMaskFailed}{Environment.NewLine}{MError.GetFullMessage(dex)}");
                    return;
                }
            }

            //adjust node number
            if (_args.AdjustNodeNumber)
            {
                try
                {
                    task++;
                    // This step reports twice, at the half and full mark of its slice rather than
                    // at its start: task 3 of 4 gives base 50, partial (int)12.5 = 12, so updates
                    // of 62 and 74.
                    var basePercent = (int) ((task - 1)*100.00/taskCount);
                    var partialPercent = (int) (100.00/taskCount/2.00);
                    FireUpdate(String.Format(Resources.StartingTask, task, taskCount), Resources.SetNodeNumber,
                        basePercent + partialPercent);
                    _args.FileUtility.SetInstallFileNodeNumber(_args.NewNodeNumber);
                    if (_log.IsInfoEnabled)
                        _log.InfoFormat("SetInstallFileNodeNumber (new Node){0}", _args.NewNodeNumber);
                    FireUpdate(String.Format(Resources.StartingTask, task, taskCount), Resources.SetNodeNumber,
                        basePercent + (2*partialPercent));
                    // The script is built only after the install file update returned without an
                    // exception.
                    _args.Scripts.BuildQNXScript(_args.OldNodeNumber, _args.NewNodeNumber);
                    if (_log.IsInfoEnabled)
                        _log.InfoFormat("BuildQNXScript (old Node){0} (new Node){1}", _args.OldNodeNumber,
                            _args.NewNodeNumber);
                }
                catch (Exception dex)
                {
                    MError.Dismiss("Adjust Node Number Failed", dex);
                    FireError($"{Resources.SetNodeNumberFailed}{Environment.NewLine}{MError.GetFullMessage(dex)}");
                    return;
                }
            }

            //adjust host date and time
            if (_args.AdjustDateTime)
            {
                try
                {
                    task++;
                    FireUpdate(String.Format(Resources.StartingTask, task, taskCount), Resources.SetDateTime,
                        (int) ((task - 1)*100.00/taskCount));
                    // The script receives the local clock time at the moment this step runs.
                    _args.Scripts.SetDateTimeScript(DateTime.Now);
                    if (_log.IsInfoEnabled)
                        _log.InfoFormat("SetDateTimeScript (new Node){0}", _args.NewNodeNumber);
                }
                catch (Exception dex)
                {
                    MError.Dismiss("Adjust DateTime Failed", dex);
                    FireError($"{Resources.SetDateTimeFailed}{Environment.NewLine}{MError.GetFullMessage(dex)}");
                    return;
                }
            }

            // A date/time change alone never asks for a reboot.
            var rebootRequired = (_args.AdjustIPAddress || _args.AdjustNetMask || _args.AdjustNodeNumber || _args.RemoveNetMask );
            if (_log.IsInfoEnabled)
                _log.InfoFormat("Reboot Required: {0}", rebootRequired);

            if (_args.Connected && rebootRequired)
            {
                // With no OnUserInteraction handler this returns Cancel, which leaves the caller's
                // _args.Reboot unchanged.
                var dr = FireUserInteraction(Resources.ConfigChange + Environment.NewLine + Resources.PromptReset, Resources.ResetRequired, HostConfigurationUIType.YesNo);

                // Cancel keeps the existing Reboot value; any other answer sets it to whether the
                // answer was Yes.
                if (dr != DialogResult.Cancel)
                {
                    _args.Reboot = (dr == DialogResult.Yes);
                }
                if (_log.IsInfoEnabled)
                    _log.InfoFormat("Connected and Reboot Required; Scripted Reboot Selected: {0}", _args.Reboot);
            }

            // When not connected, the user is only told to power cycle; the prompt result is
            // ignored and _args.Reboot is not changed here.
            if (!_args.Connected && rebootRequired)
            {
                FireUserInteraction(Resources.ConfigChange, Resources.PowerCycleRequired, HostConfigurationUIType.Notify);
            }

            if (rebootRequired && _args.Reboot)
            {
                try
                {
                    // The reboot is added as an extra step so the counter stays consistent: with 3
                    // earlier steps it shows "4 of 4" at 75%.
                    taskCount++;
                    task++;
                    FireUpdate(String.Format(Resources.StartingTask, task, taskCount), Resources.Reset,
                        (int) ((task - 1)*100.00/taskCount));
                    if (_log.IsInfoEnabled)
                        _log.InfoFormat("Rebooting from Script...");
                    _args.Scripts.RebootScript();
                }
                catch (Exception dex)
                {
                    MError.Dismiss("Reboot Failed", dex);
                    FireError($"{Resources.ResetFailed}{Environment.NewLine}{MError.GetFullMessage(dex)}");
                    return;
                }
            }

            // Rebooted is true only when the reboot script was called and did not throw.
            FireComplete(Resources.Finished, String.Empty, 100, (rebootRequired && _args.Reboot));
        }

        /// <summary>
        /// These conditions must match the step blocks in Run one for one; if they drift apart, the
        /// step numbers and percentages no longer line up.
        /// </summary>
        private int ProcessTaskWorkInfo()
        {
            var tasks = 0;

            //IP Address and Node Number count as one task
            if (_args.AdjustIPAddress || _args.AdjustNodeNumber)
                tasks++;

            if (_args.AdjustNetMask)
                tasks++;

            if (_args.RemoveNetMask)
                tasks++;

            if (_args.AdjustNodeNumber)
                tasks++;

            if (_args.AdjustDateTime)
                tasks++;

            return tasks;
        }

        private void FireUpdate(string overview, string task, int percent)
        {
            // Handlers run synchronously on Run's thread; with no subscriber the update is simply
            // dropped.
            if (OnProgress != null) OnProgress(this, new HostConfigurationProgressArgs(overview, task, percent));
        }

        private void FireError(string message)
        {
            // Only the message is passed on; the exception object itself is not part of the args.
            if (OnError != null) OnError(this, new HostConfigurationErrorArgs(message));
        }

        private void FireComplete(string overview, string task,int percent, bool rebooted)
        {
            if (OnComplete != null) OnComplete(this, new HostConfigurationProgressArgs(overview, task, percent, rebooted));
        }
 
        private DialogResult FireUserInteraction(string message, string title, HostConfigurationUIType type)
        {
            if (OnUserInteraction != null)
            {
                // Resetting before the handler runs stops a Set left over from an earlier prompt
                // from letting WaitOne return at once.
                _mre.Reset();

                var args = new HostConfigurationUIArgs(_mre, message, title, type);
                OnUserInteraction(this, args);

                // There is no timeout, so Run waits forever unless the handler, or code it hands
                // off to, calls Set on EventDone.
                _mre.WaitOne();
                return args.Result;
            }

            // Cancel here means "nobody answered", which Run treats as no change to the reboot
            // choice.
            return DialogResult.Cancel;
        }
    }
}
