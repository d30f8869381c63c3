/*
 * Holds one selectable firmware component for a selection list: a fixed label, key and enabled
 * flag, plus an IsSelected state that notifies bound views through PropertyChanged whenever it
 * actually changes.
 */
using System.ComponentModel;
using System.Formats.Tar;
using System.Text.Json;
using System.Text.Json.Serialization;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.BroadcastListener;
using AlbeNex.LR.Comm11.ConnectionInterface;
using AlbeNex.LR.Common11.Companion;
using AlbeNex.LR.Common11.Help_About;
using AlbeNex.LR.Common11.Releases;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.Common11.Toolkit.Help_About;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.ToolkitUI11.Helpers;
using AlbeNex.LR.ToolkitUI11.Properties;
using Renci.SshNet;

namespace AlbeNex.LR.ToolkitUI11.Firmware
{
    internal class FirmwareComponentSelectionItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        public string Label {get;}
        public string ComponentKey { get;}
        public bool Enabled { get; }

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Raising the event only on a real change means setting true twice in a row
                // notifies once.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    PropertyChanged?.Invoke(this, new(nameof(IsSelected)));
                }
            }
        }

        public FirmwareComponentSelectionItem(string Key, string Label, bool IsEnabled = true, bool InitialValue = true)
        {
            this.Label = Label;
            this.ComponentKey = Key;
            Enabled = IsEnabled;
            // Assigned through the property, but no handler can be attached yet, so construction
            // notifies nobody; with InitialValue false the field already matches and nothing is
            // raised.
            IsSelected = InitialValue;
        }
    }
}
