/*
 * Shows a scanner controller's compensation parameters in a two-column list and lets the user
 * reset them, overwrite them from a text file, send them to the scanner, or request them again.
 * Connecting the controller subscribes to its configuration event and asks for the compensation
 * configuration. Each reply is moved onto the UI thread, kept in _compensationModel and drawn by
 * LoadViewWithConfig. Zero, Import and Save all read or change that one shared model object, which
 * stays null until the first reply arrives. Import turns file keys into model property names
 * through s_strRawToProp, which also marks which keys belong only to 9-harmonic firmware.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.Controller;
using AlbeNex.LR.UI;



namespace AlbeNex.LR.UI6
{
	/// <summary>
	/// Tool window that edits one CfgCompensation object fetched from the controller; all edits
	/// stay local until Save sends the object back.
	/// </summary>
	internal class ScannerLoader : CLRFormBase
	{
		/// <summary>
		/// Each row is {key as written in an import file, property name used with the model's
		/// "Scanner Model" indexer, "6" or "9"}. A "9" row is skipped on import when the model
		/// reports non-9-harmonic firmware. Lookups compare keys exactly and case-sensitively, so
		/// "A1" in a file matches no row, while "a1" maps to property "A1". The order of rows does
		/// not affect the order of the on-screen list.
		/// </summary>
		private static string[,] s_strRawToProp = new string[,] {
			{"a1", "A1", "6"}, {"a1_s", "A1_s", "6"}, {"a1_a1", "A1_A1", "6"}, {"a1_b1", "A1_B1", "6"}, {"a1_a2", "A1_A2", "6"}, {"a1_b2", "A1_B2", "6"}, {"a1_a2_s", "A1_A2_s", "6"}, {"a1_b2_s", "A1_B2_s", "6"}, {"a1_a3", "A1_A3", "6"}, {"a1_b3", "A1_B3", "6"}, {"a1_a4", "A1_A4", "6"}, {"a1_b4", "A1_B4", "6"}, {"a1_a5", "A1_A5", "6"}, {"a1_b5", "A1_B5", "6"}, {"a1_a6", "A1_A6", "6"}, {"a1_b6", "A1_B6", "6"}, 
			{"a1_a7", "A1_A7", "9"}, {"a1_b7", "A1_B7", "9"}, {"a1_a8", "A1_A8", "9"}, {"a1_b8", "A1_B8", "9"}, {"a1_a9", "A1_A9", "9"}, {"a1_b9", "A1_B9", "9"}, {"a2_a3", "A2_A3", "6"}, {"a2_b3", "A2_B3", "6"}, {"a2_a5", "A2_A5", "6"}, {"a2_b5", "A2_B5", "6"}, {"a2_a7", "A2_A7", "9"}, {"a2_b7", "A2_B7", "9"}, {"a2_a9", "A2_A9", "9"}, {"a2_b9", "A2_B9", "9"}, {"a2", "A2", "6"}, {"a2_s", "A2_s", "6"}, {"a3", "A3", "6"}, {"a3_s", "A3_s", "6"}, {"a3_a1", "A3_A1", "6"},
			{"a3_b1", "A3_B1", "6"}, {"a3_a2", "A3_A2", "6"}, {"a3_b2", "A3_B2", "6"}, {"a3_a2_s", "A3_A2_s", "6"}, {"a3_b2_s", "A3_B2_s", "6"}, {"a3_a3", "A3_A3", "6"}, {"a3_b3", "A3_B3", "6"}, {"a3_a4", "A3_A4", "6"}, {"a3_b4", "A3_B4", "6"}, {"a3_a5", "A3_A5", "6"}, {"a3_b5", "A3_B5", "6"}, {"a3_a6", "A3_A6", "6"}, {"a3_b6", "A3_B6", "6"}, {"a3_a7", "A3_A7", "9"}, {"a3_b7", "A3_B7", "9"}, {"a3_a8", "A3_A8", "9"}, {"a3_b8", "A3_B8", "9"}, {"a3_a9", "A3_A9", "9"}, {"a3_b9", "A3_B9", "9"},
			{"ax", "Ax", "6"}, {"ay", "Ay", "6"}, {"ax_s", "Ax_s", "6"}, {"ay_s", "Ay_s", "6"}, {"d1", "D1", "6"}, {"d2", "D2", "6"}, {"d2_s", "D2_s", "6"}, {"d2_a1", "D2_A1", "6"}, {"d2_b1", "D2_B1", "6"}, {"x0", "X0", "6"}, {"y0", "Y0", "6"},
			{"Az_AzC", "Az_AzC", "6"}, {"Az_AzS", "Az_AzS", "6"}, {"Az_AzC_s", "Az_AzC_s", "6"}, {"Az_AzS_s", "Az_AzS_s", "6"}, {"Az_2AzC", "Az_2AzC", "6"}, {"Az_2AzS", "Az_2AzS", "6"}, {"Az_3AzC", "Az_3AzC", "6"}, {"Az_3AzS", "Az_3AzS", "6"}, {"Az_4AzC", "Az_4AzC", "6"}, {"Az_4AzS", "Az_4AzS", "6"}, {"Az_5AzC", "Az_5AzC", "6"}, {"Az_5AzS", "Az_5AzS", "6"}, {"Az_6AzC", "Az_6AzC", "6"}, {"Az_6AzS", "Az_6AzS", "6"}, 
			{"Az_7AzC", "Az_7AzC", "9"}, {"Az_7AzS", "Az_7AzS", "9"}, {"Az_8AzC", "Az_8AzC", "9"}, {"Az_8AzS", "Az_8AzS", "9"}, {"Az_9AzC", "Az_9AzC", "9"}, {"Az_9AzS", "Az_9AzS", "9"}, {"El_2AzC", "El_2AzC", "6"}, {"El_2AzS", "El_2AzS", "6"}, {"El_2AzC_s", "El_2AzC_s", "6"}, {"El_2AzS_s", "El_2AzS_s", "6"}, {"El_4AzC", "El_4AzC", "6"}, {"El_4AzS", "El_4AzS", "6"}, {"El_6AzC", "El_6AzC", "6"}, {"El_6AzS", "El_6AzS", "6"}, {"El_8AzC", "El_8AzC", "9"}, {"El_8AzS", "El_8AzS", "9"}, {"El_ElS", "El_ElS", "6"}, {"El_ElC", "El_ElC", "6"},
			{"El_ElS_s", "El_ElS_s", "6"}, {"El_ElC_s", "El_ElC_s", "6"}, {"b_plus", "B+", "6"}, {"a_plus", "A+", "6"}, {"d_plus", "D+", "6"}, {"b_minus", "B-", "6"}, {"a_minus", "A-", "6"}, {"c_minus", "C-", "6"}, {"d_minus", "D-", "6"}, {"Tc", "Tc", "6"}
		};

        /// <summary>
        /// Holds the configuration object from the latest controller reply; null until the first
        /// reply arrives. Zero, Import, Save and the list all use this same instance.
        /// </summary>
        private CfgCompensation _compensationModel;

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Stays hidden from construction until LoadViewWithConfig has filled it once, so an empty
		/// grid is never shown.
		/// </summary>
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.Button buttonZero;
		private System.Windows.Forms.Button buttonImport;
		private System.Windows.Forms.Button buttonSave;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;


		//
		// Summary:
		//     Constructor expects an instance of an ISession object
		//
		// Parameters:
		//   session:
		//     Object to enable formal inheritance
		//
		public ScannerLoader(ISession session)
			: base()
		{
			// Session is assigned before the widgets are built, so anything set up in
			// InitializeComponent can already see it.
			Session = session;
			InitializeComponent();

			// Hidden until a configuration has been received and drawn.
			listView1.Visible = false;
		}

		//
		// Summary:
		//    This method needs to be overridden to return an implemented embedded 
		//    resource manager otherwise it will look in the base class
		public override System.Resources.ResourceManager GetResources()
		{
			// this returns the embedded resource manager for the UI6 project
			return new System.Resources.ResourceManager("AlbeNex.LR.UI6.Properties.Resources", typeof(ClrUI).Assembly);
		}

		//
		// Summary:
		//     Provide a method to attach events
		//
		protected override void OnControllerConnect()
		{
			base.OnControllerConnect();

			// The handler is attached before the request below, so a reply that arrives quickly
			// still reaches this form.
			_controller.OnConfiguration += new EventHandler<ClrEventArgsTxn<ITxnClrConfiguration>>(this._controller_OnConfiguration);
			// Request the Compensation Parameters
			_controller.GetConfig(ConfigType.Compensation, true);
		}

		/// <summary>
		/// Receives every configuration reply, including replies that are not compensation data;
		/// those others are ignored.
		/// </summary>
		private void _controller_OnConfiguration(object sender, ClrEventArgsTxn<ITxnClrConfiguration> e)
		{
			//this event is called on a separate thread. need to update the UI from the main thread.
			//some of the functions reference the UI and we get a cross-thread error if this is not done
			if (this.InvokeRequired)
			{
				// Re-posts the same call with the same arguments to the UI thread and returns. The
				// second pass finds InvokeRequired false and does the real work.
				BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrConfiguration>>(this._controller_OnConfiguration), new object[] { sender, e });
				return;
			}

			if (e.Txn.ConfigData is CfgCompensation)
			{
				// Runs only for the first compensation reply this form receives.
				if (_compensationModel == null)
				{
					var config = e.Txn.ConfigData as CfgCompensation;
					_compensationModel = new CfgCompensation(config.FirmwareVersion);
					var mapper = new TMapper();
					mapper.Reset();
					mapper.ToCfgCompensation(_compensationModel);
				}
				// Whatever the block above produced, the field ends up pointing at the received
				// object itself, so later edits and Save act on that instance.
				_compensationModel = e.Txn.ConfigData as CfgCompensation;
				// Every compensation reply rebuilds the list, whether it came from the connect
				// request or from the Load button.
				LoadViewWithConfig();
			}
		}

		protected override void OnControllerDisconnect()
		{
			base.OnControllerDisconnect();

			// Removing through a new delegate works because delegates compare equal when they wrap
			// the same method on the same target, so the handler subscribed on connect is
			// detached.
			_controller.OnConfiguration -= new EventHandler<ClrEventArgsTxn<ITxnClrConfiguration>>(this._controller_OnConfiguration);
		}

		
		/// <summary>
		/// Passes the current model to ToCfgCompensation of a freshly reset mapper and redraws the
		/// list. It does nothing before the first configuration has arrived.
		/// </summary>
		private void buttonZero_Click(object sender, EventArgs e)
		{
			if (_compensationModel == null) return;
			var mapper = new TMapper();
			mapper.Reset();
			mapper.ToCfgCompensation(_compensationModel);
			
			LoadViewWithConfig();
		}

		/// <summary>
		/// Linear search of the key column. The first exact match returns that row's property name,
		/// and an unknown key returns an empty string. For example, "b_plus" gives "B+".
		/// </summary>
		private string RawToProperty(string rawString)
		{
			string result = "";
			for (int i = 0; i < s_strRawToProp.GetLength(0); i++)
			{
				if (s_strRawToProp[i, 0] == rawString)
				{
					result = s_strRawToProp[i, 1];
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Uses the same linear search as RawToProperty but reads the third column. An unknown key
		/// leaves result empty, so the answer is false. For example, "a1_a7" gives "9" and returns
		/// true, while "a1" gives "6" and returns false.
		/// </summary>
		private bool Is9HarmonicParameter(string rawString)
		{
			string result = "";
			for (int i = 0; i < s_strRawToProp.GetLength(0); i++)
			{
				if (s_strRawToProp[i, 0] == rawString)
				{
					result = s_strRawToProp[i, 2];
					break;
				}
			}
			return result.Equals("9");
		}

		/// <summary>
		/// Reads "key: value" lines from a chosen text file into the model, then redraws the list.
		/// Nothing happens if the dialog is cancelled.
		/// </summary>
		private void buttonImport_Click(object sender, EventArgs e)
		{
			StreamReader txtReader = null;

			try
			{
				if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
				{
					txtReader = new StreamReader(this.openFileDialog1.FileName);
					var mapper = new TMapper();
					mapper.Reset();
					// The model gets the same reset as the Zero button before any line is read, so
					// the import starts from that state and not from the values on screen.
					mapper.ToCfgCompensation(_compensationModel);
					// The text data must have the format as follows
					// 
					// a1:     0.0021
					// a2:    -0.0003
					// a3:     0.0009
					// ax:     0.0
					// ay:     0.0
					// d1:    -0.0007
					// d2:     0.00015
					//

					string textString = "";
					string[] words;
					int lineNum = 0;
					int paramNum = 0;
					// Ensures the firmware mismatch message appears at most once per import,
					// however many 9-harmonic values are non-zero.
					bool harmonicWarning = false;

					while ((textString = txtReader.ReadLine()) != null)
					{
						lineNum++;
						// Lines of zero or one character, such as empty lines, are skipped without
						// counting as errors.
						if (textString.Length < 2) continue;
						if (textString[1] == '*') break;
						// Spaces, tabs and colons all count as separators, so "a1:     0.0021"
						// gives ["a1", "0.0021"] and "a1 0.0021" gives the same.
						words = textString.Split(new char[] { ' ', '\t', ':' }, StringSplitOptions.RemoveEmptyEntries);
						// Only exact key/value pairs are accepted. A line such as "a1: 0.1 0.2"
						// (three words), or one made only of separators (zero words), falls to the
						// else branch.
						if (words.Length == 2)
						{
							// On firmware without 9-harmonic support, keys marked "9" are never
							// written. A zero value is skipped silently, while a non-zero value
							// also triggers the one-time warning.
							if (!_compensationModel.Is9HarmonicFirmware && Is9HarmonicParameter(words[0]))
							{
								// Double.Parse uses the current culture, and a value it cannot
								// read throws into the catch below, so lines after it are not
								// imported.
								if (!harmonicWarning && System.Math.Abs(Double.Parse(words[1])) > Double.Epsilon)
								{
									MessageBox.Show(this, Properties.Resources.HarmonicVersionError,
										Properties.Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Error);
									harmonicWarning = true;
								}
								continue;
							}
							// Keys with no row in the table are ignored without any message, and
							// the line is still treated as valid.
							if (RawToProperty(words[0]) != string.Empty)
							{
								// The value is handed over as the file's text. Converting it to
								// the property's type is left to the model's indexer.
								_compensationModel["Scanner Model", (RawToProperty(words[0]))] = words[1];
								paramNum++;
							}
						}
						else
						{
							// lineNum counts every line read, including skipped short lines, so
							// the number matches the line's position in the file.
							string csvmsg = string.Format("Line {0}, Invalid line format: '{1}'", lineNum, textString);
							MessageBox.Show(this, csvmsg);
							// The first badly formed line stops the import. Values from earlier
							// lines stay in the model.
							break;
						}
					}

					// Reached both when the loop ends normally and when it breaks on '*' or a bad
					// line, so the list always shows what was actually imported.
					LoadViewWithConfig();
				}
			}
			catch (Exception ex)
			{
				// File-open errors and number-format errors from Double.Parse land here. Values
				// from earlier lines are already in the model, and the list is refreshed to show them.
				MessageBox.Show(ex.Message);
				// The check guards the redraw, because LoadViewWithConfig reads model properties
				// directly.
				if (_compensationModel != null) LoadViewWithConfig();
			}
			finally
			{
				// Closing here releases the file even when parsing threw part way through.
				if (txtReader != null)	txtReader.Close();
			}
		}

		/// <summary>
		/// Sends the whole model, including any zeroed or imported values, to the controller in one
		/// call.
		/// </summary>
		private void buttonSave_Click(object sender, EventArgs e)
		{
			_controller.SetConfig(_compensationModel);
		}

		/// <summary>
		/// The reply comes back through _controller_OnConfiguration, which replaces the model with
		/// it and redraws the list. Any unsaved local edits are therefore lost.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			// Request the Compensation Parameters
			_controller.GetConfig(ConfigType.Compensation, false);  // don't load
		}

		/// <summary>
		/// Clears the list and adds one "name:" and value row per model property, in this fixed
		/// order. It reads the typed properties directly, so the model must not be null.
		/// </summary>
		private void LoadViewWithConfig()
		{
			listView1.Items.Clear();
			// Az_ and El_ terms come first, with the 7th to 9th harmonic rows listed beside the
			// others whatever the firmware.
			listView1.Items.Add("Az_AzC:").SubItems.Add(_compensationModel.Az_AzC.ToString());
			listView1.Items.Add("Az_AzS:").SubItems.Add(_compensationModel.Az_AzS.ToString());
			listView1.Items.Add("Az_AzC_s:").SubItems.Add(_compensationModel.Az_AzC_s.ToString());
			listView1.Items.Add("Az_AzS_s:").SubItems.Add(_compensationModel.Az_AzS_s.ToString());
			listView1.Items.Add("Az_2AzC:").SubItems.Add(_compensationModel.Az_2AzC.ToString());
			listView1.Items.Add("Az_2AzS:").SubItems.Add(_compensationModel.Az_2AzS.ToString());
			listView1.Items.Add("Az_3AzC:").SubItems.Add(_compensationModel.Az_3AzC.ToString());
			listView1.Items.Add("Az_3AzS:").SubItems.Add(_compensationModel.Az_3AzS.ToString());
			listView1.Items.Add("Az_4AzC:").SubItems.Add(_compensationModel.Az_4AzC.ToString());
			listView1.Items.Add("Az_4AzS:").SubItems.Add(_compensationModel.Az_4AzS.ToString());
			listView1.Items.Add("Az_5AzC:").SubItems.Add(_compensationModel.Az_5AzC.ToString());
			listView1.Items.Add("Az_5AzS:").SubItems.Add(_compensationModel.Az_5AzS.ToString());
			listView1.Items.Add("Az_6AzC:").SubItems.Add(_compensationModel.Az_6AzC.ToString());
			listView1.Items.Add("Az_6AzS:").SubItems.Add(_compensationModel.Az_6AzS.ToString());
			listView1.Items.Add("Az_7AzC:").SubItems.Add(_compensationModel.Az_7AzC.ToString());
			listView1.Items.Add("Az_7AzS:").SubItems.Add(_compensationModel.Az_7AzS.ToString());
			listView1.Items.Add("Az_8AzC:").SubItems.Add(_compensationModel.Az_8AzC.ToString());
			listView1.Items.Add("Az_8AzS:").SubItems.Add(_compensationModel.Az_8AzS.ToString());
			listView1.Items.Add("Az_9AzC:").SubItems.Add(_compensationModel.Az_9AzC.ToString());
			listView1.Items.Add("Az_9AzS:").SubItems.Add(_compensationModel.Az_9AzS.ToString());

			listView1.Items.Add("El_2AzC:").SubItems.Add(_compensationModel.El_2AzC.ToString());
			listView1.Items.Add("El_2AzS:").SubItems.Add(_compensationModel.El_2AzS.ToString());
			listView1.Items.Add("El_2AzC_s:").SubItems.Add(_compensationModel.El_2AzC_s.ToString());
			listView1.Items.Add("El_2AzS_s:").SubItems.Add(_compensationModel.El_2AzS_s.ToString());
			listView1.Items.Add("El_4AzC:").SubItems.Add(_compensationModel.El_4AzC.ToString());
			listView1.Items.Add("El_4AzS:").SubItems.Add(_compensationModel.El_4AzS.ToString());
			listView1.Items.Add("El_6AzC:").SubItems.Add(_compensationModel.El_6AzC.ToString());
			listView1.Items.Add("El_6AzS:").SubItems.Add(_compensationModel.El_6AzS.ToString());
			listView1.Items.Add("El_8AzC:").SubItems.Add(_compensationModel.El_8AzC.ToString());
			listView1.Items.Add("El_8AzS:").SubItems.Add(_compensationModel.El_8AzS.ToString());
			listView1.Items.Add("El_ElS:").SubItems.Add(_compensationModel.El_ElS.ToString());
			listView1.Items.Add("El_ElC:").SubItems.Add(_compensationModel.El_ElC.ToString());
			listView1.Items.Add("El_ElS_s:").SubItems.Add(_compensationModel.El_ElS_s.ToString());
			listView1.Items.Add("El_ElC_s:").SubItems.Add(_compensationModel.El_ElC_s.ToString());

			// These labels use underscore names, while the import table maps the matching file
			// keys to indexer names such as "A+" and "B-".
			listView1.Items.Add("a_plus:").SubItems.Add(_compensationModel.A_Plus.ToString());
			listView1.Items.Add("b_plus:").SubItems.Add(_compensationModel.B_Plus.ToString());
			listView1.Items.Add("d_plus:").SubItems.Add(_compensationModel.D_Plus.ToString());
			listView1.Items.Add("a_minus:").SubItems.Add(_compensationModel.A_Minus.ToString());
			listView1.Items.Add("b_minus:").SubItems.Add(_compensationModel.B_Minus.ToString());
			listView1.Items.Add("c_minus:").SubItems.Add(_compensationModel.C_Minus.ToString());
			listView1.Items.Add("d_minus:").SubItems.Add(_compensationModel.D_Minus.ToString());

			listView1.Items.Add("a1:").SubItems.Add(_compensationModel.A1.ToString());
			listView1.Items.Add("a1_s:").SubItems.Add(_compensationModel.A1_s.ToString());

			listView1.Items.Add("a1_a1:").SubItems.Add(_compensationModel.A1_A1.ToString());
			listView1.Items.Add("a1_b1:").SubItems.Add(_compensationModel.A1_B1.ToString());

			listView1.Items.Add("a1_a2:").SubItems.Add(_compensationModel.A1_A2.ToString());
			listView1.Items.Add("a1_b2:").SubItems.Add(_compensationModel.A1_B2.ToString());
			listView1.Items.Add("a1_a2_s:").SubItems.Add(_compensationModel.A1_A2_s.ToString());
			listView1.Items.Add("a1_b2_s:").SubItems.Add(_compensationModel.A1_B2_s.ToString());

			listView1.Items.Add("a1_a3:").SubItems.Add(_compensationModel.A1_A3.ToString());
			listView1.Items.Add("a1_b3:").SubItems.Add(_compensationModel.A1_B3.ToString());

			listView1.Items.Add("a1_a4:").SubItems.Add(_compensationModel.A1_A4.ToString());
			listView1.Items.Add("a1_b4:").SubItems.Add(_compensationModel.A1_B4.ToString());

			listView1.Items.Add("a1_a5:").SubItems.Add(_compensationModel.A1_A5.ToString());
			listView1.Items.Add("a1_b5:").SubItems.Add(_compensationModel.A1_B5.ToString());

			listView1.Items.Add("a1_a6:").SubItems.Add(_compensationModel.A1_A6.ToString());
			listView1.Items.Add("a1_b6:").SubItems.Add(_compensationModel.A1_B6.ToString());

			listView1.Items.Add("a1_a7:").SubItems.Add(_compensationModel.A1_A7.ToString());
			listView1.Items.Add("a1_b7:").SubItems.Add(_compensationModel.A1_B7.ToString());

			listView1.Items.Add("a1_a8:").SubItems.Add(_compensationModel.A1_A8.ToString());
			listView1.Items.Add("a1_b8:").SubItems.Add(_compensationModel.A1_B8.ToString());

			listView1.Items.Add("a1_a9:").SubItems.Add(_compensationModel.A1_A9.ToString());
			listView1.Items.Add("a1_b9:").SubItems.Add(_compensationModel.A1_B9.ToString());

			listView1.Items.Add("a2:").SubItems.Add(_compensationModel.A2.ToString());
			listView1.Items.Add("a2_s:").SubItems.Add(_compensationModel.A2_s.ToString());

			listView1.Items.Add("a2_a1:").SubItems.Add(_compensationModel.A2_A1.ToString());
			listView1.Items.Add("a2_b1:").SubItems.Add(_compensationModel.A2_B1.ToString());

			listView1.Items.Add("a2_a3:").SubItems.Add(_compensationModel.A2_A3.ToString());
			listView1.Items.Add("a2_b3:").SubItems.Add(_compensationModel.A2_B3.ToString());
			listView1.Items.Add("a2_a5:").SubItems.Add(_compensationModel.A2_A5.ToString());
			listView1.Items.Add("a2_b5:").SubItems.Add(_compensationModel.A2_B5.ToString());
			listView1.Items.Add("a2_a7:").SubItems.Add(_compensationModel.A2_A7.ToString());
			listView1.Items.Add("a2_b7:").SubItems.Add(_compensationModel.A2_B7.ToString());
			listView1.Items.Add("a2_a9:").SubItems.Add(_compensationModel.A2_A9.ToString());
			listView1.Items.Add("a2_b9:").SubItems.Add(_compensationModel.A2_B9.ToString());

			listView1.Items.Add("a3:").SubItems.Add(_compensationModel.A3.ToString());
			listView1.Items.Add("a3_s:").SubItems.Add(_compensationModel.A3_s.ToString());

			listView1.Items.Add("a3_a1:").SubItems.Add(_compensationModel.A3_A1.ToString());
			listView1.Items.Add("a3_b1:").SubItems.Add(_compensationModel.A3_B1.ToString());

			listView1.Items.Add("a3_a2:").SubItems.Add(_compensationModel.A3_A2.ToString());
			listView1.Items.Add("a3_b2:").SubItems.Add(_compensationModel.A3_B2.ToString());
			listView1.Items.Add("a3_a2_s:").SubItems.Add(_compensationModel.A3_A2_s.ToString());
			listView1.Items.Add("a3_b2_s:").SubItems.Add(_compensationModel.A3_B2_s.ToString());

			listView1.Items.Add("a3_a3:").SubItems.Add(_compensationModel.A3_A3.ToString());
			listView1.Items.Add("a3_b3:").SubItems.Add(_compensationModel.A3_B3.ToString());

			listView1.Items.Add("a3_a4:").SubItems.Add(_compensationModel.A3_A4.ToString());
			listView1.Items.Add("a3_b4:").SubItems.Add(_compensationModel.A3_B4.ToString());

			listView1.Items.Add("a3_a5:").SubItems.Add(_compensationModel.A3_A5.ToString());
			listView1.Items.Add("a3_b5:").SubItems.Add(_compensationModel.A3_B5.ToString());

			listView1.Items.Add("a3_a6:").SubItems.Add(_compensationModel.A3_A6.ToString());
			listView1.Items.Add("a3_b6:").SubItems.Add(_compensationModel.A3_B6.ToString());

			listView1.Items.Add("a3_a7:").SubItems.Add(_compensationModel.A3_A7.ToString());
			listView1.Items.Add("a3_b7:").SubItems.Add(_compensationModel.A3_B7.ToString());

			listView1.Items.Add("a3_a8:").SubItems.Add(_compensationModel.A3_A8.ToString());
			listView1.Items.Add("a3_b8:").SubItems.Add(_compensationModel.A3_B8.ToString());

			listView1.Items.Add("a3_a9:").SubItems.Add(_compensationModel.A3_A9.ToString());
			listView1.Items.Add("a3_b9:").SubItems.Add(_compensationModel.A3_B9.ToString());

			// Single-term parameters follow the harmonic groups, with Tc last.
			listView1.Items.Add("ax:").SubItems.Add(_compensationModel.Ax.ToString());
			listView1.Items.Add("ay:").SubItems.Add(_compensationModel.Ay.ToString());
			listView1.Items.Add("ax_s:").SubItems.Add(_compensationModel.Ax_s.ToString());
			listView1.Items.Add("ay_s:").SubItems.Add(_compensationModel.Ay_s.ToString());
			
			listView1.Items.Add("d1:").SubItems.Add(_compensationModel.D1.ToString());
			listView1.Items.Add("d2:").SubItems.Add(_compensationModel.D2.ToString());
			listView1.Items.Add("d2_s:").SubItems.Add(_compensationModel.D2_s.ToString());
			listView1.Items.Add("d2_a1:").SubItems.Add(_compensationModel.D2_A1.ToString());
			listView1.Items.Add("d2_b1:").SubItems.Add(_compensationModel.D2_B1.ToString());
			listView1.Items.Add("d2_a2:").SubItems.Add(_compensationModel.D2_A2.ToString());
			listView1.Items.Add("d2_b2:").SubItems.Add(_compensationModel.D2_B2.ToString());

			listView1.Items.Add("x0:").SubItems.Add(_compensationModel.X0.ToString());
			listView1.Items.Add("y0:").SubItems.Add(_compensationModel.Y0.ToString());
			listView1.Items.Add("Tc:").SubItems.Add(_compensationModel.Tc.ToString());
			
			// The first fill makes the list visible. Later calls rebuild it in place.
			listView1.Visible = true;
		}

		
		//
		// Summary:
		//     Initialize the UI widgets
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScannerLoader));
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.buttonZero = new System.Windows.Forms.Button();
            this.buttonImport = new System.Windows.Forms.Button();
            this.buttonSave = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listView1.GridLines = true;
            this.listView1.Location = new System.Drawing.Point(8, 11);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(344, 532);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Parameter";
            this.columnHeader1.Width = 160;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Value";
            this.columnHeader2.Width = 160;
            // 
            // buttonZero
            // 
            this.buttonZero.Location = new System.Drawing.Point(360, 25);
            this.buttonZero.Name = "buttonZero";
            this.buttonZero.Size = new System.Drawing.Size(115, 28);
            this.buttonZero.TabIndex = 1;
            this.buttonZero.Text = "Zero";
            this.buttonZero.UseVisualStyleBackColor = true;
            this.buttonZero.Click += new System.EventHandler(this.buttonZero_Click);
            // 
            // buttonImport
            // 
            this.buttonImport.Location = new System.Drawing.Point(360, 60);
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.Size = new System.Drawing.Size(115, 28);
            this.buttonImport.TabIndex = 2;
            this.buttonImport.Text = "Import";
            this.buttonImport.UseVisualStyleBackColor = true;
            this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
            // 
            // buttonSave
            // 
            this.buttonSave.Location = new System.Drawing.Point(360, 130);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(115, 28);
            this.buttonSave.TabIndex = 3;
            this.buttonSave.Text = "Save To Scanner";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(360, 165);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(115, 28);
            this.button1.TabIndex = 4;
            this.button1.Text = "Load From Scanner";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // ScannerLoader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(477, 540);
            this.ControlBox = true;
            this.Controls.Add(this.button1);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.buttonImport);
            this.Controls.Add(this.buttonZero);
            this.Controls.Add(this.listView1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(493, 579);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(493, 579);
            this.Name = "ScannerLoader";
            this.Text = "Import Scanner Model Parameters";
            this.ResumeLayout(false);

		}

		//
		// Dispose the UI widgets
		protected override void Dispose(bool disposing)
		{
			// The container is disposed only on an explicit Dispose call and only if one was
			// created. base.Dispose is then always called so the form's own controls are released.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
    }
}
