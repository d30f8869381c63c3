using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Forms.Integration;
using AlbeNex.LR.Common;
using AlbeNex.LR.ToolkitUI;
using AlbeNex.LR.LicenseTKPlugIn.Views;
using AlbeNex.LR.LicenseTKPlugIn.ViewModels;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;

namespace AlbeNex.LR.LicenseTKPlugIn
{
    ///<summary>
    /// Toolkit plugin that provides the License Tools window.
    ///</summary>
    internal class LicenseTKPlugIn : IToolkitPlugInInternal
    {
        // The open LicensingToolsMainWindow; held as object so this class still loads where WPF
        // is missing (Mono), and only opening the window needs it.
        private object _windowRaw;
        private ToolStripMenuItem _lic, _item;

        /// <summary>
        /// The name that appears in the Toolkit's Menu
        /// </summary>
        public string Name
        {
            get
            {
                return "License Tools...";
            }
        }

        private IToolkitContextInternal ToolkitContext { get; set; }

        public void OnLoad(IToolkitContext context)
        {
            // The context is stored before the cast check, so Workspace receives it even when
            // loading stops below.
            Workspace.Instance.Context = context;
            ToolkitContext = context as IToolkitContextInternal;

            if (ToolkitContext == null)
            {
                LogManager.GetLogger().Error("ToolkitContext is null. Cannot load License Tools PlugIn");
                return;
            }

            // Without the settings menu the plug-in adds nothing and logs an error instead of
            // throwing.
            _item = GetMenuItem("settingsToolStripMenuItem");
            if (_item == null)
            {
                LogManager.GetLogger().Error("Can't find the menu item to add License Tools PlugIn");
                return;
            }
            _item.DropDownOpening += DropDownOpening;
        }        

        private void DropDownOpening(object sender, EventArgs e)
        {
            // Visibility is decided each time the menu opens, so the entry follows connection
            // state, scanner model and user level without any other event wiring.
            var connected = ToolkitContext?.Controller?.Session?.Connection?.Connected == true;

            // The item is built once and reused so Add and Remove always act on the same instance
            // and the Click handler is attached only once.
            if (_lic == null)
            {
                _lic = new ToolStripMenuItem(Name);
                _lic.Click += LicenseToolsClick;
            }

            // On G4Plus scanners the entry is shown only to service or engineering users; on every
            // other model any user sees it while connected.
            if (connected && (!IsAPDIS || IsUserLevelService))
            {
                _item.DropDownItems.Add(_lic);
            }
            else
            {
                // Remove does nothing when the item is not in the list, so this branch is harmless
                // on repeated openings.
                _item.DropDownItems.Remove(_lic);
            }
        }

        private ToolStripMenuItem GetMenuItem(string name)
        {
            // Find all the Toolkit menu items which matched the passed in 'name'
            ToolStripItem[] viewItems = ToolkitContext.MainMenu.Items.Find(name, false);

            // Only the first match is used, and a match that is not a ToolStripMenuItem yields
            // null.
            return viewItems?.FirstOrDefault() as ToolStripMenuItem;
        }

        /// <summary>
        /// The window is WPF: where WPF is missing (Mono) it cannot open, which is reported
        /// instead of ending the Toolkit.
        /// </summary>
        private void LicenseToolsClick(object sender, EventArgs e)
        {
            try
            {
                LicenseViewerMenuClick(sender, e);
            }
            catch (Exception ex) when (ex is System.IO.FileNotFoundException || ex is TypeLoadException)
            {
                LogManager.GetLogger().Error("Cannot open the License Tools window", ex);
                MessageBox.Show(ex.Message, "License Tools", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Event handler to show the License Tools WPF window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LicenseViewerMenuClick(object sender, EventArgs e)
        {
            // Raising the change first makes an already open window refresh its bound summary.
            Workspace.Instance.RaisePropertyChanged("LRIDSummary");

            // Only one window exists at a time; a second click focuses it instead of opening
            // another.
            if (_windowRaw == null)
            {
                var window = new LicensingToolsMainWindow();
                _windowRaw = window;
                window.Closed += Wpfwindow_Closed;

                // The first open form is taken as the main form; with no forms open the window has
                // no owner.
                if (Application.OpenForms.Count > 0)
                {
                    // Get Toolkit's main form to set as the owner of the WPF window so it 
                    // will stay on top of the main form whenever the main form is clicked on it
                    Form mainWin = Application.OpenForms[0];
                    WindowInteropHelper interopHelper = new WindowInteropHelper(window);
                    interopHelper.Owner = mainWin.Handle;
                }
                
                // This is required for accelerators in WPF to be able to be used even though the
                // main form has the focus
                ElementHost.EnableModelessKeyboardInterop(window);
                // Prevent creating Modal window
                window.Show();
            }
            else
            {
                ((LicensingToolsMainWindow)_windowRaw).Focus();
            }
        }

        /// <summary>
        /// Clearing the field lets the next menu click create a fresh window, and focus goes back
        /// to the main form.
        /// </summary>
        private void Wpfwindow_Closed(object sender, EventArgs e)
        {
            if (((LicensingToolsMainWindow)sender) != null)
            {
                _windowRaw = null;
                if (Application.OpenForms.Count > 0)
                {
                    Application.OpenForms[0].Focus();
                }
            }
        }
                
        /// <summary>
        /// Convenience property to determine if the tool is running on an APDIS scanner.
        /// </summary>
        private bool IsAPDIS
        {
            get 
            {
                // Any null along the chain counts as not G4Plus.
                return ToolkitContext?.Controller?.Session?.ScannerType.IsG4Plus() == true;
            }
        }

        /// <summary>
        /// Convenience property to determine if the tool is running under the context of a
        /// service or engineering user.
        /// </summary>
        private bool IsUserLevelService
        {
            get 
            {
                // Both levels count; a null session matches neither level and gives false.
                return ToolkitContext?.Controller?.Session?.CurrentUserLevel == UserLevel.UserLevelService ||
                        ToolkitContext?.Controller?.Session?.CurrentUserLevel == UserLevel.UserLevelEngineering;
            }
        }
    }
}
