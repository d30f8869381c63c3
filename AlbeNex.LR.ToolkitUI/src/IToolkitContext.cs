using System;
using AlbeNex.LR.Controller;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.ToolkitUI
{
    /// <summary>
    /// Provides ToolkitUI and plugins access to LaserTrackerUI
    /// </summary>
    internal interface IToolkitContext
    {
        /// <summary>
        /// Controller and UI may be replaced at runtime; OnContextChanging and OnContextChanged
        /// bracket that switch.
        /// </summary>
        IClrController Controller { get; }
        IClrUI UI { get; }
        /// <summary>
        /// Subscribers should drop references to the old Controller and UI here and pick up the new
        /// ones on OnContextChanged.
        /// </summary>
        event EventHandler OnContextChanging;
        event EventHandler OnContextChanged;
    }

    /// <summary>
    /// Operations that can be performed by plug-ins and forms
    /// </summary>
    internal interface IToolkitContextInternal : IToolkitContext
    {
        System.Windows.Forms.MenuStrip MainMenu { get; }
        IToolkitUI ToolkitUI { get; }
    }

    /// <summary>
    /// For plug-ins allowing use of automation
    /// </summary>
    internal interface IToolkitPlugInAutomation
    {
        /// <summary>
        /// Automation mode set here applies to later operations a plug-in runs through the context.
        /// </summary>
        void SetAutomationMode(AlbeNex.LR.Core.UserInteractionMode mode);

        void SetTriageChecksPreference(bool onStatus);
    }
}
