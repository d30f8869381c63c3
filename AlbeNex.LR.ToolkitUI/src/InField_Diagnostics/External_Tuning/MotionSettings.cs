/*
 * Holds the motion, streaming, charting, export and settle-analysis options, with attributes that
 * a PropertyGrid reads to group, label and show or hide each one. Browsable properties are meant
 * for user editing, and their setters throw ArgumentException on out-of-range values; hidden ones
 * are set by code. CopySettingsFrom copies one instance into another, using setters where they
 * exist and backing fields for read-only values. SetHomeOffsets is the only other writer of the
 * home offsets. Only UseAzVsElIfPossible raises OnMotionSettingsChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using LRUI = AlbeNex.LR.UI;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
	[Serializable()]
	internal class MotionSettings
	{
		/// <summary>
		/// Raised with this instance as sender and null event data; in this code only the
		/// UseAzVsElIfPossible setter fires it, including when CopySettingsFrom assigns that
		/// property.
		/// </summary>
		public event EventHandler OnMotionSettingsChanged;

		/// <summary>
		/// Properties with setters are assigned through them, so their range checks run again, and
		/// a rejected value throws ArgumentException after the earlier properties have already been
		/// overwritten. Read-only values (velocities, home offsets, embedded sample rate, max
		/// display time) have no setter, so they go straight to their backing fields;
		/// MultipointDelayMSEC is also written to its field, skipping its 0 to 500 check. A null
		/// source throws on the first read.
		/// </summary>
		public void CopySettingsFrom(MotionSettings source)
		{
			SampleRate = source.SampleRate;
			StreamingWindowTimeMSEC = source.StreamingWindowTimeMSEC;
			StreamingSkipCount = source.StreamingSkipCount;
			NmMotionChart = source.NmMotionChart;
			UseAzVsElIfPossible = source.UseAzVsElIfPossible;
			DecimationRate = source.DecimationRate;
			MaxExportTimeMSEC = source.MaxExportTimeMSEC;
			AzElChartable = source.AzElChartable;
			StreamMode = source.StreamMode;
			ComputeSettlingTime = source.ComputeSettlingTime;
			HgAzSettleBand = source.HgAzSettleBand;
			HgElSettleBand = source.HgElSettleBand;
			HgFsSettleBand = source.HgFsSettleBand;
			EncoderType = source.EncoderType;

            _azVelocity = source.AzVelocity;
			_elVelocity = source.ElVelocity;
			_fsVelocity = source.FsVelocity;
			_azHome = source.AzHome;
			_elHome = source.ElHome;
			_streamingSampleRate = source.StreamingSampleRate;
			_maxDisplayTimeMSEC = source.MaxDisplayTimeMSEC;
            _multipointDelayMSEC = source.MultipointDelayMSEC;
        }

		/// <summary>
		/// Apart from CopySettingsFrom, this is the only writer of the home offsets, which are
		/// exposed read-only through AzHome and ElHome.
		/// </summary>
		public void SetHomeOffsets(double azHome, double elHome)
		{
			_azHome = azHome;
			_elHome = elHome;
		}

		/// <summary>
		/// Backs SampleRate; defaults to 2000 and has no range check.
		/// </summary>
		int _meiSampleRate = 2000;

		double _countsToDegree = 2.048E5;
		/// <summary>
		/// Hidden from the grid and without a setter, so it stays 0 (the internal default per its
		/// description) unless CopySettingsFrom copies a nonzero value.
		/// </summary>
		[Category("Motion"), DisplayName("Azimuth Velocity"), Description("Azimuth velocity, 0 will use the internal default value."), Browsable(false)]
		public double AzVelocity
		{
			get { return _azVelocity; }
		}

		[Category("Motion"), DisplayName("Elevation Velocity"), Description("Elevation velocity, 0 will use the internal default value."), Browsable(false)]
		public double ElVelocity
		{
			get { return _elVelocity; }
		}

		[Category("Motion"), DisplayName("Focus Stage Velocity"), Description("Focus Stage velocity, 0 will use the internal default value."), Browsable(false)]
		public double FsVelocity
		{
			get { return _fsVelocity; }
		}

		[Category("Streaming"), DisplayName("Window Time"), Description("Window Time in MSEC."), Browsable(true)]
		public int StreamingWindowTimeMSEC
		{
			get { return _streamingWindowTimeMSEC; }
			set
			{
				// Accepts 0 to 5000 inclusive; for example 5001 or -1 throws and leaves the stored
				// value unchanged.
				if (value > 5000 || value < 0) throw new ArgumentException("Time should be greater than or equal to 0 and less than or equal to 5000.");
				_streamingWindowTimeMSEC = value;
			}
		}

		[Category("Streaming"), DisplayName("Skip Count"), Description("Number of readings received while updating the chart to trigger skipping the data."), Browsable(true)]
		public int StreamingSkipCount
		{
			get { return _streamingSkipCount; }
			set
			{
				// Accepts 0 to 5 inclusive; a rejected value leaves the previous count in place.
				if (value > 5 || value < 0) throw new ArgumentException("Skip count should be greater than or equal to 0 and less than or equal to 5.");
				_streamingSkipCount = value;
			}
		}

		[Category("Streaming"), DisplayName("Embedded Sample Rate"), Description("Embedded sampling rate, Hz."), Browsable(true)]
		public double StreamingSampleRate
		{
			// Only CopySettingsFrom can change this from its default, since there is no setter.
			get { return _streamingSampleRate; }
		}

		[Category("Streaming"), DisplayName("Decimation Rate"), Description("Rate of to step through data, e.g. 1 would chart all data, 2 would skip every other measurement, and 3 would chart every third."), Browsable(true)]
		public int DecimationRate
		{
			get { return _decimationRate; }
			set
			{
				// Accepts 1 to 100; 0 is rejected along with negatives, so the step through the
				// data is at least 1, e.g. 2 charts every other reading.
				if (value > 100 || value <= 0) throw new ArgumentException("Decimation rate should be greater than 0 and less than or equal to 100.");
				_decimationRate = value;
			}
		}

        /// <summary>
        /// The grid shows this enum through EnumDescriptionConverter instead of the default enum
        /// converter.
        /// </summary>
        [Category("Charting"), DisplayName("Motion Chart Type"), Description("Motion chart type, determines the number of axes to show unless Az vs. El Mode is in effect.  Has no affect on MEI controller charts."), Browsable(true), TypeConverter(typeof(EnumDescriptionConverter))]
        public NmMotionChartOption NmMotionChart
        {
            get { return _nmMotionChartOption; }
            set { _nmMotionChartOption = value; }
        }

        NmMotionChartOption _nmMotionChartOption = NmMotionChartOption.AzEl;

		[Category("Charting"), DisplayName("Use Az Vs. El"), Description("For charting modes which are capable, use Az vs. El Chart.  Has no affect on MEI controller charts."), Browsable(true)]
		public bool UseAzVsElIfPossible
		{
			get { return _useAzVsElIfPossible; }
			// The value is stored before the event fires, so handlers read the new setting; the
			// event fires even when the value is unchanged.
			set { _useAzVsElIfPossible = value; 
				if(OnMotionSettingsChanged != null)
					OnMotionSettingsChanged(this, null);}
		}

		[Category("Export"), DisplayName("Max Export Time"), Description("Maximum amount of time to export to file, msec.  Not used for MEI controller data. "), Browsable(true)]
		public int MaxExportTimeMSEC
		{
			get { return _maxExportTimeMSEC; }
			set
			{
				// Same 0 to 5000 inclusive range as StreamingWindowTimeMSEC.
				if (value > 5000 || value < 0) throw new ArgumentException("Time should be greater than or equal to 0 and less than or equal to 5000.");
				_maxExportTimeMSEC = value;
			}
		}

		[Category("Analysis"), DisplayName("Azimuth Settle Band"), Description("Number of counts required to be considered settled after motion."), Browsable(true)]
		public int HgAzSettleBand
		{
			get { return _hgAzSettleBand; }
			set
			{
				// Only negative bands are rejected; there is no upper limit, and 0 is allowed.
				if (value < 0) throw new ArgumentException("Settle band should be greater than or equal to 0.");
				_hgAzSettleBand = value;
			}
		}

		[Category("Analysis"), DisplayName("Elevation Settle Band"), Description("Number of counts required to be considered settled after motion."), Browsable(true)]
		public int HgElSettleBand
		{
			get { return _hgElSettleBand; }
			set
			{
				if (value < 0) throw new ArgumentException("Settle band should be greater than or equal to 0.");
				_hgElSettleBand = value;
			}
		}

		[Category("Analysis"), DisplayName("Focus Stage Settle Band"), Description("Number of counts required to be considered settled after motion."), Browsable(true)]
		public int HgFsSettleBand
		{
			get { return _hgFsSettleBand; }
			set
			{
				if (value < 0) throw new ArgumentException("Settle band should be greater than or equal to 0.");
				_hgFsSettleBand = value;
			}
		}

		[Category("Analysis"), DisplayName("Fail Time"), Description("If the settle point falls within this amount time prior to end of the data collection, the command did not settle. [msec]"), Browsable(true)]
		public int FailTimeMSEC
		{
			get { return _failTimeMSEC; }
			set
			{
				if (value > 50 || value < 0) throw new ArgumentException("Time should be greater than or equal to 0 and less than or equal to 5000.");
				_failTimeMSEC = value;
			}
		}

		/// <summary>
		/// Defaults used until a setter or CopySettingsFrom changes them; each one whose property
		/// has a setter lies inside the range that setter accepts.
		/// </summary>
		int _streamingWindowTimeMSEC = 2500;
		int _streamingSkipCount = 2;
		double _streamingSampleRate = 1.6e8;
        int _decimationRate = 1;
		int _maxExportTimeMSEC = 5000;
        int _hgAzSettleBand = 14;
        int _hgElSettleBand = 7;
        int _hgFsSettleBand = 2;
        int _failTimeMSEC = 10;
		int _maxDisplayTimeMSEC = 6000;

		[Browsable(false)]
		public double AzHome { get { return _azHome; } }

		[Browsable(false)]
		public double ElHome { get { return _elHome; } }
		
        /// <summary>
        /// Backed by _meiSampleRate and not range-checked; hidden from the grid, so only code sets
        /// it.
        /// </summary>
        [Browsable(false)]
        public int SampleRate
        {
            get { return _meiSampleRate; }
            set { _meiSampleRate = value; }
        }

        [Browsable(false)]
        public double CountsToDegree
        {
            get { return _countsToDegree; }
            set { _countsToDegree = value; }
        }

		[Browsable(false)]
		public bool AzElChartable
		{ 
			get { return _azElChartable; }
			set { _azElChartable = value; }
		}

		[Browsable(false)]
		public bool StreamMode
		{
			get { return _streamMode; }
			set { _streamMode = value; }
		}

		[Browsable(false)]
		public bool ComputeSettlingTime
		{
			get { return _computeSettlingTime; }
			set { _computeSettlingTime = value; }
		}

		/// <summary>
		/// The velocities and home offsets default to 0 and the flags to false until set.
		/// </summary>
		double _azVelocity, _elVelocity, _fsVelocity, _azHome, _elHome;
		bool _useAzVsElIfPossible, _azElChartable, _streamMode, _computeSettlingTime;
		EnumEncoderType _encoderType;
		[Browsable(false)]
		public EnumEncoderType EncoderType
		{
			get { return _encoderType; }
			set { _encoderType = value; }
		}

		/// <summary>
		/// Read-only with a default of 6000; changed only by CopySettingsFrom.
		/// </summary>
		[Browsable(false)]
		public int MaxDisplayTimeMSEC
		{
			get { return _maxDisplayTimeMSEC; }
		}

        int _multipointDelayMSEC = 500;

        [Category("Analysis"), DisplayName("Multi-Point Delay"), Description("Delay between multi-point motions to ensure previous motion settled. [msec]"), Browsable(true)]
        public int MultipointDelayMSEC
        {
            get { return _multipointDelayMSEC; }
            set
            {
                // Accepts 0 to 500 inclusive; this check does not run when CopySettingsFrom writes
                // the field directly.
                if (value > 500 || value < 0) throw new ArgumentException("Time should be greater than or equal to 0 and less than or equal to 500.");
                _multipointDelayMSEC = value;
            }
        }
    }
}
