/*
 * Wraps a config root holding the Laser Radar's user settings, exposed through a single
 * SettingsViewLr in Properties; it can start from an empty default root, a JSON string or an
 * existing root, and rebuilds Properties whenever SettingsBase.Reset swaps the root.
 */
using System;
using System.Collections.Generic;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.Common11.Settings
{
    internal class DesktopSettings : SettingsBase
    {
        private const string RootName = "Desktop Settings";
        private const string RootDescription = "User settings stored on the Laser Radar";

        public DesktopSettings() : this(DefaultConfigRoot)
        {
        }

        public DesktopSettings(string? json) : this(new ConfigRoot(json!, "Desktop Settings", "User settings stored on the Laser Radar", new List<Type> {typeof(SettingsViewLr)}))
        {

        }

        public DesktopSettings(IConfigRoot cfg) : base(cfg)
        {
            Properties = new SettingsViewLr(Root);
        }

        /// <summary>
        /// Builds a new root on every access from a JSON object with an empty Value array.
        /// </summary>
        private static ConfigRoot DefaultConfigRoot =>
            new ConfigRoot("{ \"Name\": \"DesktopSettings\", \"Description\": \"Desktop Configuration\", \"Value\": [] }", RootName, RootDescription, new List<Type> {typeof(SettingsViewLr)});

        /// <summary>
        /// Rebinds Properties to the root just installed by Reset, since the old view keeps the
        /// root it was built with.
        /// </summary>
        protected override void OnReset()
        {
            Properties = new SettingsViewLr(Root);
        }

        public SettingsViewLr Properties { get; private set; }
    }
}
