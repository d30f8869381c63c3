/*
 * Reads focus-constant measurements from a file, fits new constants from them, and shows the IR
 * result with colour-coded fit quality and two plots. The constructor must compute `_results`
 * before the Load handler runs, because Load reads the current IR and Red constants from the
 * LR2Host config and subtracts them from `_results` to fill the Current and Delta columns.
 * Pressing Apply queues a thread-pool job that writes both lasers' constants back to the config,
 * adjusted for temperature when enabled. The job then returns to the UI thread through BeginInvoke
 * into OnFinished, which sets `_applied`. That flag drives the close prompt, the Apply button and
 * the column labels.
 */
#region Using directives

using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;

using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.ToolkitUI6;
using AlbeNex.LR.ToolkitUI6.Lab_Tools;
using AlbeNex.LR.ToolkitUI6.Properties;
using AlbeNex.LR.UI;

using ConfigType = AlbeNex.LR.Core.ConfigType;

#endregion


namespace AlbeNex.LR.ToolkitUI10.Lab_Tools
{
    //=========================================================================
    // Found within the Focus Constants Calculation tool during an Alignment
    // this form contains the calculation results for each focus constant 
    // with respect to each laser. The form also plots the calculated points 
    // for each laser.
    //=========================================================================
    internal partial class FocusConstantsCalcResultsForm : CLRFormBase
    {
        /// <summary>
        /// Fit-quality limits: values at or below the limit colour the box green (128,255,128) and
        /// values above it colour it yellow (255,255,128).
        /// </summary>
        private const double c_IrRmsThreshold      = 125.0;  //RMS Threshold
        private const double c_IrAbsErrThreshold   = 200.0;  //Max Absolute Error Threshold

        //Flags to use configured laser combinations
        [Flags]
        enum LaserType
        {
            /// <summary>
            /// Each member is a distinct bit, so combinations can be OR-ed together under the Flags
            /// attribute.
            /// </summary>
            IR   = 0x0001,
            Red  = 0x0002,
        };


        /// <summary>
        /// Carries the worker's outcome to the UI thread; a null exception means the config write
        /// succeeded.
        /// </summary>
        private delegate void FinishedCallback( Exception ex );

        /// <summary>
        /// Index 0 holds the IR constants and index 1 the Red constants, matching how Load and the
        /// apply job read them.
        /// </summary>
        private FocusConstants[]                _results;
        /// <summary>
        /// Kept after the constructor because FillFocusConstantValues rebuilds the plot series from
        /// these measurements.
        /// </summary>
        private FocusConstantMeasurementList    _measurements;
        /// <summary>
        /// Same indexing as `_results`; both entries are set to null if Load cannot read or parse
        /// the current config.
        /// </summary>
        private FocusConstants[]                _existing = new FocusConstants[2];
        /// <summary>
        /// Per-coefficient difference, new minus current, with the same indexing and null rule as
        /// `_existing`.
        /// </summary>
        private FocusConstants[]                _delta    = new FocusConstants[2];
        /// <summary>
        /// Set only after a successful config write; it suppresses the close prompt, keeps Apply
        /// disabled and swaps the column labels.
        /// </summary>
        private bool                            _applied;

        /// <summary>
        /// Order is positional and matters: A, B, C, RMS, max abs error, fit-error chart,
        /// focus-table chart, as FillFocusConstantValues indexes them.
        /// </summary>
        private readonly Control[] _irValueCtrls;
        /// <summary>
        /// Three entries, so FillFocusConstantValues fills only A, B and C and skips the statistics
        /// and plots.
        /// </summary>
        private readonly Control[] _irExistingCtrls;
        private readonly Control[] _irDeltaCtrls;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="filename">Read the Focus Constant measurements from the specified file name.</param>
        public FocusConstantsCalcResultsForm(
            string filename
        )
        {
            //
            // Read the pre-existing measurements from the file.
            //
            this._measurements = new FocusConstantMeasurementList();
            this._measurements.Read( filename, false );

            //
            // Using the focus constant calculator, calculate the 
            // focus constants at this temperature.
            //
            this._results = this._measurements.CalculateConstants( true );


            // Must run before the control arrays below are built; otherwise those arrays would
            // hold null references.
            InitializeComponent();

            // Tab index 0 is Summary, so the legend only shows on the plots tab.
            pictureBoxLegendIR.Visible = tabControl1.SelectedIndex != 0;


            _irValueCtrls = new Control[] { txtIR_A, txtIR_B, txtIR_C, txtIR_RMS, txtIR_AbsMaxErr, chartIRFitError, chartIRFocusTable, };
            _irExistingCtrls = new Control[] { txtIR_ExistA, txtIR_ExistB, txtIR_ExistC, };
            _irDeltaCtrls = new Control[] { txtIR_DeltaA, txtIR_DeltaB, txtIR_DeltaC, };

            // Only the IR result is displayed here; the Red result at index 1 is used only for
            // deltas and when applying.
            FillFocusConstantValues( _results[ 0 ], _irValueCtrls );

            // For example, an RMS of 130 exceeds 125 and turns the box yellow, while 125 exactly
            // stays green.
            if( _results[ 0 ].RMS <= c_IrRmsThreshold )
            {
                txtIR_RMS.BackColor = System.Drawing.Color.FromArgb( 255, 128, 255, 128 );
            }
            else
            {
                txtIR_RMS.BackColor = System.Drawing.Color.FromArgb( 255, 255, 255, 128 );
            }

            // Same colouring rule, using the 200 limit on the largest absolute fit error.
            if( _results[ 0 ].MaxAbsErr <= c_IrAbsErrThreshold )
            {
                txtIR_AbsMaxErr.BackColor = System.Drawing.Color.FromArgb( 255, 128, 255, 128 );
            }
            else
            {
                txtIR_AbsMaxErr.BackColor = System.Drawing.Color.FromArgb( 255, 255, 255, 128 );
            }
        }


