/*
 * Dialog that lists each region of the range calibration table with its main and secondary LO and
 * its upper range in the user's display units. The constructor stores the reference-arm length, LO
 * lengths, reference-arm frequency, LO count and decimation. The Load handler passes these to
 * RangeCalHelpers.RangeToLO to fill an AutoFocusInfo table, then turns each entry into a list row.
 */
using System;
using System.Windows.Forms;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.UI;
using AlbeNex.LR.UI10;
using System.Resources;

namespace AlbeNex.LR.UI6
{
	//#########################################################################
	//#########################################################################
	partial class RangeCalibrationRegionsForm : CLRFormBase
	//#########################################################################
	//#########################################################################
	{
		public RangeCalibrationRegionsForm(double rRefArmLength, double[] arrLOLengths, double rRefArmFreq, int nNumLOs, int decimation)
		{
			InitializeComponent();
			// Sizes the columns once at construction: 339 - 4 = 335, split over four columns,
			// gives 83 each.
			listViewRegions_Resize(this, EventArgs.Empty);
			_rRefArmLength = rRefArmLength;
			_arrLOLengths = arrLOLengths;
			_rRefArmFreq = rRefArmFreq;
			_nNumLOs = nNumLOs;
			_decimation = decimation;
		}

		public override ResourceManager GetResources()
		{
			return new ResourceManager("AlbeNex.LR.UI6.Properties.Resources", typeof(ClrUI).Assembly);
		}

		private int _decimation = 96;
		private double _rRefArmLength;
		private double[] _arrLOLengths;
		private double _rRefArmFreq;
		private int _nNumLOs;

		public RangeCalibrationRegionsForm()
		{
			InitializeComponent();
			listViewRegions_Resize(this, EventArgs.Empty);
		}

		private void listViewRegions_Resize(object sender, EventArgs e)
		{
			foreach (ColumnHeader header in listViewRegions.Columns)
			{
				header.Width = (listViewRegions.Width - 4) / listViewRegions.Columns.Count;
			}
		}

		private void RangeCalibrationRegionsForm_Load(object sender, EventArgs e)
		{
			TxnClrMeasure measurement = new TxnClrMeasure();
			AutoFocusInfo info = new AutoFocusInfo();
			ScannerType type = ScannerType.ST_6D;
			// Any LO count other than 6 keeps ST_6D and a probe range of 24; six LOs use 60, the
			// top bound of the six-LO table.
			if (_nNumLOs == 2)
			{
				type = ScannerType.ST_6D;
			}
			else if (_nNumLOs == 6)
			{
				type = AlbeNex.LR.Core.ScannerType.ST_7DX;
			}

			float freq;
			if (type == ScannerType.ST_6D)
			{
				freq = 24;
			}
			else if (type == ScannerType.ST_7DX)
			{
				freq = 60;
			}
			else
			{
				freq = 24;
			}
			measurement.Range1 = freq;
			measurement.RefArmMixFreq = _rRefArmFreq;

			int rnLO1UsedOut = 0;
			int rnLO2UsedOut = 0;

			// The returned region and LO outputs are unused; the call serves to fill info.
			RangeCalHelpers.RangeToLO(measurement, ref rnLO1UsedOut, ref rnLO2UsedOut, _rRefArmLength, _arrLOLengths, info, _nNumLOs);
			DisplayFormat fmtr = this.Controller.Session.Prefs.DisplayFormat;
			// Same half-band correction as RangeToEntry, but with this form's decimation: 48 would
			// give 96 / 48 * (25 / 96) / 2, about 0.26, before scaling.
			double fThread = (info.fDecimation / (double)_decimation) * info.fBandWidth / 2;
			fThread *= info.fRefLen / info.fRefMix;

			for (int nIdx = 0; nIdx < info.nNumAFEntry; ++nIdx)
			{
				ListViewItem item = new ListViewItem((nIdx + 1).ToString());  // First Item was region.
				item.SubItems.Add((info.AFTable[nIdx].nLOPri + 1).ToString());  // Second Item was Main LO
				item.SubItems.Add((info.AFTable[nIdx].nLOSec + 1).ToString());  // Third Item Was LO.
				double maxUserUnits = info.AFTable[nIdx].fMaxRange;
				// Removing the region-check shift shows the bound as a plain range; for example,
				// 7.95 with a check of +1 and fThread 0.130 displays as about 7.82.
				maxUserUnits -= info.AFTable[nIdx].nRegionCheck * fThread;
				item.SubItems.Add(string.Format("{0} {1}", fmtr.FormatLinearToString(fmtr.LinearUnitsToUserUnits(maxUserUnits)), fmtr.LinearUnitsSuffix));
				listViewRegions.Items.Add(item);
			}
		}
	}
}
