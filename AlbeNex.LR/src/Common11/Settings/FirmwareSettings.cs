/*
 * Wraps a config root of device identification data, exposed through one
 * SettingsViewFirmwareSettings in Properties; like DesktopSettings it offers three constructors,
 * an empty default root and a rebuild of Properties on Reset.
 */
using System;
using System.Collections.Generic;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.Common11.Settings
{
    internal class FirmwareSettings : SettingsBase
    {
        private const string RootName = "Device Info";
        private const string RootDescription = "Indentification information about the connected device";

        public FirmwareSettings() : this(DefaultConfigRoot)
        {
        }

        /// <summary>
        /// Parses the given JSON into a root with the same name and description as the constants
        /// above and a single view type.
        /// </summary>
        public FirmwareSettings(string json) : this(new ConfigRoot(json, "Device Info", "Indentification information about the connected device", new List<Type> { typeof(SettingsViewFirmwareSettings) }))
        {

        }

        public FirmwareSettings(IConfigRoot cfg) : base(cfg)
        {
            Properties = new SettingsViewFirmwareSettings(Root);
        }

        /// <summary>
        /// Builds a fresh root on each access, so separate instances never share one.
        /// </summary>
        private static ConfigRoot DefaultConfigRoot =>
            new ConfigRoot("{ \"Name\": \"FirmwareSettings\", \"Description\": \"Firmware Configuration\", \"Value\": [] }", RootName, RootDescription, new List<Type> { typeof(SettingsViewFirmwareSettings) });

        protected override void OnReset()
        {
            // Needed because a view captures the root it was constructed with and cannot be
            // repointed.
            Properties = new SettingsViewFirmwareSettings(Root);
        }

        public SettingsViewFirmwareSettings Properties { get; private set; }
    }
}
