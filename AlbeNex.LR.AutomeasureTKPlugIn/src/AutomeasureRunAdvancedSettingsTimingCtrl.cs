/*
 * Shows and edits two timing values of the session's run settings: the environment retrieval
 * frequency as a time span and the frame-grab pause as whole milliseconds. Assigning Context loads
 * both into the controls, and each change event writes its value back.
 */
using System;

using System.Windows.Forms;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
	internal partial class AutomeasureRunAdvancedSettingsTimingCtrl : UserControl
	{
		private AutomeasureContext _context;

		public AutomeasureRunAdvancedSettingsTimingCtrl()
		{
			InitializeComponent();
		}

		public AutomeasureContext Context
		{
			get { return _context; }
			set
			{
				_context = value;
				UpdateUI();
			}
		}

		private AutomeasureRunSettings RunSettings
		{
			get
			{
				if (_context != null)
				{
					return _context.AutomeasureSession.RunSettings;
				}
				return null;
			}
		}

		public void UpdateUI()
		{
			if (RunSettings != null)
			{
				timeSpanPickerEnvRetrievalFreq.Value = RunSettings.EnvironmentRetrievalFrequency;
				// Truncates to whole milliseconds, e.g. 1.5 s becomes 1500; the numeric control
				// accepts 0 to 10000 and spins in steps of 50.
				numericUpDownVideoFrameGrabTimeout.Value = (int)RunSettings.FrameGrabPauseTime.TotalMilliseconds;

			}
		}

		private void numericUpDownVideoFrameGrabTimeout_ValueChanged(object sender, EventArgs e)
		{
			// Reverses the load conversion, so 500 becomes a TimeSpan of 0.5 s.
			RunSettings.FrameGrabPauseTime = TimeSpan.FromMilliseconds((double)numericUpDownVideoFrameGrabTimeout.Value);
		}

		private void timeSpanPickerEnvRetrievalFreq_ValueChanged(object sender, EventArgs e)
		{
			RunSettings.EnvironmentRetrievalFrequency = timeSpanPickerEnvRetrievalFreq.Value;
		}
	}
}
