/*
 * Adds a QNX OS Installer entry under the Toolkit's Tests > Service menu and opens the installer
 * form from it. OnLoad stores the internal toolkit context and hooks the Service submenu. Each
 * time that submenu opens, the entry is shown only when the session is at Service level. A click
 * builds one QnxOsInstallerContext, reuses it on later clicks, and shows the form modally,
 * clearing the form reference when it closes.
 */
using System;
using System.Windows.Forms;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.QnxOsInstallerTKPlugIn.Properties;
using AlbeNex.LR.ToolkitUI;

namespace AlbeNex.LR.QnxOsInstallerTKPlugIn
{
    internal class PlugInQnxOsInstaller : IToolkitPlugInInternal
    {
        /// <summary>
        /// Non-null only while the dialog is open; FormClosed resets it so the next click builds a
        /// fresh form.
        /// </summary>
        private QnxOsInstallerForm _form;
        private QnxOsInstallerContext _context;
        private ToolStripMenuItem _mi;

        private IToolkitContextInternal ToolkitContext
        {
            get;
            set;
        }

        public void OnLoad(IToolkitContext context)
        {
            // The cast yields null when the host passes a context that does not also implement
            // IToolkitContextInternal, and loading then stops with a logged error.
            ToolkitContext = context as IToolkitContextInternal;

            if (ToolkitContext == default(IToolkitContextInternal))
            {
                LogManager.GetLogger().Error("ToolkitContext is null. Cannot load QNX OS Installer");
                return;
            }

            foreach (ToolStripMenuItem item in ToolkitContext.MainMenu.Items)
            {
                // Menus are matched by display text, so the entry is added only under a top-level
                // item reading exactly "Tests" with a child reading exactly "Service".
                if (item.Text != "Tests")
                {
                    continue;
                }

                foreach (var itemt in item.DropDownItems)
                {
                    ToolStripMenuItem itemc = itemt as ToolStripMenuItem;
                    if (itemc == null || itemc.Text != "Service")
                    {
                        continue;
                    }

                    _mi = new ToolStripMenuItem(Resources.QnxOsInstaller);
                    // Visibility is decided each time the submenu opens, not here, because the
                    // session's user level can change after the plug-in loads.
                    itemc.DropDownOpening += DropDownOpening;
                    itemc.DropDownItems.Insert(itemc.DropDownItems.Count, _mi);
                    _mi.Click += QnxOsInstallerMenuClick;
                    _mi.Enabled = true;
                }
            }
        }

        private void DropDownOpening(object sender, EventArgs e)
        {
            if (_mi != default(ToolStripMenuItem) && ToolkitContext != default(IToolkitContextInternal) &&
                ToolkitContext?.Controller != null)
            {
                // Any user level other than Service hides the entry, as does a missing controller.
                _mi.Visible = ToolkitContext.Controller.Session.CurrentUserLevel == UserLevel.Service;
            }
            else
            {
                _mi.Visible = false;
            }
            _mi.Enabled = true;
        }

        private void QnxOsInstallerMenuClick(object sender, EventArgs e)
        {
            Execute(ToolkitContext);
        }

        private void Execute(IToolkitContext context)
        {
            try
            {
                // The context is created on first use and kept for the plug-in's lifetime; it
                // follows later controller changes itself.
                if (_context == null)
                {
                    _context = new QnxOsInstallerContext(context);
                }

                if (_form == null)
                {
                    _form = new QnxOsInstallerForm(_context);
                    _form.FormClosed += FormClosed;
                    // ShowDialog blocks until the form closes, so FormClosed has already cleared
                    // _form by the time this call returns.
                    _form.ShowDialog();
                }
                else
                {
                    _form.Focus();
                }
            }
            catch (Exception ex)
            {
                // Any failure while creating or showing the form is shown to the user and then
                // passed to MError.Dismiss.
                MessageBox.Show("Unable to open the QNX OS Installer" + Environment.NewLine + ex.Message, @"Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                MError.Dismiss(ex);
            }
        }

        private void FormClosed(object sender, FormClosedEventArgs e)
        {
            _form.FormClosed -= FormClosed;
            _form = null;
        }
    }
}
