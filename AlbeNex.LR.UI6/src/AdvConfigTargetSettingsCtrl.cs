using System;
using System.Linq;
using System.Windows.Forms;
using AlbeNex.LR.Core6;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Preferences page for the target plug-ins: the plug-in DLLs to load (one per line) and the
    /// file mask by which discoverable-target plug-ins are found. SaveConfig writes them into the
    /// session's preferences.
    /// </summary>
    internal class AdvConfigTargetSettingsCtrl : ClrCtrlBase
    {
        private readonly Label _lblDlls = new Label();
        private readonly TextBox _txtDlls = new TextBox();
        private readonly Label _lblMask = new Label();
        private readonly TextBox _txtMask = new TextBox();

        public AdvConfigTargetSettingsCtrl()
        {
            _lblDlls.Text = "Target plug-in DLLs to load:";
            _lblDlls.SetBounds(8, 8, 300, 20);
            _txtDlls.Multiline = true;
            _txtDlls.ScrollBars = ScrollBars.Vertical;
            _txtDlls.SetBounds(8, 30, 480, 200);
            _txtDlls.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _lblMask.Text = "Discoverable target plug-in mask:";
            _lblMask.SetBounds(8, 240, 300, 20);
            _txtMask.SetBounds(8, 262, 300, 22);
            Controls.AddRange(new Control[] { _lblDlls, _txtDlls, _lblMask, _txtMask });
        }

        private Preferences Prefs
        {
            get
            {
                CLRFormBase form = FindForm() as CLRFormBase;
                return form != null && form.Session != null ? form.Session.Prefs as Preferences : null;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Preferences prefs = Prefs;
            if (prefs != null)
            {
                _txtDlls.Lines = prefs.Targets_DllLoadList.ToArray();
                _txtMask.Text = prefs.DiscoverableTargetsPlugInDllMask;
            }
        }

        public void SaveConfig()
        {
            Preferences prefs = Prefs;
            if (prefs == null)
            {
                return;
            }
            prefs.Targets_DllLoadList.Clear();
            prefs.Targets_DllLoadList.AddRange(_txtDlls.Lines.Select(l => l.Trim()).Where(l => l.Length > 0));
            prefs.DiscoverableTargetsPlugInDllMask = _txtMask.Text.Trim();
        }
    }
}
