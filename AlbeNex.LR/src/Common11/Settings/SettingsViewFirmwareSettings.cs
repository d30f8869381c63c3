/*
 * Presents firmware configuration as read-only typed properties over the IConfigRoot handed to the
 * base class. HostName and DeviceType read through HelperGet, and the ConfigEntryDescriptor on
 * each property describes that entry. FocusConstants queries three paths on Root directly.
 */
using System;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.Common11.Settings
{
  /// <summary>
  /// A strongly typed View on the contents of FirmwareSettings
  /// </summary>
  internal class SettingsViewFirmwareSettings : SettingsViewBase
  {
    public SettingsViewFirmwareSettings(IConfigRoot scannerInfoConfig) : base(scannerInfoConfig)
    {
    }

    [ConfigEntryDescriptor("FirmwareSettings/Device Name", "Unknown", typeof(string), "", UnitType.None, "",
      UserLevel.Normal, UserLevel.Service, "")]
    public string HostName
    {
      get { return HelperGet<string>(); }
    }

    [ConfigEntryDescriptor("FirmwareSettings/Device Type", "LaserRadar", typeof(string), "", UnitType.None, "",
      UserLevel.Normal, UserLevel.Service, "")]
    public DeviceType DeviceType
    {
      get
      {
        DeviceType deviceType;

        // This parse is case-sensitive, unlike the measurement-mode views. Text that matches no
        // DeviceType name, such as a misspelled type, returns LaserRadar instead of throwing.
        if (Enum.TryParse(HelperGet<string>(), out deviceType))
        {
          return deviceType;
        }

        return DeviceType.LaserRadar;
      }
    }

    public double[] FocusConstants
    {
      get
      {
        // A new array is built on every read, ordered A, B, C, and 0.0 is passed as the fallback
        // for each lookup.
        return new[]
        {
          Root.GetValue("FirmwareSettings/Focus Constants/A", 0.0),
          Root.GetValue("FirmwareSettings/Focus Constants/B", 0.0),
          Root.GetValue("FirmwareSettings/Focus Constants/C", 0.0)
        };
      }
    }
  }
}
