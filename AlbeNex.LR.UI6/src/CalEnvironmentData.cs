/*
 * Holds the environment readings of one calibration run (head, air and oven temperatures, air
 * pressure, humidity, linearity and start time) and judges them against limits in the parent's
 * CfgCompensation. IsInRange and GetValidRangeFor share one set of string keys: the first gives
 * pass or fail, the second the matching range text for display. LoadEnvironment copies a sensor
 * transaction into the fields, Reset restores the defaults, and XmlSerialize and XmlDeserialize
 * store and restore the fields as attributes of one element. Operator name, scanner name and
 * self-test state are read live from the parent, not stored.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Calibration data container
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "double")]
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
    internal class CalEnvironmentData : CalData
    {
        #region Constants

        /// <summary>
        /// Format version exposed through the Version property and written as the Version
        /// attribute.
        /// </summary>
        private const int c_nVerNum = 1;

        #endregion

        #region Publics

        /// <summary>
        /// Compared directly with CfgCompensation limits in IsInRange, so it must be in the limits'
        /// units; display converts it with TemperatureUnitsToUserUnits.
        /// </summary>
        public double HeadTemp = 0;

        /// <summary>
        /// Stored after LoadEnvironment divides the sensor value by DisplayFormat.CONVERSION_MBAR.
        /// </summary>
        public double AirPressure = 0;

        public double AirHumidity = 0;
        
        public double AirTemp = 0;

        public double InnerOvenTemp = 0;

        /// <summary>
        /// Has no absolute limit; IsInRange judges it only relative to InnerOvenTemp.
        /// </summary>
        public double OuterOvenTemp = 0;

        /// <summary>
        /// Set at construction and overwritten with the current time by Reset and by every
        /// LoadEnvironment call with a non-null environment.
        /// </summary>
        public DateTime StartTime = DateTime.Now;

        /// <summary>
        /// External probe data
        /// </summary>
        public double ExtPressure = 0.0;

        /// <summary>
        /// External probe data
        /// </summary>
        public double ExtHumidity = 0.0;

        /// <summary>
        /// External probe data
        /// </summary>
        public double ExtTemperature = 0.0;

        /// <summary>
        /// May hold NaN for an unknown value, which IsInRange treats as out of range.
        /// </summary>
        public double Linearity = 0;

        #endregion // Publics

        public CalEnvironmentData(CalibrationData dataParent)
            : base(dataParent)
        {
        }

        /// <summary>
        /// Zeroes every reading, including the external probe values and Linearity, but sets
        /// StartTime to now rather than to a zero date.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            StartTime = DateTime.Now;
            HeadTemp = 0.0;
            AirPressure = 0.0;
            AirHumidity = 0.0;
            AirTemp = 0.0;
            InnerOvenTemp = 0.0;
            OuterOvenTemp = 0.0;
            ExtPressure = 0.0;
            ExtHumidity = 0.0;
            ExtTemperature = 0.0;
            Linearity = 0.0;
        }

        /// <summary>
        /// Read through ParentData on each access, so these values are not serialized here, and a
        /// null ParentData throws NullReferenceException.
        /// </summary>
        public string OperatorName
        {
            get { return ParentData.Settings.OperatorName; }
        }

        public string ScannerName
        {
            get { return ParentData.Settings.ScannerName; }
        }

        public bool SelfTestDone
        {
            get { return ParentData.SelfTest.SelfTestRan;}
        }

        /// <summary>
        /// Finds the valid range for str.
        /// </summary>
        public string GetValidRangeFor(string str, DisplayFormat df)
        {
            CfgCompensation cfgComp = ParentData.Measurements.CompensationCfg;
            switch (str) {
            case "Linearity":
                // A LinearityMax of 0.05 gives " < 50 kHz"; the bound is strict, matching the <
                // test in IsInRange.
                return string.Format(" < {0:F0} kHz", cfgComp.LinearityMax * 1000.0);
            case "SelfTest":
                return Properties.Resources.Done;
            case "HeadTemp":
                return string.Format(">= {0}{1} {2} <= {3}{4}", df.FormatTemperatureToString(df.TemperatureUnitsToUserUnits(cfgComp.HeadTempMin)), df.TemperatureUnitsSuffix,
                    Properties.Resources.And, df.FormatTemperatureToString(df.TemperatureUnitsToUserUnits(cfgComp.HeadTempMax)), df.TemperatureUnitsSuffix);
            case "AirPressure":
                return string.Format(">= {0}{1} {2} <= {3}{4}", df.FormatPressureToString(df.PressureUnitsToUserUnits(cfgComp.AirPressureMin)), df.PressureUnitsSuffix, Properties.Resources.And, df.FormatPressureToString(df.PressureUnitsToUserUnits(cfgComp.AirPressureMax)), df.PressureUnitsSuffix);
            case "AirHumidity":
                return string.Format(">= {0}% {1} <= {2}%", cfgComp.AirHumidityMin, Properties.Resources.And, cfgComp.AirHumidityMax);
            case "AirTemp":
                return string.Format(">= {0}{1} {2} <= {3}{4}", df.FormatTemperatureToString(df.TemperatureUnitsToUserUnits(cfgComp.AirTempMin)), df.TemperatureUnitsSuffix,
                    Properties.Resources.And, df.FormatTemperatureToString(df.TemperatureUnitsToUserUnits(cfgComp.AirTempMax)), df.TemperatureUnitsSuffix);
            case "InnerOvenTemp":
                return string.Format(">= {0}{1} {2} <= {3}{4}", df.FormatTemperatureToString(df.TemperatureUnitsToUserUnits(cfgComp.InnerOvenTempMin)), df.TemperatureUnitsSuffix,
                    Properties.Resources.And, df.FormatTemperatureToString(df.TemperatureUnitsToUserUnits(cfgComp.InnerOvenTempMax)), df.TemperatureUnitsSuffix);
            case "OuterOvenTemp":
                // The outer oven range moves with the current InnerOvenTemp: an inner reading of
                // 40 with a relative limit of 2 gives 38 to 42.
                double outerOvenTempMin = InnerOvenTemp - cfgComp.OuterOvenTempRelative;
                double outerOvenTempMax = InnerOvenTemp + cfgComp.OuterOvenTempRelative;
                return string.Format(">= {0}{1} {2} <= {3}{4}", df.FormatTemperatureToString(df.TemperatureUnitsToUserUnits(outerOvenTempMin)), df.TemperatureUnitsSuffix,
                    Properties.Resources.And, df.FormatTemperatureToString(df.TemperatureUnitsToUserUnits(outerOvenTempMax)), df.TemperatureUnitsSuffix);
            default:
                return "";
            }
        }

        /// <summary>
        /// Bounds are inclusive except for Linearity, which is strict; unknown keys return true, so
        /// rows without a check are never flagged.
        /// </summary>
        public bool IsInRange(string str)
        {
            CfgCompensation cfgComp = ParentData.Measurements.CompensationCfg;
            switch (str) {
            case "Linearity":
                return ! double.IsNaN(Linearity) && Linearity < cfgComp.LinearityMax;
            case "SelfTest":
                return SelfTestDone;
            case "HeadTemp":
                return HeadTemp >= cfgComp.HeadTempMin && HeadTemp <= cfgComp.HeadTempMax;
            case "AirPressure":
                return AirPressure >= cfgComp.AirPressureMin && AirPressure <= cfgComp.AirPressureMax;
            case "AirHumidity":
                return AirHumidity >= cfgComp.AirHumidityMin && AirHumidity <= cfgComp.AirHumidityMax;
            case "AirTemp":
                return AirTemp >= cfgComp.AirTempMin && AirTemp <= cfgComp.AirTempMax;
            case "InnerOvenTemp":
                return InnerOvenTemp >= cfgComp.InnerOvenTempMin && InnerOvenTemp <= cfgComp.InnerOvenTempMax;
            case "OuterOvenTemp":
                return OuterOvenTemp >= InnerOvenTemp - cfgComp.OuterOvenTempRelative && OuterOvenTemp <= InnerOvenTemp + cfgComp.OuterOvenTempRelative;
            default:
                return true;
            }
        }

        /// <summary>
        /// Copies every reading and the linearity only when env is non-null, and stamps StartTime
        /// with the current time, so StartTime ends up as the time of the latest load.
        /// </summary>
        public void LoadEnvironment(ITxnClrEnvironment env, double linearity)
        {
            // I don't think we should reset the environment data here, because the environment data window triggers an environment sensor
            // update when the window is visible (through the CalEnvironmentCtrl which refreshes the most recent environment sensor data every second).
            // As soon as it's initially set to data available (after a few ms) we will already agree to environment, and we wipe out the important start time.
                if (env != null) {
                    HeadTemp = env.TemperatureHead;
                    // After this division the stored value is on the scale of AirPressureMin and
                    // AirPressureMax, which IsInRange compares against directly.
                    AirPressure = env.AirPressure / DisplayFormat.CONVERSION_MBAR;
                    AirHumidity = env.Humidity;
                    AirTemp = env.TemperatureAir;
                    InnerOvenTemp = env.TemperatureLOOven;
                    OuterOvenTemp = env.TemperatureOuterOven;
                    Linearity = linearity;
                    StartTime = DateTime.Now;
                }
        }

        public void LoadExtProbes(ITxnClrExtProbes env)
        {
        }

        /// <summary>
        /// Doubles use the "R" format with invariant culture so they parse back exactly in any
        /// locale; StartTime is written as ticks, which do not include its DateTimeKind.
        /// </summary>
        public override void XmlSerialize(XmlWriter xw)
        {
            xw.WriteStartElement("ClrCalEnvironmentData");
            xw.WriteAttributeString("Version", Version.ToString());
            xw.WriteAttributeString("IsReadOnly", IsReadOnly.ToString());
            xw.WriteAttributeString("StartTime", StartTime.Ticks.ToString());
            xw.WriteAttributeString("Linearity", Linearity.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("HeadTemp", HeadTemp.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("AirPressure", AirPressure.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("AirHumidity", AirHumidity.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("AirTemp", AirTemp.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("InnerOvenTemp", InnerOvenTemp.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("OuterOvenTemp", OuterOvenTemp.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("ExtPressure", ExtPressure.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("ExtHumidity", ExtHumidity.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("ExtTemperature", ExtTemperature.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteEndElement();
        }

        public override void XmlDeserialize(XmlReader xr)
        {
            // The reader must be on the ClrCalEnvironmentData start element; anything else throws
            // before any field is changed.
            if (xr.NodeType != XmlNodeType.Element || xr.Name != "ClrCalEnvironmentData")
                throw new Exception("Invalid XML Encountered in ClrCalEnvironmentData");

            xr.MoveToAttribute("Version");
            int.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("IsReadOnly");
            IsReadOnly = bool.Parse(xr.Value);
            xr.MoveToAttribute("StartTime");
            // Rebuilt from ticks, so the restored DateTime has Unspecified kind.
            StartTime = new DateTime(long.Parse(xr.Value, CultureInfo.InvariantCulture));
            // Linearity is the only attribute treated as optional; if it is absent, the field
            // keeps its current value.
            if (xr.MoveToAttribute("Linearity"))
                Linearity = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("HeadTemp");
            HeadTemp = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("AirPressure");
            AirPressure = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("AirHumidity");
            AirHumidity = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("AirTemp");
            AirTemp = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("InnerOvenTemp");
            InnerOvenTemp = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("OuterOvenTemp");
            OuterOvenTemp = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("ExtPressure");
            ExtPressure = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("ExtHumidity");
            ExtHumidity = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("ExtTemperature");
            ExtTemperature = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            // Moves the reader from the attributes to the next node, so the caller continues after
            // this element; XmlSerialize writes no child content.
            xr.Read();
        }

        public override int Version
        {
            get { return c_nVerNum; }
        }
    }
}
