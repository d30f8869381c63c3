/*
 * Wraps a compensation configuration as typed properties. Each property reads a string entry,
 * chosen by section and key, through the base indexer, parses it with invariant-culture rules, and
 * writes it back with a fixed format string. A set of higher-order coefficients is gated on
 * firmware: below MinNineHarmonicsFirmwareVersion their getters return 0, their setters do
 * nothing, and XML save and load skip them. Calibration limits fall back to built-in defaults when
 * their entry is absent. Raw results enter through FillFromRawDataDictionary, which maps raw keys
 * to property names and calls setters by reflection. XmlSerialize and XmlDeserialize use
 * reflection in the same way to move every public double and double[] property to and from the
 * attributes of a single XML element.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Reflection;
using System.Xml;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Core6
{
    /// <summary>
    /// Keeps no fields of its own: every property goes through the inherited indexer, HasEntry and
    /// FirmwareVersion, so the stored strings are the only state. Two properties that name the same
    /// section and key, such as MirrorQualityThreshold and the MeanQualityThreshold member of
    /// SelfTestConstants, read and write the same entry.
    /// </summary>
    internal class CfgCompensation: CfgGeneric
    {
        /// <summary>
        /// Firmware boundaries are public and static, so code outside this class can compare a
        /// configuration's FirmwareVersion against them with the same operators that
        /// Is9HarmonicFirmware uses.
        /// </summary>
        public static readonly FirmwareVersion MaxSixHarmonicsFirmwareVersion = new FirmwareVersion(ScannerType.X, 5, 1, 5, FirmwareReleaseType.Release);

        /// <summary>
        /// Is9HarmonicFirmware compares against this value with &gt;=, so a configuration whose
        /// firmware equals this boundary already counts as nine-harmonic and its gated coefficients
        /// become live.
        /// </summary>
        public static readonly FirmwareVersion MinNineHarmonicsFirmwareVersion = new FirmwareVersion(ScannerType.X, 5, 1, 6, FirmwareReleaseType.Production);

        public static readonly FirmwareVersion MinRangeHumidityCorrectionFirmwareVersion = new FirmwareVersion(ScannerType.G5, 6, 3, 0, FirmwareReleaseType.Production);

        /// <summary>
        /// Each boundary is built from a scanner type, three version numbers and a release type.
        /// How two versions order is decided by FirmwareVersion's own comparison operators, not by
        /// anything in this class.
        /// </summary>
        public static readonly FirmwareVersion CalibrationLimitsVersion = new FirmwareVersion(ScannerType.G7, 10, 5, 1, FirmwareReleaseType.Production);

        /// <summary>
        /// Fixes the configuration type as Compensation for the base class. The firmware version
        /// passed here is what every gated property and both XML methods test against, through the
        /// inherited FirmwareVersion.
        /// </summary>
        public CfgCompensation(FirmwareVersion firmwareVersion)
            : base(ConfigType.Compensation, firmwareVersion)
        {
        }

        /// <summary>
        /// Recomputed on every read rather than cached, so it follows whatever FirmwareVersion the
        /// base reports at that moment. Every property marked NineHarmonicsFirmwareProperty
        /// branches on it, and so do XmlSerialize and XmlDeserialize.
        /// </summary>
        public bool Is9HarmonicFirmware
        {
            get
            {
                return FirmwareVersion >= MinNineHarmonicsFirmwareVersion;
            }
        }

        /// <summary>
        /// Builds a new SelfTestConstants object on each read, from four self-test entries, the
        /// first fiber length and the current mirror offset. Changing the returned object does not
        /// touch the configuration until the object is assigned back through the setter, which
        /// writes the same entries.
        /// </summary>
        public SelfTestConstants SelfTestConstants
        {
            get
            {
                SelfTestConstants selfTestConstants = new SelfTestConstants();
                // Entry keys differ from the member names: OffsetStdDevThreshold is stored under
                // MirrorStdThreshold, MeanQualityThreshold under MirrorQualityThreshold and
                // OffsetDeltaThreshold under MirrorOffsetThreshold. The setter has to use exactly
                // the same pairing, or reading and writing would drift apart.
                selfTestConstants.OffsetStdDevThreshold = this.SafeParseDouble(this["Self test constants", "MirrorStdThreshold"]);
                selfTestConstants.MeanQualityThreshold = this.SafeParseDouble(this["Self test constants", "MirrorQualityThreshold"]);
                selfTestConstants.RefArmQualityThreshold = this.SafeParseDouble(this["Self test constants", "RefArmQualityThreshold"]);
                selfTestConstants.OffsetDeltaThreshold = this.SafeParseDouble(this["Self test constants", "MirrorOffsetThreshold"]);
                // RefArmNominal is not stored under a key of its own. It is the first value of the
                // comma-separated Hardware/FiberLengths list, the same list that the FiberLengths
                // property exposes.
                string fiberLengthsString = this["Hardware", "FiberLengths"];
                // When the list entry is null or empty, RefArmNominal stays at the new object's
                // default instead of being set to NaN by SafeParseDouble.
                if (!string.IsNullOrEmpty(fiberLengthsString))
                {
                    // Cuts the list at the first comma. For "12.5,30.25" IndexOf returns 4,
                    // Substring(0, 4) is "12.5" and RefArmNominal becomes 12.5.
                    int index = fiberLengthsString.IndexOf(',');
                    if (index < 0)
                    {
                        // With no comma, the whole string is one value. Using its length as the
                        // cut point makes Substring return it unchanged, so "12.5" yields 12.5.
                        index = fiberLengthsString.Length;
                    }
                    // A first value that does not parse becomes NaN here, whereas the FiberLengths
                    // getter turns the same text into 0. The two views can therefore disagree for
                    // the same stored string.
                    selfTestConstants.RefArmNominal = this.SafeParseDouble(fiberLengthsString.Substring(0, index));
                }
                // MirrorOffset comes from CurrentMirrorOffset, the same entry that the
                // CurrentMirrorOffset property reads.
                selfTestConstants.MirrorOffset = this.SafeParseDouble(this["Self test constants", "CurrentMirrorOffset"]);
                return selfTestConstants;
            }
            set
            {
                // The "R" round-trip format writes enough digits for SafeParseDouble to read back
                // exactly the same double. Self-test values therefore lose no precision, unlike
                // the E6 and F6 entries elsewhere.
                this["Self test constants", "MirrorStdThreshold"] = value.OffsetStdDevThreshold.ToString("R", CultureInfo.InvariantCulture);
                this["Self test constants", "MirrorQualityThreshold"] = value.MeanQualityThreshold.ToString("R", CultureInfo.InvariantCulture);
                this["Self test constants", "RefArmQualityThreshold"] = value.RefArmQualityThreshold.ToString("R", CultureInfo.InvariantCulture);
                this["Self test constants", "MirrorOffsetThreshold"] = value.OffsetDeltaThreshold.ToString("R", CultureInfo.InvariantCulture);

                // Writes through FiberLengths, so only element 0 changes, but the whole list is
                // rewritten in F9 form. For example, "12.5,30.25" with RefArmNominal 13 becomes
                // "13.000000000,30.250000000", and any element that failed to parse is written
                // back as 0.000000000.
                double[] elts = this.FiberLengths;
                // An empty array gives RefArmNominal nowhere to go, so the fiber list entry is not
                // written at all in that case.
                if(elts.Length != 0)
                {
                    elts[0] = value.RefArmNominal;
                    this.FiberLengths = elts;
                }
                // CurrentMirrorOffset is written last. None of these writes depends on another, so
                // the order only decides which entries are already updated if one of them throws.
                this["Self test constants", "CurrentMirrorOffset"] = value.MirrorOffset.ToString("R", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Parses with NumberStyles.Float and the invariant culture. "1.5E-03" gives 0.0015, while
        /// "1,5" or text with a thousands separator fails. Any failure, including a null entry,
        /// returns NaN rather than 0, so callers can tell a bad or absent value from a real zero.
        /// "NaN" itself parses back to NaN.
        /// </summary>
        private double SafeParseDouble(string str)
        {
            double dbl = 0.0;
            if (double.TryParse(str, System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out dbl))
            {
                return dbl;
            }
            else
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// Stored under the empty section name, apart from every named section. XmlSerialize writes
        /// it as an attribute, and XmlDeserialize reads it before the firmware gate.
        /// </summary>
        public string CfgName
        {
            get { return this["", "CfgName"]; }
            set { this["", "CfgName"] = value; }
        }

        /// <summary>
        /// Returns a new array on each read. Changing an element has no effect until the array is
        /// assigned back, which is how the SelfTestConstants setter updates the first element.
        /// </summary>
        public double[] FiberLengths
        {
            get 
            {
                string strValue = this["Hardware", "FiberLengths"];
                // Splits on commas and parses each piece. "12.5,30" gives {12.5, 30}, and a value
                // without commas gives a one-element array.
                string[] splited = strValue.Substring(0, strValue.Length).Split(',');
                double[] value = new double[splited.Length];
                for (int n = 0; n < splited.Length; n++)
                {
                    // Unlike SafeParseDouble, a piece that fails to parse becomes 0, because
                    // double.TryParse sets its out value to zero on failure. "12.5,abc,30" yields
                    // {12.5, 0, 30}.
                    double.TryParse(splited[n], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out value[n]);
                }
                return value;
            }
            set
            {
                // Joins the values with commas, each in F9 fixed form with nine decimals, so {1.2,
                // 3} is stored as "1.200000000,3.000000000". Digits past the ninth decimal are
                // rounded away, so a read after a write may not equal the assigned values.
                StringBuilder sb = new StringBuilder();
                for (int n = 0; n < value.Length; n++)
                {
                    if (n > 0)
                    {
                        // The comma goes before every element except the first, so the string
                        // never has a leading or trailing comma that the getter would split into
                        // an extra element.
                        sb.Append(",");
                    }
                    sb.Append(value[n].ToString("F9", CultureInfo.InvariantCulture));
                }
                this["Hardware", "FiberLengths"] = sb.ToString();
            }
        }
        /// <summary>
        /// Each of the eight Environment properties reads through SafeParseDouble and writes with
        /// "R", so any written value reads back as the same double.
        /// </summary>
        public double StandardPressure
        {
            get { return this.SafeParseDouble(this["Environment", "StandardPressure"]); }
            set { this["Environment", "StandardPressure"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        public double StandardTemperature
        {
            get { return this.SafeParseDouble(this["Environment", "StandardTemperature"]); }
            set { this["Environment", "StandardTemperature"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// Assigning NaN stores the text "NaN", which SafeParseDouble reads back as NaN, so an
        /// unset value survives a write followed by a read.
        /// </summary>
        public double StandardHumidity
        {
            get { return this.SafeParseDouble(this["Environment", "StandardHumidity"]); }
            set { this["Environment", "StandardHumidity"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        public double StandardHeadTemperature
        {
            get { return this.SafeParseDouble(this["Environment", "StandardHeadTemperature"]); }
            set { this["Environment", "StandardHeadTemperature"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// The Calibration environment values share the Environment section with the Standard ones
        /// and differ from them only by key prefix.
        /// </summary>
        public double CalibrationPressure
        {
            get { return this.SafeParseDouble(this["Environment", "CalibrationPressure"]); }
            set { this["Environment", "CalibrationPressure"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        public double CalibrationTemperature
        {
            get { return this.SafeParseDouble(this["Environment", "CalibrationTemperature"]); }
            set { this["Environment", "CalibrationTemperature"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        public double CalibrationHumidity
        {
            get { return this.SafeParseDouble(this["Environment", "CalibrationHumidity"]); }
            set { this["Environment", "CalibrationHumidity"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        public double CalibrationHeadTemperature
        {
            get { return this.SafeParseDouble(this["Environment", "CalibrationHeadTemperature"]); }
            set { this["Environment", "CalibrationHeadTemperature"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// Lengths and elevations are written in F6, with six fixed decimals. HeadLength 1.23456789
        /// is stored as "1.234568", so a read after a write returns the rounded value.
        /// </summary>
        public double HeadLength
        {
            get { return this.SafeParseDouble(this["Structure Characteristics", "HeadLength"]); }
            set { this["Structure Characteristics", "HeadLength"] = value.ToString("F6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// Expansion coefficients use E6 rather than F6, so small values keep their significant
        /// digits: 0.0000123 is stored as "1.230000E-005", where F6 would store "0.000012".
        /// </summary>
        public double HeadThermalExpansion
        {
            get { return this.SafeParseDouble(this["Structure Characteristics", "HeadThermalExpansion"]); }
            set { this["Structure Characteristics", "HeadThermalExpansion"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// Elevation bounds are plain stored values. Nothing here checks that HeadMinElevation is
        /// below HeadMaxElevation.
        /// </summary>
        public double HeadMinElevation
        {
            get { return this.SafeParseDouble(this["Structure Characteristics", "HeadMinElevation"]); }
            set { this["Structure Characteristics", "HeadMinElevation"] = value.ToString("F6", CultureInfo.InvariantCulture); }
        }
        public double HeadMaxElevation
        {
            get { return this.SafeParseDouble(this["Structure Characteristics", "HeadMaxElevation"]); }
            set { this["Structure Characteristics", "HeadMaxElevation"] = value.ToString("F6", CultureInfo.InvariantCulture); }
        }
        public double OutsideFiberLength
        {
            get { return this.SafeParseDouble(this["Structure Characteristics", "OutsideFiberLength"]); }
            set { this["Structure Characteristics", "OutsideFiberLength"] = value.ToString("F6", CultureInfo.InvariantCulture); }
        }
        public double FiberThermalExpansion
        {
            get { return this.SafeParseDouble(this["Structure Characteristics", "FiberThermalExpansion"]); }
            set { this["Structure Characteristics", "FiberThermalExpansion"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// Hardware values use F9. A sample frequency of 1234.5678901234 is stored as
        /// "1234.567890123", so digits past nine decimals do not survive the round trip.
        /// </summary>
        public double SampleFrequency
        {
            get { return this.SafeParseDouble(this["Hardware", "SampleFrequency"]); }
            set { this["Hardware", "SampleFrequency"] = value.ToString("F9", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// Stored under the Hardware section together with FiberLengths and SampleFrequency, and
        /// written with the same nine-decimal F9 format.
        /// </summary>
        public double HzPerMeter
        {
            get { return this.SafeParseDouble(this["Hardware", "HzPerMeter"]); }
            set { this["Hardware", "HzPerMeter"] = value.ToString("F9", CultureInfo.InvariantCulture); }
        }
        public double ReferenceArmFrequency
        {
            get { return this.SafeParseDouble(this["Hardware", "ReferenceArmFrequency"]); }
            set { this["Hardware", "ReferenceArmFrequency"] = value.ToString("F9", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Every Scanner Model coefficient is written in E6, which keeps seven significant digits.
        /// 1.23456789e-4 is stored as "1.234568E-004" and reads back as 0.0001234568, not the
        /// assigned value.
        /// </summary>
        public double A1
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A1"]); }
            set { this["Scanner Model", "A1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A2
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A2"]); }
            set { this["Scanner Model", "A2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A3"]); }
            set { this["Scanner Model", "A3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Ax
        {
            get { return this.SafeParseDouble(this["Scanner Model", "Ax"]); }
            set { this["Scanner Model", "Ax"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Ay
        {
            get { return this.SafeParseDouble(this["Scanner Model", "Ay"]); }
            set { this["Scanner Model", "Ay"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// D1 here is a Scanner Model entry. ScannerModelSSG_D1 reads a key with the same name from
        /// the SSG Kinematics Model section, so the two hold separate values.
        /// </summary>
        public double D1
        {
            get { return this.SafeParseDouble(this["Scanner Model", "D1"]); }
            set { this["Scanner Model", "D1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double D2
        {
            get { return this.SafeParseDouble(this["Scanner Model", "D2"]); }
            set { this["Scanner Model", "D2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// X0 and Y0 likewise differ from ScannerModelSSG_X0 and ScannerModelSSG_Y0, which live in
        /// the SSG Kinematics Model section.
        /// </summary>
        public double X0
        {
            get { return this.SafeParseDouble(this["Scanner Model", "X0"]); }
            set { this["Scanner Model", "X0"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Y0
        {
            get { return this.SafeParseDouble(this["Scanner Model", "Y0"]); }
            set { this["Scanner Model", "Y0"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// The _s entries follow the same E6 pattern and have no firmware gate. Their raw keys in
        /// s_strRawToProp are lower-case forms, such as a1_s for A1_s.
        /// </summary>
        public double A1_s
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A1_s"]); }
            set { this["Scanner Model", "A1_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A2_s
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A2_s"]); }
            set { this["Scanner Model", "A2_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_s
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A3_s"]); }
            set { this["Scanner Model", "A3_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Ax_s
        {
            get { return this.SafeParseDouble(this["Scanner Model", "Ax_s"]); }
            set { this["Scanner Model", "Ax_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Ay_s
        {
            get { return this.SafeParseDouble(this["Scanner Model", "Ay_s"]); }
            set { this["Scanner Model", "Ay_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double D2_s
        {
            get { return this.SafeParseDouble(this["Scanner Model", "D2_s"]); }
            set { this["Scanner Model", "D2_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// The A1 series from order 1 to 6, including the two _s variants of order 2, is readable
        /// and writable on any firmware. The order 7 to 9 entries further on are gated.
        /// </summary>
        public double A1_A1
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A1_A1"]); }
            set { this["Scanner Model", "A1_A1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_B1
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A1_B1"]); }
            set { this["Scanner Model", "A1_B1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_A2
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A1_A2"]); }
            set { this["Scanner Model", "A1_A2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_B2
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A1_B2"]); }
            set { this["Scanner Model", "A1_B2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_A2_s
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A1_A2_s"]); }
            set { this["Scanner Model", "A1_A2_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_B2_s
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A1_B2_s"]); }
            set { this["Scanner Model", "A1_B2_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_A3
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A1_A3"]); }
            set { this["Scanner Model", "A1_A3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_B3
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A1_B3"]); }
            set { this["Scanner Model", "A1_B3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_A4
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A1_A4"]); }
            set { this["Scanner Model", "A1_A4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_B4
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A1_B4"]); }
            set { this["Scanner Model", "A1_B4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_A5
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A1_A5"]); }
            set { this["Scanner Model", "A1_A5"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_B5
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A1_B5"]); }
            set { this["Scanner Model", "A1_B5"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_A6
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A1_A6"]); }
            set { this["Scanner Model", "A1_A6"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A1_B6
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A1_B6"]); }
            set { this["Scanner Model", "A1_B6"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// XmlSerialize and XmlDeserialize look for this attribute to skip the property on older
        /// firmware, while the getter and setter test Is9HarmonicFirmware themselves. A new gated
        /// coefficient needs both the attribute and the inline test.
        /// </summary>
        [NineHarmonicsFirmwareProperty]
        public double A1_A7
        {
            // On older firmware the getter returns 0 without reading the entry, even if the
            // configuration holds a value for A1_A7. It never returns NaN there, even when the
            // entry is missing.
            get { return this.Is9HarmonicFirmware ? this.SafeParseDouble(this["Scanner Model", "A1_A7"]) : 0; }
            set 
            { 
                // The early return leaves any stored string as it was. FillFromRawDataDictionary
                // can therefore pass the a1_a7 key to a configuration on any firmware without an
                // error.
                if(!this.Is9HarmonicFirmware)
                    return;
                this["Scanner Model", "A1_A7"] = value.ToString("E6", CultureInfo.InvariantCulture); 
            }
        }
        [NineHarmonicsFirmwareProperty]
        public double A1_B7
        {
            get { return this.Is9HarmonicFirmware ? this.SafeParseDouble(this["Scanner Model", "A1_B7"]) : 0; }
            set 
            {
                if (!this.Is9HarmonicFirmware)
                    return;
                this["Scanner Model", "A1_B7"] = value.ToString("E6", CultureInfo.InvariantCulture); 
            }
        }
        /// <summary>
        /// Same gate as its neighbours: order 8 is reachable only when Is9HarmonicFirmware is true.
        /// </summary>
        [NineHarmonicsFirmwareProperty]
        public double A1_A8
        {
            get { return this.Is9HarmonicFirmware ? this.SafeParseDouble(this["Scanner Model", "A1_A8"]) : 0; }
            set 
            {
                if (!this.Is9HarmonicFirmware)
                    return;
                this["Scanner Model", "A1_A8"] = value.ToString("E6", CultureInfo.InvariantCulture); 
            }
        }
        [NineHarmonicsFirmwareProperty]
        public double A1_B8
        {
            get { return this.Is9HarmonicFirmware ? this.SafeParseDouble(this["Scanner Model", "A1_B8"]) : 0; }
            set 
            {
                if (!this.Is9HarmonicFirmware)
                    return;
                this["Scanner Model", "A1_B8"] = value.ToString("E6", CultureInfo.InvariantCulture); 
            }
        }
        /// <summary>
        /// A1_A9 and its B partner are the top order of the A1 series. The raw table maps a1_a9 and
        /// a1_b9 onto them.
        /// </summary>
        [NineHarmonicsFirmwareProperty]
        public double A1_A9
        {
            get { return this.Is9HarmonicFirmware ? this.SafeParseDouble(this["Scanner Model", "A1_A9"]) : 0; }
            set
            {
                if (!this.Is9HarmonicFirmware)
                    return;
                this["Scanner Model", "A1_A9"] = value.ToString("E6", CultureInfo.InvariantCulture); 
            }
        }
        /// <summary>
        /// This one has the same firmware gating as its neighbours.
        /// </summary>
        [NineHarmonicsFirmwareProperty]
        public double A1_B9
        {
            get { return this.Is9HarmonicFirmware ? this.SafeParseDouble(this["Scanner Model", "A1_B9"]) : 0; }
            set 
            {
                if (!this.Is9HarmonicFirmware)
                    return;
                this["Scanner Model", "A1_B9"] = value.ToString("E6", CultureInfo.InvariantCulture); 
            }
        }

        /// <summary>
        /// The A2 series holds odd orders only: 1, 3 and 5 without a gate, and 7 and 9 behind the
        /// firmware gate. Orders 1 and 3 of this series come before the gated block.
        /// </summary>
        public double A2_A1
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A2_A1"]); }
            set { this["Scanner Model", "A2_A1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A2_B1
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A2_B1"]); }
            set { this["Scanner Model", "A2_B1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A2_A3
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A2_A3"]); }
            set { this["Scanner Model", "A2_A3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A2_B3
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A2_B3"]); }
            set { this["Scanner Model", "A2_B3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// Order 5 is the highest A2 order that is stored on firmware below the nine-harmonic
        /// boundary.
        /// </summary>
        public double A2_A5
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A2_A5"]); }
            set { this["Scanner Model", "A2_A5"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A2_B5
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A2_B5"]); }
            set { this["Scanner Model", "A2_B5"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// Gated like the A1 orders 7 to 9: on older firmware this reads 0 and ignores writes.
        /// </summary>
        [NineHarmonicsFirmwareProperty]
        public double A2_A7
        {
            get { return this.Is9HarmonicFirmware ? this.SafeParseDouble(this["Scanner Model", "A2_A7"]) : 0; }
            set 
            {
                if (!this.Is9HarmonicFirmware)
                    return;
                this["Scanner Model", "A2_A7"] = value.ToString("E6", CultureInfo.InvariantCulture); 
            }
        }
        [NineHarmonicsFirmwareProperty]
        public double A2_B7
        {
            get { return this.Is9HarmonicFirmware ? this.SafeParseDouble(this["Scanner Model", "A2_B7"]) : 0; }
            set 
            {
                if (!this.Is9HarmonicFirmware)
                    return;
                this["Scanner Model", "A2_B7"] = value.ToString("E6", CultureInfo.InvariantCulture); 
            }
        }
        /// <summary>
        /// Order 9 completes the gated odd-order part of the A2 series.
        /// </summary>
        [NineHarmonicsFirmwareProperty]
        public double A2_A9
        {
            get { return this.Is9HarmonicFirmware ? this.SafeParseDouble(this["Scanner Model", "A2_A9"]) : 0; }
            set
            {
                if (!this.Is9HarmonicFirmware)
                    return;
                this["Scanner Model", "A2_A9"] = value.ToString("E6", CultureInfo.InvariantCulture); 
            }
        }
        [NineHarmonicsFirmwareProperty]
        public double A2_B9
        {
            get { return this.Is9HarmonicFirmware ? this.SafeParseDouble(this["Scanner Model", "A2_B9"]) : 0; }
            set 
            {
                if (!this.Is9HarmonicFirmware)
                    return;
                this["Scanner Model", "A2_B9"] = value.ToString("E6", CultureInfo.InvariantCulture); 
            }
        }

        /// <summary>
        /// The A3 series has the same layout as A1: orders 1 to 6 and two _s variants of order 2
        /// without a gate, then gated orders 7 to 9.
        /// </summary>
        public double A3_A1
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A3_A1"]); }
            set { this["Scanner Model", "A3_A1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_B1
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A3_B1"]); }
            set { this["Scanner Model", "A3_B1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_A2
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A3_A2"]); }
            set { this["Scanner Model", "A3_A2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_B2
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A3_B2"]); }
            set { this["Scanner Model", "A3_B2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// The _s variants of order 2 use the same E6 format and section as the plain order-2
        /// entries. Only the key suffix sets them apart.
        /// </summary>
        public double A3_A2_s
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A3_A2_s"]); }
            set { this["Scanner Model", "A3_A2_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_B2_s
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A3_B2_s"]); }
            set { this["Scanner Model", "A3_B2_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_A3
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A3_A3"]); }
            set { this["Scanner Model", "A3_A3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_B3
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A3_B3"]); }
            set { this["Scanner Model", "A3_B3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_A4
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A3_A4"]); }
            set { this["Scanner Model", "A3_A4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_B4
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A3_B4"]); }
            set { this["Scanner Model", "A3_B4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_A5
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A3_A5"]); }
            set { this["Scanner Model", "A3_A5"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_B5
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A3_B5"]); }
            set { this["Scanner Model", "A3_B5"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_A6
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A3_A6"]); }
            set { this["Scanner Model", "A3_A6"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double A3_B6
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A3_B6"]); }
            set { this["Scanner Model", "A3_B6"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// Gated like the other order 7 to 9 coefficients. Its raw key in s_strRawToProp starts
        /// with an upper-case A (A3_a7).
        /// </summary>
        [NineHarmonicsFirmwareProperty]
        public double A3_A7
        {
            get { return this.Is9HarmonicFirmware ? this.SafeParseDouble(this["Scanner Model", "A3_A7"]) : 0; }
            set 
            { 
                if(!this.Is9HarmonicFirmware)
                    return;
                this["Scanner Model", "A3_A7"] = value.ToString("E6", CultureInfo.InvariantCulture); 
            }
        }
        [NineHarmonicsFirmwareProperty]
        public double A3_B7
        {
            get { return this.Is9HarmonicFirmware ? this.SafeParseDouble(this["Scanner Model", "A3_B7"]) : 0; }
            set 
            {
                if (!this.Is9HarmonicFirmware)
                    return;
                this["Scanner Model", "A3_B7"] = value.ToString("E6", CultureInfo.InvariantCulture); 
            }
        }
        [NineHarmonicsFirmwareProperty]
        public double A3_A8
        {
            get { return this.Is9HarmonicFirmware ? this.SafeParseDouble(this["Scanner Model", "A3_A8"]) : 0; }
            set 
            {
                if (!this.Is9HarmonicFirmware)
                    return;
                this["Scanner Model", "A3_A8"] = value.ToString("E6", CultureInfo.InvariantCulture); 
            }
        }
        [NineHarmonicsFirmwareProperty]
        public double A3_B8
        {
            get { return this.Is9HarmonicFirmware ? this.SafeParseDouble(this["Scanner Model", "A3_B8"]) : 0; }
            set 
            {
                if (!this.Is9HarmonicFirmware)
                    return;
                this["Scanner Model", "A3_B8"] = value.ToString("E6", CultureInfo.InvariantCulture); 
            }
        }
        /// <summary>
        /// Top gated order of the A3 series, mapped from the raw keys A3_a9 and A3_b9.
        /// </summary>
        [NineHarmonicsFirmwareProperty]
        public double A3_A9
        {
            get { return this.Is9HarmonicFirmware ? this.SafeParseDouble(this["Scanner Model", "A3_A9"]) : 0; }
            set
            {
                if (!this.Is9HarmonicFirmware)
                    return;
                this["Scanner Model", "A3_A9"] = value.ToString("E6", CultureInfo.InvariantCulture); 
            }
        }
        [NineHarmonicsFirmwareProperty]
        public double A3_B9
        {
            get { return this.Is9HarmonicFirmware ? this.SafeParseDouble(this["Scanner Model", "A3_B9"]) : 0; }
            set 
            {
                if (!this.Is9HarmonicFirmware)
                    return;
                this["Scanner Model", "A3_B9"] = value.ToString("E6", CultureInfo.InvariantCulture); 
            }
        }

        /// <summary>
        /// The D2 series has orders 1 and 2 only, with no firmware gate.
        /// </summary>
        public double D2_A1
        {
            get { return this.SafeParseDouble(this["Scanner Model", "D2_A1"]); }
            set { this["Scanner Model", "D2_A1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double D2_B1
        {
            get { return this.SafeParseDouble(this["Scanner Model", "D2_B1"]); }
            set { this["Scanner Model", "D2_B1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double D2_A2
        {
            get { return this.SafeParseDouble(this["Scanner Model", "D2_A2"]); }
            set { this["Scanner Model", "D2_A2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double D2_B2
        {
            get { return this.SafeParseDouble(this["Scanner Model", "D2_B2"]); }
            set { this["Scanner Model", "D2_B2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Az coefficients come in C/S pairs by key name. Orders 1 to 6 have no gate and orders 7
        /// to 9 are gated. Order 1 is written without a number (Az_AzC) and is the only Az order
        /// with _s variants.
        /// </summary>
        public double Az_AzC
        {
            get { return this.SafeParseDouble(this["Scanner Model", "Az_AzC"]); }
            set { this["Scanner Model", "Az_AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Az_AzS
        {
            get { return this.SafeParseDouble(this["Scanner Model", "Az_AzS"]); }
            set { this["Scanner Model", "Az_AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Az_AzC_s
        {
            get { return this.SafeParseDouble(this["Scanner Model", "Az_AzC_s"]); }
            set { this["Scanner Model", "Az_AzC_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Az_AzS_s
        {
            get { return this.SafeParseDouble(this["Scanner Model", "Az_AzS_s"]); }
            set { this["Scanner Model", "Az_AzS_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// Numbered orders start at 2 and follow the pattern Az_{n}AzC / Az_{n}AzS up to order 9.
        /// </summary>
        public double Az_2AzC
        {
            get { return this.SafeParseDouble(this["Scanner Model", "Az_2AzC"]); }
            set { this["Scanner Model", "Az_2AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Az_2AzS
        {
            get { return this.SafeParseDouble(this["Scanner Model", "Az_2AzS"]); }
            set { this["Scanner Model", "Az_2AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Az_3AzC
        {
            get { return this.SafeParseDouble(this["Scanner Model", "Az_3AzC"]); }
            set { this["Scanner Model", "Az_3AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Az_3AzS
        {
            get { return this.SafeParseDouble(this["Scanner Model", "Az_3AzS"]); }
            set { this["Scanner Model", "Az_3AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Az_4AzC
        {
            get { return this.SafeParseDouble(this["Scanner Model", "Az_4AzC"]); }
            set { this["Scanner Model", "Az_4AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Az_4AzS
        {
            get { return this.SafeParseDouble(this["Scanner Model", "Az_4AzS"]); }
            set { this["Scanner Model", "Az_4AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Az_5AzC
        {
            get { return this.SafeParseDouble(this["Scanner Model", "Az_5AzC"]); }
            set { this["Scanner Model", "Az_5AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Az_5AzS
        {
            get { return this.SafeParseDouble(this["Scanner Model", "Az_5AzS"]); }
            set { this["Scanner Model", "Az_5AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Az_6AzC
        {
            get { return this.SafeParseDouble(this["Scanner Model", "Az_6AzC"]); }
            set { this["Scanner Model", "Az_6AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double Az_6AzS
        {
            get { return this.SafeParseDouble(this["Scanner Model", "Az_6AzS"]); }
            set { this["Scanner Model", "Az_6AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// The Az gate begins at order 7, the same boundary as the A1, A2 and A3 series.
        /// </summary>
        [NineHarmonicsFirmwareProperty]
        public double Az_7AzC
        {
            get { return this.Is9HarmonicFirmware ? this.SafeParseDouble(this["Scanner Model", "Az_7AzC"]) : 0; }
            set 
            { 
                if(!this.Is9HarmonicFirmware)
                    return;
                this["Scanner Model", "Az_7AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); 
            }
        }
        [NineHarmonicsFirmwareProperty]
        public double Az_7AzS
        {
            get { return this.Is9HarmonicFirmware ? this.SafeParseDouble(this["Scanner Model", "Az_7AzS"]) : 0; }
            set 
            {
                if (!this.Is9HarmonicFirmware)
                    return;
                this["Scanner Model", "Az_7AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); 
            }
        }
        [NineHarmonicsFirmwareProperty]
        public double Az_8AzC
        {
            get { return this.Is9HarmonicFirmware ? this.SafeParseDouble(this["Scanner Model", "Az_8AzC"]) : 0; }
            set 
            {
                if (!this.Is9HarmonicFirmware)
                    return;
                this["Scanner Model", "Az_8AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); 
            }
        }
        [NineHarmonicsFirmwareProperty]
        public double Az_8AzS
        {
            get { return this.Is9HarmonicFirmware ? this.SafeParseDouble(this["Scanner Model", "Az_8AzS"]) : 0; }
            set 
            {
                if (!this.Is9HarmonicFirmware)
                    return;
                this["Scanner Model", "Az_8AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); 
            }
        }
        [NineHarmonicsFirmwareProperty]
        public double Az_9AzC
        {
            get { return this.Is9HarmonicFirmware ? this.SafeParseDouble(this["Scanner Model", "Az_9AzC"]) : 0; }
            set
            {
                if (!this.Is9HarmonicFirmware)
                    return;
                this["Scanner Model", "Az_9AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); 
            }
        }
        [NineHarmonicsFirmwareProperty]
        public double Az_9AzS
        {
            get { return this.Is9HarmonicFirmware ? this.SafeParseDouble(this["Scanner Model", "Az_9AzS"]) : 0; }
            set 
            {
                if (!this.Is9HarmonicFirmware)
                    return;
                this["Scanner Model", "Az_9AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); 
            }
        }

        /// <summary>
        /// The El coefficients are stored at even orders only: 2, 4 and 6 without a gate and 8
        /// behind the gate. Order 2 also has _s variants.
        /// </summary>
        public double El_2AzC
        {
            get { return this.SafeParseDouble(this["Scanner Model", "El_2AzC"]); }
            set { this["Scanner Model", "El_2AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double El_2AzS
        {
            get { return this.SafeParseDouble(this["Scanner Model", "El_2AzS"]); }
            set { this["Scanner Model", "El_2AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double El_2AzC_s
        {
            get { return this.SafeParseDouble(this["Scanner Model", "El_2AzC_s"]); }
            set { this["Scanner Model", "El_2AzC_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double El_2AzS_s
        {
            get { return this.SafeParseDouble(this["Scanner Model", "El_2AzS_s"]); }
            set { this["Scanner Model", "El_2AzS_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double El_4AzC
        {
            get { return this.SafeParseDouble(this["Scanner Model", "El_4AzC"]); }
            set { this["Scanner Model", "El_4AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double El_4AzS
        {
            get { return this.SafeParseDouble(this["Scanner Model", "El_4AzS"]); }
            set { this["Scanner Model", "El_4AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double El_6AzC
        {
            get { return this.SafeParseDouble(this["Scanner Model", "El_6AzC"]); }
            set { this["Scanner Model", "El_6AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double El_6AzS
        {
            get { return this.SafeParseDouble(this["Scanner Model", "El_6AzS"]); }
            set { this["Scanner Model", "El_6AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// The only gated El order. On older firmware it reads 0, ignores writes and is left out of
        /// the XML.
        /// </summary>
        [NineHarmonicsFirmwareProperty]
        public double El_8AzC
        {
            get { return this.Is9HarmonicFirmware ? this.SafeParseDouble(this["Scanner Model", "El_8AzC"]) : 0; }
            set 
            { 
                if(!this.Is9HarmonicFirmware)
                    return;
                this["Scanner Model", "El_8AzC"] = value.ToString("E6", CultureInfo.InvariantCulture); 
            }
        }
        [NineHarmonicsFirmwareProperty]
        public double El_8AzS
        {
            get { return this.Is9HarmonicFirmware ? this.SafeParseDouble(this["Scanner Model", "El_8AzS"]) : 0; }
            set 
            { 
                if(!this.Is9HarmonicFirmware)
                    return;
                this["Scanner Model", "El_8AzS"] = value.ToString("E6", CultureInfo.InvariantCulture); 
            }
        }
        /// <summary>
        /// El_ElS and El_ElC are separate from the order-based El entries and are not gated. They
        /// are declared S before C, but XML matches attributes by name, so declaration order does
        /// not matter there.
        /// </summary>
        public double El_ElS
        {
            get { return this.SafeParseDouble(this["Scanner Model", "El_ElS"]); }
            set { this["Scanner Model", "El_ElS"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double El_ElC
        {
            get { return this.SafeParseDouble(this["Scanner Model", "El_ElC"]); }
            set { this["Scanner Model", "El_ElC"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double El_ElS_s
        {
            get { return this.SafeParseDouble(this["Scanner Model", "El_ElS_s"]); }
            set { this["Scanner Model", "El_ElS_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double El_ElC_s
        {
            get { return this.SafeParseDouble(this["Scanner Model", "El_ElC_s"]); }
            set { this["Scanner Model", "El_ElC_s"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// The property name and the stored key differ: A_Plus reads the key "A+", and the raw
        /// table feeds it from "A_plus". All three spellings must change together.
        /// </summary>
        public double A_Plus
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A+"]); }
            set { this["Scanner Model", "A+"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double B_Plus
        {
            get { return this.SafeParseDouble(this["Scanner Model", "B+"]); }
            set { this["Scanner Model", "B+"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double D_Plus
        {
            get { return this.SafeParseDouble(this["Scanner Model", "D+"]); }
            set { this["Scanner Model", "D+"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// The Minus group has a C entry (C_Minus) that the Plus group does not, so the two groups
        /// are not symmetric.
        /// </summary>
        public double A_Minus
        {
            get { return this.SafeParseDouble(this["Scanner Model", "A-"]); }
            set { this["Scanner Model", "A-"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double B_Minus
        {
            get { return this.SafeParseDouble(this["Scanner Model", "B-"]); }
            set { this["Scanner Model", "B-"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double C_Minus
        {
            get { return this.SafeParseDouble(this["Scanner Model", "C-"]); }
            set { this["Scanner Model", "C-"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double D_Minus
        {
            get { return this.SafeParseDouble(this["Scanner Model", "D-"]); }
            set { this["Scanner Model", "D-"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// Tc is the last Scanner Model entry mapped from raw data, under the raw key "Tc".
        /// </summary>
        public double Tc
        {
            get { return this.SafeParseDouble(this["Scanner Model", "Tc"]); }
            set { this["Scanner Model", "Tc"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// The MercuryEncoderCorrection entries have no row in s_strRawToProp, so they change only
        /// through their setters or through XmlDeserialize.
        /// </summary>
        public double AZ_K
        {
            get { return this.SafeParseDouble(this["MercuryEncoderCorrection", "AZ_K"]); }
            set { this["MercuryEncoderCorrection", "AZ_K"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double EL_K
        {
            get { return this.SafeParseDouble(this["MercuryEncoderCorrection", "EL_K"]); }
            set { this["MercuryEncoderCorrection", "EL_K"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// The laser alignment values use "R" rather than E6, so they keep full precision in the
        /// configuration itself.
        /// </summary>
        public double AngularOffset
        {
            get { return this.SafeParseDouble(this["IR-Red laser alignment", "AngularOffset"]); }
            set { this["IR-Red laser alignment", "AngularOffset"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        public double PhaseAngle
        {
            get { return this.SafeParseDouble(this["IR-Red laser alignment", "PhaseAngle"]); }
            set { this["IR-Red laser alignment", "PhaseAngle"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// These five self-test properties address the same entries as the SelfTestConstants
        /// property, so writing through either view changes what the other reads.
        /// </summary>
        public double MirrorQualityThreshold
        {
            get { return this.SafeParseDouble(this["Self test constants", "MirrorQualityThreshold"]); }
            set { this["Self test constants", "MirrorQualityThreshold"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// Holds the same value that SelfTestConstants exposes as MirrorOffset.
        /// </summary>
        public double CurrentMirrorOffset
        {
            get { return this.SafeParseDouble(this["Self test constants", "CurrentMirrorOffset"]); }
            set { this["Self test constants", "CurrentMirrorOffset"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        public double MirrorOffsetThreshold
        {
            get { return this.SafeParseDouble(this["Self test constants", "MirrorOffsetThreshold"]); }
            set { this["Self test constants", "MirrorOffsetThreshold"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        public double MirrorStdThreshold
        {
            get { return this.SafeParseDouble(this["Self test constants", "MirrorStdThreshold"]); }
            set { this["Self test constants", "MirrorStdThreshold"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        public double RefArmQualityThreshold
        {
            get { return this.SafeParseDouble(this["Self test constants", "RefArmQualityThreshold"]); }
            set { this["Self test constants", "RefArmQualityThreshold"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
		
        /// <summary>
        /// The SSG home values are written with "R" and keep full precision. The Alpha2 and Beta2
        /// terms after them use E6.
        /// </summary>
        public double ScannerModelSSG_AzimuthHome
        {
            get { return this.SafeParseDouble(this["SSG Encoder Model", "AzimuthHome"]); }
            set { this["SSG Encoder Model", "AzimuthHome"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_ElevationHome
        {
            get { return this.SafeParseDouble(this["SSG Encoder Model", "ElevationHome"]); }
            set { this["SSG Encoder Model", "ElevationHome"] = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// Alpha2 has S/C pairs for orders 1 to 4, with no firmware gate.
        /// </summary>
        public double ScannerModelSSG_Alpha2_S1
        {
            get { return this.SafeParseDouble(this["SSG Encoder Model", "Alpha2_S1"]); }
            set { this["SSG Encoder Model", "Alpha2_S1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Alpha2_C1
        {
            get { return this.SafeParseDouble(this["SSG Encoder Model", "Alpha2_C1"]); }
            set { this["SSG Encoder Model", "Alpha2_C1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Alpha2_S2
        {
            get { return this.SafeParseDouble(this["SSG Encoder Model", "Alpha2_S2"]); }
            set { this["SSG Encoder Model", "Alpha2_S2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Alpha2_C2
        {
            get { return this.SafeParseDouble(this["SSG Encoder Model", "Alpha2_C2"]); }
            set { this["SSG Encoder Model", "Alpha2_C2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Alpha2_S3
        {
            get { return this.SafeParseDouble(this["SSG Encoder Model", "Alpha2_S3"]); }
            set { this["SSG Encoder Model", "Alpha2_S3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Alpha2_C3
        {
            get { return this.SafeParseDouble(this["SSG Encoder Model", "Alpha2_C3"]); }
            set { this["SSG Encoder Model", "Alpha2_C3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Alpha2_S4
        {
            get { return this.SafeParseDouble(this["SSG Encoder Model", "Alpha2_S4"]); }
            set { this["SSG Encoder Model", "Alpha2_S4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Alpha2_C4
        {
            get { return this.SafeParseDouble(this["SSG Encoder Model", "Alpha2_C4"]); }
            set { this["SSG Encoder Model", "Alpha2_C4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Beta2 repeats the Alpha2 layout: S/C pairs for orders 1 to 4, in E6.
        /// </summary>
        public double ScannerModelSSG_Beta2_S1
        {
            get { return this.SafeParseDouble(this["SSG Encoder Model", "Beta2_S1"]); }
            set { this["SSG Encoder Model", "Beta2_S1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Beta2_C1
        {
            get { return this.SafeParseDouble(this["SSG Encoder Model", "Beta2_C1"]); }
            set { this["SSG Encoder Model", "Beta2_C1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Beta2_S2
        {
            get { return this.SafeParseDouble(this["SSG Encoder Model", "Beta2_S2"]); }
            set { this["SSG Encoder Model", "Beta2_S2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Beta2_C2
        {
            get { return this.SafeParseDouble(this["SSG Encoder Model", "Beta2_C2"]); }
            set { this["SSG Encoder Model", "Beta2_C2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Beta2_S3
        {
            get { return this.SafeParseDouble(this["SSG Encoder Model", "Beta2_S3"]); }
            set { this["SSG Encoder Model", "Beta2_S3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Beta2_C3
        {
            get { return this.SafeParseDouble(this["SSG Encoder Model", "Beta2_C3"]); }
            set { this["SSG Encoder Model", "Beta2_C3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Beta2_S4
        {
            get { return this.SafeParseDouble(this["SSG Encoder Model", "Beta2_S4"]); }
            set { this["SSG Encoder Model", "Beta2_S4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Beta2_C4
        {
            get { return this.SafeParseDouble(this["SSG Encoder Model", "Beta2_C4"]); }
            set { this["SSG Encoder Model", "Beta2_C4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// None of the SSG properties has a row in s_strRawToProp, so they are set only through
        /// their setters or by XmlDeserialize.
        /// </summary>
        public double ScannerModelSSG_D1
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "D1"]); }
            set { this["SSG Kinematics Model", "D1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_D2
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "D2"]); }
            set { this["SSG Kinematics Model", "D2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Alpha1
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "Alpha1"]); }
            set { this["SSG Kinematics Model", "Alpha1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Alpha3
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "Alpha3"]); }
            set { this["SSG Kinematics Model", "Alpha3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// DeltaTheta has a _Con term followed by S/C pairs for orders 1 to 4. Theta, Xi and DeltaZ
        /// below use the same layout.
        /// </summary>
        public double ScannerModelSSG_DeltaTheta_Con
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "DeltaTheta_Con"]); }
            set { this["SSG Kinematics Model", "DeltaTheta_Con"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaTheta_S1
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "DeltaTheta_S1"]); }
            set { this["SSG Kinematics Model", "DeltaTheta_S1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaTheta_C1
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "DeltaTheta_C1"]); }
            set { this["SSG Kinematics Model", "DeltaTheta_C1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaTheta_S2
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "DeltaTheta_S2"]); }
            set { this["SSG Kinematics Model", "DeltaTheta_S2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaTheta_C2
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "DeltaTheta_C2"]); }
            set { this["SSG Kinematics Model", "DeltaTheta_C2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaTheta_S3
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "DeltaTheta_S3"]); }
            set { this["SSG Kinematics Model", "DeltaTheta_S3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaTheta_C3
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "DeltaTheta_C3"]); }
            set { this["SSG Kinematics Model", "DeltaTheta_C3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaTheta_S4
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "DeltaTheta_S4"]); }
            set { this["SSG Kinematics Model", "DeltaTheta_S4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaTheta_C4
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "DeltaTheta_C4"]); }
            set { this["SSG Kinematics Model", "DeltaTheta_C4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// Theta is stored separately from DeltaTheta under its own _Con and S/C keys.
        /// </summary>
        public double ScannerModelSSG_Theta_Con
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "Theta_Con"]); }
            set { this["SSG Kinematics Model", "Theta_Con"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Theta_S1
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "Theta_S1"]); }
            set { this["SSG Kinematics Model", "Theta_S1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Theta_C1
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "Theta_C1"]); }
            set { this["SSG Kinematics Model", "Theta_C1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Theta_S2
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "Theta_S2"]); }
            set { this["SSG Kinematics Model", "Theta_S2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Theta_C2
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "Theta_C2"]); }
            set { this["SSG Kinematics Model", "Theta_C2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Theta_S3
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "Theta_S3"]); }
            set { this["SSG Kinematics Model", "Theta_S3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Theta_C3
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "Theta_C3"]); }
            set { this["SSG Kinematics Model", "Theta_C3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Theta_S4
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "Theta_S4"]); }
            set { this["SSG Kinematics Model", "Theta_S4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Theta_C4
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "Theta_C4"]); }
            set { this["SSG Kinematics Model", "Theta_C4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// A single scalar in the kinematics section, written in E6 like its neighbours.
        /// </summary>
        public double ScannerModelSSG_H
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "H"]); }
            set { this["SSG Kinematics Model", "H"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// The Xi series follows the _Con plus four S/C pairs layout.
        /// </summary>
        public double ScannerModelSSG_Xi_Con
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "Xi_Con"]); }
            set { this["SSG Kinematics Model", "Xi_Con"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Xi_S1
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "Xi_S1"]); }
            set { this["SSG Kinematics Model", "Xi_S1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Xi_C1
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "Xi_C1"]); }
            set { this["SSG Kinematics Model", "Xi_C1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Xi_S2
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "Xi_S2"]); }
            set { this["SSG Kinematics Model", "Xi_S2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Xi_C2
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "Xi_C2"]); }
            set { this["SSG Kinematics Model", "Xi_C2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Xi_S3
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "Xi_S3"]); }
            set { this["SSG Kinematics Model", "Xi_S3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Xi_C3
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "Xi_C3"]); }
            set { this["SSG Kinematics Model", "Xi_C3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Xi_S4
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "Xi_S4"]); }
            set { this["SSG Kinematics Model", "Xi_S4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Xi_C4
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "Xi_C4"]); }
            set { this["SSG Kinematics Model", "Xi_C4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_X0
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "X0"]); }
            set { this["SSG Kinematics Model", "X0"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_Y0
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "Y0"]); }
            set { this["SSG Kinematics Model", "Y0"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// GammaSinBeta and GammaCosBeta are stored as two independent entries. Nothing here keeps
        /// them consistent with each other.
        /// </summary>
        public double ScannerModelSSG_GammaSinBeta
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "GammaSinBeta"]); }
            set { this["SSG Kinematics Model", "GammaSinBeta"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_GammaCosBeta
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "GammaCosBeta"]); }
            set { this["SSG Kinematics Model", "GammaCosBeta"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// DeltaZ is the last kinematics series, with the same _Con plus four S/C pairs layout.
        /// </summary>
        public double ScannerModelSSG_DeltaZ_Con
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "DeltaZ_Con"]); }
            set { this["SSG Kinematics Model", "DeltaZ_Con"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaZ_S1
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "DeltaZ_S1"]); }
            set { this["SSG Kinematics Model", "DeltaZ_S1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaZ_C1
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "DeltaZ_C1"]); }
            set { this["SSG Kinematics Model", "DeltaZ_C1"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaZ_S2
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "DeltaZ_S2"]); }
            set { this["SSG Kinematics Model", "DeltaZ_S2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaZ_C2
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "DeltaZ_C2"]); }
            set { this["SSG Kinematics Model", "DeltaZ_C2"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaZ_S3
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "DeltaZ_S3"]); }
            set { this["SSG Kinematics Model", "DeltaZ_S3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaZ_C3
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "DeltaZ_C3"]); }
            set { this["SSG Kinematics Model", "DeltaZ_C3"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaZ_S4
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "DeltaZ_S4"]); }
            set { this["SSG Kinematics Model", "DeltaZ_S4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }
        public double ScannerModelSSG_DeltaZ_C4
        {
            get { return this.SafeParseDouble(this["SSG Kinematics Model", "DeltaZ_C4"]); }
            set { this["SSG Kinematics Model", "DeltaZ_C4"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Falls back to 0.02 when the CalibrationLimits section has no LinearityMax entry, so
        /// configurations saved without limits still yield a value. The default is returned without
        /// being stored.
        /// </summary>
        public double LinearityMax
        {
            get
            {
                // HasEntry tests whether the key is present, not whether it parses. An entry that
                // exists but is unparseable therefore reads as NaN, not as the default.
                if (!this.HasEntry("CalibrationLimits", "LinearityMax"))
                {
                    return ScannerTypeHelper.IsG4Plus(this.FirmwareVersion.ScannerType) ? 0.02 : 0.02;
                }
                else
                {
                    return SafeParseDouble(this["CalibrationLimits", "LinearityMax"]);
                }
            }
            // Written in F6, so a limit of 0.0123456 is stored as "0.012346". Once set, the entry
            // exists and the default no longer applies.
            set
            {
                this["CalibrationLimits", "LinearityMax"] = value.ToString("F6", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// A missing entry yields 6.0, whatever the scanner type.
        /// </summary>
        public double HeadTempMin
        {
            get
            {
                if (!this.HasEntry("CalibrationLimits", "HeadTempMin"))
                {
                    return ScannerTypeHelper.IsG4Plus(this.FirmwareVersion.ScannerType) ? 6.0 : 6.0;
                }
                else
                {
                    return SafeParseDouble(this["CalibrationLimits", "HeadTempMin"]);
                }
            }
            set
            {
                this["CalibrationLimits", "HeadTempMin"] = value.ToString("F6", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The default depends on scanner type: 45.0 when ScannerTypeHelper.IsG4Plus accepts the
        /// firmware's scanner type, otherwise 40.0. The type is taken from FirmwareVersion on each
        /// read.
        /// </summary>
        public double HeadTempMax
        {
            get
            {
                if (!this.HasEntry("CalibrationLimits", "HeadTempMax"))
                {
                    return ScannerTypeHelper.IsG4Plus(this.FirmwareVersion.ScannerType) ? 45.0 : 40.0;
                }
                else
                {
                    return SafeParseDouble(this["CalibrationLimits", "HeadTempMax"]);
                }
            }
            set
            {
                this["CalibrationLimits", "HeadTempMax"] = value.ToString("F6", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// A missing entry yields 500.0. With AirPressureMax the default range is 500 to 1500.
        /// </summary>
        public double AirPressureMin
        {
            get
            {
                if (!this.HasEntry("CalibrationLimits", "AirPressureMin"))
                {
                    return 500.0;
                }
                else
                {
                    return SafeParseDouble(this["CalibrationLimits", "AirPressureMin"]);
                }
            }
            set
            {
                this["CalibrationLimits", "AirPressureMin"] = value.ToString("F6", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// A missing entry yields 1500.0, the upper end of the default pressure range.
        /// </summary>
        public double AirPressureMax
        {
            get
            {
                if (!this.HasEntry("CalibrationLimits", "AirPressureMax"))
                {
                    return 1500.0;
                }
                else
                {
                    return SafeParseDouble(this["CalibrationLimits", "AirPressureMax"]);
                }
            }
            set
            {
                this["CalibrationLimits", "AirPressureMax"] = value.ToString("F6", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The default humidity range is 0 to 100, so a configuration without these entries does
        /// not narrow it.
        /// </summary>
        public double AirHumidityMin
        {
            get
            {
                if (!this.HasEntry("CalibrationLimits", "AirHumidityMin"))
                {
                    return 0.0;
                }
                else
                {
                    return SafeParseDouble(this["CalibrationLimits", "AirHumidityMin"]);
                }
            }
            set
            {
                this["CalibrationLimits", "AirHumidityMin"] = value.ToString("F6", CultureInfo.InvariantCulture);
            }
        }

        public double AirHumidityMax
        {
            get
            {
                if (!this.HasEntry("CalibrationLimits", "AirHumidityMax"))
                {
                    return 100.0;
                }
                else
                {
                    return SafeParseDouble(this["CalibrationLimits", "AirHumidityMax"]);
                }
            }
            set
            {
                this["CalibrationLimits", "AirHumidityMax"] = value.ToString("F6", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// A missing entry yields 6.0. With AirTempMax the default air range is 6 to 40.
        /// </summary>
        public double AirTempMin
        {
            get
            {
                if (!this.HasEntry("CalibrationLimits", "AirTempMin"))
                {
                    return 6.0;
                }
                else
                {
                    return SafeParseDouble(this["CalibrationLimits", "AirTempMin"]);
                }
            }
            set
            {
                this["CalibrationLimits", "AirTempMin"] = value.ToString("F6", CultureInfo.InvariantCulture);
            }
        }

        public double AirTempMax
        {
            get
            {
                if (!this.HasEntry("CalibrationLimits", "AirTempMax"))
                {
                    return 40.0;
                }
                else
                {
                    return SafeParseDouble(this["CalibrationLimits", "AirTempMax"]);
                }
            }
            set
            {
                this["CalibrationLimits", "AirTempMax"] = value.ToString("F6", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// A missing entry yields 20.0. With InnerOvenTempMax the default range is 20 to 35.
        /// </summary>
        public double InnerOvenTempMin
        {
            get
            {
                if (!this.HasEntry("CalibrationLimits", "InnerOvenTempMin"))
                {
                    return 20.0;
                }
                else
                {
                    return SafeParseDouble(this["CalibrationLimits", "InnerOvenTempMin"]);
                }
            }
            set
            {
                this["CalibrationLimits", "InnerOvenTempMin"] = value.ToString("F6", CultureInfo.InvariantCulture);
            }
        }

        public double InnerOvenTempMax
        {
            get
            {
                if (!this.HasEntry("CalibrationLimits", "InnerOvenTempMax"))
                {
                    return 35.0;
                }
                else
                {
                    return SafeParseDouble(this["CalibrationLimits", "InnerOvenTempMax"]);
                }
            }
            set
            {
                this["CalibrationLimits", "InnerOvenTempMax"] = value.ToString("F6", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// A single value with a default of 4.0 when absent, written in F6 like the other limits.
        /// </summary>
        public double OuterOvenTempRelative
        {
            get
            {
                if (!this.HasEntry("CalibrationLimits", "OuterOvenTempRelative"))
                {
                    return 4.0;
                }
                else
                {
                    return SafeParseDouble(this["CalibrationLimits", "OuterOvenTempRelative"]);
                }
            }
            set
            {
                this["CalibrationLimits", "OuterOvenTempRelative"] = value.ToString("F6", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Each row pairs a key as it appears in a raw results dictionary (left) with the name of a
        /// public property of this class (right). The left keys mix upper- and lower-case starts,
        /// for example a1_a3 beside A3_a3, and each must match a dictionary key exactly under that
        /// dictionary's comparer. Only properties with a row can be filled from raw data, and rows
        /// are applied in table order.
        /// </summary>
        private static string[,] s_strRawToProp = new string[,]
        {
            {"a1", "A1"}, 
            {"a1_s", "A1_s"}, 
            {"a1_a1", "A1_A1"}, 
            {"a1_b1", "A1_B1"}, 
            {"a1_a2", "A1_A2"}, 
            {"a1_b2", "A1_B2"}, 
            {"a1_a2_s", "A1_A2_s"}, 
            {"a1_b2_s", "A1_B2_s"}, 
            {"a1_a3", "A1_A3"}, 
            {"a1_b3", "A1_B3"}, 
            {"a1_a4", "A1_A4"}, 
            {"a1_b4", "A1_B4"}, 
            {"a1_a5", "A1_A5"}, 
            {"a1_b5", "A1_B5"}, 
            {"a1_a6", "A1_A6"}, 
            {"a1_b6", "A1_B6"}, 
            {"a1_a7", "A1_A7"}, 
            {"a1_b7", "A1_B7"}, 
            {"a1_a8", "A1_A8"}, 
            {"a1_b8", "A1_B8"}, 
            {"a1_a9", "A1_A9"}, 
            {"a1_b9", "A1_B9"}, 
            {"a2_a3", "A2_A3"}, 
            {"a2_b3", "A2_B3"}, 
            {"a2_a5", "A2_A5"}, 
            {"a2_b5", "A2_B5"}, 
            {"a2_a7", "A2_A7"}, 
            {"a2_b7", "A2_B7"}, 
            {"a2_a9", "A2_A9"}, 
            {"a2_b9", "A2_B9"}, 
            {"a2", "A2"}, 
            {"a2_s", "A2_s"}, 
            {"a3", "A3"}, 
            {"a3_s", "A3_s"}, 
            {"a3_a1", "A3_A1"}, 
            {"a3_b1", "A3_B1"}, 
            {"a3_a2", "A3_A2"}, 
            {"a3_b2", "A3_B2"}, 
            {"a3_a2_s", "A3_A2_s"}, 
            {"a3_b2_s", "A3_B2_s"}, 
            {"A3_a3", "A3_A3"}, 
            {"A3_b3", "A3_B3"}, 
            {"A3_a4", "A3_A4"}, 
            {"A3_b4", "A3_B4"}, 
            {"A3_a5", "A3_A5"}, 
            {"A3_b5", "A3_B5"}, 
            {"A3_a6", "A3_A6"}, 
            {"A3_b6", "A3_B6"}, 
            {"A3_a7", "A3_A7"}, 
            {"A3_b7", "A3_B7"}, 
            {"A3_a8", "A3_A8"}, 
            {"A3_b8", "A3_B8"}, 
            {"A3_a9", "A3_A9"}, 
            {"A3_b9", "A3_B9"}, 
            {"Ax", "Ax"}, 
            {"Ay", "Ay"}, 
            {"ax_s", "Ax_s"}, 
            {"ay_s", "Ay_s"}, 
            {"d1", "D1"}, 
            {"d2", "D2"}, 
            {"d2_s", "D2_s"}, 
            {"D2_a1", "D2_A1"}, 
            {"D2_b1", "D2_B1"}, 
            {"x0", "X0"}, 
            {"y0", "Y0"}, 
            {"Az_AzC", "Az_AzC"}, 
            {"Az_AzS", "Az_AzS"}, 
            {"Az_AzC_s", "Az_AzC_s"}, 
            {"Az_AzS_s", "Az_AzS_s"}, 
            {"Az_2AzC", "Az_2AzC"}, 
            {"Az_2AzS", "Az_2AzS"}, 
            {"Az_3AzC", "Az_3AzC"}, 
            {"Az_3AzS", "Az_3AzS"}, 
            {"Az_4AzC", "Az_4AzC"}, 
            {"Az_4AzS", "Az_4AzS"}, 
            {"Az_5AzC", "Az_5AzC"}, 
            {"Az_5AzS", "Az_5AzS"}, 
            {"Az_6AzC", "Az_6AzC"}, 
            {"Az_6AzS", "Az_6AzS"}, 
            {"Az_7AzC", "Az_7AzC"}, 
            {"Az_7AzS", "Az_7AzS"}, 
            {"Az_8AzC", "Az_8AzC"}, 
            {"Az_8AzS", "Az_8AzS"}, 
            {"Az_9AzC", "Az_9AzC"}, 
            {"Az_9AzS", "Az_9AzS"}, 
            {"El_2AzC", "El_2AzC"}, 
            {"El_2AzS", "El_2AzS"}, 
            {"El_2AzC_s", "El_2AzC_s"}, 
            {"El_2AzS_s", "El_2AzS_s"}, 
            {"El_4AzC", "El_4AzC"}, 
            {"El_4AzS", "El_4AzS"}, 
            {"El_6AzC", "El_6AzC"}, 
            {"El_6AzS", "El_6AzS"}, 
            {"El_8AzC", "El_8AzC"}, 
            {"El_8AzS", "El_8AzS"}, 
            {"El_ElS", "El_ElS"}, 
            {"El_ElC", "El_ElC"}, 
            {"El_ElS_s", "El_ElS_s"}, 
            {"El_ElC_s", "El_ElC_s"}, 
            {"B_plus", "B_Plus"}, 
            {"A_plus", "A_Plus"}, 
            {"D_plus", "D_Plus"}, 
            {"B_minus", "B_Minus"}, 
            {"A_minus", "A_Minus"}, 
            {"C_minus", "C_Minus"}, 
            {"D_minus", "D_Minus"}, 
            {"Tc", "Tc"}, 
        };

        /// <summary>
        /// Walks the table row by row; GetLength(0) is the number of rows. Keys absent from dict
        /// leave their property as it was, so a partial dictionary updates only what it contains.
        /// On older firmware, gated coefficients reach setters that return without writing.
        /// </summary>
        public void FillFromRawDataDictionary(Dictionary<string, double> dict)
        {
            for (int n = 0; n < CfgCompensation.s_strRawToProp.GetLength(0); n++)
            {
                this.FillEntryFromRawDataDictionary(dict, CfgCompensation.s_strRawToProp[n, 0], CfgCompensation.s_strRawToProp[n, 1]);
            }
        }

        /// <summary>
        /// Resolves the property by its exact, case-sensitive public name and calls the public
        /// setter with the dictionary value. A right-hand name that matches no property, or a
        /// property without a public setter, is skipped without error.
        /// </summary>
        private void FillEntryFromRawDataDictionary(Dictionary<string, double> dict, string strKey, string strProp)
        {
            if (dict.ContainsKey(strKey))
            {
                PropertyInfo propInfo = this.GetType().GetProperty(strProp);
                if (propInfo != null)
                {
                    MethodInfo method = propInfo.GetSetMethod();
                    if (method != null)
                    {
                        // Traced for dict {"a1": 0.5}: the row {"a1", "A1"} matches, GetProperty
                        // finds A1, and its setter stores "5.000000E-001" under Scanner Model/A1.
                        // The boxed double matches the double parameter of every mapped setter.
                        method.Invoke(this, new object[] { dict[strKey] });
                    }
                }
            }
        }

        /// <summary>
        /// Writes one ClrCfgCompensation element with Version, CfgName, each public double property
        /// and each public double[] property that has more than one element as attributes.
        /// Properties are found by reflection, so a new public double property is saved without
        /// further code. Attribute order follows GetProperties, which does not guarantee
        /// declaration order.
        /// </summary>
        public void XmlSerialize(XmlWriter xw)
        {
            xw.WriteStartElement("ClrCfgCompensation");
            // Version comes from the constant version number, so every element this class writes
            // carries "1".
            xw.WriteAttributeString("Version", this.Version.ToString());
            foreach (PropertyInfo info in this.GetType().GetProperties())
            {
                // CfgName is a string, so this is the only branch that writes it. The type checks
                // below do not match it.
                if (info.Name == "CfgName")
                {
                    string strName = (string)info.GetGetMethod().Invoke(this, null);
                    xw.WriteAttributeString(info.Name, strName);
                }

                if (info.PropertyType == typeof(double))
                {
                    // Higher-harmonic properties are left out of the XML on older firmware rather
                    // than written as the 0 their getters return. That keeps a file saved from an
                    // older scanner from carrying zeros that would overwrite real values when it
                    // is loaded on newer firmware.
                    if (info.GetCustomAttributes(typeof(NineHarmonicsFirmwarePropertyAttribute), false).Length > 0)
                        if (!this.Is9HarmonicFirmware)
                            continue;
                    
                    // Reading through the getters means absent CalibrationLimits entries are saved
                    // with their defaults, and missing Scanner Model values appear as "NaN".
                    // XmlDeserialize later stores both through the setters.
                    double dbl = (double)info.GetGetMethod().Invoke(this, null);
                    // "R" keeps full precision in the XML, even though the configuration entries
                    // themselves use E6, F6 or F9 and have already been rounded.
                    xw.WriteAttributeString(info.Name, dbl.ToString("R", CultureInfo.InvariantCulture));
                }
                // Covers array properties such as FiberLengths, using the same comma-separated F9
                // layout as the FiberLengths setter.
                if (info.PropertyType == typeof(double[]))
                {
                    double[] value;
                    value = (double[])info.GetGetMethod().Invoke(this, null);
                    // A list with one element is not written at all, which matches XmlDeserialize
                    // applying only lists with more than one element. A single fiber length
                    // therefore does not travel through XML.
                    if (value.Length > 1)
                    {
                        StringBuilder sb = new StringBuilder();
                        for (int n = 0; n < value.Length; n++)
                        {
                            if (n > 0)
                            {
                                sb.Append(",");
                            }
                            sb.Append(value[n].ToString("F9", CultureInfo.InvariantCulture));
                        }
                        xw.WriteAttributeString(info.Name, sb.ToString());
                    }
                }
            }
            // Closes the element opened at the start, so the writer is back at the caller's level.
            xw.WriteEndElement();
        }
        /// <summary>
        /// Expects the reader on the start of the compensation element. For each public property it
        /// looks up an attribute of the same name and calls the property's setter; a missing
        /// attribute leaves its property unchanged. Besides the name XmlSerialize writes, it
        /// accepts the alternate spelling ClrCftCompensation.
        /// </summary>
        public void XmlDeserialize(XmlReader xr)
        {
            // Any other node type or element name stops here with a plain Exception, before any
            // property has been changed.
            if (xr.NodeType != XmlNodeType.Element || (xr.Name != "ClrCfgCompensation" && xr.Name != "ClrCftCompensation"))
            {
                //error invalid xml
                throw new Exception("Invalid XML Encountered in ClrCfgCompensation");
            }
            // MoveToAttribute positions the reader on the attribute. The later by-name lookups
            // still search the same element's attributes from there.
            xr.MoveToAttribute("Version");
            // int.Parse throws on non-integer text, so a malformed Version attribute aborts
            // loading before any property is set.
            int.Parse(xr.Value, CultureInfo.InvariantCulture);
            foreach (PropertyInfo info in this.GetType().GetProperties())
            {
                if (info.Name == "CfgName")
                {
                    // Without a CfgName attribute, the name becomes the word compensation wrapped
                    // in double quote characters, with the quotes as part of the stored string.
                    info.GetSetMethod()?.Invoke(this, new object[] { xr.MoveToAttribute(info.Name) ? xr.Value : "\"compensation\"" });
                }
                // This check runs before the double and double[] branches, so on firmware below
                // MinNineHarmonicsFirmwareVersion the higher-harmonic attributes are skipped even
                // if the XML carries them. Because the check comes after the CfgName step, CfgName
                // is always read back.
                if (info.GetCustomAttributes(typeof(NineHarmonicsFirmwarePropertyAttribute), false).Length > 0)
                    if (!this.Is9HarmonicFirmware)
                        continue;
                // double.Parse throws on malformed text, so one bad attribute stops the loop with
                // earlier properties already set. The text "NaN" written for missing values parses
                // back to NaN.
                if (info.PropertyType == typeof(double) && xr.MoveToAttribute(info.Name))
                {
                    // The null-conditional call skips a double property that has no public setter,
                    // instead of failing.
                    info.GetSetMethod()?.Invoke(this, new object[] { double.Parse(xr.Value, CultureInfo.InvariantCulture) });
                }
                else if (info.PropertyType == typeof(double[]) && xr.MoveToAttribute(info.Name))
                {
                    MethodInfo method = info.GetSetMethod();
                    // Splits the attribute on commas in the same way the FiberLengths getter
                    // splits the stored entry.
                    string[] splited = xr.Value.Substring(0, xr.Value.Length).Split(',');
                    // Only lists with more than one element are applied, mirroring XmlSerialize. A
                    // one-value attribute leaves the current list unchanged.
                    if (splited.Length > 1)
                    {
                        double[] value = new double[splited.Length];
                        for (int n = 0; n < splited.Length; n++)
                        {
                            // A piece that fails to parse becomes 0 rather than stopping the load,
                            // unlike the scalar branch.
                            double.TryParse(splited[n], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out value[n]);
                        }
                        method?.Invoke(this, new object[] { value });
                    }
                }
            }
            // Advances the reader past the element's start tag so the caller continues from the
            // next node.
            xr.Read();
        }

        /// <summary>
        /// Always 1, since it returns the constant below. XmlSerialize writes it as the Version
        /// attribute.
        /// </summary>
        public int Version
        {
            get { return c_nVerNum; }
        }
        private const int c_nVerNum = 1;
    }
}
