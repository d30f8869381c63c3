/*
 * Holds one description and one latest reading per sensor, both keyed by the sensor's mapped key
 * and built from the active "Sensor Descriptions" nodes of the firmware settings. Initialize must
 * run first: it fills both dictionaries and subscribes to configuration changes. OnEnvironmentData
 * then updates only keys that are already known and raises OnEnvironmentValueChanged for each one.
 * OnDisconnect pushes NaN to clients for every key, then clears all state and unsubscribes. Every
 * dictionary access goes through _lock.
 */
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Grpc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.Comm11.Core
{
    internal partial class Environment
    {
        #region Private fields
        /// <summary>
        /// Set by Initialize and reset to null by Disconnect, so the change handler is removed at
        /// most once per attachment.
        /// </summary>
        private IConfigRoot _firmwareRoot;
        private readonly object _lock = new object();
        /// <summary>
        /// The mapped key is the node's active "Key" entry, or else the node name. Initialize gives
        /// both dictionaries the same key set, and Clear empties them together.
        /// </summary>
        private readonly Dictionary<string, EnvironmentSensorDescription> _sensorDescriptions = new Dictionary<string, EnvironmentSensorDescription>();
        private readonly Dictionary<string, EnvironmentValue> _currentSensorValues = new Dictionary<string, EnvironmentValue>();
        private readonly ILog _logger = LogManager.GetLogger();
        #endregion Private fields

        #region Public properties
        public IReadOnlyDictionary<string, EnvironmentSensorDescription> SensorDescriptions
        {
            get
            {
                lock(_lock)
                {
                    // Returns a copy taken under the lock, so callers can enumerate it while
                    // updates go on. The description objects themselves are shared, so edits made
                    // by the config-change handler show through.
                    return new Dictionary<string, EnvironmentSensorDescription>(_sensorDescriptions);
                }
            }
        }
        #endregion

        #region Public events
        /// <summary>
        /// This is used for sending the environment data to the client.
        /// </summary>        
        public event EventHandler<KeyValueEventArgs<string, double>> OnEnvironmentValueChanged;
        #endregion Public events

        #region Public methods
        public void Initialize(IConfigRoot firmwareSettings)
        {
            lock (_lock)
            {
                // Drops the sensors from any earlier initialization before the new set is loaded.
                Clear();
                _firmwareRoot = firmwareSettings;
                _firmwareRoot.ConfigEntryChanged += FirmwareSettings_OnConfigEntryChanged;
                foreach (var (key, configNode) in firmwareSettings.Nodes["Sensor Descriptions"].Nodes.Where(c => !c.Value.Inactive))
                {
                    // Returns defaultValue when the entry is missing or inactive, so optional
                    // fields come out as "".
                    string GetEntryValue(string itemName, string defaultValue = "")
                    {
                        if (!configNode.Entries.TryGetValue(itemName, out IConfigEntry entry) || entry.Inactive)
                        {
                            return defaultValue;
                        }
                        return entry.GetValue<string>();
                    }

                    // If two nodes map to the same key, the later node overwrites the earlier one
                    // in both dictionaries.
                    var mappedKey = GetEntryValue("Key", key);
                    // The reading stays NaN until the first matching environment data arrives.
                    _currentSensorValues[mappedKey] = new EnvironmentValue {UpdateTime = DateTime.Now, Value = double.NaN };
                    // Units come from the entry's metadata unit type, not from its value. A
                    // missing or inactive entry gives UnitType.None.
                    var units = (configNode.Entries.TryGetValue("Units", out IConfigEntry unitsEntry) && !unitsEntry.Inactive) ? unitsEntry.ConfigEntryMetaData.UnitType : UnitType.None;
                    var warningThreshold = GetEntryValue("Warning Threshold");
                    var operatingSpec = GetEntryValue("Operating Spec");
                    _sensorDescriptions[mappedKey] = new EnvironmentSensorDescription
                    {
                        Name = configNode.Description,
                        DisplayLevel = configNode.ReadLevel,
                        Units = units,
                        WarningThreshold = warningThreshold,
                        OperatingSpec = operatingSpec,
                    };
                }
            }
        }

        public void OnDisconnect()
        {
            string[] cachedKeys;
            lock (_lock)
            {
                // The keys are snapshotted under the lock so that the events below fire outside
                // it.
                cachedKeys = _currentSensorValues.Keys.ToArray();
                foreach (var item in _currentSensorValues.Values)
                {
                    item.UpdateTime = DateTime.Now;
                    item.Value = double.NaN;
                }
            }
            // update the client of the new NaN values.
            foreach (var key in cachedKeys)
            { 
                // For keys "A" and "B", handlers receive (A, NaN) and then (B, NaN), before
                // Disconnect clears the dictionaries.
                OnEnvironmentValueChanged?.Invoke(this, new KeyValueEventArgs<string, double>(key, double.NaN));
            }
            // finish by disconnecting
            Disconnect();
        }
        #endregion Public methods

        #region Private methods
        /// <summary>
        /// Clear runs even when no root is attached, so calling this twice is harmless.
        /// </summary>
        private void Disconnect()
        {
            lock (_lock)
            {
                Clear();
                if (_firmwareRoot == null)
                {
                    return;
                }
                _firmwareRoot.ConfigEntryChanged -= FirmwareSettings_OnConfigEntryChanged;
                _firmwareRoot = null;
            }
        }

        /// <summary>
        /// Takes no lock of its own; both callers already hold _lock.
        /// </summary>
        private void Clear()
        {
            _currentSensorValues.Clear();
            _sensorDescriptions.Clear();
        }

        public double GetCurrentSensorValue(string key)
        {
            lock (_lock)
            {
                // An unknown key gives NaN, which is the same answer as a known sensor with no
                // reading yet.
                return _currentSensorValues.TryGetValue(key, out var s) ? s.Value : double.NaN;
            }
        }

        public DateTime GetCurrentSensorUpdateTime(string key)
        {
            lock (_lock)
            {
                // An unknown key gives the current time rather than a stored time.
                return _currentSensorValues.TryGetValue(key, out var s) ? s.UpdateTime : DateTime.Now;
            }
        }

        /// <summary>
        /// The key must already exist, otherwise the indexer throws KeyNotFoundException.
        /// </summary>
        public void UpdateCurrentSensorValue(string key, double value)
        {
            lock (_lock)
            {
                _currentSensorValues[key].UpdateTime = DateTime.Now;
                _currentSensorValues[key].Value = value;
            }
            // Raised after this method's lock is released. When it is called from
            // OnEnvironmentData, the outer lock is still held.
            OnEnvironmentValueChanged?.Invoke(this, new KeyValueEventArgs<string, double>(key, value));
        }
        #endregion Private methods

        public void OnEnvironmentData(EnvironmentData environmentData)
        {
            lock (_lock)
            {             
                foreach(var p in environmentData.Entries)
                {
                    // Get rid of any sensor entries from the Firmware Settings that are not a part of the Sensor Descriptions
                    // This prevents any sensors from showing up in the Software Settings that are not advertised to Metrology Software
                    if (_currentSensorValues.ContainsKey(p.Key))
                    {
                        // The nested lock in UpdateCurrentSensorValue succeeds because Monitor
                        // locks are reentrant. On this path, handlers run while _lock is held.
                        UpdateCurrentSensorValue(p.Key, p.Value);
                    }
                }
            }
        }

    }
}
