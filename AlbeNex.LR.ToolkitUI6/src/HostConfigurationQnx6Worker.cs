using System;
using System.Threading;
using System.Windows.Forms;
using AlbeNex.LR.Common;
using AlbeNex.LR.ToolkitUI6.Properties;

namespace AlbeNex.LR.ToolkitUI6
{
    /// <summary>
    /// Applies a QNX 6 host configuration (address, net mask, node number, date and time, network
    /// manager) to the LR's net.cfg and scripts, step by step with progress, and offers the reboot
    /// the changes need; the QNX 6 sibling of HostConfigurationWorker.
    /// </summary>
    internal class HostConfigurationQnx6Worker
    {
        ILog _log = LogManager.GetLogger("CallLog");
        private HostConfigurationQnx6Args _args;
        private ManualResetEvent _mre = new ManualResetEvent(false);

        public event EventHandler<HostConfigurationProgressArgs> OnProgress;
        public event EventHandler<HostConfigurationProgressArgs> OnComplete;
        public event EventHandler<HostConfigurationErrorArgs> OnError;
        public event EventHandler<HostConfigurationUIArgs> OnUserInteraction;

        public void Run(HostConfigurationQnx6Args args)
        {
            _args = args;
            if (_args == null)
            {
                FireError(Resources.InvalidArgs);
                return;
            }

            var task = 0;
            var taskCount = CountTasks();
            if (taskCount == 0)
            {
                FireError(Resources.NoWorkError);
                return;
            }

            if (_args.AdjustIPAddress &&
                !Step(ref task, taskCount, Resources.SetIPAddressNodeNumber, Resources.SetIPAddressFailed,
                    () => _args.FileUtility.SetNetCfgFileIPAddress(_args.NewIPAddress)))
                return;

            if (_args.AdjustNetMask &&
                !Step(ref task, taskCount, Resources.SetNetMask, Resources.SetNetMaskFailed,
                    () => _args.FileUtility.SetNetCfgFileNetMask(_args.NewNetMask)))
                return;

            if (_args.RemoveNetMask &&
                !Step(ref task, taskCount, Resources.RemoveNetMask, Resources.RemoveNetMaskFailed,
                    () => _args.FileUtility.RemoveNetCfgFileNetMask()))
                return;

            if (_args.AdjustNodeNumber &&
                !Step(ref task, taskCount, Resources.SetNodeNumber, Resources.SetNodeNumberFailed, () =>
                {
                    _args.FileUtility.SetNetCfgFileNodeNumber(_args.NewNodeNumber);
                    _args.Scripts.BuildQNXScript(_args.OldNodeNumber, _args.NewNodeNumber);
                }))
                return;

            if (_args.AdjustDateTime &&
                !Step(ref task, taskCount, Resources.SetDateTime, Resources.SetDateTimeFailed,
                    () => _args.Scripts.SetDateTimeScript(DateTime.Now)))
                return;

            if (_args.Netmanager &&
                !Step(ref task, taskCount, Resources.SetIPAddressNodeNumber, Resources.SetIPAddressFailed,
                    () => _args.Scripts.NetmanagerScript()))
                return;

            var rebootRequired = _args.AdjustIPAddress || _args.AdjustNetMask || _args.AdjustNodeNumber || _args.RemoveNetMask;
            var reboot = false;
            if (_args.Connected && rebootRequired)
            {
                reboot = FireUserInteraction(Resources.ConfigChange + Environment.NewLine + Resources.PromptReset,
                    Resources.ResetRequired, HostConfigurationUIType.YesNo) == DialogResult.Yes;
            }

            if (!_args.Connected && rebootRequired)
            {
                FireUserInteraction(Resources.ConfigChange, Resources.PowerCycleRequired, HostConfigurationUIType.Notify);
            }

            if (reboot && !Step(ref task, ++taskCount, Resources.Reset, Resources.ResetFailed, () => _args.Scripts.RebootScript()))
                return;

            FireComplete(Resources.Finished, string.Empty, 100, reboot);
        }

        private bool Step(ref int task, int taskCount, string name, string failure, Action work)
        {
            task++;
            FireUpdate(string.Format(Resources.StartingTask, task, taskCount), name, (int)((task - 1) * 100.00 / taskCount));
            try
            {
                work();
                if (_log.IsInfoEnabled) _log.InfoFormat("{0} done", name);
                return true;
            }
            catch (Exception ex)
            {
                MError.Dismiss(name + " failed", ex);
                FireError($"{failure}{Environment.NewLine}{MError.GetFullMessage(ex)}");
                return false;
            }
        }

        private int CountTasks()
        {
            var tasks = 0;
            if (_args.AdjustIPAddress) tasks++;
            if (_args.AdjustNetMask) tasks++;
            if (_args.RemoveNetMask) tasks++;
            if (_args.AdjustNodeNumber) tasks++;
            if (_args.AdjustDateTime) tasks++;
            if (_args.Netmanager) tasks++;
            return tasks;
        }

        private void FireUpdate(string overview, string task, int percent)
        {
            OnProgress?.Invoke(this, new HostConfigurationProgressArgs(overview, task, percent));
        }

        private void FireError(string message)
        {
            OnError?.Invoke(this, new HostConfigurationErrorArgs(message));
        }

        private void FireComplete(string overview, string task, int percent, bool rebooted)
        {
            OnComplete?.Invoke(this, new HostConfigurationProgressArgs(overview, task, percent, rebooted));
        }

        private DialogResult FireUserInteraction(string message, string title, HostConfigurationUIType type)
        {
            if (OnUserInteraction == null)
                return DialogResult.Cancel;
            _mre.Reset();
            var args = new HostConfigurationUIArgs(_mre, message, title, type);
            OnUserInteraction(this, args);
            _mre.WaitOne();
            return args.Result;
        }
    }
}