        public override ResourceManager GetResources()
        {
            // Loads the ToolkitUI6 resource table from the assembly that contains
            // SignalProcessingFormMV300.
            return new ResourceManager( "AlbeNex.LR.ToolkitUI6.Properties.Resources", typeof( SignalProcessingFormMV300 ).Assembly );
        }


        public string GetLocalStr( string strID )
        {
            return ToolkitUI6.Localizer.GetLocalStr( strID );
        }


        /// <summary>
        /// Fills controls by position from a FocusConstants value. A null value returns early and
        /// leaves the controls unchanged, as happens after a failed Load. Arrays longer than five
        /// are expected to carry both charts at positions 5 and 6.
        /// </summary>
        private void FillFocusConstantValues( FocusConstants constants, Control[] txts )
        {
            if( constants == null )
            {
                return;
            }

            txts[0].Text = string.Format( "{0:F6}", constants.A );
            txts[1].Text = string.Format( "{0:F6}", constants.B );
            txts[2].Text = string.Format( "{0:F6}", constants.C );

            if( txts.Length > 3 )
            {
                txts[3].Text = string.Format( "{0:F6}", constants.RMS );
            }

            if( txts.Length > 4 )
            {
                txts[4].Text = string.Format( "{0:F6}", constants.MaxAbsErr );
            }

            if( txts.Length > 5 )
            {
                // One point per measurement for range (x), calculated position (y), measured stage
                // (z) and error (e).
                float[ ] x = new float[ _measurements.Count ];
                float[ ] y = new float[ _measurements.Count ];
                float[ ] z = new float[ _measurements.Count ];
                float[ ] e = new float[ _measurements.Count ];

                for( int i = 0; i < _measurements.Count; i++ )
                {
                    x[ i ] = (float) _measurements[ i ].Range;
                    float temp = x[ i ] + (float) constants.B;

                    // Prevents division by zero when the range equals -B; for example, with B =
                    // -50 and a range of 50 the divisor becomes 1.
                    if( temp == 0 )
                    {
                        temp = 1;
                    }

                    // Model A/(range+B)+C; for example, A=1000, B=10, C=5 and range 90 give
                    // 1000/100+5 = 15.
                    y[ i ] = ((float) constants.A / temp) + (float) constants.C;
                    // Uses the IR stage reading when the IR fit-error chart was passed in, and
                    // otherwise the Red stage reading.
                    z[ i ] = (txts[ 5 ] == chartIRFitError) ? _measurements[ i ].IRStage : _measurements[ i ].RedStage;
                    // Measured minus calculated; a measured 17 against a calculated 15 gives an
                    // error of 2.
                    e[ i ] = z[ i ] - y[ i ];
                }

                ( (ChartCtrl) txts[ 5 ] ).SetXYData( x, e, true );
                ( (ChartCtrl) txts[ 6 ] ).ResetChart( 2 );
                ( (ChartCtrl) txts[ 6 ] ).SetXYData( x, y, true );
                ( (ChartCtrl) txts[ 6 ] ).SetXYData( x, z, true );
                // Legend names follow the order in which the series were added to the focus-table
                // chart: calculated first, then measured.
                pictureBoxLegendIR.Image = ( (ChartCtrl) txts[ 6 ] ).GenerateLegendBitmap( new string[ ] { "Calculated", "Measured", } );
            }
        }


