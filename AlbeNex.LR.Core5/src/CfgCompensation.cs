/*
 * Exposes a compensation configuration, stored as strings under section and key names in the
 * inherited store, as typed double properties. Each getter reads its entry through the two-key
 * indexer and parses it with the invariant culture. Each setter writes the value back in a fixed
 * format, and that format sets how much precision survives. Properties reached through
 * Is9HarmonicFirmware are hidden on older firmware. The same store is shared by three bulk paths:
 * SelfTestConstants, FillFromRawDataDictionary (a lookup table plus reflection) and the
 * XmlSerialize/XmlDeserialize pair (reflection over public double properties). Several of these
 * views alias the same keys.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Reflection;
using System.Xml;
using AlbeNex.LR.Core;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.Core5
{
    /// <summary>
    /// No property caches a value. A get right after a set re-reads and re-parses the stored text,
    /// so it returns the formatted and possibly rounded value rather than the exact double that was
    /// assigned. Many properties share a section, and a few share the very same key, so writing
    /// through one view changes what another view reads.
    /// </summary>
    class CfgCompensation : CfgGeneric
    {
        /// <summary>
        /// XmlSerialize writes this as the Version attribute and the Version property returns it.
        /// XmlDeserialize parses the incoming Version as an integer but accepts any integer value.
        /// </summary>
        const int c_nVerNum = 1;

        /// <summary>
        /// Firmware version 5.1.5, release build, constructed with ScannerType.Invalid as its
        /// scanner type.
        /// </summary>
        public static readonly FirmwareVersion MaxSixHarmonicsFirmwareVersion = new FirmwareVersion(ScannerType.Invalid, 5, 1, 5, FirmwareReleaseType.Release);
        /// <summary>
        /// This is the threshold Is9HarmonicFirmware compares against: 5.1.6 beta with
        /// ScannerType.Invalid. The comparison uses FirmwareVersion's own &gt;= operator, so that
        /// operator decides how the scanner type and release type affect the result.
        /// </summary>
        public static readonly FirmwareVersion MinNineHarmonicsFirmwareVersion = new FirmwareVersion(ScannerType.Invalid, 5, 1, 6, FirmwareReleaseType.Beta);
        /// <summary>
        /// The firmware version goes to the base class together with ConfigType.Compensation.
        /// Is9HarmonicFirmware reads it back on every access, so that version decides which
        /// coefficients are gated for this instance.
        /// </summary>
        public CfgCompensation(FirmwareVersion firmwareVersion)
            : base(ConfigType.Compensation, firmwareVersion)
        {
        }

        /// <summary>
        /// Every gated property and both XML methods evaluate this on each use; the result is not
        /// cached anywhere in this class.
        /// </summary>
        public bool Is9HarmonicFirmware
        {
            get
            {
                return FirmwareVersion >= MinNineHarmonicsFirmwareVersion;
            }
        }

        /// <summary>
        /// Each get builds a fresh object, so changing the returned object leaves the store
        /// untouched until it is assigned back through the setter. The getter and the setter use
        /// the same keys as the individual Self test constants properties further down, so the two
        /// views always agree.
        /// </summary>
        public SelfTestConstants SelfTestConstants
        {
            get
            {
                // Every field is read through SafeParseDouble. A missing or unparsable entry
                // therefore gives NaN instead of throwing, and each field is tested on its own.
                SelfTestConstants ret = new SelfTestConstants();
                // Key names differ from field names. MirrorStdThreshold feeds
                // OffsetStdDevThreshold, MirrorQualityThreshold feeds MeanQualityThreshold, and
                // MirrorOffsetThreshold feeds OffsetDeltaThreshold; only RefArmQualityThreshold
                // keeps its name.
                ret.OffsetStdDevThreshold = SafeParseDouble(this["Self test constants", "MirrorStdThreshold"]);
                ret.MeanQualityThreshold = SafeParseDouble(this["Self test constants", "MirrorQualityThreshold"]);
                ret.RefArmQualityThreshold = SafeParseDouble(this["Self test constants", "RefArmQualityThreshold"]);
                ret.OffsetDeltaThreshold = SafeParseDouble(this["Self test constants", "MirrorOffsetThreshold"]);
                string str = this["Hardware", "FiberLengths"];
                // If FiberLengths has no comma, IndexOf returns -1 and the whole string is the
                // single entry. A null value from the store would throw.
                int cmaIdx = str.IndexOf(',');
                // Example: the stored text "12.5,3.25" gives cmaIdx 4, the substring "12.5" and
                // RefArmNominal 12.5. The FiberLengths getter would turn an unparsable first entry
                // into 0, but this path returns NaN for it.
                ret.RefArmNominal = SafeParseDouble(cmaIdx < 0 ? str : str.Substring(0, cmaIdx));
                // This reads the same key as the CurrentMirrorOffset property, so the two always
                // agree.
                ret.MirrorOffset = SafeParseDouble(this["Self test constants", "CurrentMirrorOffset"]);

                return ret;
            }
            set
            {
                // Written with the round-trip "R" format, so SafeParseDouble reads back the exact
                // double. Because these are the keys behind MirrorStdThreshold and its neighbours,
                // assigning SelfTestConstants overwrites those properties too.
                this["Self test constants", "MirrorStdThreshold"] = value.OffsetStdDevThreshold.ToString("R", CultureInfo.InvariantCulture);
                this["Self test constants", "MirrorQualityThreshold"] = value.MeanQualityThreshold.ToString("R", CultureInfo.InvariantCulture);
                this["Self test constants", "RefArmQualityThreshold"] = value.RefArmQualityThreshold.ToString("R", CultureInfo.InvariantCulture);
                this["Self test constants", "MirrorOffsetThreshold"] = value.OffsetDeltaThreshold.ToString("R", CultureInfo.InvariantCulture);
                // RefArmNominal has no key of its own; it is the first entry of the comma list.
                // The setter therefore reads the whole list, replaces entry 0 and writes the list
                // back. Every entry is rewritten in F9, so "12.5,3.25" becomes
                // "12.500000000,3.250000000", and RefArmNominal keeps nine decimals instead of the
                // round-trip precision the other fields get.
                double[] fibLens = FiberLengths;
                // Split in the FiberLengths getter always returns at least one element, so this
                // test passes whenever the getter returns. For example, an empty stored list reads
                // as [0] and is written back as a single entry holding the new nominal.
                if (fibLens.Length > 0)
                {
                    fibLens[0] = value.RefArmNominal;
                    FiberLengths = fibLens;
                }
                // Written after the fiber list. If an earlier step throws (for instance a null
                // FiberLengths entry), this key and the list stay unchanged while the four
                // thresholds have already been written.
                this["Self test constants", "CurrentMirrorOffset"] = value.MirrorOffset.ToString("R", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Turns anything TryParse rejects into NaN: null, empty text, and text in culture-specific
        /// forms. NumberStyles.Float allows white space at either end, a leading sign, a decimal
        /// point and an exponent, but no thousands separator. Examples: "1.5E-003" gives 0.0015,
        /// "1,5" gives NaN, and "" gives NaN. Callers can detect a missing or bad entry with
        /// double.IsNaN; the value then spreads silently through any arithmetic.
        /// </summary>
        private double SafeParseDouble(string str)
        {
            double val = 0.0;
            if (double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out val))
            {
                return val;
            }
            else
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// The Hardware/FiberLengths entry holds a comma-separated list. Unlike the scalar
        /// properties, a bad entry here reads as 0 rather than NaN. Example: "10.5,,x,2" reads as
        /// [10.5, 0, 0, 2].
        /// </summary>
        public double[] FiberLengths
        {
            get
            {
                // Parse string
                string str = this["Hardware", "FiberLengths"];
                // Substring(0, Length) covers the whole string, so this splits the full stored
                // text. Empty entries are kept, so "1,2," gives three elements with the last one
                // empty. A null stored value throws here.
                string[] strVals = (str.Substring(0, str.Length)).Split(new char[] { ',' });

                // Convert to doubles
                double[] vals = new double[strVals.Length];
                for (int idx = 0; idx < strVals.Length; idx++)
                {
                    // The return value of TryParse is not checked. On failure TryParse writes 0 to
                    // vals[idx], and that is how bad entries become 0.
                    double.TryParse(strVals[idx], NumberStyles.Float, CultureInfo.InvariantCulture, out vals[idx]);
                }
                return vals;
            }
            set
            {
                // convert to strings
                StringBuilder sb = new StringBuilder();
                // Values are joined with commas and no trailing comma, so [1.5, 2] is stored as
                // "1.500000000,2.000000000". An empty array stores "", which the getter reads back
                // as the one-element array [0], so a length of zero does not survive a round trip.
                for (int idx = 0; idx < value.Length; idx++)
                {
                    if (idx > 0)
                    {
                        sb.Append(",");
                    }
                    // F9 always keeps exactly nine fractional digits whatever the size of the
                    // value. For example, 0.0000000004 is stored as "0.000000000" and reads back
                    // as 0.
                    sb.Append(value[idx].ToString("F9", CultureInfo.InvariantCulture));
                }

                //concatenate
                this["Hardware", "FiberLengths"] = sb.ToString();
            }
        }

        /// <summary>
        /// The Environment values use "R", so the exact double survives a set followed by a get. A
        /// missing key reads as NaN.
        /// </summary>
        public double StandardPressure
        {
            get { return SafeParseDouble(this["Environment", "StandardPressure"]); }
            set { this["Environment", "StandardPressure"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        public double StandardTemperature
        {
            get { return SafeParseDouble(this["Environment", "StandardTemperature"]); }
            set { this["Environment", "StandardTemperature"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        public double StandardHumidity
        {
            get { return SafeParseDouble(this["Environment", "StandardHumidity"]); }
            set { this["Environment", "StandardHumidity"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        public double StandardHeadTemperature
        {
            get { return SafeParseDouble(this["Environment", "StandardHeadTemperature"]); }
            set { this["Environment", "StandardHeadTemperature"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// The Calibration values share the Environment section with the Standard values and use
        /// the same format; the two groups differ only by key name.
        /// </summary>
        public double CalibrationPressure
        {
            get { return SafeParseDouble(this["Environment", "CalibrationPressure"]); }
            set { this["Environment", "CalibrationPressure"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        public double CalibrationTemperature
        {
            get { return SafeParseDouble(this["Environment", "CalibrationTemperature"]); }
            set { this["Environment", "CalibrationTemperature"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        public double CalibrationHumidity
        {
            get { return SafeParseDouble(this["Environment", "CalibrationHumidity"]); }
            set { this["Environment", "CalibrationHumidity"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        public double CalibrationHeadTemperature
        {
            get { return SafeParseDouble(this["Environment", "CalibrationHeadTemperature"]); }
            set { this["Environment", "CalibrationHeadTemperature"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// In Structure Characteristics, lengths and elevations use F6 (six fixed decimals) and
        /// expansion coefficients use E6. Example for F6: 1.23456789 is stored as "1.234568" and
        /// reads back as 1.234568.
        /// </summary>
        public double HeadLength
        {
            get { return SafeParseDouble(this["Structure Characteristics", "HeadLength"]); }
            set { this["Structure Characteristics", "HeadLength"] = value.ToString("F6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// E6 keeps seven significant digits at any scale. For example, 1.2345678E-5 is stored as
        /// "1.234568E-005" and reads back as 1.234568E-5, where F6 would have kept only "0.000012".
        /// </summary>
        public double HeadThermalExpansion
        {
            get { return SafeParseDouble(this["Structure Characteristics", "HeadThermalExpansion"]); }
            set { this["Structure Characteristics", "HeadThermalExpansion"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double HeadMinElevation
        {
            get { return SafeParseDouble(this["Structure Characteristics", "HeadMinElevation"]); }
            set { this["Structure Characteristics", "HeadMinElevation"] = value.ToString("F6", CultureInfo.InvariantCulture); }
        }
        public double HeadMaxElevation
        {
            get { return SafeParseDouble(this["Structure Characteristics", "HeadMaxElevation"]); }
            set { this["Structure Characteristics", "HeadMaxElevation"] = value.ToString("F6", CultureInfo.InvariantCulture); }
        }
        public double OutsideFiberLength
        {
            get { return SafeParseDouble(this["Structure Characteristics", "OutsideFiberLength"]); }
            set { this["Structure Characteristics", "OutsideFiberLength"] = value.ToString("F6", CultureInfo.InvariantCulture); }
        }
        public double FiberThermalExpansion
        {
            get { return SafeParseDouble(this["Structure Characteristics", "FiberThermalExpansion"]); }
            set { this["Structure Characteristics", "FiberThermalExpansion"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// The Hardware scalars use F9, the same precision as the FiberLengths entries. For
        /// example, 1234.5 is stored as "1234.500000000".
        /// </summary>
        public double SampleFrequency
        {
            get { return SafeParseDouble(this["Hardware", "SampleFrequency"]); }
            set { this["Hardware", "SampleFrequency"] = value.ToString("F9", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// This lives in the same Hardware section as FiberLengths but under its own key, so it is
        /// not affected by the list rewrite in SelfTestConstants.
        /// </summary>
        public double HzPerMeter
        {
            get { return SafeParseDouble(this["Hardware", "HzPerMeter"]); }
            set { this["Hardware", "HzPerMeter"] = value.ToString("F9", CultureInfo.InvariantCulture); }
        }

        public double ReferenceArmFrequency
        {
            get { return SafeParseDouble(this["Hardware", "ReferenceArmFrequency"]); }
            set { this["Hardware", "ReferenceArmFrequency"] = value.ToString("F9", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Each Scanner Model coefficient is stored in E6 under a key equal to its property name
        /// (the Plus/Minus group further down is the exception). A set followed by a get rounds to
        /// seven significant digits: 3.14159265 is stored as "3.141593E+000" and reads back as
        /// 3.141593.
        /// </summary>
        public double A1
        {
            get { return SafeParseDouble(this["Scanner Model", "A1"]); }
            set { this["Scanner Model", "A1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A2
        {
            get { return SafeParseDouble(this["Scanner Model", "A2"]); }
            set { this["Scanner Model", "A2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3
        {
            get { return SafeParseDouble(this["Scanner Model", "A3"]); }
            set { this["Scanner Model", "A3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Ax
        {
            get { return SafeParseDouble(this["Scanner Model", "Ax"]); }
            set { this["Scanner Model", "Ax"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Ay
        {
            get { return SafeParseDouble(this["Scanner Model", "Ay"]); }
            set { this["Scanner Model", "Ay"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double D1
        {
            get { return SafeParseDouble(this["Scanner Model", "D1"]); }
            set { this["Scanner Model", "D1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double D2
        {
            get { return SafeParseDouble(this["Scanner Model", "D2"]); }
            set { this["Scanner Model", "D2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double X0
        {
            get { return SafeParseDouble(this["Scanner Model", "X0"]); }
            set { this["Scanner Model", "X0"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Y0
        {
            get { return SafeParseDouble(this["Scanner Model", "Y0"]); }
            set { this["Scanner Model", "Y0"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// The _s keys are separate entries; nothing in this class links a coefficient to its _s
        /// partner, so each must be written on its own.
        /// </summary>
        public double A1_s
        {
            get { return SafeParseDouble(this["Scanner Model", "A1_s"]); }
            set { this["Scanner Model", "A1_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A2_s
        {
            get { return SafeParseDouble(this["Scanner Model", "A2_s"]); }
            set { this["Scanner Model", "A2_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_s
        {
            get { return SafeParseDouble(this["Scanner Model", "A3_s"]); }
            set { this["Scanner Model", "A3_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Ax_s
        {
            get { return SafeParseDouble(this["Scanner Model", "Ax_s"]); }
            set { this["Scanner Model", "Ax_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Ay_s
        {
            get { return SafeParseDouble(this["Scanner Model", "Ay_s"]); }
            set { this["Scanner Model", "Ay_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        public double D2_s
        {
            get { return SafeParseDouble(this["Scanner Model", "D2_s"]); }
            set { this["Scanner Model", "D2_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// The A1_An/A1_Bn pairs for n = 1 to 6 read and write the store directly. The A1_A2_s and
        /// A1_B2_s keys are separate entries. Pairs 7 to 9 further down go through the firmware
        /// gate.
        /// </summary>
        public double A1_A1
        {
            get { return SafeParseDouble(this["Scanner Model", "A1_A1"]); }
            set { this["Scanner Model", "A1_A1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_B1
        {
            get { return SafeParseDouble(this["Scanner Model", "A1_B1"]); }
            set { this["Scanner Model", "A1_B1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_A2
        {
            get { return SafeParseDouble(this["Scanner Model", "A1_A2"]); }
            set { this["Scanner Model", "A1_A2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_B2
        {
            get { return SafeParseDouble(this["Scanner Model", "A1_B2"]); }
            set { this["Scanner Model", "A1_B2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_A2_s
        {
            get { return SafeParseDouble(this["Scanner Model", "A1_A2_s"]); }
            set { this["Scanner Model", "A1_A2_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_B2_s
        {
            get { return SafeParseDouble(this["Scanner Model", "A1_B2_s"]); }
            set { this["Scanner Model", "A1_B2_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_A3
        {
            get { return SafeParseDouble(this["Scanner Model", "A1_A3"]); }
            set { this["Scanner Model", "A1_A3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_B3
        {
            get { return SafeParseDouble(this["Scanner Model", "A1_B3"]); }
            set { this["Scanner Model", "A1_B3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_A4
        {
            get { return SafeParseDouble(this["Scanner Model", "A1_A4"]); }
            set { this["Scanner Model", "A1_A4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_B4
        {
            get { return SafeParseDouble(this["Scanner Model", "A1_B4"]); }
            set { this["Scanner Model", "A1_B4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_A5
        {
            get { return SafeParseDouble(this["Scanner Model", "A1_A5"]); }
            set { this["Scanner Model", "A1_A5"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_B5
        {
            get { return SafeParseDouble(this["Scanner Model", "A1_B5"]); }
            set { this["Scanner Model", "A1_B5"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_A6
        {
            get { return SafeParseDouble(this["Scanner Model", "A1_A6"]); }
            set { this["Scanner Model", "A1_A6"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_B6
        {
            get { return SafeParseDouble(this["Scanner Model", "A1_B6"]); }
            set { this["Scanner Model", "A1_B6"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Nine-harmonics gate: on older firmware the getter returns 0.0 without touching the store
        /// and the setter drops the value, so any stored entry is neither read nor overwritten. For
        /// example, below the 5.1.6 beta threshold A1_A7 reads 0 even if Scanner Model/A1_A7 holds
        /// text. The attribute also makes both XML methods skip the property on such firmware.
        /// </summary>
        [NineHarmonicsFirmwareProperty]
        public double A1_A7
        {
            get { return Is9HarmonicFirmware ? SafeParseDouble(this["Scanner Model", "A1_A7"]) : 0.0; }
            set { if (Is9HarmonicFirmware) this["Scanner Model", "A1_A7"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        [NineHarmonicsFirmwareProperty]
        public double A1_B7
        {
            get { return Is9HarmonicFirmware ? SafeParseDouble(this["Scanner Model", "A1_B7"]) : 0.0; }
            set { if (Is9HarmonicFirmware) this["Scanner Model", "A1_B7"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        [NineHarmonicsFirmwareProperty]
        public double A1_A8
        {
            get { return Is9HarmonicFirmware ? SafeParseDouble(this["Scanner Model", "A1_A8"]) : 0.0; }
            set { if (Is9HarmonicFirmware) this["Scanner Model", "A1_A8"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        [NineHarmonicsFirmwareProperty]
        public double A1_B8
        {
            get { return Is9HarmonicFirmware ? SafeParseDouble(this["Scanner Model", "A1_B8"]) : 0.0; }
            set { if (Is9HarmonicFirmware) this["Scanner Model", "A1_B8"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        [NineHarmonicsFirmwareProperty]
        public double A1_A9
        {
            get { return Is9HarmonicFirmware ? SafeParseDouble(this["Scanner Model", "A1_A9"]) : 0.0; }
            set { if (Is9HarmonicFirmware) this["Scanner Model", "A1_A9"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// Uses the same gate as A1_A7 to A1_A9: it reads 0 and ignores writes unless
        /// Is9HarmonicFirmware is true.
        /// </summary>
        public double A1_B9
        {
            get { return Is9HarmonicFirmware ? SafeParseDouble(this["Scanner Model", "A1_B9"]) : 0.0; }
            set { if (Is9HarmonicFirmware) this["Scanner Model", "A1_B9"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// The A2 group has keys for odd n only: 1, 3 and 5 are ungated, while 7 and 9 are gated
        /// below. A2_A1 and A2_B1 have no row in s_strRawToProp, so FillFromRawDataDictionary
        /// cannot set them.
        /// </summary>
        public double A2_A1
        {
            get { return SafeParseDouble(this["Scanner Model", "A2_A1"]); }
            set { this["Scanner Model", "A2_A1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A2_B1
        {
            get { return SafeParseDouble(this["Scanner Model", "A2_B1"]); }
            set { this["Scanner Model", "A2_B1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A2_A3
        {
            get { return SafeParseDouble(this["Scanner Model", "A2_A3"]); }
            set { this["Scanner Model", "A2_A3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A2_B3
        {
            get { return SafeParseDouble(this["Scanner Model", "A2_B3"]); }
            set { this["Scanner Model", "A2_B3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A2_A5
        {
            get { return SafeParseDouble(this["Scanner Model", "A2_A5"]); }
            set { this["Scanner Model", "A2_A5"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A2_B5
        {
            get { return SafeParseDouble(this["Scanner Model", "A2_B5"]); }
            set { this["Scanner Model", "A2_B5"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Gated in the same way as the A1 harmonics 7 to 9: 0 on read and ignored on write on
        /// older firmware.
        /// </summary>
        [NineHarmonicsFirmwareProperty]
        public double A2_A7
        {
            get { return Is9HarmonicFirmware ? SafeParseDouble(this["Scanner Model", "A2_A7"]) : 0.0; }
            set { if (Is9HarmonicFirmware) this["Scanner Model", "A2_A7"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        [NineHarmonicsFirmwareProperty]
        public double A2_B7
        {
            get { return Is9HarmonicFirmware ? SafeParseDouble(this["Scanner Model", "A2_B7"]) : 0.0; }
            set { if (Is9HarmonicFirmware) this["Scanner Model", "A2_B7"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        [NineHarmonicsFirmwareProperty]
        public double A2_A9
        {
            get { return Is9HarmonicFirmware ? SafeParseDouble(this["Scanner Model", "A2_A9"]) : 0.0; }
            set { if (Is9HarmonicFirmware) this["Scanner Model", "A2_A9"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        [NineHarmonicsFirmwareProperty]
        public double A2_B9
        {
            get { return Is9HarmonicFirmware ? SafeParseDouble(this["Scanner Model", "A2_B9"]) : 0.0; }
            set { if (Is9HarmonicFirmware) this["Scanner Model", "A2_B9"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// The A3 group follows the A1 layout, including the separate _s keys for n = 2. In the
        /// raw-data table, harmonics 3 and up are keyed with a capital "A3_" prefix.
        /// </summary>
        public double A3_A1
        {
            get { return SafeParseDouble(this["Scanner Model", "A3_A1"]); }
            set { this["Scanner Model", "A3_A1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_B1
        {
            get { return SafeParseDouble(this["Scanner Model", "A3_B1"]); }
            set { this["Scanner Model", "A3_B1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_A2
        {
            get { return SafeParseDouble(this["Scanner Model", "A3_A2"]); }
            set { this["Scanner Model", "A3_A2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_B2
        {
            get { return SafeParseDouble(this["Scanner Model", "A3_B2"]); }
            set { this["Scanner Model", "A3_B2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_A2_s
        {
            get { return SafeParseDouble(this["Scanner Model", "A3_A2_s"]); }
            set { this["Scanner Model", "A3_A2_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_B2_s
        {
            get { return SafeParseDouble(this["Scanner Model", "A3_B2_s"]); }
            set { this["Scanner Model", "A3_B2_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_A3
        {
            get { return SafeParseDouble(this["Scanner Model", "A3_A3"]); }
            set { this["Scanner Model", "A3_A3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_B3
        {
            get { return SafeParseDouble(this["Scanner Model", "A3_B3"]); }
            set { this["Scanner Model", "A3_B3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_A4
        {
            get { return SafeParseDouble(this["Scanner Model", "A3_A4"]); }
            set { this["Scanner Model", "A3_A4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_B4
        {
            get { return SafeParseDouble(this["Scanner Model", "A3_B4"]); }
            set { this["Scanner Model", "A3_B4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_A5
        {
            get { return SafeParseDouble(this["Scanner Model", "A3_A5"]); }
            set { this["Scanner Model", "A3_A5"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_B5
        {
            get { return SafeParseDouble(this["Scanner Model", "A3_B5"]); }
            set { this["Scanner Model", "A3_B5"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_A6
        {
            get { return SafeParseDouble(this["Scanner Model", "A3_A6"]); }
            set { this["Scanner Model", "A3_A6"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_B6
        {
            get { return SafeParseDouble(this["Scanner Model", "A3_B6"]); }
            set { this["Scanner Model", "A3_B6"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Gated like the A1 harmonics 7 to 9. FillFromRawDataDictionary still reaches these
        /// through their table rows, but on older firmware the setter drops the values.
        /// </summary>
        [NineHarmonicsFirmwareProperty]
        public double A3_A7
        {
            get { return Is9HarmonicFirmware ? SafeParseDouble(this["Scanner Model", "A3_A7"]) : 0.0; }
            set { if (Is9HarmonicFirmware) this["Scanner Model", "A3_A7"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        [NineHarmonicsFirmwareProperty]
        public double A3_B7
        {
            get { return Is9HarmonicFirmware ? SafeParseDouble(this["Scanner Model", "A3_B7"]) : 0.0; }
            set { if (Is9HarmonicFirmware) this["Scanner Model", "A3_B7"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        [NineHarmonicsFirmwareProperty]
        public double A3_A8
        {
            get { return Is9HarmonicFirmware ? SafeParseDouble(this["Scanner Model", "A3_A8"]) : 0.0; }
            set { if (Is9HarmonicFirmware) this["Scanner Model", "A3_A8"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        [NineHarmonicsFirmwareProperty]
        public double A3_B8
        {
            get { return Is9HarmonicFirmware ? SafeParseDouble(this["Scanner Model", "A3_B8"]) : 0.0; }
            set { if (Is9HarmonicFirmware) this["Scanner Model", "A3_B8"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        [NineHarmonicsFirmwareProperty]
        public double A3_A9
        {
            get { return Is9HarmonicFirmware ? SafeParseDouble(this["Scanner Model", "A3_A9"]) : 0.0; }
            set { if (Is9HarmonicFirmware) this["Scanner Model", "A3_A9"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        [NineHarmonicsFirmwareProperty]
        public double A3_B9
        {
            get { return Is9HarmonicFirmware ? SafeParseDouble(this["Scanner Model", "A3_B9"]) : 0.0; }
            set { if (Is9HarmonicFirmware) this["Scanner Model", "A3_B9"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Of these four, only D2_A1 and D2_B1 appear in s_strRawToProp. D2_A2 and D2_B2 can be set
        /// only by direct assignment or through XmlDeserialize.
        /// </summary>
        public double D2_A1
        {
            get { return SafeParseDouble(this["Scanner Model", "D2_A1"]); }
            set { this["Scanner Model", "D2_A1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double D2_B1
        {
            get { return SafeParseDouble(this["Scanner Model", "D2_B1"]); }
            set { this["Scanner Model", "D2_B1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double D2_A2
        {
            get { return SafeParseDouble(this["Scanner Model", "D2_A2"]); }
            set { this["Scanner Model", "D2_A2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double D2_B2
        {
            get { return SafeParseDouble(this["Scanner Model", "D2_B2"]); }
            set { this["Scanner Model", "D2_B2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// The Az_nAzC/Az_nAzS pairs for n = 1 to 6 are ungated. Their raw-data keys are spelled
        /// exactly like the property names, so with a case-sensitive dictionary the raw data must
        /// use the same capitals.
        /// </summary>
        public double Az_AzC
        {
            get { return SafeParseDouble(this["Scanner Model", "Az_AzC"]); }
            set { this["Scanner Model", "Az_AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Az_AzS
        {
            get { return SafeParseDouble(this["Scanner Model", "Az_AzS"]); }
            set { this["Scanner Model", "Az_AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Az_AzC_s
        {
            get { return SafeParseDouble(this["Scanner Model", "Az_AzC_s"]); }
            set { this["Scanner Model", "Az_AzC_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Az_AzS_s
        {
            get { return SafeParseDouble(this["Scanner Model", "Az_AzS_s"]); }
            set { this["Scanner Model", "Az_AzS_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Az_2AzC
        {
            get { return SafeParseDouble(this["Scanner Model", "Az_2AzC"]); }
            set { this["Scanner Model", "Az_2AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Az_2AzS
        {
            get { return SafeParseDouble(this["Scanner Model", "Az_2AzS"]); }
            set { this["Scanner Model", "Az_2AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Az_3AzC
        {
            get { return SafeParseDouble(this["Scanner Model", "Az_3AzC"]); }
            set { this["Scanner Model", "Az_3AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Az_3AzS
        {
            get { return SafeParseDouble(this["Scanner Model", "Az_3AzS"]); }
            set { this["Scanner Model", "Az_3AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Az_4AzC
        {
            get { return SafeParseDouble(this["Scanner Model", "Az_4AzC"]); }
            set { this["Scanner Model", "Az_4AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Az_4AzS
        {
            get { return SafeParseDouble(this["Scanner Model", "Az_4AzS"]); }
            set { this["Scanner Model", "Az_4AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Az_5AzC
        {
            get { return SafeParseDouble(this["Scanner Model", "Az_5AzC"]); }
            set { this["Scanner Model", "Az_5AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Az_5AzS
        {
            get { return SafeParseDouble(this["Scanner Model", "Az_5AzS"]); }
            set { this["Scanner Model", "Az_5AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Az_6AzC
        {
            get { return SafeParseDouble(this["Scanner Model", "Az_6AzC"]); }
            set { this["Scanner Model", "Az_6AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Az_6AzS
        {
            get { return SafeParseDouble(this["Scanner Model", "Az_6AzS"]); }
            set { this["Scanner Model", "Az_6AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Azimuth harmonics 7 to 9 are gated: 0 on read and ignored on write unless
        /// Is9HarmonicFirmware is true.
        /// </summary>
        [NineHarmonicsFirmwareProperty]
        public double Az_7AzC
        {
            get { return Is9HarmonicFirmware ? SafeParseDouble(this["Scanner Model", "Az_7AzC"]) : 0.0; }
            set { if (Is9HarmonicFirmware) this["Scanner Model", "Az_7AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        [NineHarmonicsFirmwareProperty]
        public double Az_7AzS
        {
            get { return Is9HarmonicFirmware ? SafeParseDouble(this["Scanner Model", "Az_7AzS"]) : 0.0; }
            set { if (Is9HarmonicFirmware) this["Scanner Model", "Az_7AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        [NineHarmonicsFirmwareProperty]
        public double Az_8AzC
        {
            get { return Is9HarmonicFirmware ? SafeParseDouble(this["Scanner Model", "Az_8AzC"]) : 0.0; }
            set { if (Is9HarmonicFirmware) this["Scanner Model", "Az_8AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        [NineHarmonicsFirmwareProperty]
        public double Az_8AzS
        {
            get { return Is9HarmonicFirmware ? SafeParseDouble(this["Scanner Model", "Az_8AzS"]) : 0.0; }
            set { if (Is9HarmonicFirmware) this["Scanner Model", "Az_8AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        [NineHarmonicsFirmwareProperty]
        public double Az_9AzC
        {
            get { return Is9HarmonicFirmware ? SafeParseDouble(this["Scanner Model", "Az_9AzC"]) : 0.0; }
            set { if (Is9HarmonicFirmware) this["Scanner Model", "Az_9AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        [NineHarmonicsFirmwareProperty]
        public double Az_9AzS
        {
            get { return Is9HarmonicFirmware ? SafeParseDouble(this["Scanner Model", "Az_9AzS"]) : 0.0; }
            set { if (Is9HarmonicFirmware) this["Scanner Model", "Az_9AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// The El_ azimuth terms exist only for even harmonics. Harmonics 2, 4 and 6 are ungated
        /// and 8 is gated below; the 2nd harmonic also has separate _s keys.
        /// </summary>
        public double El_2AzC
        {
            get { return SafeParseDouble(this["Scanner Model", "El_2AzC"]); }
            set { this["Scanner Model", "El_2AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double El_2AzS
        {
            get { return SafeParseDouble(this["Scanner Model", "El_2AzS"]); }
            set { this["Scanner Model", "El_2AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double El_2AzC_s
        {
            get { return SafeParseDouble(this["Scanner Model", "El_2AzC_s"]); }
            set { this["Scanner Model", "El_2AzC_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double El_2AzS_s
        {
            get { return SafeParseDouble(this["Scanner Model", "El_2AzS_s"]); }
            set { this["Scanner Model", "El_2AzS_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double El_4AzC
        {
            get { return SafeParseDouble(this["Scanner Model", "El_4AzC"]); }
            set { this["Scanner Model", "El_4AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double El_4AzS
        {
            get { return SafeParseDouble(this["Scanner Model", "El_4AzS"]); }
            set { this["Scanner Model", "El_4AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double El_6AzC
        {
            get { return SafeParseDouble(this["Scanner Model", "El_6AzC"]); }
            set { this["Scanner Model", "El_6AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double El_6AzS
        {
            get { return SafeParseDouble(this["Scanner Model", "El_6AzS"]); }
            set { this["Scanner Model", "El_6AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// Gated: on older firmware these read 0 and ignore writes, and both XML methods skip them.
        /// </summary>
        [NineHarmonicsFirmwareProperty]
        public double El_8AzC
        {
            get { return Is9HarmonicFirmware ? SafeParseDouble(this["Scanner Model", "El_8AzC"]) : 0.0; }
            set { if (Is9HarmonicFirmware) this["Scanner Model", "El_8AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        [NineHarmonicsFirmwareProperty]
        public double El_8AzS
        {
            get { return Is9HarmonicFirmware ? SafeParseDouble(this["Scanner Model", "El_8AzS"]) : 0.0; }
            set { if (Is9HarmonicFirmware) this["Scanner Model", "El_8AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// The elevation sine and cosine terms are ungated. Their _s variants are separate keys.
        /// </summary>
        public double El_ElS
        {
            get { return SafeParseDouble(this["Scanner Model", "El_ElS"]); }
            set { this["Scanner Model", "El_ElS"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double El_ElC
        {
            get { return SafeParseDouble(this["Scanner Model", "El_ElC"]); }
            set { this["Scanner Model", "El_ElC"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double El_ElS_s
        {
            get { return SafeParseDouble(this["Scanner Model", "El_ElS_s"]); }
            set { this["Scanner Model", "El_ElS_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double El_ElC_s
        {
            get { return SafeParseDouble(this["Scanner Model", "El_ElC_s"]); }
            set { this["Scanner Model", "El_ElC_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// In this group the store key, the property name and the raw-data key all differ. A_Plus
        /// is stored under "A+", is named A_Plus in XML (where the attribute name is the property
        /// name), and is read from "A_plus" by FillFromRawDataDictionary. Renaming any one of the
        /// three breaks that path only.
        /// </summary>
        public double A_Plus
        {
            get { return SafeParseDouble(this["Scanner Model", "A+"]); }
            set { this["Scanner Model", "A+"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double B_Plus
        {
            get { return SafeParseDouble(this["Scanner Model", "B+"]); }
            set { this["Scanner Model", "B+"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double D_Plus
        {
            get { return SafeParseDouble(this["Scanner Model", "D+"]); }
            set { this["Scanner Model", "D+"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A_Minus
        {
            get { return SafeParseDouble(this["Scanner Model", "A-"]); }
            set { this["Scanner Model", "A-"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double B_Minus
        {
            get { return SafeParseDouble(this["Scanner Model", "B-"]); }
            set { this["Scanner Model", "B-"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double C_Minus
        {
            get { return SafeParseDouble(this["Scanner Model", "C-"]); }
            set { this["Scanner Model", "C-"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double D_Minus
        {
            get { return SafeParseDouble(this["Scanner Model", "D-"]); }
            set { this["Scanner Model", "D-"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Tc sits in Scanner Model with E6 precision and is the last row of s_strRawToProp.
        /// </summary>
        public double Tc
        {
            get { return SafeParseDouble(this["Scanner Model", "Tc"]); }
            set { this["Scanner Model", "Tc"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// The MercuryEncoderCorrection entries have no raw-data row, so only direct assignment or
        /// XmlDeserialize sets them.
        /// </summary>
        public double AZ_K
        {
            get { return SafeParseDouble(this["MercuryEncoderCorrection", "AZ_K"]); }
            set { this["MercuryEncoderCorrection", "AZ_K"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        public double EL_K
        {
            get { return SafeParseDouble(this["MercuryEncoderCorrection", "EL_K"]); }
            set { this["MercuryEncoderCorrection", "EL_K"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// The IR-Red laser alignment values use "R", so the exact double survives. They have no
        /// raw-data row.
        /// </summary>
        public double AngularOffset
        {
            get { return SafeParseDouble(this["IR-Red laser alignment", "AngularOffset"]); }
            set { this["IR-Red laser alignment", "AngularOffset"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        public double PhaseAngle
        {
            get { return SafeParseDouble(this["IR-Red laser alignment", "PhaseAngle"]); }
            set { this["IR-Red laser alignment", "PhaseAngle"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// These five share their keys with SelfTestConstants, so setting either view changes the
        /// other. XmlSerialize writes only double properties, which makes these properties the
        /// route by which self-test values reach the XML.
        /// </summary>
        public double MirrorQualityThreshold
        {
            get { return SafeParseDouble(this["Self test constants", "MirrorQualityThreshold"]); }
            set { this["Self test constants", "MirrorQualityThreshold"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        public double CurrentMirrorOffset
        {
            get { return SafeParseDouble(this["Self test constants", "CurrentMirrorOffset"]); }
            set { this["Self test constants", "CurrentMirrorOffset"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        public double MirrorOffsetThreshold
        {
            get { return SafeParseDouble(this["Self test constants", "MirrorOffsetThreshold"]); }
            set { this["Self test constants", "MirrorOffsetThreshold"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        public double MirrorStdThreshold
        {
            get { return SafeParseDouble(this["Self test constants", "MirrorStdThreshold"]); }
            set { this["Self test constants", "MirrorStdThreshold"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        public double RefArmQualityThreshold
        {
            get { return SafeParseDouble(this["Self test constants", "RefArmQualityThreshold"]); }
            set { this["Self test constants", "RefArmQualityThreshold"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Despite the ScannerModelSSG_ prefix, the keys themselves carry no prefix. The home
        /// angles use "R", while the Alpha2/Beta2 S/C coefficients for n = 1 to 4 use E6.
        /// </summary>
        public double ScannerModelSSG_AzimuthHome
        {
            get { return SafeParseDouble(this["SSG Encoder Model", "AzimuthHome"]); }
            set { this["SSG Encoder Model", "AzimuthHome"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_ElevationHome
        {
            get { return SafeParseDouble(this["SSG Encoder Model", "ElevationHome"]); }
            set { this["SSG Encoder Model", "ElevationHome"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Alpha2_S1
        {
            get { return SafeParseDouble(this["SSG Encoder Model", "Alpha2_S1"]); }
            set { this["SSG Encoder Model", "Alpha2_S1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Alpha2_C1
        {
            get { return SafeParseDouble(this["SSG Encoder Model", "Alpha2_C1"]); }
            set { this["SSG Encoder Model", "Alpha2_C1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Alpha2_S2
        {
            get { return SafeParseDouble(this["SSG Encoder Model", "Alpha2_S2"]); }
            set { this["SSG Encoder Model", "Alpha2_S2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Alpha2_C2
        {
            get { return SafeParseDouble(this["SSG Encoder Model", "Alpha2_C2"]); }
            set { this["SSG Encoder Model", "Alpha2_C2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Alpha2_S3
        {
            get { return SafeParseDouble(this["SSG Encoder Model", "Alpha2_S3"]); }
            set { this["SSG Encoder Model", "Alpha2_S3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Alpha2_C3
        {
            get { return SafeParseDouble(this["SSG Encoder Model", "Alpha2_C3"]); }
            set { this["SSG Encoder Model", "Alpha2_C3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Alpha2_S4
        {
            get { return SafeParseDouble(this["SSG Encoder Model", "Alpha2_S4"]); }
            set { this["SSG Encoder Model", "Alpha2_S4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Alpha2_C4
        {
            get { return SafeParseDouble(this["SSG Encoder Model", "Alpha2_C4"]); }
            set { this["SSG Encoder Model", "Alpha2_C4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Beta2_S1
        {
            get { return SafeParseDouble(this["SSG Encoder Model", "Beta2_S1"]); }
            set { this["SSG Encoder Model", "Beta2_S1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Beta2_C1
        {
            get { return SafeParseDouble(this["SSG Encoder Model", "Beta2_C1"]); }
            set { this["SSG Encoder Model", "Beta2_C1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Beta2_S2
        {
            get { return SafeParseDouble(this["SSG Encoder Model", "Beta2_S2"]); }
            set { this["SSG Encoder Model", "Beta2_S2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Beta2_C2
        {
            get { return SafeParseDouble(this["SSG Encoder Model", "Beta2_C2"]); }
            set { this["SSG Encoder Model", "Beta2_C2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Beta2_S3
        {
            get { return SafeParseDouble(this["SSG Encoder Model", "Beta2_S3"]); }
            set { this["SSG Encoder Model", "Beta2_S3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Beta2_C3
        {
            get { return SafeParseDouble(this["SSG Encoder Model", "Beta2_C3"]); }
            set { this["SSG Encoder Model", "Beta2_C3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Beta2_S4
        {
            get { return SafeParseDouble(this["SSG Encoder Model", "Beta2_S4"]); }
            set { this["SSG Encoder Model", "Beta2_S4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Beta2_C4
        {
            get { return SafeParseDouble(this["SSG Encoder Model", "Beta2_C4"]); }
            set { this["SSG Encoder Model", "Beta2_C4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// This uses the key "D1" in the SSG Kinematics Model section, so it is a different entry
        /// from the D1 property, whose key is "D1" in Scanner Model. X0 and Y0 further down are
        /// kept apart from their Scanner Model namesakes in the same way.
        /// </summary>
        public double ScannerModelSSG_D1
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "D1"]); }
            set { this["SSG Kinematics Model", "D1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_D2
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "D2"]); }
            set { this["SSG Kinematics Model", "D2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Alpha1
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "Alpha1"]); }
            set { this["SSG Kinematics Model", "Alpha1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Alpha3
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "Alpha3"]); }
            set { this["SSG Kinematics Model", "Alpha3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// DeltaTheta, Theta, Xi and DeltaZ each have a _Con entry plus S/C pairs for n = 1 to 4,
        /// all in E6. None of the SSG properties has a row in s_strRawToProp.
        /// </summary>
        public double ScannerModelSSG_DeltaTheta_Con
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "DeltaTheta_Con"]); }
            set { this["SSG Kinematics Model", "DeltaTheta_Con"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaTheta_S1
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "DeltaTheta_S1"]); }
            set { this["SSG Kinematics Model", "DeltaTheta_S1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaTheta_C1
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "DeltaTheta_C1"]); }
            set { this["SSG Kinematics Model", "DeltaTheta_C1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaTheta_S2
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "DeltaTheta_S2"]); }
            set { this["SSG Kinematics Model", "DeltaTheta_S2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaTheta_C2
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "DeltaTheta_C2"]); }
            set { this["SSG Kinematics Model", "DeltaTheta_C2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaTheta_S3
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "DeltaTheta_S3"]); }
            set { this["SSG Kinematics Model", "DeltaTheta_S3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaTheta_C3
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "DeltaTheta_C3"]); }
            set { this["SSG Kinematics Model", "DeltaTheta_C3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaTheta_S4
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "DeltaTheta_S4"]); }
            set { this["SSG Kinematics Model", "DeltaTheta_S4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaTheta_C4
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "DeltaTheta_C4"]); }
            set { this["SSG Kinematics Model", "DeltaTheta_C4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Theta_Con
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "Theta_Con"]); }
            set { this["SSG Kinematics Model", "Theta_Con"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Theta_S1
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "Theta_S1"]); }
            set { this["SSG Kinematics Model", "Theta_S1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Theta_C1
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "Theta_C1"]); }
            set { this["SSG Kinematics Model", "Theta_C1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Theta_S2
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "Theta_S2"]); }
            set { this["SSG Kinematics Model", "Theta_S2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Theta_C2
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "Theta_C2"]); }
            set { this["SSG Kinematics Model", "Theta_C2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Theta_S3
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "Theta_S3"]); }
            set { this["SSG Kinematics Model", "Theta_S3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Theta_C3
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "Theta_C3"]); }
            set { this["SSG Kinematics Model", "Theta_C3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Theta_S4
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "Theta_S4"]); }
            set { this["SSG Kinematics Model", "Theta_S4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Theta_C4
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "Theta_C4"]); }
            set { this["SSG Kinematics Model", "Theta_C4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// H, X0, Y0 and the GammaSinBeta/GammaCosBeta pair are single E6 entries in the same
        /// kinematics section.
        /// </summary>
        public double ScannerModelSSG_H
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "H"]); }
            set { this["SSG Kinematics Model", "H"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Xi_Con
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "Xi_Con"]); }
            set { this["SSG Kinematics Model", "Xi_Con"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Xi_S1
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "Xi_S1"]); }
            set { this["SSG Kinematics Model", "Xi_S1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Xi_C1
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "Xi_C1"]); }
            set { this["SSG Kinematics Model", "Xi_C1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Xi_S2
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "Xi_S2"]); }
            set { this["SSG Kinematics Model", "Xi_S2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Xi_C2
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "Xi_C2"]); }
            set { this["SSG Kinematics Model", "Xi_C2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Xi_S3
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "Xi_S3"]); }
            set { this["SSG Kinematics Model", "Xi_S3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Xi_C3
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "Xi_C3"]); }
            set { this["SSG Kinematics Model", "Xi_C3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Xi_S4
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "Xi_S4"]); }
            set { this["SSG Kinematics Model", "Xi_S4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Xi_C4
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "Xi_C4"]); }
            set { this["SSG Kinematics Model", "Xi_C4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_X0
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "X0"]); }
            set { this["SSG Kinematics Model", "X0"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Y0
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "Y0"]); }
            set { this["SSG Kinematics Model", "Y0"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_GammaSinBeta
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "GammaSinBeta"]); }
            set { this["SSG Kinematics Model", "GammaSinBeta"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_GammaCosBeta
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "GammaCosBeta"]); }
            set { this["SSG Kinematics Model", "GammaCosBeta"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaZ_Con
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "DeltaZ_Con"]); }
            set { this["SSG Kinematics Model", "DeltaZ_Con"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaZ_S1
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "DeltaZ_S1"]); }
            set { this["SSG Kinematics Model", "DeltaZ_S1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaZ_C1
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "DeltaZ_C1"]); }
            set { this["SSG Kinematics Model", "DeltaZ_C1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaZ_S2
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "DeltaZ_S2"]); }
            set { this["SSG Kinematics Model", "DeltaZ_S2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaZ_C2
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "DeltaZ_C2"]); }
            set { this["SSG Kinematics Model", "DeltaZ_C2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaZ_S3
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "DeltaZ_S3"]); }
            set { this["SSG Kinematics Model", "DeltaZ_S3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaZ_C3
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "DeltaZ_C3"]); }
            set { this["SSG Kinematics Model", "DeltaZ_C3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaZ_S4
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "DeltaZ_S4"]); }
            set { this["SSG Kinematics Model", "DeltaZ_S4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaZ_C4
        {
            get { return SafeParseDouble(this["SSG Kinematics Model", "DeltaZ_C4"]); }
            set { this["SSG Kinematics Model", "DeltaZ_C4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Walks s_strRawToProp in row order and, for each raw key present in dict, sets the mapped
        /// property. Absent keys leave their properties as they were, and keys in dict that have no
        /// row are ignored. Values pass through the normal setters, so they are formatted and
        /// gated. Example: {"a1": 0.00123, "foo": 5} sets only A1, stored as "1.230000E-003". A
        /// null dict throws on the first ContainsKey.
        /// </summary>
        public void FillFromRawDataDictionary(Dictionary<string, double> dict)
        {
            // GetLength(0) counts the rows. Column 0 holds the raw-data key and column 1 the
            // property name.
            for (int idx = 0; idx < s_strRawToProp.GetLength(0); idx++)
            {
                FillEntryFromRawDataDictionary(dict, s_strRawToProp[idx, 0], s_strRawToProp[idx, 1]);
            }
        }

        /// <summary>
        /// Silently does nothing when the key is absent, no public property has that name, or the
        /// property has no setter. The key lookup uses the caller's dictionary comparer, while
        /// GetProperty matches the exact, case-sensitive name on the runtime type.
        /// </summary>
        private void FillEntryFromRawDataDictionary(Dictionary<string, double> dict, string strKey, string strProp)
        {
            if (dict.ContainsKey(strKey))
            {
                PropertyInfo propInfo = this.GetType().GetProperty(strProp);
                if (propInfo != null)
                {
                    MethodInfo setMethod = propInfo.GetSetMethod();
                    if (setMethod != null)
                    {
                        // The double is boxed to match the setter's parameter. A gated setter
                        // still ignores it on older firmware, so raw values such as "a1_a7" are
                        // dropped there.
                        setMethod.Invoke(this, new object[] { dict[strKey] });
                    }
                }
            }
        }

        /// <summary>
        /// The raw keys are not all lower case; "A3_a3", "Ax", "D2_a1" and "Az_AzC" are some of the
        /// exceptions. With Dictionary's default ordinal comparer, a raw "a3_a3" would not match
        /// and A3_A3 would stay unchanged. Every row targets a different property, so row order
        /// does not affect the result.
        /// </summary>
        private static string[,] s_strRawToProp = {{"a1","A1"}, {"a1_s","A1_s"},
							{"a1_a1","A1_A1"}, {"a1_b1","A1_B1"}, 
							{"a1_a2","A1_A2"}, {"a1_b2","A1_B2"}, 
							{"a1_a2_s","A1_A2_s"}, {"a1_b2_s","A1_B2_s"}, 
							{"a1_a3","A1_A3"}, {"a1_b3","A1_B3"}, 
							{"a1_a4","A1_A4"}, {"a1_b4","A1_B4"},
							{"a1_a5","A1_A5"}, {"a1_b5","A1_B5"}, 
							{"a1_a6","A1_A6"}, {"a1_b6","A1_B6"}, 
							{"a1_a7","A1_A7"}, {"a1_b7","A1_B7"}, 
							{"a1_a8","A1_A8"}, {"a1_b8","A1_B8"}, 
							{"a1_a9","A1_A9"}, {"a1_b9","A1_B9"},
							{"a2_a3","A2_A3"}, {"a2_b3","A2_B3"}, 
							{"a2_a5","A2_A5"}, {"a2_b5","A2_B5"}, 
							{"a2_a7","A2_A7"}, {"a2_b7","A2_B7"}, 
							{"a2_a9","A2_A9"}, {"a2_b9","A2_B9"},
							{"a2","A2"}, {"a2_s","A2_s"}, 
							{"a3","A3"}, {"a3_s","A3_s"}, 
							{"a3_a1","A3_A1"}, {"a3_b1","A3_B1"}, 
							{"a3_a2","A3_A2"}, {"a3_b2","A3_B2"}, 
							{"a3_a2_s","A3_A2_s"}, {"a3_b2_s","A3_B2_s"}, 
							{"A3_a3","A3_A3"}, {"A3_b3","A3_B3"}, 
							{"A3_a4","A3_A4"}, {"A3_b4","A3_B4"}, 
							{"A3_a5","A3_A5"}, {"A3_b5","A3_B5"}, 
							{"A3_a6","A3_A6"}, {"A3_b6","A3_B6"},
							{"A3_a7","A3_A7"}, {"A3_b7","A3_B7"},
							{"A3_a8","A3_A8"}, {"A3_b8","A3_B8"},
							{"A3_a9","A3_A9"}, {"A3_b9","A3_B9"},
							{"Ax","Ax"},
							{"Ay","Ay"}, {"ax_s","Ax_s"}, 
							{"ay_s","Ay_s"}, {"d1","D1"}, 
							{"d2","D2"}, {"d2_s","D2_s"}, 
							{"D2_a1","D2_A1"}, {"D2_b1","D2_B1"}, 
							{"x0","X0"}, {"y0","Y0"}, 
							{"Az_AzC","Az_AzC"}, {"Az_AzS","Az_AzS"}, 
							{"Az_AzC_s","Az_AzC_s"}, {"Az_AzS_s","Az_AzS_s"}, 
							{"Az_2AzC","Az_2AzC"}, {"Az_2AzS","Az_2AzS"}, 
							{"Az_3AzC","Az_3AzC"}, {"Az_3AzS","Az_3AzS"}, 
							{"Az_4AzC","Az_4AzC"}, {"Az_4AzS","Az_4AzS"}, 
							{"Az_5AzC","Az_5AzC"}, {"Az_5AzS","Az_5AzS"}, 
							{"Az_6AzC","Az_6AzC"}, {"Az_6AzS","Az_6AzS"}, 
							{"Az_7AzC","Az_7AzC"}, {"Az_7AzS","Az_7AzS"}, 
							{"Az_8AzC","Az_8AzC"}, {"Az_8AzS","Az_8AzS"}, 
							{"Az_9AzC","Az_9AzC"}, {"Az_9AzS","Az_9AzS"},
							{"El_2AzC","El_2AzC"}, {"El_2AzS","El_2AzS"}, 
							{"El_2AzC_s","El_2AzC_s"}, {"El_2AzS_s","El_2AzS_s"}, 
							{"El_4AzC","El_4AzC"}, {"El_4AzS","El_4AzS"}, 
							{"El_6AzC","El_6AzC"}, {"El_6AzS","El_6AzS"}, 
							{"El_8AzC","El_8AzC"}, {"El_8AzS","El_8AzS"}, 
							{"El_ElS","El_ElS"}, {"El_ElC","El_ElC"}, 
							{"El_ElS_s","El_ElS_s"}, {"El_ElC_s","El_ElC_s"}, 
							{"B_plus","B_Plus"}, 
							{"A_plus","A_Plus"}, 
							{"D_plus","D_Plus"}, 
							{"B_minus","B_Minus"}, 
							{"A_minus","A_Minus"}, 
							{"C_minus","C_Minus"}, 
							{"D_minus","D_Minus"},
                            {"Tc","Tc"} };


        /// <summary>
        /// Writes a single element whose attributes hold Version and then every public property of
        /// exactly type double, each named after its property. Renaming a property therefore
        /// changes the XML format. FiberLengths (double[]), SelfTestConstants, Version and
        /// Is9HarmonicFirmware are not written this way. Attribute order follows the order
        /// reflection returns, which the runtime does not guarantee.
        /// </summary>
        public void XmlSerialize(XmlWriter xw)
        {
            xw.WriteStartElement("ClrCfgCompensation");
            // XmlDeserialize requires this attribute and fails when it is missing.
            xw.WriteAttributeString("Version", this.Version.ToString());
            {
                // Reflection over the runtime type returns every public property, including any
                // inherited ones. The double-type test below narrows that to the values that get
                // serialized.
                PropertyInfo[] piArray = this.GetType().GetProperties();
                foreach (PropertyInfo pi in piArray)
                {
                    if (pi.PropertyType == typeof(double))
                    {
                        // Gated properties are left out entirely on older firmware rather than
                        // written as 0.
                        if (pi.GetCustomAttributes(typeof(NineHarmonicsFirmwarePropertyAttribute), false).Length == 0 || Is9HarmonicFirmware)
                        {
                            MethodInfo getMethod = pi.GetGetMethod();
                            // Each getter re-reads and re-parses the store, so a missing or bad
                            // entry is written out as NaN.
                            double dbl = (double)getMethod.Invoke(this, null);
                            // Applying "R" to a value already rounded by E6, F6 or F9 at set time
                            // reproduces that rounded value. For example, A1 set to 3.14159265 is
                            // written as "3.141593".
                            xw.WriteAttributeString(pi.Name, dbl.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
                        }
                    }
                }
            }
            // No child content is written, so the element is empty and everything it carries is in
            // its attributes.
            xw.WriteEndElement();
        }

        /// <summary>
        /// The reader must be positioned on the start element. Both element names are accepted, so
        /// XML written under either name loads.
        /// </summary>
        public void XmlDeserialize(XmlReader xr)
        {
            if ((xr.NodeType != XmlNodeType.Element) ||
                ((xr.Name != "ClrCfgCompensation") && (xr.Name != "ClrCftCompensation")))
            {
                // This is a plain System.Exception, so callers cannot tell it apart by type from
                // other failures.
                throw new System.Exception("Invalid XML Encountered in ClrCfgCompensation");
            }
            // If Version is absent, MoveToAttribute returns false and the reader stays on the
            // element, whose Value is empty, so int.Parse throws FormatException. A Version
            // attribute holding an integer is therefore required.
            xr.MoveToAttribute("Version");
            int nVersion = int.Parse(xr.Value, System.Globalization.CultureInfo.InvariantCulture);
            {
                PropertyInfo[] piArray = this.GetType().GetProperties();
                foreach (PropertyInfo pi in piArray)
                {
                    // On older firmware a gated property is skipped completely: it is neither read
                    // from the XML nor reset to 0.
                    bool bNineHarmonicsProperty = pi.GetCustomAttributes(typeof(NineHarmonicsFirmwarePropertyAttribute), false).Length > 0;
                    if (!bNineHarmonicsProperty || Is9HarmonicFirmware)
                    {
                        // When the attribute is present, double.Parse with the invariant culture
                        // reads it. Malformed text throws FormatException, and properties handled
                        // earlier in the loop keep their new values.
                        if (pi.PropertyType == typeof(double) && xr.MoveToAttribute(pi.Name))
                        {
                            MethodInfo setMethod = pi.GetSetMethod();
                            setMethod.Invoke(this, new object[] { double.Parse(xr.Value, System.Globalization.CultureInfo.InvariantCulture) });
                        }
                        else if (pi.PropertyType == typeof(double))
                        {
                            // A missing attribute resets the property to 0.0 rather than keeping
                            // its current value. For example, XML without Tc leaves
                            // "0.000000E+000" under Scanner Model/Tc, so deserializing replaces
                            // the whole set and does not merge into it.
                            MethodInfo setMethod = pi.GetSetMethod();
                            setMethod.Invoke(this, new object[] { 0.0 });
                        }
                    }
                }
            }
            // After the attribute moves the reader may be sitting on an attribute. Read moves past
            // the start tag, which for the empty element XmlSerialize writes means the node that
            // follows it.
            xr.Read();

        }

        /// <summary>
        /// Returns the constant c_nVerNum. XmlSerialize writes the same number into the Version
        /// attribute.
        /// </summary>
        public int Version
        {
            get
            {
                return c_nVerNum;
            }
        }
    }
}
