using AlbeNex.LR.Common11.Settings.Config;
using System.Linq;

namespace AlbeNex.LR.Comm11.Core
{
    internal partial class Environment
    {
        /// <summary>
        /// Only paths containing "Sensor Descriptions" with at least four segments are handled;
        /// segment 2 is the sensor node and segment 3 is the entry name.
        /// </summary>
        private void FirmwareSettings_OnConfigEntryChanged(object sender, ConfigEntryChangedEventArgs e)
        {
            if (!e.Path.Contains("Sensor Descriptions"))
            {
                return;
            }
            var components = e.Path.Split('/');
            if (components.Length < 4)
            {
                _logger.Warn("Unknown path for FirmwareSettings: " + e.Path);
                return;
            }
            // The key here is the mapped "Key" entry of the node when present, else the node name;
            // it must match the keys used in _sensorDescriptions or the indexer below throws.
            var sensorKey = components[2];
            if ((sender as IConfigRoot)?.TryGetDescendantEntry(string.Join("/", components.Take(3)) + "/Key", out var keyEntry) == true && !keyEntry.Inactive)
            {
                sensorKey = keyEntry.GetValue<string>();
            }
            var modifiedEntry = (sender as IConfigRoot)?.GetDescendantEntry(e.Path);
            if (modifiedEntry == null)
            {
                _logger.Warn($"Couldn't find path {e.Path} in FirmwareSettings");
                return;
            }
            // Other entry names are ignored. This handler does not take _lock.
            switch (components[3])
            {
                case "Warning Threshold":
                    _sensorDescriptions[sensorKey].WarningThreshold = modifiedEntry.GetValue<string>();
                    break;
                case "Operating Spec":
                    _sensorDescriptions[sensorKey].OperatingSpec = modifiedEntry.GetValue<string>();
                    break;
            }
        }
    }
}
