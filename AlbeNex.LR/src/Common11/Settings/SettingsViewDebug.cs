/*
 * Exposes developer debug switches stored under Application/Debug as bool properties. Each
 * property's attribute gives the entry path, a default of false, type bool, a description and user
 * levels. The getter reads through HelperGet<bool>, which falls back to false when the entry is
 * missing, and the setter writes through HelperSet, which raises the root's change event when the
 * root is a ConfigRoot.
 */
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.Common11.Settings
{
    [ConfigNodeDescriptor("Application/Debug", "Developer Level Debug Settings")]
    internal class SettingsViewDebug : SettingsViewBase
    {
        public SettingsViewDebug(IConfigRoot debugSettingsRoot) : base(debugSettingsRoot)
        {
        }

        /// <summary>
        /// The property name differs from the entry name; 'Enable Logging' in the attribute path is
        /// what the entry is stored under.
        /// </summary>
        [ConfigEntryDescriptor("Application/Debug/Enable Logging", false, typeof(bool), "enable some developer debugging", UnitType.None, "", UserLevel.Developer, UserLevel.Normal, "")]
        public bool NormalDebugSetting
        {
            get => HelperGet<bool>();
            set => HelperSet(value);
        }

        [ConfigEntryDescriptor("Application/Debug/Detailed Scan Logging", false, typeof(bool), "Logs of raw scan data contain additional fields ", UnitType.None, "", UserLevel.Developer, UserLevel.Normal, "")]
        public bool DetailedScanLogging
        {
            // HelperGet and HelperSet find this attribute by the caller's member name, so the
            // property name must stay unique within the class.
            get => HelperGet<bool>();
            set => HelperSet(value);
        }

        // Calibration debug
        [ConfigEntryDescriptor("Application/Debug/Calibration Verbose Logging", false, typeof(bool), "Log raw scan data of every calibration measurement", UnitType.None, "", UserLevel.Developer, UserLevel.Normal, "")]
        public bool CalibrationVerboseLogging
        {
            // The false default here is what the getter returns when the entry is absent from the
            // loaded root.
            get => HelperGet<bool>();
            set => HelperSet(value);
        }

        // B89 debug
        [ConfigEntryDescriptor("Application/Debug/B89 Verbose Logging", false, typeof(bool), "Log raw scan data of every B89 measurement", UnitType.None, "", UserLevel.Developer, UserLevel.Normal, "")]
        public bool B89VerboseLogging
        {
            // Setting this property writes through to the root and so reaches the settings file on
            // the next save.
            get => HelperGet<bool>();
            set => HelperSet(value);
        }

        // Trajectory unwinding debug
        [ConfigEntryDescriptor("Application/Debug/Disable Trajectory Unwinding", false, typeof(bool), "Disable trajectory unwinding", UnitType.None, "", UserLevel.Developer, UserLevel.Normal, "")]
        public bool DisableTrajectoryUnwind
        {
            // Reads throw ArgumentException if the attribute's type argument stops matching the
            // bool used in HelperGet.
            get => HelperGet<bool>();
            set => HelperSet(value);
        }

        /// <summary>
        /// Stored like the others as a plain bool entry with a false default; nothing in this class
        /// acts on the value itself.
        /// </summary>
        [ConfigEntryDescriptor("Application/Debug/Encrypt Backup Files", false, typeof(bool), "Encrypt device backup (.lrbkp) files with the same RSA+AES-GCM scheme used for firmware packages. Experimental, still under evaluation.", UnitType.None, "", UserLevel.Developer, UserLevel.Normal, "")]
        public bool EncryptBackupFiles
        {
            get => HelperGet<bool>();
            set => HelperSet(value);
        }
    }
}
