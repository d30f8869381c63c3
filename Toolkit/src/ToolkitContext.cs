using System;
using System.Windows.Forms;
using AlbeNex.LR.Controller;
using AlbeNex.LR.ToolkitUI;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.Toolkit
{
    /// <summary>
    /// What the Toolkit hands its plug-ins: the connected controller and UI, the main menu and the
    /// ToolkitUI of the connected generation.
    /// </summary>
    internal class ToolkitContext : IToolkitContextInternal
    {
        public ToolkitContext(MenuStrip mainMenu)
        {
            MainMenu = mainMenu;
        }

        public event EventHandler OnContextChanging;

        public event EventHandler OnContextChanged;

        public IClrController Controller { get; private set; }

        public IClrUI UI { get; private set; }

        public MenuStrip MainMenu { get; }

        public IToolkitUI ToolkitUI { get; private set; }

        /// <summary>
        /// Replaces controller, UI and ToolkitUI together, telling listeners before and after.
        /// </summary>
        public void Change(IClrController controller, IClrUI ui, IToolkitUI toolkitUI)
        {
            OnContextChanging?.Invoke(this, EventArgs.Empty);
            Controller = controller;
            UI = ui;
            ToolkitUI = toolkitUI;
            OnContextChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