        //=================================================================
        // Button Clicked
        //=================================================================
        private void btnClose_Click( object sender, EventArgs e )
        {
            // The prompt appears only if nothing was applied; answering No keeps the dialog open.
            if( _applied == false && MessageBox.Show( Resources.NewFocusConstantsNotAppliedToRedOrIR, Resources.ConfirmClose, MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.No )
            {
                return;
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnApplyIR_Click( object sender, EventArgs e )
        {
            ApplyFocusConstants();
        }

        private void ApplyFocusConstants()
        {
            // If the job cannot be queued, the UI is left unchanged. Otherwise Apply and Close are
            // disabled and Cancel is shown until OnFinished runs.
            if( !ThreadPool.QueueUserWorkItem( new WaitCallback( ThreadApplyFocusConstants ) ) )
            {
                MessageBox.Show( Resources.ApplyFocusConstants_CantScheduleClrWork, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error );
            }
            else
            {
                this.Cursor        = Cursors.AppStarting;
                btnApplyIR.Enabled = false;
                btnClose.Enabled   = false;
                btnCancel.Visible  = true;
                btnCancel.Enabled  = true;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, so it touches no controls directly and hands its result
        /// back only through BeginInvoke.
        /// </summary>
        private void ThreadApplyFocusConstants( object state )
        {
            // If the cast yields null, the GetConfig call below throws inside the try block and is
            // reported as a failed apply.
            ISynchronousCallWrapperInternal wrapper = Controller.SynchronousCallWrapper as ISynchronousCallWrapperInternal;
            Exception ex = null;

            try
            {
                ICfgGeneric config = wrapper.GetConfig( ConfigType.LR2Host );

                // Slope adjustment is used only when the flag reads "true" in any letter case and
                // all seven numbers parse with the invariant culture. If any check fails, the
                // unadjusted constants are written instead.
                if( 
                    config.HasEntry( "Focus", "EnableFocusConstantSlopes" ) &&
                    config[ "Focus", "EnableFocusConstantSlopes" ].ToLower() == "true" &&
                    double.TryParse( config[ "Focus", "FocusConstantCalTemp" ], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double referenceTemp ) &&
                    double.TryParse( config[ "Focus", "IrFocusConstSlope1" ], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double irSlope1 ) &&
                    double.TryParse( config[ "Focus", "IrFocusConstSlope2" ], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double irSlope2 ) &&
                    double.TryParse( config[ "Focus", "IrFocusConstSlope3" ], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double irSlope3 ) &&
                    double.TryParse( config[ "Focus", "RedFocusConstSlope1" ], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double redSlope1 ) &&
                    double.TryParse( config[ "Focus", "RedFocusConstSlope2" ], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double redSlope2 ) &&
                    double.TryParse( config[ "Focus", "RedFocusConstSlope3" ], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double redSlope3 )
                )
                {
                    ITxnClrEnvironment comm = wrapper.GetEnvironment();

                    // For example, a reference of 25 and a head temperature of 30 give -5; with a
                    // slope of 0.01, A is shifted by -0.05.
                    double tempDelta = referenceTemp - comm.TemperatureHead;

                    // Written with F6 in the invariant culture so Load's invariant double.Parse
                    // can read the values back.
                    config[ "Focus", "IrFocusConst1" ]  = (_results[ 0 ].A + tempDelta * irSlope1).ToString( "F6", CultureInfo.InvariantCulture );
                    config[ "Focus", "IrFocusConst2" ]  = (_results[ 0 ].B + tempDelta * irSlope2).ToString( "F6", CultureInfo.InvariantCulture );
                    config[ "Focus", "IrFocusConst3" ]  = (_results[ 0 ].C + tempDelta * irSlope3).ToString( "F6", CultureInfo.InvariantCulture );
                    config[ "Focus", "RedFocusConst1" ] = (_results[ 1 ].A + tempDelta * redSlope1).ToString( "F6", CultureInfo.InvariantCulture );
                    config[ "Focus", "RedFocusConst2" ] = (_results[ 1 ].B + tempDelta * redSlope2).ToString( "F6", CultureInfo.InvariantCulture );
                    config[ "Focus", "RedFocusConst3" ] = (_results[ 1 ].C + tempDelta * redSlope3).ToString( "F6", CultureInfo.InvariantCulture );
                }
                else
                {
                    config[ "Focus", "IrFocusConst1" ]  = _results[ 0 ].A.ToString( "F6", CultureInfo.InvariantCulture );
                    config[ "Focus", "IrFocusConst2" ]  = _results[ 0 ].B.ToString( "F6", CultureInfo.InvariantCulture );
                    config[ "Focus", "IrFocusConst3" ]  = _results[ 0 ].C.ToString( "F6", CultureInfo.InvariantCulture );
                    config[ "Focus", "RedFocusConst1" ] = _results[ 1 ].A.ToString( "F6", CultureInfo.InvariantCulture );
                    config[ "Focus", "RedFocusConst2" ] = _results[ 1 ].B.ToString( "F6", CultureInfo.InvariantCulture );
                    config[ "Focus", "RedFocusConst3" ] = _results[ 1 ].C.ToString( "F6", CultureInfo.InvariantCulture );
                }
                // Nothing reaches the controller until this call, which sends the whole modified
                // config.
                wrapper.SetConfig( config );
            }
            catch( Exception _ex )
            {
                // Pass the exception back to the dialog for reporting to the user.
                MError.Dismiss( "Passing set config error back to dialog", _ex );
                // Captured rather than rethrown so OnFinished can show the failure on the UI
                // thread.
                ex = _ex;
            }

            // Queued on both success and failure, so the dialog's buttons and cursor are always
            // restored.
            this.BeginInvoke( new FinishedCallback( OnFinished ), new object[] { ex } );
        }

        /// <summary>
        /// Restores Close and hides Cancel whatever the outcome. Only a null exception marks the
        /// constants as applied.
        /// </summary>
        private void OnFinished( Exception ex )
        {
            this.Cursor        = Cursors.Default;
            btnClose.Enabled   = true;
            btnCancel.Visible  = false;
            if( ex == null )
            {
                this._applied = true;
                MessageBox.Show( Resources.SuccessfullyAppliedFocusConstants, Resources.Success, MessageBoxButtons.OK, MessageBoxIcon.Information );
            }
            else
            {
                MessageBox.Show( Resources.FailureApplyingFocusConstants + "\n\n" + MError.GetFullMessage( ex ), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Information );
            }

            // After a success Apply stays disabled; after a failure it is re-enabled for a retry.
            btnApplyIR.Enabled = !_applied;

            // Only the labels change after a success; the text boxes still show the values read at
            // load time.
            lblIRNew.Text      = ( _applied ) ? Resources.Current  : Resources.New;
            lblIRExisting.Text = ( _applied ) ? Resources.Previous : Resources.Current;
        }

        private void btnCancel_Click( object sender, EventArgs e )
        {
            // Disabled after one press so StopAll is requested once; ApplyFocusConstants
            // re-enables it for the next apply.
            btnCancel.Enabled = false;
            _controller.StopAll();
        }

        /// <summary>
        /// Any missing or unparsable config entry sends control to the catch block, which leaves
        /// the Current and Delta boxes blank.
        /// </summary>
        private void FocusConstantsCalcResultsForm_Load( object sender, EventArgs e )
        {
            ISynchronousCallWrapperInternal wrapper = Controller.SynchronousCallWrapper as ISynchronousCallWrapperInternal;

            try
            {
                ICfgGeneric config = wrapper.GetConfig( ConfigType.LR2Host );

                this._existing[ 0 ] = new FocusConstants( double.Parse( config[ "Focus", "IrFocusConst1" ], CultureInfo.InvariantCulture ), double.Parse( config[ "Focus", "IrFocusConst2" ], CultureInfo.InvariantCulture ), double.Parse( config[ "Focus", "IrFocusConst3" ], CultureInfo.InvariantCulture ) );
                this._existing[ 1 ] = new FocusConstants( double.Parse( config[ "Focus", "RedFocusConst1" ], CultureInfo.InvariantCulture ), double.Parse( config[ "Focus", "RedFocusConst2" ], CultureInfo.InvariantCulture ), double.Parse( config[ "Focus", "RedFocusConst3" ], CultureInfo.InvariantCulture ) );

                // For example, a new A of 1.5 against a current A of 1.2 gives a delta of 0.3.
                for( int index = 0; index < 2; index++ )
                {
                    this._delta[ index ] = new FocusConstants( this._results[ index ].A - this._existing[ index ].A, this._results[ index ].B - this._existing[ index ].B, this._results[ index ].C - this._existing[ index ].C );
                }
            }
            catch( Exception ex )
            {
                this._existing[ 0 ] = this._existing[ 1 ] = this._delta[ 0 ] = this._delta[ 1 ] = null;
                MError.Dismiss( "Could not retrieve existing focus constants.", ex );
            }

            // Only the IR entries are displayed; the Red existing and delta values are computed
            // but not shown.
            FillFocusConstantValues( this._existing[ 0 ], _irExistingCtrls );
            FillFocusConstantValues( this._delta[ 0 ], _irDeltaCtrls );
        }

        private void tabControl1_SelectedIndexChanged( object sender, EventArgs e )
        {
            // Keeps the legend visible on any tab other than Summary, matching the constructor's
            // initial rule.
            pictureBoxLegendIR.Visible = tabControl1.SelectedIndex != 0;
        }
    }
}
