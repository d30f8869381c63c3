using System.Collections.Generic;
using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using Windows.Foundation;
using Windows.Foundation.Collections;
using AlbeNex.LR.ToolkitUI11.Firmware;

namespace AlbeNex.LR.ToolkitUI11.Controls
{
    /// <summary>
    /// Dialog listing firmware components available for install, with per-item checkboxes.
    /// </summary>
    internal sealed partial class FirmwareInstallSelectDialog : ContentDialog, System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

        public List<FirmwareComponentSelectionItem> Items { get; }

        /// <summary>
        /// Human-readable estimate of how long the install phase will take given the
        /// current selection. Recomputes live when the operator changes a checkbox.
        /// Hidden when empty.
        /// </summary>
        public string EstimatedTimeText =>
            FirmwareInstallEstimate.FormatDuration(FirmwareInstallEstimate.EstimateTotalSeconds(Items));

        public FirmwareInstallSelectDialog(IEnumerable<FirmwareComponentSelectionItem> items)
        {
            // The items are copied once, so the list is fixed for the dialog's lifetime and later
            // changes to the source are not seen.
            Items = items.ToList();
            InitializeComponent();
            foreach (var c in Items)
            {
                // Each item's IsSelected change re-raises EstimatedTimeText on the dialog so the
                // OneWay binding recomputes the estimate; the handlers are never removed.
                c.PropertyChanged += (_, e) =>
                {
                    if (e.PropertyName == nameof(FirmwareComponentSelectionItem.IsSelected))
                        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(EstimatedTimeText)));
                };
            }
        }

        /// <summary>
        /// Informational rows are skipped even when IsSelected is true, so only installable
        /// components reach the caller; the result is empty if nothing is checked.
        /// </summary>
        public List<string> SelectedKeys => Items
            .Where(i => !i.IsInformational && i.IsSelected)
            .Select(i => i.Key)
            .ToList();
    }
}
