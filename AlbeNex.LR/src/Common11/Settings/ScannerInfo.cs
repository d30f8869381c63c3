/*
 * Holds read-only identification data for the connected laser radar in a config root with a single
 * SettingsViewScannerInfo, starting empty; Clear swaps in a new empty root through Reset.
 */
using System;
using System.Collections.Generic;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.Common11.Settings
{
    internal class ScannerInfo : SettingsBase
    {
        private const string RootName = "Device Info";
        private const string RootDescription = "Identification information about the connected device";

        public ScannerInfo() : this(DefaultConfigRoot)
        {
        }

        /// <summary>
        /// Private, so callers can only start from the default root.
        /// </summary>
        private ScannerInfo(IConfigRoot cfg) : base(cfg)
        {
            Properties = new SettingsViewScannerInfo(Root);
        }

        private static ConfigRoot DefaultConfigRoot =>
            new ConfigRoot("{ \"Name\": \"ScannerInfo\", \"Description\": \"Read-only information about this laser radar\", \"Value\": [] }", RootName, RootDescription, new List<Type> { typeof(SettingsViewScannerInfo) });

        /// <summary>
        /// Ordinal, case-sensitive substring test: a serial containing 'simulator' matches, one
        /// containing only 'Simulator' does not.
        /// </summary>
        public bool IsSimulator => Properties.LrmSerialNumber.Contains("simulator");

        public void Clear()
        {
            // Reset detaches the old root's change forwarding before OnReset rebuilds Properties
            // over the new root.
            Reset(DefaultConfigRoot);
        }

        protected override void OnReset()
        {
            Properties = new SettingsViewScannerInfo(Root);
        }

        public SettingsViewScannerInfo Properties { get; private set; }
    }
}
