/*
 * Holds one firmware component row for a selection list. Plain properties carry the versions,
 * messages, flags and time estimate. IsSelected raises change notifications through the toolkit's
 * generated setter and also refreshes ShowRollbackWarning, which depends on it.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace AlbeNex.LR.ToolkitUI11.Firmware
{
    internal partial class FirmwareComponentSelectionItem : ObservableObject
    {

        public string Key { get; set; } = string.Empty;
        public string DisplayName { get; set; } = string.Empty;
        public VersionDisplay CurrentDisplay { get; set; } = new();
        public VersionDisplay NewDisplay { get; set; } = new();
        public string VersionMessage { get; set; } = string.Empty;
        public bool HasVersionMessage => !string.IsNullOrEmpty(VersionMessage);
        public string InfoMessage { get; set; } = string.Empty;
        public bool IsReadOnly { get; set; }
        public bool IsRollback { get; set; }
        public bool IsInformational { get; set; }
        public int EstimatedSeconds { get; set; }

        [ObservableProperty]
        public partial bool IsSelected { get; set; }

        /// <summary>True when the item is a rollback and the user has selected it.</summary>
        public bool ShowRollbackWarning => IsRollback && IsSelected;

        /// <summary>
        /// The generated IsSelected setter calls this after the value changes. Without it, bindings
        /// to ShowRollbackWarning would not update when the user ticks a rollback item.
        /// </summary>
        partial void OnIsSelectedChanged(bool value)
        {
            OnPropertyChanged(nameof(ShowRollbackWarning));
        }

    }
}
