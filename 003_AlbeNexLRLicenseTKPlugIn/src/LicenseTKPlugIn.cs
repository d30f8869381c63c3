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
        private LicensingToolsMainWindow _windowRaw;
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
                _lic.Click += LicenseViewerMenuClick;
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
        /// Event handler to show the License Tools WPF window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void LicenseViewerMenuClick(object sender, EventArgs e)
        {
            // Raising the change first makes an already open window refresh its bound summary.
            Workspace.Instance.RaisePropertyChanged("LRIDSummary");

            // Only one window exists at a time; a second click focuses it instead of opening
            // another.
            if (_windowRaw == null)
            {
                _windowRaw = new LicensingToolsMainWindow();
                _windowRaw.Closed += Wpfwindow_Closed;

                // The first open form is taken as the main form; with no forms open the window has
                // no owner.
                if (Application.OpenForms.Count > 0)
                {
                    // Get Toolkit's main form to set as the owner of the WPF window so it 
                    // will stay on top of the main form whenever the main form is clicked on it
                    Form mainWin = Application.OpenForms[0];
                    WindowInteropHelper interopHelper = new WindowInteropHelper(_windowRaw);
                    interopHelper.Owner = mainWin.Handle;
                }
                
                // This is required for accelerators in WPF to be able to be used even though the
                // main form has the focus
                ElementHost.EnableModelessKeyboardInterop(_windowRaw);
                // Prevent creating Modal window
                _windowRaw.Show();
            }
            else
            {
                _windowRaw.Focus();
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
