/*
 * Gives a typed view over the linearization configuration. Each property reads or writes one
 * string value through the base's section/key indexer, parsing it into an int, float, double, bool
 * or quoted string. Floats and doubles are written in invariant-culture exponent or fixed formats
 * and parsed back with the invariant culture. Three multistack switches stored under
 * G3Linearization are honoured only for scanner types at or after Estella0_95. For older types,
 * their getters return fixed defaults and their setters do nothing.
 */
using AlbeNex.LR.Core;
using System.Globalization;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Core6
{
    class CfgLinearization : CfgGeneric
    {
        /// <summary>
        /// Passes the Linearization type and the firmware version to the base. IsMV330Firmware
        /// later inspects that version through FirmwareVersion.ScannerType.
        /// </summary>
        public CfgLinearization(FirmwareVersion firmwareVersion)
            : base(ConfigType.Linearization, firmwareVersion)
        {
        }

        //
        // Section Linearization
        //

        /// ErrorCriterion
        ///  [Linearization]
        ///  ErrorCriterion=0.5
        public float ErrorCriterion
        {
            // Parsed with the invariant culture, so the stored value must use a decimal point
            // whatever the machine's locale.
            get { return float.Parse(this["Linearization", "ErrorCriterion"], CultureInfo.InvariantCulture); }
            // E3 writes exponent form with four significant digits, so 0.5 is stored as
            // 5.000E-001.
            set { this["Linearization", "ErrorCriterion"] = value.ToString("E3", CultureInfo.InvariantCulture); }
        }
        /// ErrorNorm
        ///  [Linearization]
        ///  ErrorNorm=2      // 1=limit norm=abs(position), 2=abs(integrated Err), 0=velocity err
        public int ErrorNorm
        {
            // Text that is not a plain integer throws FormatException when read. The same holds
            // for every int property below.
            get { return int.Parse(this["Linearization", "ErrorNorm"]); }
            set { this["Linearization", "ErrorNorm"] = value.ToString(CultureInfo.InvariantCulture); }
        }
        /// CurrentError
        ///  [Linearization]
        ///  CurrentError=1.000E-03  // tolerance for off-null waveform
        public float CurrentError
        {
            get { return float.Parse(this["Linearization", "CurrentError"], CultureInfo.InvariantCulture); }
            // Same E3 round trip as ErrorCriterion. 0.001 is stored as 1.000E-003, and 0.0012345
            // becomes 1.235E-003, so digits past the fourth significant one are lost.
            set { this["Linearization", "CurrentError"] = value.ToString("E3", CultureInfo.InvariantCulture); }
        }
        /// MaxAuxCycles
        ///  [Linearization]
        ///  MaxAuxCycles=5
        public int MaxAuxCycles
        {
            get { return int.Parse(this["Linearization", "MaxAuxCycles"]); }
            set { this["Linearization", "MaxAuxCycles"] = value.ToString(CultureInfo.InvariantCulture); }
        }
        /// InTolIterations
        ///  [Linearization]
        ///  InTolIterations=3 
        public int InTolIterations
        {
            get { return int.Parse(this["Linearization", "InTolIterations"]); }
            set { this["Linearization", "InTolIterations"] = value.ToString(CultureInfo.InvariantCulture); }
        }
        /// MaxIterations
        ///  [Linearization]
        ///  MaxIterations=25  // 44=Limit norm iteration, 20=Err iteration, 24=Vel iteration
        public int MaxIterations
        {
            get { return int.Parse(this["Linearization", "MaxIterations"]); }
            set { this["Linearization", "MaxIterations"] = value.ToString(CultureInfo.InvariantCulture); }
        }
        /// LinValueThreshold
        ///  [Linearization]
        ///  LinValueThreshold=1.000E-03    //threshold for off-null waveform
        public float LinValueThreshold
        {
            get { return float.Parse(this["Linearization", "LinValueThreshold"], CultureInfo.InvariantCulture); }
            // Same E3 format, so reading back a value written here yields it rounded to four
            // significant digits.
            set { this["Linearization", "LinValueThreshold"] = value.ToString("E3", CultureInfo.InvariantCulture); }
        }
        /// UpSweepTrigger
        ///  [Linearization]
        ///  UpSweepTrigger=512
        public int UpSweepTrigger
        {
            get { return int.Parse(this["Linearization", "UpSweepTrigger"]); }
            set { this["Linearization", "UpSweepTrigger"] = value.ToString(CultureInfo.InvariantCulture); }
        }
        /// UpSweepLength
        /// UpSweepLength=512
        public int UpSweepLength
        {
            // Read from the Linearization section like the keys above, although this key's own
            // comment shows no section header.
            get { return int.Parse(this["Linearization", "UpSweepLength"]); }
            set { this["Linearization", "UpSweepLength"] = value.ToString(CultureInfo.InvariantCulture); }
        }
        /// DownSweepTrigger
        /// DownSweepTrigger=5120
        public int DownSweepTrigger
        {
            get { return int.Parse(this["Linearization", "DownSweepTrigger"]); }
            set { this["Linearization", "DownSweepTrigger"] = value.ToString(CultureInfo.InvariantCulture); }
        }
        /// DownSweepLength
        /// DownSweepLength=2048
        public int DownSweepLength
        {
            get { return int.Parse(this["Linearization", "DownSweepLength"]); }
            set { this["Linearization", "DownSweepLength"] = value.ToString(CultureInfo.InvariantCulture); }
        }
        /// WaveformFilter
        /// WaveformFilter="1.000 0.438 0.000" // [gain offset reference] path for 3d motion waveform filter file
        public string WaveformFilter
        {
            // Strips the first and last characters, which the setter adds as double quotes. Stored
            // text "1.000 0.438 0.000" comes back as 1.000 0.438 0.000. A stored value shorter
            // than two characters makes Substring throw.
            get { return this["Linearization", "WaveformFilter"].Substring(1, this["Linearization", "WaveformFilter"].Length - 2); }
            // Wraps the value in double quotes so the getter's stripping restores it exactly.
            // Quotes inside the value are stored unchanged.
            set { this["Linearization", "WaveformFilter"] = "\"" + value + "\""; }
        }
        /// PlotWaveform
        /// PlotWaveform=FALSE    // display the off-null waveform
        public bool PlotWaveform
        {
            // bool.Parse ignores case and surrounding whitespace, so TRUE and FALSE in the file
            // read correctly. The setter writes True or False.
            get { return bool.Parse(this["Linearization", "PlotWaveform"]); }
            set { this["Linearization", "PlotWaveform"] = value.ToString(); }
        }

        /// NumStack
        /// [Linearization]
        /// NumStack=2          // number of LRs for tMC logic test = 2
        public int NumStack
        {
            get { return int.Parse(this["Linearization", "NumStack"]); }
            set { this["Linearization", "NumStack"] = value.ToString(CultureInfo.InvariantCulture); }
        }
        /// PhaseLength
        /// PhaseLength=600     // exp and cone half wave fit period in ms
        public int PhaseLength
        {
            get { return int.Parse(this["Linearization", "PhaseLength"]); }
            set { this["Linearization", "PhaseLength"] = value.ToString(CultureInfo.InvariantCulture); }
        }
        /// NumIFMAverage
        /// NumIFMAverage=1     // buff a mov avg of last n IFM bits of data
        public int NumIFMAverage
        {
            get { return int.Parse(this["Linearization", "NumIFMAverage"]); }
            set { this["Linearization", "NumIFMAverage"] = value.ToString(CultureInfo.InvariantCulture); }
        }
        /// NumIFMFilter
        /// NumIFMFilter=1      // buff a median filter of last 'n' IFM bits of data
        public int NumIFMFilter
        {
            get { return int.Parse(this["Linearization", "NumIFMFilter"]); }
            set { this["Linearization", "NumIFMFilter"] = value.ToString(CultureInfo.InvariantCulture); }
        }
        /// PlotIFM
        /// PlotIFM=FALSE       // display stack dependent IFM
        public bool PlotIFM
        {
            // Same case-insensitive parse as PlotWaveform.
            get { return bool.Parse(this["Linearization", "PlotIFM"]); }
            set { this["Linearization", "PlotIFM"] = value.ToString(); }
        }

        //
        // Section Step Response
        //
        /// StepStart
        /// [Step Response]
        /// StepStart=6
        public int StepStart
        {
            // These keys live in the section named "Step Response", with the space, so the name
            // must match exactly.
            get { return int.Parse(this["Step Response", "StepStart"]); }
            set { this["Step Response", "StepStart"] = value.ToString(CultureInfo.InvariantCulture); }
        }
        /// StepHeight
        /// StepHeight=2000.0         
        public float StepHeight
        {
            get { return float.Parse(this["Step Response", "StepHeight"], CultureInfo.InvariantCulture); }
            // F1 fixes one decimal place: 2000 is stored as 2000.0, and 1234.56 becomes 1234.6.
            set { this["Step Response", "StepHeight"] = value.ToString("F1", CultureInfo.InvariantCulture); }
        }
        /// StepLength
        /// StepLength=301
        public int StepLength
        {
            get { return int.Parse(this["Step Response", "StepLength"]); }
            set { this["Step Response", "StepLength"] = value.ToString(CultureInfo.InvariantCulture); }
        }
        /// StepStride
        /// StepStride=31
        public int StepStride
        {
            get { return int.Parse(this["Step Response", "StepStride"]); }
            set { this["Step Response", "StepStride"] = value.ToString(CultureInfo.InvariantCulture); }
        }
        /// NumSteps
        /// NumSteps=8
        public int NumSteps
        {
            get { return int.Parse(this["Step Response", "NumSteps"]); }
            set { this["Step Response", "NumSteps"] = value.ToString(CultureInfo.InvariantCulture); }
        }
        /// PlotStep
        /// PlotStep=FALSE  // display step response
        public bool PlotStep
        {
            get { return bool.Parse(this["Step Response", "PlotStep"]); }
            set { this["Step Response", "PlotStep"] = value.ToString(); }
        }
        /// StepResponse
        /// StepResponse="filter1.sx filter1.sr filter1.ss filter1.sy"        // [type Sx Sr Sy] paths to type volume
        public string StepResponse
        {
            // Same quote stripping as WaveformFilter, but the value is read once into a local
            // instead of indexing twice.
            get { string ss = this["Step Response", "StepResponse"]; return ss.Substring(1, ss.Length - 2); }
            set { this["Step Response", "StepResponse"] = "\"" + value + "\""; }
        }

        //
        // Section MultiStack
        //
        /// IterateTimeConstant
        /// IterateTimeConstant=TRUE	// replay multistack until tau converges
        public bool IterateTimeConstant
        {
            get
            {
                // For scanner types below Estella0_95 the stored key is never consulted and false
                // is returned.
                if (!IsMV330Firmware)
                    return false;
                return bool.Parse(this["G3Linearization", "IterateTimeConstant"]);
            }
            set
            {
                // Writes are dropped for older scanner types, so reading afterwards still gives
                // the fixed default.
                if (IsMV330Firmware)
                    this["G3Linearization", "IterateTimeConstant"] = value.ToString();
            }
        }
        /// IterateInitialValue
        /// IterateInitialValue=TRUE	// replay multistack until Z(0)=MC target
        public bool IterateInitialValue
        {
            get
            {
                if (!IsMV330Firmware)
                    return false;
                // Only reached on newer scanner types; the value comes from G3Linearization, not
                // from a MultiStack section.
                return bool.Parse(this["G3Linearization", "IterateInitialValue"]);
            }
            set
            {
                if (IsMV330Firmware)
                    this["G3Linearization", "IterateInitialValue"] = value.ToString();
            }
        }
        /// Linearize
        /// Linearize=TRUE			// iterate and replay to compensate for 3 piezo linearity
        public bool Linearize
        {
            get
            {
                // Unlike the other two switches, the fixed value for older scanner types is true,
                // so linearization is reported as on.
                if (!IsMV330Firmware)
                    return true;
                return bool.Parse(this["G3Linearization", "Linearize"]);
            }
            set
            {
                // As with the other switches, assignments on older scanner types leave the
                // configuration untouched.
                if (IsMV330Firmware)
                    this["G3Linearization", "Linearize"] = value.ToString();
            }
        }

        //
        // RefCheck Section
        //
        /// NumberOfSamples
        /// [RefCheck]
        /// NumberOfSamples=20
        public int RefCheckNumberOfSamples
        {
            // Reads NumberOfSamples from the RefCheck section; the property name adds the RefCheck
            // prefix while the key does not.
            get { return int.Parse(this["RefCheck", "NumberOfSamples"]); }
            set { this["RefCheck", "NumberOfSamples"] = value.ToString(CultureInfo.InvariantCulture); }
        }
        /// LengthStdThreshold
        /// LengthStdThreshold=1.000E-06
        public double RefChecLengthStdThreshold
        {
            get { return double.Parse(this["RefCheck", "LengthStdThreshold"], CultureInfo.InvariantCulture); }
            // E6 writes seven significant digits, so 1e-6 is stored as 1.000000E-006 and parsed
            // back with the invariant culture.
            set { this["RefCheck", "LengthStdThreshold"] = value.ToString("E6", CultureInfo.InvariantCulture); }
        }


        //
        // Aux functions
        //
        private bool IsMV330Firmware
        {
            get
            {
                // Compares the enum's underlying integers, so the result depends on the numeric
                // values of ScannerType. Every type numbered at or above Estella0_95 counts as
                // MV330 firmware.
                return ((int)FirmwareVersion.ScannerType >= (int)ScannerType.Estella0_95);
            }
        }
    }
}
