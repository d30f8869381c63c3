using System;

namespace AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels
{
    /// <summary>
    /// Combine the scan path type display string, the settings user control type, and the view model for the settings.
    /// These will be put into the composite view, and the type of the settings control will become the content of the settings content control.
    /// </summary>
    internal class ScanPathType
    {
        /// <summary>
        /// Pairs a display name with the settings control type to show and the view model that
        /// generates that path.
        /// </summary>
        public ScanPathType(string name, Type settingsPageType, IScanPathSettingsViewModel viewModel)
        {
            Name = name;
            SettingsPageType = settingsPageType;
            SettingsPageViewModel = viewModel;
        }

        /// <summary>
        /// Text shown for this path choice in the composite view.
        /// </summary>
        public string Name { get; }
        public Type SettingsPageType { get; }
        public IScanPathSettingsViewModel SettingsPageViewModel { get; }
    }
}
