using System;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using Microsoft.Win32;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    /// <summary>
    /// Settings of the range calibration assistant (RangeCalForm), kept in the user's registry
    /// beside the Aries settings. Distances are in metres, the error threshold in mils.
    /// </summary>
    class RangeCalPrefs
    {
        const string RegistryPath = @"Software\AlbeNex\LR";

        public RangeCalPrefs()
        {
            LoadFromReg();
        }

        [Category("Interferometer"), Description("Read the interferometer and the rail controller automatically.")]
        public bool UseInterferometerAutomation { get; set; }

        /// <summary>
        /// The computer that runs the interferometer and the rail controller (TCP 2345); the
        /// InterferometerAutomationHost application setting gives the first default.
        /// </summary>
        [Category("Interferometer"), Description("Computer running the interferometer automation and the rail controller.")]
        public string InterferometerAutomationHost { get; set; }

        [Category("Interferometer"), Description("Distance from the LR to the interferometer's zero position, m.")]
        public double DeadpathOffset { get; set; }

        [Category("Interferometer"), Description("Width of the focus window around the target, m.")]
        public double FocusWindow { get; set; }

        [Category("Measurement"), Description("Number of measurements taken at each position.")]
        public int NumRangeCalMeasurements { get; set; }

        [Category("Measurement"), Description("Largest standard deviation of range accepted at one position, m.")]
        public double RangeStdThreshold { get; set; }

        [Category("Measurement"), Description("Largest fit error accepted before a point is rejected, mils.")]
        public double ErrorThreshold { get; set; }

        [Category("Measurement"), Description("An attenuator is in the beam.")]
        public bool UsingAttenuator { get; set; }

        [Category("Measurement"), Description("Fewest measurements where two LOs overlap.")]
        public int MinMeasurementsInOverlapRegion { get; set; }

        [Category("Measurement"), Description("Smallest span of range the measurements must cover, m; 0 needs none.")]
        public double MinMeasurementRangeSpan { get; set; }

        private void LoadFromReg()
        {
            string defaultHost = ConfigurationManager.AppSettings["InterferometerAutomationHost"] ?? "localhost";
            RegistryKey rk = Registry.CurrentUser.CreateSubKey(RegistryPath);
            if (rk == null)
            {
                return;
            }

            using (rk)
            {
                UseInterferometerAutomation = GetBool(rk, "RangeCalUseInterferometerAutomation", false);
                InterferometerAutomationHost = GetString(rk, "RangeCalInterferometerAutomationHost", defaultHost);
                DeadpathOffset = GetDouble(rk, "RangeCalDeadpathOffset", 1.0);
                FocusWindow = GetDouble(rk, "RangeCalFocusWindow", 0.2);
                NumRangeCalMeasurements = (int)GetDouble(rk, "RangeCalNumMeasurements", 10);
                RangeStdThreshold = GetDouble(rk, "RangeStdThreshold", 0.0001);
                ErrorThreshold = GetDouble(rk, "ErrorThreshold", 5.0);
                UsingAttenuator = GetBool(rk, "RangeCalUsingAttenuator", false);
                MinMeasurementsInOverlapRegion = (int)GetDouble(rk, "RangeCalMinMeasurementsInOverlapRegion", 3);
                MinMeasurementRangeSpan = GetDouble(rk, "RangeCalMinMeasurementRangeSpan", 0.0);
            }
        }

        public void SaveToReg()
        {
            RegistryKey rk = Registry.CurrentUser.CreateSubKey(RegistryPath);
            if (rk == null)
            {
                return;
            }

            using (rk)
            {
                SafeSetValue(rk, "RangeCalUseInterferometerAutomation", UseInterferometerAutomation.ToString());
                SafeSetValue(rk, "RangeCalInterferometerAutomationHost", InterferometerAutomationHost ?? string.Empty);
                SafeSetValue(rk, "RangeCalDeadpathOffset", DeadpathOffset.ToString("R", CultureInfo.InvariantCulture));
                SafeSetValue(rk, "RangeCalFocusWindow", FocusWindow.ToString("R", CultureInfo.InvariantCulture));
                SafeSetValue(rk, "RangeCalNumMeasurements", NumRangeCalMeasurements.ToString(CultureInfo.InvariantCulture));
                SafeSetValue(rk, "RangeStdThreshold", RangeStdThreshold.ToString("R", CultureInfo.InvariantCulture));
                SafeSetValue(rk, "ErrorThreshold", ErrorThreshold.ToString("R", CultureInfo.InvariantCulture));
                SafeSetValue(rk, "RangeCalUsingAttenuator", UsingAttenuator.ToString());
                SafeSetValue(rk, "RangeCalMinMeasurementsInOverlapRegion", MinMeasurementsInOverlapRegion.ToString(CultureInfo.InvariantCulture));
                SafeSetValue(rk, "RangeCalMinMeasurementRangeSpan", MinMeasurementRangeSpan.ToString("R", CultureInfo.InvariantCulture));
            }
        }

        private static string GetString(RegistryKey rk, string name, string defaultValue)
        {
            return rk.GetValue(name) is string s && s.Length > 0 ? s : defaultValue;
        }

        private static bool GetBool(RegistryKey rk, string name, bool defaultValue)
        {
            return rk.GetValue(name) is string s && bool.TryParse(s, out var b) ? b : defaultValue;
        }

        private static double GetDouble(RegistryKey rk, string name, double defaultValue)
        {
            return rk.GetValue(name) is string s && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var r) ? r : defaultValue;
        }

        private static void SafeSetValue(RegistryKey rk, string name, string value)
        {
            try
            {
                rk.SetValue(name, value);
            }
            catch (Exception ex)
            {
                AlbeNex.LR.Common.MError.Dismiss(ex);
            }
        }
    }
}
