using System;

using AlbeNex.LR.Common;
using AlbeNex.LR.Core;


namespace AlbeNex.LR.Core6
{
	internal partial class CfgLoaderEntryMap
	{
#pragma warning disable 0219 // unused variable

		/// <summary>
		/// This loads the waveform map. CfgName is the only entry with a value, and that value
		/// keeps its double quotes as part of the string. SettingsFile appears under both "DDC
		/// Information" and "Linearization", so the section is what tells the two apart. Every
		/// entry uses the Unknown kind.
		/// </summary>
		private static void
		LoadWaveform ( CfgGeneric cfg )
		{
			//
			//	Section: 
			//
			//	Key: CfgName
			//	Value: "waveform"
			//	Description: Configuration Type

			cfg.LoadEntity ( 
				"",
				"CfgName",
				"\"waveform\"",
				"Configuration Type",
				typeof(string),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Waveform Board
			//
			//	Key: Revision
			//	Value: 
			//	Description: Waveform board revision number

			cfg.LoadEntity ( 
				"Waveform Board",
				"Revision",
				"",
				"Waveform board revision number",
				typeof(double),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Waveform Board
			//
			//	Key: WaveformSource
			//	Value: 
			//	Description: Waveform source (0 = file, 1 = DC)

			cfg.LoadEntity ( 
				"Waveform Board",
				"WaveformSource",
				"",
				"Waveform source (0 = file, 1 = DC)",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Waveform Board
			//
			//	Key: WaveformValDC
			//	Value: 
			//	Description: DC Waveform value

			cfg.LoadEntity ( 
				"Waveform Board",
				"WaveformValDC",
				"",
				"DC Waveform value",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Waveform Board
			//
			//	Key: WaveformFile
			//	Value: 
			//	Description: Waveform samples file

			cfg.LoadEntity ( 
				"Waveform Board",
				"WaveformFile",
				"",
				"Waveform samples file",
				typeof(string),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Waveform Board
			//
			//	Key: BackupWaveformFile
			//	Value: 
			//	Description: Backup waveform samples file

			cfg.LoadEntity ( 
				"Waveform Board",
				"BackupWaveformFile",
				"",
				"Backup waveform samples file",
				typeof(string),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Waveform Board
			//
			//	Key: UpSweepTrigger
			//	Value: 
			//	Description: Up sweep trigger sample

			cfg.LoadEntity ( 
				"Waveform Board",
				"UpSweepTrigger",
				"",
				"Up sweep trigger sample",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Waveform Board
			//
			//	Key: UpSweepLength
			//	Value: 
			//	Description: Up sweep trigger length

			cfg.LoadEntity ( 
				"Waveform Board",
				"UpSweepLength",
				"",
				"Up sweep trigger length",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Waveform Board
			//
			//	Key: DownSweepTrigger
			//	Value: 
			//	Description: Down sweep trigger sample

			cfg.LoadEntity ( 
				"Waveform Board",
				"DownSweepTrigger",
				"",
				"Down sweep trigger sample",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Waveform Board
			//
			//	Key: DownSweepLength
			//	Value: 
			//	Description: Down sweep trigger length

			cfg.LoadEntity ( 
				"Waveform Board",
				"DownSweepLength",
				"",
				"Down sweep trigger length",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Diagnostics
			//
			//	Key: LinearityBroadcast
			//	Value: 
			//	Description: Enable broadcasting

			cfg.LoadEntity ( 
				"Diagnostics",
				"LinearityBroadcast",
				"",
				"Enable broadcasting",
				typeof(bool),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Diagnostics
			//
			//	Key: LinearityBroadcastDelay
			//	Value: 
			//	Description: Broadcast delay (msec)

			cfg.LoadEntity ( 
				"Diagnostics",
				"LinearityBroadcastDelay",
				"",
				"Broadcast delay (msec)",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Diagnostics
			//
			//	Key: Status
			//	Value: 
			//	Description: Status (read only)

			cfg.LoadEntity ( 
				"Diagnostics",
				"Status",
				"",
				"Status (read only)",
				typeof(uint),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: DSP
			//
			//	Key: ImageFile
			//	Value: 
			//	Description: Waveform board DSP image file

			cfg.LoadEntity ( 
				"DSP",
				"ImageFile",
				"",
				"Waveform board DSP image file",
				typeof(string),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: DSP
			//
			//	Key: MapFile
			//	Value: 
			//	Description: Waveform board DSP map file

			cfg.LoadEntity ( 
				"DSP",
				"MapFile",
				"",
				"Waveform board DSP map file",
				typeof(string),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: DSP
			//
			//	Key: Debug
			//	Value: 
			//	Description: Debug level

			cfg.LoadEntity ( 
				"DSP",
				"Debug",
				"",
				"Debug level",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: FPGA
			//
			//	Key: Enable
			//	Value: 
			//	Description: Load FPGA (rev 2.0 or higher)

			cfg.LoadEntity ( 
				"FPGA",
				"Enable",
				"",
				"Load FPGA (rev 2.0 or higher)",
				typeof(bool),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: FPGA
			//
			//	Key: PortAddress
			//	Value: 
			//	Description: FPGA ISA address

			cfg.LoadEntity ( 
				"FPGA",
				"PortAddress",
				"",
				"FPGA ISA address",
				typeof(string),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: FPGA
			//
			//	Key: CodeFile
			//	Value: 
			//	Description: FPGA code file

			cfg.LoadEntity ( 
				"FPGA",
				"CodeFile",
				"",
				"FPGA code file",
				typeof(string),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: DDC Information
			//
			//	Key: InputChannel
			//	Value: 
			//	Description: DDC input channel

			cfg.LoadEntity ( 
				"DDC Information",
				"InputChannel",
				"",
				"DDC input channel",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: DDC Information
			//
			//	Key: MixingFrequency
			//	Value: 
			//	Description: DDC mixing frequency (MHz)

			cfg.LoadEntity ( 
				"DDC Information",
				"MixingFrequency",
				"",
				"DDC mixing frequency (MHz)",
				typeof(double),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: DDC Information
			//
			//	Key: SettingsFile
			//	Value: 
			//	Description: DDC settings file

			cfg.LoadEntity ( 
				"DDC Information",
				"SettingsFile",
				"",
				"DDC settings file",
				typeof(string),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Linearization
			//
			//	Key: SettingsFile
			//	Value: 
			//	Description: Linearization settings file

			cfg.LoadEntity ( 
				"Linearization",
				"SettingsFile",
				"",
				"Linearization settings file",
				typeof(string),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: DynamicRangeParameters
			//
			//	Key: RefArmMeasFreqUpdatePeriod
			//	Value: 
			//	Description: (msec) [0 = off]

			cfg.LoadEntity ( 
				"DynamicRangeParameters",
				"RefArmMeasFreqUpdatePeriod",
				"",
				"(msec) [0 = off]",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: DynamicRangeParameters
			//
			//	Key: Sigma
			//	Value: 
			//	Description: for RefArmMeasFreq [0 = no correction]

			cfg.LoadEntity ( 
				"DynamicRangeParameters",
				"Sigma",
				"",
				"for RefArmMeasFreq [0 = no correction]",
				typeof(double),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: DynamicRangeParameters
			//
			//	Key: FftSize
			//	Value: 
			//	Description: FFT length

			cfg.LoadEntity ( 
				"DynamicRangeParameters",
				"FftSize",
				"",
				"FFT length",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Debug
			//
			//	Key: ChartUpdatePeriod
			//	Value: 
			//	Description: Chart update period (msec)

			cfg.LoadEntity ( 
				"Debug",
				"ChartUpdatePeriod",
				"",
				"Chart update period (msec)",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Debug
			//
			//	Key: ChartIFMs
			//	Value: 
			//	Description: Chart IFMs

			cfg.LoadEntity ( 
				"Debug",
				"ChartIFMs",
				"",
				"Chart IFMs",
				typeof(bool),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Debug
			//
			//	Key: ChartSweeps
			//	Value: 
			//	Description: Chart Sweeps

			cfg.LoadEntity ( 
				"Debug",
				"ChartSweeps",
				"",
				"Chart Sweeps",
				typeof(bool),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Debug
			//
			//	Key: ChartAutoVlo
			//	Value: 
			//	Description: Chart Ref. Arm Auto-VLO Up and Dn

			cfg.LoadEntity ( 
				"Debug",
				"ChartAutoVlo",
				"",
				"Chart Ref. Arm Auto-VLO Up and Dn",
				typeof(bool),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Debug
			//
			//	Key: QualityIsMeanPower
			//	Value: 
			//	Description: for Ref. Arm Auto-VLO

			cfg.LoadEntity ( 
				"Debug",
				"QualityIsMeanPower",
				"",
				"for Ref. Arm Auto-VLO",
				typeof(bool),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Debug
			//
			//	Key: PercentFftBinsToDisplay
			//	Value: 
			//	Description: (for Ref. Arm Auto-VLO

			cfg.LoadEntity ( 
				"Debug",
				"PercentFftBinsToDisplay",
				"",
				"(for Ref. Arm Auto-VLO",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Debug
			//
			//	Key: LogUpdatePeriod
			//	Value: 
			//	Description: Log update period (msec)

			cfg.LoadEntity ( 
				"Debug",
				"LogUpdatePeriod",
				"",
				"Log update period (msec)",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Debug
			//
			//	Key: LogLinearity
			//	Value: 
			//	Description: Log linearity values

			cfg.LoadEntity ( 
				"Debug",
				"LogLinearity",
				"",
				"Log linearity values",
				typeof(bool),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Debug
			//
			//	Key: LogEnvironment
			//	Value: 
			//	Description: Log environmental values

			cfg.LoadEntity ( 
				"Debug",
				"LogEnvironment",
				"",
				"Log environmental values",
				typeof(bool),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Debug
			//
			//	Key: LogRefArmMeasFreq
			//	Value: 
			//	Description: Log Reference Arm Measured Frequency

			cfg.LoadEntity ( 
				"Debug",
				"LogRefArmMeasFreq",
				"",
				"Log Reference Arm Measured Frequency",
				typeof(bool),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Debug
			//
			//	Key: LogUpSweeps
			//	Value: 
			//	Description: Log up sweeps

			cfg.LoadEntity ( 
				"Debug",
				"LogUpSweeps",
				"",
				"Log up sweeps",
				typeof(bool),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Debug
			//
			//	Key: LogDnSweeps
			//	Value: 
			//	Description: Log down sweeps

			cfg.LoadEntity ( 
				"Debug",
				"LogDnSweeps",
				"",
				"Log down sweeps",
				typeof(bool),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Debug
			//
			//	Key: RefArmMeasFreqOffset
			//	Value: 
			//	Description: Reference Arm Frequency Offset

			cfg.LoadEntity ( 
				"Debug",
				"RefArmMeasFreqOffset",
				"",
				"Reference Arm Frequency Offset",
				typeof(double),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Debug
			//
			//	Key: LogDspTaskComm
			//	Value: 
			//	Description: Log communication with dsp task

			cfg.LoadEntity ( 
				"Debug",
				"LogDspTaskComm",
				"",
				"Log communication with dsp task",
				typeof(bool),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Logger
			//
			//	Key: LoggerLevel
			//	Value: 
			//	Description: Task logger verbosity level (trace(0), debug(1), info(2),  warning(3), error(4), critical(5), off(6), default=2)

			cfg.LoadEntity ( 
				"Logger",
				"LoggerLevel",
				"",
				"Task logger verbosity level (trace(0), debug(1), info(2),  warning(3), error(4), critical(5), off(6), default=2)",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );

		}

		/// <summary>
		/// This loads the DDC parameter map. Decimation, Sample_Freq and Cutoff_Freq sit in the
		/// unnamed top-level section, next to CfgName. The register and FIR tap keys are generated
		/// in fixed-size loops rather than listed one by one.
		/// </summary>
		private static void
		LoadWaveformDdcParms ( CfgGeneric cfg )
		{
			//
			//	Section: 
			//
			//	Key: CfgName
			//	Value: "DdcParms"
			//	Description: Configuration Type

			cfg.LoadEntity ( 
				"",
				"CfgName",
				"\"DdcParms\"",
				"Configuration Type",
				typeof(string),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: 
			//
			//	Key: Decimation
			//	Value: 
			//	Description: Decimation factor

			cfg.LoadEntity ( 
				"",
				"Decimation",
				"",
				"Decimation factor",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: 
			//
			//	Key: Sample_Freq
			//	Value: 
			//	Description: Sampling frequency (MHz)

			cfg.LoadEntity ( 
				"",
				"Sample_Freq",
				"",
				"Sampling frequency (MHz)",
				typeof(double),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: 
			//
			//	Key: Cutoff_Freq
			//	Value: 
			//	Description: Filter Width (MHz)

			cfg.LoadEntity ( 
				"",
				"Cutoff_Freq",
				"",
				"Filter Width (MHz)",
				typeof(double),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Control_Registers
			//
			//	Key: Control_regs
			//	Value: 
			//	Description: Number of control regs to set

			cfg.LoadEntity ( 
				"Control_Registers",
				"Control_regs",
				"",
				"Number of control regs to set",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Control_Registers
			//
			//	Key: Order
			//	Value: 
			//	Description: Order control registers are loaded

			cfg.LoadEntity ( 
				"Control_Registers",
				"Order",
				"",
				"Order control registers are loaded",
				typeof(string),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Control_Registers
			//
			// Key: Register[]
			// Value: 
			// Description: DDC control word

			for ( int index = 0; index < 28; ++index )
			{
				// The d2 format pads the index to two digits, so keys run from Register[00] to
				// Register[27]. They must match the file text exactly: Register[0] would not match
				// Register[00]. If the count ever went above 100, indices of 100 and up would
				// print as three digits.
				string	key
					= System.String.Format ( "Register[{0:d2}]", index );

				// The loop always registers 28 register keys. It does not look at the Control_regs
				// or Order values loaded above.
				cfg.LoadEntity ( 
					"Control_Registers",
					key,
					"",
					"DDC control word",
					typeof(string),
					CfgGeneric.CfgEntry.doubleType.Unknown,
					false,
					true,
					ConfigValueType.ManuallyModifiable,
					null,
					false,
					"" );
			}



			//
			//	Section: FIR
			//
			//	Key: FIR_coefficients
			//	Value: 
			//	Description: Number of coefficients to use

			cfg.LoadEntity ( 
				"FIR",
				"FIR_coefficients",
				"",
				"Number of coefficients to use",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: FIR
			//
			// Key: Coefficient[]
			// Value: 
			// Description: FIR tap

			for ( int index = 0; index < 128; ++index )
			{
				// The d3 format pads the index to three digits, so keys run from Coefficient[000]
				// to Coefficient[127]. These padded names are the ones that must appear in the
				// file.
				string	key
					= System.String.Format ( "Coefficient[{0:d3}]", index );

				// The loop always registers 128 taps as doubles. It does not look at the
				// FIR_coefficients count loaded above.
				cfg.LoadEntity ( 
					"FIR",
					key,
					"",
					"FIR tap",
					typeof(double),
					CfgGeneric.CfgEntry.doubleType.Unknown,
					false,
					true,
					ConfigValueType.ManuallyModifiable,
					null,
					false,
					"" );
			}
		}

		/// <summary>
		/// This loads the linearization map. Some keys here, such as UpSweepTrigger and
		/// DownSweepLength, also appear in the waveform map under "Waveform Board". They are kept
		/// apart only by map and section. Only MhzPerMeter uses the UnknownPerLinear kind, and the
		/// length entries use Linear. IterateInitialValue, IterateTimeConstant and Linearize pass
		/// true as the seventh argument, where every other entry here passes false.
		/// </summary>
		private static void
		LoadLinearization ( CfgGeneric cfg )
		{
			//
			//	Section: 
			//
			//	Key: CfgName
			//	Value: "Linearization"
			//	Description: Configuration Type

			cfg.LoadEntity ( 
				"",
				"CfgName",
				"\"Linearization\"",
				"Configuration Type",
				typeof(string),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: G3Linearization
			//
			//	Key: NumRefs
			//	Value: 
			//	Description: Number of References

			cfg.LoadEntity ( 
				"G3Linearization",
				"NumRefs",
				"",
				"Number of References",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: G3Linearization
			//
			//	Key: LOPerRef
			//	Value: 
			//	Description: Number of LO Per References

			cfg.LoadEntity ( 
				"G3Linearization",
				"LOPerRef",
				"",
				"Number of LO Per References",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: G3Linearization
			//
			//	Key: MhzPerMeter
			//	Value: 
			//	Description: 

			cfg.LoadEntity ( 
				"G3Linearization",
				"MhzPerMeter",
				"",
				"",
				typeof(double),
				CfgGeneric.CfgEntry.doubleType.UnknownPerLinear,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: G3Linearization
			//
			//	Key: RefLength1
			//	Value: 
			//	Description: ref Length

			cfg.LoadEntity ( 
				"G3Linearization",
				"RefLength1",
				"",
				"ref Length",
				typeof(double),
				CfgGeneric.CfgEntry.doubleType.Linear,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: G3Linearization
			//
			//	Key: LOLengthsRef1
			//	Value: 
			//	Description: LO Length

			cfg.LoadEntity ( 
				"G3Linearization",
				"LOLengthsRef1",
				"",
				"LO Length",
				typeof(double),
				CfgGeneric.CfgEntry.doubleType.Linear,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: G3Linearization
			//
			//	Key: DefaultRange
			//	Value: 
			//	Description: Default Range

			cfg.LoadEntity ( 
				"G3Linearization",
				"DefaultRange",
				"",
				"Default Range",
				typeof(double),
				CfgGeneric.CfgEntry.doubleType.Linear,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: G3Linearization
			//
			//	Key: Waveform1
			//	Value: 
			//	Description: Waveform 1

			cfg.LoadEntity ( 
				"G3Linearization",
				"Waveform1",
				"",
				"Waveform 1",
				typeof(string),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: G3Linearization
			//
			//	Key: ResponseDelay
			//	Value: 
			//	Description: 

			cfg.LoadEntity ( 
				"G3Linearization",
				"ResponseDelay",
				"",
				"",
				typeof(double),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: G3Linearization
			//
			//	Key: InitialValue1
			//	Value: 
			//	Description: 

			cfg.LoadEntity ( 
				"G3Linearization",
				"InitialValue1",
				"",
				"",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: G3Linearization
			//
			//	Key: TimeConstant1
			//	Value: 
			//	Description: 

			cfg.LoadEntity ( 
				"G3Linearization",
				"TimeConstant1",
				"",
				"",
				typeof(double),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: G3Linearization
			//
			//	Key: IterateInitialValue
			//	Value: 
			//	Description: 

			cfg.LoadEntity ( 
				"G3Linearization",
				"IterateInitialValue",
				"",
				"",
				typeof(bool),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				true,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: G3Linearization
			//
			//	Key: IterateTimeConstant
			//	Value: 
			//	Description: 

			cfg.LoadEntity ( 
				"G3Linearization",
				"IterateTimeConstant",
				"",
				"",
				typeof(bool),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				true,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: G3Linearization
			//
			//	Key: Linearize
			//	Value: 
			//	Description: 

			cfg.LoadEntity ( 
				"G3Linearization",
				"Linearize",
				"",
				"",
				typeof(bool),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				true,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: G3Linearization
			//
			//	Key: IterateInitialValueFile
			//	Value: 
			//	Description: 

			cfg.LoadEntity ( 
				"G3Linearization",
				"IterateInitialValueFile",
				"",
				"",
				typeof(bool),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: G3Linearization
			//
			//	Key: SweepSeqLength
			//	Value: 
			//	Description: 

			cfg.LoadEntity ( 
				"G3Linearization",
				"SweepSeqLength",
				"",
				"",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: G3Linearization
			//
			//	Key: Decimation
			//	Value: 
			//	Description: 

			cfg.LoadEntity ( 
				"G3Linearization",
				"Decimation",
				"",
				"",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: G3Linearization
			//
			//	Key: DebugLevel
			//	Value: 
			//	Description: 

			cfg.LoadEntity ( 
				"G3Linearization",
				"DebugLevel",
				"",
				"",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: G3Linearization
			//
			//	Key: SweepUpStart
			//	Value: 
			//	Description: 

			cfg.LoadEntity ( 
				"G3Linearization",
				"SweepUpStart",
				"",
				"",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: G3Linearization
			//
			//	Key: SweepDnStart
			//	Value: 
			//	Description: 

			cfg.LoadEntity ( 
				"G3Linearization",
				"SweepDnStart",
				"",
				"",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: G3Linearization
			//
			//	Key: TestSignalMode
			//	Value: 
			//	Description: 

			cfg.LoadEntity ( 
				"G3Linearization",
				"TestSignalMode",
				"",
				"",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: G3Linearization
			//
			//	Key: NumDecSamples
			//	Value: 
			//	Description: 

			cfg.LoadEntity ( 
				"G3Linearization",
				"NumDecSamples",
				"",
				"",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: G3Linearization
			//
			//	Key: UpStart
			//	Value: 
			//	Description: 

			cfg.LoadEntity ( 
				"G3Linearization",
				"UpStart",
				"",
				"",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: G3Linearization
			//
			//	Key: DnStart
			//	Value: 
			//	Description: 

			cfg.LoadEntity ( 
				"G3Linearization",
				"DnStart",
				"",
				"",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: RefCheck
			//
			//	Key: Stacking
			//	Value: 
			//	Description: 

			cfg.LoadEntity ( 
				"RefCheck",
				"Stacking",
				"",
				"",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: RefCheck
			//
			//	Key: NumberOfSamples
			//	Value: 
			//	Description: 

			cfg.LoadEntity ( 
				"RefCheck",
				"NumberOfSamples",
				"",
				"",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: RefCheck
			//
			//	Key: LengthStdThreshold
			//	Value: 
			//	Description: 

			cfg.LoadEntity ( 
				"RefCheck",
				"LengthStdThreshold",
				"",
				"",
				typeof(double),
				CfgGeneric.CfgEntry.doubleType.Linear,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Linearization
			//
			//	Key: ErrorCriterion
			//	Value: 
			//	Description: Error Criterion (MHz)

			cfg.LoadEntity ( 
				"Linearization",
				"ErrorCriterion",
				"",
				"Error Criterion (MHz)",
				typeof(double),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Linearization
			//
			//	Key: ErrorNorm
			//	Value: 
			//	Description: Error Norm

			cfg.LoadEntity ( 
				"Linearization",
				"ErrorNorm",
				"",
				"Error Norm",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Linearization
			//
			//	Key: CurrentError
			//	Value: 
			//	Description: Current Error (MHz)

			cfg.LoadEntity ( 
				"Linearization",
				"CurrentError",
				"",
				"Current Error (MHz)",
				typeof(double),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Linearization
			//
			//	Key: MaxAuxCycles
			//	Value: 
			//	Description: Maximum number of extra inversion cycles

			cfg.LoadEntity ( 
				"Linearization",
				"MaxAuxCycles",
				"",
				"Maximum number of extra inversion cycles",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Linearization
			//
			//	Key: InTolIterations
			//	Value: 
			//	Description: Number of in tolerance iterations

			cfg.LoadEntity ( 
				"Linearization",
				"InTolIterations",
				"",
				"Number of in tolerance iterations",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Linearization
			//
			//	Key: MaxIterations
			//	Value: 
			//	Description: Maximum number of iterations

			cfg.LoadEntity ( 
				"Linearization",
				"MaxIterations",
				"",
				"Maximum number of iterations",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Linearization
			//
			//	Key: LinValueThreshold
			//	Value: 
			//	Description: Lin Deviation Threshold(kHz)

			cfg.LoadEntity ( 
				"Linearization",
				"LinValueThreshold",
				"",
				"Lin Deviation Threshold(kHz)",
				typeof(double),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Linearization
			//
			//	Key: UpSweepTrigger
			//	Value: 
			//	Description: Up sweep trigger sample

			cfg.LoadEntity ( 
				"Linearization",
				"UpSweepTrigger",
				"",
				"Up sweep trigger sample",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Linearization
			//
			//	Key: UpSweepLength
			//	Value: 
			//	Description: Up sweep trigger length

			cfg.LoadEntity ( 
				"Linearization",
				"UpSweepLength",
				"",
				"Up sweep trigger length",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Linearization
			//
			//	Key: DownSweepTrigger
			//	Value: 
			//	Description: own sweep trigger sample

			cfg.LoadEntity ( 
				"Linearization",
				"DownSweepTrigger",
				"",
				"own sweep trigger sample",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Linearization
			//
			//	Key: DownSweepLength
			//	Value: 
			//	Description: Down sweep trigger length

			cfg.LoadEntity ( 
				"Linearization",
				"DownSweepLength",
				"",
				"Down sweep trigger length",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Linearization
			//
			//	Key: WaveformFilter
			//	Value: 
			//	Description: Waveform low-pass filter

			cfg.LoadEntity ( 
				"Linearization",
				"WaveformFilter",
				"",
				"Waveform low-pass filter",
				typeof(string),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Linearization
			//
			//	Key: PlotWaveform
			//	Value: 
			//	Description: Plot waveform

			cfg.LoadEntity ( 
				"Linearization",
				"PlotWaveform",
				"",
				"Plot waveform",
				typeof(bool),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Linearization
			//
			//	Key: NumStack
			//	Value: 
			//	Description: Number of sweeps per stack

			cfg.LoadEntity ( 
				"Linearization",
				"NumStack",
				"",
				"Number of sweeps per stack",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Linearization
			//
			//	Key: PhaseLength
			//	Value: 
			//	Description: Stacking phase estimation length

			cfg.LoadEntity ( 
				"Linearization",
				"PhaseLength",
				"",
				"Stacking phase estimation length",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Linearization
			//
			//	Key: NumIFMAverage
			//	Value: 
			//	Description: Number of IFMs averaged

			cfg.LoadEntity ( 
				"Linearization",
				"NumIFMAverage",
				"",
				"Number of IFMs averaged",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Linearization
			//
			//	Key: NumIFMFilter
			//	Value: 
			//	Description: Number of points in IFM box filter

			cfg.LoadEntity ( 
				"Linearization",
				"NumIFMFilter",
				"",
				"Number of points in IFM box filter",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Linearization
			//
			//	Key: PlotIFM
			//	Value: 
			//	Description: Plot IFM

			cfg.LoadEntity ( 
				"Linearization",
				"PlotIFM",
				"",
				"Plot IFM",
				typeof(bool),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Step Response
			//
			//	Key: StepStart
			//	Value: 
			//	Description: First step starting position

			cfg.LoadEntity ( 
				"Step Response",
				"StepStart",
				"",
				"First step starting position",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Step Response
			//
			//	Key: StepHeight
			//	Value: 
			//	Description: Step height

			cfg.LoadEntity ( 
				"Step Response",
				"StepHeight",
				"",
				"Step height",
				typeof(double),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Step Response
			//
			//	Key: StepLength
			//	Value: 
			//	Description: Step length

			cfg.LoadEntity ( 
				"Step Response",
				"StepLength",
				"",
				"Step length",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Step Response
			//
			//	Key: StepStride
			//	Value: 
			//	Description: Step starting position stride

			cfg.LoadEntity ( 
				"Step Response",
				"StepStride",
				"",
				"Step starting position stride",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Step Response
			//
			//	Key: NumSteps
			//	Value: 
			//	Description: Number of steps

			cfg.LoadEntity ( 
				"Step Response",
				"NumSteps",
				"",
				"Number of steps",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Step Response
			//
			//	Key: PlotStep
			//	Value: 
			//	Description: Plot step response

			cfg.LoadEntity ( 
				"Step Response",
				"PlotStep",
				"",
				"Plot step response",
				typeof(bool),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Step Response
			//
			//	Key: StepResponse
			//	Value: 
			//	Description: Step response

			cfg.LoadEntity ( 
				"Step Response",
				"StepResponse",
				"",
				"Step response",
				typeof(string),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );
		}

		/// <summary>
		/// This loads the camera map, gated on firmware version. Every camera key sits in the
		/// unnamed top-level section.
		/// </summary>
		private static void
		LoadCamera ( CfgGeneric cfg )
		{
			// The whole camera map is registered only when this check passes. For any other
			// firmware the method adds no entries at all, not even CfgName, so code reading this
			// map must cope with it being empty.
			if ( FirmwareSupportChecker.IsPreG4 ( cfg.FirmwareVersion ) )
			{
				//
				//	Section: 
				//
				//	Key: CfgName
				//	Value: "camera"
				//	Description: Configuration Type

				cfg.LoadEntity ( 
					"",
					"CfgName",
					"\"camera\"",
					"Configuration Type",
					typeof(string),
					CfgGeneric.CfgEntry.doubleType.Unknown,
					false,
					true,
					ConfigValueType.ManuallyModifiable,
					null,
					false,
					"" );



				//
				//	Section: 
				//
				//	Key: Enable
				//	Value: 
				//	Description: Enable camera

				cfg.LoadEntity ( 
					"",
					"Enable",
					"",
					"Enable camera",
					typeof(bool),
					CfgGeneric.CfgEntry.doubleType.Unknown,
					false,
					true,
					ConfigValueType.ManuallyModifiable,
					null,
					false,
					"" );



				//
				//	Section: 
				//
				//	Key: PortNumber
				//	Value: 
				//	Description: Serial port

				cfg.LoadEntity ( 
					"",
					"PortNumber",
					"",
					"Serial port",
					typeof(int),
					CfgGeneric.CfgEntry.doubleType.Unknown,
					false,
					true,
					ConfigValueType.ManuallyModifiable,
					null,
					false,
					"" );



				//
				//	Section: 
				//
				//	Key: RetryDelay
				//	Value: 
				//	Description: Time between communication retry attempts (msec)

				cfg.LoadEntity ( 
					"",
					"RetryDelay",
					"",
					"Time between communication retry attempts (msec)",
					typeof(int),
					CfgGeneric.CfgEntry.doubleType.Unknown,
					false,
					true,
					ConfigValueType.ManuallyModifiable,
					null,
					false,
					"" );



                // This check is nested inside the pre-G4 block. CameraModel is therefore added
                // only for firmware that passes the pre-G4 check and also has a major version
                // below 8. Later entries in this block are added either way.
                if (cfg.FirmwareVersion.Major < 8)
                {
                    //
                    //	Section: 
                    //
                    //	Key: CameraModel
                    //	Value: 
                    //	Description: 0 - EVI401, 1 - FCBIX45A
                    cfg.LoadEntity(
                        "",
                        "CameraModel",
                        "",
                        "0 - EVI401, 1 - FCBIX45A",
                        typeof(int),
                        CfgGeneric.CfgEntry.doubleType.Unknown,
                        false,
                        true,
                        ConfigValueType.ManuallyModifiable,
                        null,
                        false,
                        "");
                }


                //
                //	Section: 
                //
                //	Key: CameraFocusOffset
                //	Value: 
                //	Description: Camera Offset Factor

                cfg.LoadEntity ( 
					"",
					"CameraFocusOffset",
					"",
					"Camera Offset Factor",
					typeof(double),
					CfgGeneric.CfgEntry.doubleType.Unknown,
					false,
					true,
					ConfigValueType.ManuallyModifiable,
					null,
					false,
					"" );



				//
				//	Section: 
				//
				//	Key: CameraFocusScaleFactor
				//	Value: 
				//	Description: Camera Scale Factor

				cfg.LoadEntity ( 
					"",
					"CameraFocusScaleFactor",
					"",
					"Camera Scale Factor",
					typeof(double),
					CfgGeneric.CfgEntry.doubleType.Unknown,
					false,
					true,
					ConfigValueType.ManuallyModifiable,
					null,
					false,
					"" );
			}
		}

		/// <summary>
		/// This loads the DSP helper map. LoggerLevel is declared here and also in the waveform
		/// map, with the same description. Each map registers its own copy, so a change to one does
		/// not carry over to the other.
		/// </summary>
		private static void
		LoadDsphelper ( CfgGeneric cfg )
		{
			//
			//	Section: 
			//
			//	Key: CfgName
			//	Value: "dsphelper"
			//	Description: Configuration Type

			cfg.LoadEntity ( 
				"",
				"CfgName",
				"\"dsphelper\"",
				"Configuration Type",
				typeof(string),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Scanner Parameters
			//
			//	Key: Position
			//	Value: 
			//	Description: Last scanner position.

			cfg.LoadEntity ( 
				"Scanner Parameters",
				"Position",
				"",
				"Last scanner position.",
				typeof(string),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Scanner Parameters
			//
			//	Key: FocusLimits
			//	Value: 
			//	Description: Last focus limits.

			cfg.LoadEntity ( 
				"Scanner Parameters",
				"FocusLimits",
				"",
				"Last focus limits.",
				typeof(string),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Scanner Parameters
			//
			//	Key: LatchVersion
			//	Value: 
			//	Description: Latch version

			cfg.LoadEntity ( 
				"Scanner Parameters",
				"LatchVersion",
				"",
				"Latch version",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );
			// AngleTol has no header block like its neighbours. It is the only entry in this map
			// that uses the Angular kind, while most others use Unknown.
			cfg.LoadEntity ( 
				"Scanner Parameters",
				"AngleTol",
				"",
				"Angle Tol for user pattern max vel",
				typeof(double),
				CfgGeneric.CfgEntry.doubleType.Angular,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );


			//
			//	Section: Laser Parameters
			//
			//	Key: RedFocus
			//	Value: 
			//	Description: Enable switching from IR to infiber red laser

			cfg.LoadEntity ( 
				"Laser Parameters",
				"RedFocus",
				"",
				"Enable switching from IR to infiber red laser",
				typeof(bool),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Laser Parameters
			//
			//	Key: LaserFocus
			//	Value: 
			//	Description: Last laser focus.

			cfg.LoadEntity ( 
				"Laser Parameters",
				"LaserFocus",
				"",
				"Last laser focus.",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Debug
			//
			//	Key: FocusDelay
			//	Value: 
			//	Description: Enable delay after laser focus switch

			cfg.LoadEntity ( 
				"Debug",
				"FocusDelay",
				"",
				"Enable delay after laser focus switch",
				typeof(bool),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );



			//
			//	Section: Debug
			//
			//	Key: AutoFocusPlot
			//	Value: 
			//	Description: 

			cfg.LoadEntity ( 
				"Debug",
				"AutoFocusPlot",
				"",
				"",
				typeof(bool),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );
            
            // The three AutoCameraFocus entries exist only when the firmware major version is
            // below 10. LoggerLevel below is added either way, so it must stay outside this block.
            if (cfg.FirmwareVersion.Major < 10)
            {

                //
                //	Section: AutoCameraFocus
                //
                //	Key: Enable
                //	Value: 
                //	Description: Enable delay after laser focus switch

                cfg.LoadEntity(
                    "AutoCameraFocus",
                    "Enable",
                    "",
                    "Enable delay after laser focus switch",
                    typeof(bool),
                    CfgGeneric.CfgEntry.doubleType.Unknown,
                    false,
                    true,
                    ConfigValueType.ManuallyModifiable,
                    null,
                    false,
                    "");



                //
                //	Section: AutoCameraFocus
                //
                //	Key: FocusWindowPerc
                //	Value: 
                //	Description: 

                cfg.LoadEntity(
                    "AutoCameraFocus",
                    "FocusWindowPerc",
                    "",
                    "",
                    typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Unknown,
                    false,
                    true,
                    ConfigValueType.ManuallyModifiable,
                    null,
                    false,
                    "");



                //
                //	Section: AutoCameraFocus
                //
                //	Key: MinimumAFRange
                //	Value: 
                //	Description: 

                cfg.LoadEntity(
                    "AutoCameraFocus",
                    "MinimumAFRange",
                    "",
                    "",
                    typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Unknown,
                    false,
                    true,
                    ConfigValueType.ManuallyModifiable,
                    null,
                    false,
                    "");
            }


            //
            //	Section: Logger
            //
            //	Key: LoggerLevel
            //	Value: 
            //	Description: Task logger verbosity level (trace(0), debug(1), info(2),  warning(3), error(4), critical(5), off(6), default=2)

            cfg.LoadEntity ( 
				"Logger",
				"LoggerLevel",
				"",
				"Task logger verbosity level (trace(0), debug(1), info(2),  warning(3), error(4), critical(5), off(6), default=2)",
				typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown,
				false,
				true,
				ConfigValueType.ManuallyModifiable,
				null,
				false,
				"" );
		}
	}
}
