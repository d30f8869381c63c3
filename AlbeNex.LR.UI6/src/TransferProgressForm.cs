using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using AlbeNex.LR.Common;
using AlbeNex.LR.FileTransfer;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Runs one file transfer with the LR (LRFileUtility over FTP) on a worker thread and shows its
    /// progress. Closes with OK when the transfer finished, Abort when it failed.
    /// </summary>
    internal abstract class TransferProgressForm : Form
    {
        private readonly Label _message = new Label();
        private readonly ProgressBar _bar = new ProgressBar();

        protected TransferProgressForm(string title)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(380, 80);
            _message.SetBounds(10, 10, 360, 25);
            _bar.SetBounds(10, 40, 360, 20);
            Controls.AddRange(new Control[] { _message, _bar });
        }

        /// <summary>
        /// The failure of the last run, if any.
        /// </summary>
        public Exception Error { get; private set; }

        protected abstract void Transfer(LRFileUtility utility);

        protected abstract System.Net.IPAddress Address { get; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            var worker = new Thread(() =>
            {
                DialogResult result = DialogResult.OK;
                try
                {
                    var utility = new LRFileUtility();
                    utility.LRAddress = Address;
                    utility.TransferProgress += (s, a) => BeginInvoke(new Action(() => ShowProgress(a)));
                    Transfer(utility);
                }
                catch (Exception ex)
                {
                    Error = ex;
                    LogManager.GetLogger().Error(ex);
                    result = DialogResult.Abort;
                }
                BeginInvoke(new Action(() =>
                {
                    DialogResult = result;
                    Close();
                }));
            });
            worker.IsBackground = true;
            worker.Start();
        }

        private void ShowProgress(LRCabProgressEventArgs a)
        {
            _message.Text = a.CurrentFileName;
            if (a.CurrentFileSize > 0)
            {
                _bar.Value = Math.Max(0, Math.Min(100, (int)(100L * a.CurrentFileProgress / a.CurrentFileSize)));
            }
        }
    }

    /// <summary>
    /// Backs up the LR's embedded directory into a cab file before a firmware install.
    /// </summary>
    internal class BackupProgressForm : TransferProgressForm
    {
        private readonly BackupArgs _args;

        public BackupProgressForm(BackupArgs args)
            : base("Backup")
        {
            _args = args;
        }

        protected override System.Net.IPAddress Address
        {
            get { return _args.Address; }
        }

        protected override void Transfer(LRFileUtility utility)
        {
            utility.BackupDirectory(utility.GetEmbeddedDirectory(), _args.BackupName, false);
        }
    }

    /// <summary>
    /// Installs a firmware cab file on the LR.
    /// </summary>
    internal class InstallProgressForm : TransferProgressForm
    {
        private readonly InstallArgs _args;

        public InstallProgressForm(InstallArgs args)
            : base("Install")
        {
            _args = args;
        }

        protected override System.Net.IPAddress Address
        {
            get { return _args.Address; }
        }

        protected override void Transfer(LRFileUtility utility)
        {
            utility.Restore(_args.FirmwarePath);
        }
    }
}
