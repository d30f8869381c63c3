/*
 * Lets the user pick a target type, start a measurement on the controller and see the result,
 * elapsed time and count in the text boxes. On Shown it subscribes to the controller's result
 * events; for ExpertService users it also creates the hole target and the relative MCM action, and
 * for other users it removes their list entries. It then asks for a position, which fills _rg, _az
 * and _el; these seed Sphere Fit, Enhanced Surface and Hole. A Measure click dispatches on the
 * selected list text. Results may arrive off the UI thread, so each handler re-posts itself with
 * BeginInvoke before the Update methods write the boxes and, for some types, append a log line.
 * FormClosed removes every subscription made in Shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Controller.DiscoverableTargets;
using AlbeNex.LR.Core;
using AlbeNex.LR.FileTransfer;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.ToolkitUI6
{
    internal partial class TargetMeasurementForm : CLRFormBase
    {
        #region Data Members

        /// <summary>
        /// Each Measure click resets _timeMeasStart, and the Update methods set _timeMeasEnd. The
        /// shown time is end minus start in milliseconds, so a result that arrives before any click
        /// is timed from when the form was created.
        /// </summary>
        private DateTime _timeMeasStart = DateTime.Now;
        private DateTime _timeMeasEnd = DateTime.Now;
        /// <summary>
        /// Null when the controller is not an IClrControllerMV300. It gates Sphere Fit, the PVI
        /// overload that takes a quality filter, and the subscription to OnMeasuredSphereFit.
        /// </summary>
        private IClrControllerMV300 _controllerMV300;
        /// <summary>
        /// _rg, _az and _el hold the last position from UpdateTxnClrPosition in the controller's
        /// own units, not user units, because they are passed straight back into measure calls.
        /// They stay 0 until the first position arrives.
        /// </summary>
        private double _rg = 0.0;
        private double _az = 0.0;
        private double _el = 0.0;
        /// <summary>
        /// Counts results shown with updateLogAndCount true since the last Measure click, which
        /// resets it to 0.
        /// </summary>
        private int _measurementCount = 0;
        /// <summary>
        /// Holds the return of the last Tooling Ball or Sphere Fit request; it is -1 before one is
        /// made. Handlers compare it with an incoming TransID so that the full-ball warning and the
        /// follow-up position request apply only to this form's own request.
        /// </summary>
        private int _transID = -1;
        /// <summary>
        /// Created in Shown only for ExpertService users and null otherwise. In that case the
        /// "Hole" and "Relative MCM" entries are removed, so the Measure cases that use these
        /// fields can't be reached with null.
        /// </summary>
        private HoleTarget _holeTarget;
        /// <summary>
        /// _holeCenter, _holeNormal, _holeRadius and _holeQuality are written by hole progress
        /// events. Center and normal are cleared before each Hole measure, so the finished handler
        /// can tell whether a circle arrived.
        /// </summary>
        private AsiPoint3D _holeCenter;
        private AsiVector3D _holeNormal;
        private double _holeRadius;
        private double _holeQuality;
        private IRelativeMCMCalibrationAction _rMCMA;

        #endregion //Data Members

        #region Construction/Destructions

        /// <summary>
        /// Initializes a new instance of the <see cref="TargetMeasurementForm"/> class.
        /// </summary>
        /// <param name="ui">The UI.</param>
        public TargetMeasurementForm(IClrUIInternal ui)
        {
            // Must run first: it creates listBoxTargets and the other controls used below.
            InitializeComponent();

            // Selects "Tooling Ball" so that SelectedItem, read with ToString in both click
            // handlers, has a value from the start.
            listBoxTargets.SelectedIndex = 0;
            // Only UI is stored here; the controller is not touched until the form is shown.
            UI = ui;
        }

        #endregion //Construction/Destructions

        #region Events

        /// <summary>
        /// Handles the Shown event of the TargetMeasurementForm control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        // Shown, not Load: under Mono, Load runs before the form records its UI thread, so replies would be handled off it.
        private void TargetMeasurementForm_Shown(object sender, EventArgs e)
        {
            // The as-cast leaves the field null for controllers of any other type, and later code
            // checks for that instead of failing.
            _controllerMV300 = UI.Controller as IClrControllerMV300;
            if (UI.Controller.Session.CurrentUserLevel == UserLevel.ExpertService)
            {
                // This action and the hole target are created and subscribed once per showing of
                // the form; FormClosed removes the same handlers.
                _rMCMA = UI.Controller.ActionFactory.Create("RelativeMCMCalibrationAction") as IRelativeMCMCalibrationAction;
                _rMCMA.OnActionProgress += new EventHandler<ActionDataEventArgs>(_rMCMA_OnActionProgress);
                _rMCMA.OnActionComplete += new EventHandler<ActionDataEventArgs>(_rMCMA_OnActionComplete);

                _holeTarget = new HoleTarget();
                _holeTarget.OnTargetFinished += new EventHandler<TargetOutputGeometry>(_holeTarget_OnTargetFinished);
                _holeTarget.OnTargetProgress += new EventHandler<TargetOutputGeometry>(_holeTarget_OnTargetProgress);
            }
            else
            {
                // Items are removed by their display text, so these strings must match the
                // designer's item list exactly.
                listBoxTargets.Items.Remove("Hole");
                listBoxTargets.Items.Remove("Relative MCM");
            }

            // Each subscription here has a matching removal in FormClosed; a new event added here
            // needs one there too.
            UI.Controller.OnPosition += OnPosition;
            UI.Controller.OnMeasuredSurface += OnMeasuredSurface;
            UI.Controller.OnMeasuredToolingBall += OnMeasuredToolingBall;
            UI.Controller.OnMeasuredTrihedral += OnMeasuredTrihedral;
            UI.Controller.OnMeasuredPVI += OnMeasuredPVI;
            UI.Controller.OnMeasuredReferenceArm += OnMeasuredReferenceArm;
            UI.Controller.OnMeasuredMirror += OnMeasuredMirror;
            UI.Controller.OnMeasuredRetroreflector += OnMeasuredRetroreflector;
            if (_controllerMV300 != null)
                _controllerMV300.OnMeasuredSphereFit += OnMeasuredSphereFit;

            // Requests an initial position so the boxes and the seed values are filled before the
            // first measurement. OnPosition handles the GET_POSITION code along with the tracking
            // codes.
            UI.Controller.GetPosition();
        }

        void _rMCMA_OnActionComplete(object sender, ActionDataEventArgs e)
        {
            // The event may be raised on a controller thread. BeginInvoke posts the same handler
            // with the same arguments to the UI thread and returns, and on the second pass
            // InvokeRequired is false. Every handler below uses this pattern.
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<ActionDataEventArgs>(_rMCMA_OnActionComplete), new object[] { sender, e });
                return;
            }

            // Only a notice is shown; nothing is read from the action's event data.
            MessageBox.Show(this, "Relative MCM Complete", "Complete", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        void _rMCMA_OnActionProgress(object sender, ActionDataEventArgs e)
        {
            //EMPTY
        }


        /// <summary>
        /// Handles the Closed event of the TargetMeasurementForm control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void TargetMeasurementForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Null for non-expert users, because Shown created neither object for them.
            if (_holeTarget != null)
            {
                // Removing with a new delegate instance works because delegates compare equal by
                // target and method.
                _holeTarget.OnTargetFinished -= new EventHandler<TargetOutputGeometry>(_holeTarget_OnTargetFinished);
                _holeTarget.OnTargetProgress -= new EventHandler<TargetOutputGeometry>(_holeTarget_OnTargetProgress);
            }
            if (_rMCMA != null)
            {
                _rMCMA.OnActionProgress -= new EventHandler<ActionDataEventArgs>(_rMCMA_OnActionProgress);
                _rMCMA.OnActionComplete -= new EventHandler<ActionDataEventArgs>(_rMCMA_OnActionComplete);
            }

            // Without these removals, the controller would keep referencing the closed form and
            // keep calling handlers that write to disposed controls.
            UI.Controller.OnPosition -= OnPosition;
            UI.Controller.OnMeasuredSurface -= OnMeasuredSurface;
            UI.Controller.OnMeasuredToolingBall -= OnMeasuredToolingBall;
            UI.Controller.OnMeasuredTrihedral -= OnMeasuredTrihedral;
            UI.Controller.OnMeasuredPVI -= OnMeasuredPVI;
            UI.Controller.OnMeasuredReferenceArm -= OnMeasuredReferenceArm;
            UI.Controller.OnMeasuredMirror -= OnMeasuredMirror;
            UI.Controller.OnMeasuredRetroreflector -= OnMeasuredRetroreflector;
            if (_controllerMV300 != null)
                _controllerMV300.OnMeasuredSphereFit -= OnMeasuredSphereFit;
        }

        /// <summary>
        /// Handles the OnMeasuredMirror event of the UI.Controller control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="AlbeNex.LR.Controller.ClrEventArgsTxn&ltAlbeNex.LR.Comm.ITxnClrMeasure&gt;"/> instance containing the event data.</param>
        void OnMeasuredMirror(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(OnMeasuredMirror), new object[] { sender, e });
                return;
            }

            // Failed results are ignored, so the boxes keep their earlier values.
            if (e.Success)
            {
                // false: mirror results update the display and time only, not the count or the log
                // file.
                UpdateTxnClrMeasure(e, false);
            }
        }

        /// <summary>
        /// Handles the OnMeasuredReferenceArm event of the UI.Controller control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="AlbeNex.LR.Controller.ClrEventArgsTxn&ltAlbeNex.LR.Comm.ITxnClrMeasure&gt;"/> instance containing the event data.</param>
        void OnMeasuredReferenceArm(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(OnMeasuredReferenceArm), new object[] { sender, e });
                return;
            }

            if (e.Success)
            {
                UpdateTxnClrMeasure(e, false);
            }
        }

        /// <summary>
        /// Handles the OnMeasuredPVI event of the UI.Controller control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="AlbeNex.LR.Controller.ClrEventArgsTxn&ltAlbeNex.LR.Comm.ITxnClrMeasure&gt;"/> instance containing the event data.</param>
        private void OnMeasuredPVI(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(OnMeasuredPVI), new object[] { sender, e });
                return;
            }

            // This handler keys on Code == Discrepancy rather than Success, so PVI replies with
            // any other code are not displayed.
            if (e.Code == ClrCode.Discrepancy)
            {
                UpdateTxnClrMeasure(e, false);
            }
        }

        /// <summary>
        /// Handles the OnMeasuredTrihedral event of the UI.Controller control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="AlbeNex.LR.Controller.ClrEventArgsTxn&ltAlbeNex.LR.Comm.ITxnClrMeasureTrihedral&gt;"/> instance containing the event data.</param>
        private void OnMeasuredTrihedral(object sender, ClrEventArgsTxn<ITxnClrMeasureTrihedral> e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrMeasureTrihedral>>(OnMeasuredTrihedral), new object[] { sender, e });
                return;
            }

            if (e.Success)
            {
                UpdateTxnClrMeasureTrihedral(e);
            }
        }

        /// <summary>
        /// Handles the OnMeasuredToolingBall event of the UI.Controller control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="AlbeNex.LR.Controller.ClrEventArgsTxn&ltAlbeNex.LR.Comm.ITxnClrMeasure&gt;"/> instance containing the event data.</param>
        private void OnMeasuredToolingBall(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(OnMeasuredToolingBall), new object[] { sender, e });
                return;
            }

            if (e.Success)
            {
                // true: surface-type results add to the count and append a line to measure.txt.
                UpdateTxnClrMeasure(e, true);

                // The warning fires only for the reply to this form's own Tooling Ball request;
                // results with other transaction IDs update the display without it.
                if (_transID == e.TransID && UI.Controller.Session.IsFullBallFlagEnabled == true)
                {
                    MessageBox.Show(this, Properties.Resources.FullBallFlagEnableWarning, Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Handles the OnMeasuredSurface event of the UI.Controller control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ClrEventArgsTxn&lt;ITxnClrMeasure&gt;"/> instance containing the event data.</param>
        private void OnMeasuredSurface(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(OnMeasuredSurface), new object[] { sender, e });
                return;
            }

            if (e.Success)
            {
                UpdateTxnClrMeasure(e, true);
            }
        }

        private void OnMeasuredRetroreflector(object sender, ClrEventArgsTxn<ITxnClrMeasureRetroReflector> e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrMeasureRetroReflector>>(OnMeasuredRetroreflector), new object[] { sender, e });
                return;
            }

            if (e.Success)
            {
                // The retroreflector transaction is reused through the generic updater only if it
                // also implements ITxnClrMeasure; otherwise the result is dropped without any
                // message.
                var itxn = e.Txn as ITxnClrMeasure;
                if (itxn != null)
                {
                    // The new event args wrap only the transaction, which is all
                    // UpdateTxnClrMeasure reads.
                    var cea = new ClrEventArgsTxn<ITxnClrMeasure>(itxn);
                    UpdateTxnClrMeasure(cea, true);
                }
            }
        }

        /// <summary>
        /// Handles the OnMeasuredSphereFit event of the UI.Controller control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="AlbeNex.LR.Controller.ClrEventArgsTxn&ltAlbeNex.LR.Comm.ITxnClrMeasureSphereFit&gt;"/> instance containing the event data.</param>
        private void OnMeasuredSphereFit(object sender, ClrEventArgsTxn<ITxnClrMeasureSphereFit> e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrMeasureSphereFit>>(OnMeasuredSphereFit), new object[] { sender, e });
                return;
            }

            // Unlike the other measurement handlers, this one has no Success or Code check, so
            // every sphere fit reply updates the display.
            UpdateTxnClrMeasureSphereFit(e);
        }

        /// <summary>
        /// Handles the OnPosition event of the UI.Controller control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="AlbeNex.LR.Controller.ClrEventArgsTxn&ltAlbeNex.LR.Comm.ITxnClrPosition&gt;"/> instance containing the event data.</param>
        private void OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(OnPosition), new object[] { sender, e });
                return;
            }

            // Only the listed codes update the display and the seed position, including Moving and
            // OutOfRange; any other code is ignored.
            switch (e.Code)
            {
                case ClrCode.Tracking:
                case ClrCode.Confusion:
                case ClrCode.NullData:
                case ClrCode.Moving:
                case ClrCode.OutOfRange:
                case ClrCode.Stationary:
                case ClrCode.GET_POSITION:
                    {
                        UpdateTxnClrPosition(e);
                        break;
                    }
            }
        }

        /// <summary>
        /// Handles the Click event of the buttonCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Stops controller work before closing; Close then raises FormClosed, which
            // unsubscribes.
            UI.Controller.StopAll();
            Close();
        }

        /// <summary>
        /// Handles the Click event of the buttonStop control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void buttonStop_Click(object sender, EventArgs e)
        {
            // Stops without closing; subscriptions stay active, so late results are still shown.
            UI.Controller.StopAll();
        }

        /// <summary>
        /// Handles the Click event of the buttonMeasure control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void buttonMeasure_Click(object sender, EventArgs e)
        {
            // Marks the start for the elapsed time shown by the Update methods.
            _timeMeasStart = DateTime.Now;
            DisplayFormat pf = UI.Controller.Session.Prefs.DisplayFormat;
            _measurementCount = 0;
            // Cases that do not assign result keep this code: Sphere Fit without an MV300
            // controller and unknown items. The error box below appears only
            // when result is negative.
            int result = (int)ClrError.TargetTypeNotSupported;

            // The dispatch is on display text, so these labels must match the designer items; a
            // renamed item falls to the default case and keeps the unsupported code.
            switch (listBoxTargets.SelectedItem.ToString())
            {
                case "Surface":
                    {
                        result = UI.Controller.MeasureSurface();
                        break;
                    }
                case "Tooling Ball":
                    {
                        // The returned ID is kept so that OnMeasuredToolingBall can recognise its
                        // own reply.
                        _transID = UI.Controller.MeasureToolingBall(UI.Controller.Session.Prefs.DefaultToolingBallRadius);
                        result = _transID;
                        break;
                    }
                case "Sphere Fit":
                    {
                        if (_controllerMV300 != null)
                        {
                            // Seeds the fit with the last known position; note AzElRange takes az,
                            // el, range in that order.
                            _transID = _controllerMV300.MeasureSphereFit(new AzElRange(_az, _el, _rg),
                                                                        0,
                                                                        4,
                                                                        0);
                            result = _transID;
                        }
                        break;
                    }
                case "Trihedral":
                    {
                        result = UI.Controller.MeasureTrihedral();
                        break;
                    }
                case "Enhanced Surface":
                    {
                        // If the controller is an MV300 and txtPVIQual parses as a double, the
                        // filtered overload is used; for example, "12.5" gives qualityFilter 12.5.
                        // Empty or non-numeric text, or another controller type, selects the
                        // unfiltered overload.
                        double qualityFilter;
                        if (_controllerMV300 != null && 
                            double.TryParse(this.txtPVIQual.Text, out qualityFilter))
                        {
                            // Both beams are given the same seed position.
                            result = _controllerMV300.MeasurePVI(_rg, _az, _el, //Beam 1
                                                                _rg, _az, _el, //Beam 2
                                                                0.001, //Discrepancy
                                                                4, //Averaging Number
                                                                25, //Max Discrepancy
                                                                qualityFilter,
                                                                null
                                                                );
                        }
                        else
                        {
                            result = UI.Controller.MeasurePVI(_rg, _az, _el, //Beam 1
                                                                _rg, _az, _el, //Beam 2
                                                                0.001, //Discrepancy
                                                                4, //Averaging Number
                                                                25 //Max Discrepancy
                                                                );
                        }
                        break;
                    }
                case "Reference Arm":
                    {
                        result = UI.Controller.MeasureReferenceArm();
                        break;
                    }
                case "Mirror":
                    {
                        result = UI.Controller.MeasureMirror();
                        break;
                    }
                case "Hole":
                    {
                        // Cleared so a circle from an earlier hole measure can't be reported as
                        // this one's result.
                        _holeCenter = null;
                        _holeNormal = null;

                        _holeTarget.InputGeometry = new InputGeometryPoint(new AzElRange(_az, _el, _rg));

                        // result is set to 0 so no error box appears here; the outcome is reported
                        // by _holeTarget_OnTargetFinished.
                        _holeTarget.BeginExecute(UI.Controller);
                        result = 0;
                        break;
                    }
                case "Relative MCM":
                    {                        
                        result = 0;
                        // ImportData is set before Execute. Completion is reported through
                        // _rMCMA_OnActionComplete.
                        _rMCMA.ImportData = true;
                        _rMCMA.Execute(UI.Controller);                        
                        break;
                    }
                case "Retroreflector":
                    {
                        // Uses the same default radius preference as Tooling Ball.
                        result = UI.Controller.MeasureRetroReflector(UI.Controller.Session.Prefs.DefaultToolingBallRadius, true);

                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            // Non-negative results such as transaction IDs or 0 show nothing. A negative value is
            // cast to ClrError to look up its text.
            if (result < 0)
            {
                MessageBox.Show(this, "Measurement Failed" + Environment.NewLine + ErrorLookup.ErrorToString((ClrError)result), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        void _holeTarget_OnTargetFinished(object sender, TargetOutputGeometry e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<TargetOutputGeometry>(_holeTarget_OnTargetFinished), new object[] { sender, e });
                return;
            }

            // Both fields are non-null only if a CircleOutputGeometry progress event arrived after
            // the Measure click cleared them; otherwise the target's ErrorString is shown.
            if (_holeCenter != null && _holeNormal != null)
            {
                // Builds an AzElRange from the center point so the result lists both XYZ and
                // R/A/E. The normal is unitized before its I, J and K are printed.
                var spherInAz = new AzElRange(_holeCenter);
                var vect = _holeNormal.Unitize();
                MessageBox.Show(this, "Hole Result: " + Environment.NewLine +
                    "Hole Center: " + Environment.NewLine +
                    string.Format("X: {0}; Y: {1}; Z: {2}", _holeCenter.X, _holeCenter.Y, _holeCenter.Z) + Environment.NewLine +
                    string.Format("R: {0}; A: {1}; E: {2}", spherInAz.Range, spherInAz.Az, spherInAz.El) + Environment.NewLine +
                    "Hole Normal: " + Environment.NewLine +
                    string.Format("I: {0}; J: {1}; K: {2}", vect.I, vect.J, vect.K) + Environment.NewLine +
                    "Hole Radius / Quality: " + Environment.NewLine +
                    string.Format("R: {0}; Q: {1}", _holeRadius, _holeQuality));
            }
            else
            {
                MessageBox.Show(this, "Error Measuring Hole Target" + Environment.NewLine + e.ErrorString, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        void _holeTarget_OnTargetProgress(object sender, TargetOutputGeometry e)
        {
            // This handler is not marshalled to the UI thread: it writes fields only and touches
            // no controls. Progress that is not a circle is ignored, and a later circle overwrites
            // an earlier one.
            var c = e as CircleOutputGeometry;
            if (c != null)
            {
                _holeCenter = c.Vector.XYZ;
                _holeRadius = c.Radius;
                // The normal is the vector between the circle vector's two points.
                _holeNormal = new AsiVector3D(c.Vector.Point.ToAsiPoint3D(), c.Vector.Point2.ToAsiPoint3D());
                _holeQuality = c.Vector.Quality;
            }
        }

        /// <summary>
        /// Handles the Click event of the buttonStressTest control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>        
        private void buttonStressTest_Click(object sender, EventArgs e)
        {            
            // Only Mirror, Surface and Tooling Ball reach StressTestForm. Trihedral, Enhanced
            // Surface, Reference Arm and Sphere Fit show a message, and any other item, such as
            // Hole or Retroreflector, returns through default with no message.
            switch (listBoxTargets.SelectedItem.ToString())
            {
                case "Trihedral":
                    {
                        MessageBox.Show(this, "Target Type Trihedral Not Supported for Stress Test, Only Tooling Ball or Surface target!!!");                        
                        return;
                    }
                case "Enhanced Surface":
                    {
                        MessageBox.Show(this, "Target Type PVI Not Supported for Stress Test, Only Tooling Ball or Surface target!!!");                        
                        return;
                    }
                case "Reference Arm":
                    {
                        MessageBox.Show(this, "Target Type Reference Arm Not Supported for Stress Test, Only Tooling Ball or Surface target!!!");                        
                        return;
                    }
                case "Sphere Fit":
                    {
                        MessageBox.Show(this, "Target Type Sphere Fit Not Supported for Stress Test, Only Tooling Ball or Surface target!!!");                        
                        return;
                    }
                case "Mirror":
                    {                        
                        break;
                    }
                case "Surface":
                    {                        
                        break;
                    }
                case "Tooling Ball":
                    {                        
                        break;
                    }
                default:
                    {                        
                        return;
                    }
            }
            // Opened as a modal dialog with the selected item's text, so this form waits until it
            // closes.
            new StressTestForm(UI, listBoxTargets.SelectedItem.ToString()).ShowDialog();
        }

        #endregion //Events

        #region Private Methods

        /// <summary>
        /// Updates the TXN CLR measure.
        /// </summary>
        /// <param name="txnClrMeasure">The TXN CLR measure.</param>
        /// <param name="updateLogAndCount">if set to <c>true</c> [update log and count].</param>
        private void UpdateTxnClrMeasure(ClrEventArgsTxn<ITxnClrMeasure> txnClrMeasure, bool updateLogAndCount)
        {
            // Az, El and Range are converted from controller units to the user's display units;
            // Quality is shown as received.
            DisplayFormat pf = UI.Controller.Session.Prefs.DisplayFormat;
            textBoxAz.Text = pf.FormatAngleToString(pf.AngularUnitsToUserUnits(txnClrMeasure.Txn.Az1));
            textBoxEl.Text = pf.FormatAngleToString(pf.AngularUnitsToUserUnits(txnClrMeasure.Txn.El1));
            textBoxRg.Text = pf.FormatLinearToString(pf.LinearUnitsToUserUnits(txnClrMeasure.Txn.Range1));
            textBoxQual.Text = txnClrMeasure.Txn.Quality.ToString();

            // Elapsed time is measured from the last Measure click, so several results from one
            // click show growing times.
            _timeMeasEnd = DateTime.Now;
            TimeSpan duration = _timeMeasEnd - _timeMeasStart;
            textBoxTime.Text = duration.TotalMilliseconds.ToString();

            if (updateLogAndCount)
            {
                // Only results passed with true are counted and logged. For example, three surface
                // results after one click show 1, 2 and 3.
                _measurementCount++;
                textBoxMeasCount.Text = _measurementCount.ToString();

                // The log is appended, never overwritten, in a per-host folder. It is opened and
                // closed for each result, and each line holds range, az, el, quality and the end
                // time in controller units, not display units.
                String logFolder = AlbeNex.LR.Core6.LRLogFiles.MeasurementsLogFolder(UI.Controller.Session.HostName);

                using (StreamWriter streamWriter = new StreamWriter(Path.Combine(logFolder, "measure.txt"), true))
                {
                    streamWriter.WriteLine("{0},{1},{2},{3},{4}", txnClrMeasure.Txn.Range1, txnClrMeasure.Txn.Az1, txnClrMeasure.Txn.El1, txnClrMeasure.Txn.Quality, _timeMeasEnd);
                }
            }
        }

        /// <summary>
        /// Updates the TXN CLR measure trihedral.
        /// </summary>
        /// <param name="txnClrMeasureTrihedral">The TXN CLR measure trihedral.</param>
        private void UpdateTxnClrMeasureTrihedral(ClrEventArgsTxn<ITxnClrMeasureTrihedral> txnClrMeasureTrihedral)
        {
            DisplayFormat pf = UI.Controller.Session.Prefs.DisplayFormat;
            textBoxAz.Text = pf.FormatAngleToString(pf.AngularUnitsToUserUnits(txnClrMeasureTrihedral.Txn.Az));
            textBoxEl.Text = pf.FormatAngleToString(pf.AngularUnitsToUserUnits(txnClrMeasureTrihedral.Txn.El));
            textBoxRg.Text = pf.FormatLinearToString(pf.LinearUnitsToUserUnits(txnClrMeasureTrihedral.Txn.Range));
            textBoxQual.Text = txnClrMeasureTrihedral.Txn.Quality.ToString();

            // Trihedral results update the display and time but are not counted or logged.
            _timeMeasEnd = DateTime.Now;
            TimeSpan duration = _timeMeasEnd - _timeMeasStart;
            textBoxTime.Text = duration.TotalMilliseconds.ToString();
        }

        /// <summary>
        /// Updates the TXN CLR measure sphere fit.
        /// </summary>
        /// <param name="txnClrMeasureSphereFit">The TXN CLR measure sphere fit.</param>
        private void UpdateTxnClrMeasureSphereFit(ClrEventArgsTxn<ITxnClrMeasureSphereFit> txnClrMeasureSphereFit)
        {
            DisplayFormat pf = UI.Controller.Session.Prefs.DisplayFormat;
            textBoxAz.Text = pf.FormatAngleToString(pf.AngularUnitsToUserUnits(txnClrMeasureSphereFit.Txn.Az1));
            textBoxEl.Text = pf.FormatAngleToString(pf.AngularUnitsToUserUnits(txnClrMeasureSphereFit.Txn.El1));
            textBoxRg.Text = pf.FormatLinearToString(pf.LinearUnitsToUserUnits(txnClrMeasureSphereFit.Txn.Range1));
            textBoxQual.Text = txnClrMeasureSphereFit.Txn.Quality.ToString();

            _timeMeasEnd = DateTime.Now;
            TimeSpan duration = _timeMeasEnd - _timeMeasStart;
            textBoxTime.Text = duration.TotalMilliseconds.ToString();

            // When the reply matches this form's Sphere Fit request, a fresh position is requested
            // through the synchronous wrapper.
            if (_transID == txnClrMeasureSphereFit.TransID)
            {
                UI.Controller.SynchronousCallWrapper.GetPosition();
            }
        }

        /// <summary>
        /// Updates the TXN CLR position.
        /// </summary>
        /// <param name="txnClrPosition">The TXN CLR position.</param>
        private void UpdateTxnClrPosition(ClrEventArgsTxn<ITxnClrPosition> txnClrPosition)
        {
            DisplayFormat pf = UI.Controller.Session.Prefs.DisplayFormat;
            textBoxAz.Text = pf.FormatAngleToString(pf.AngularUnitsToUserUnits(txnClrPosition.Txn.Az));
            textBoxEl.Text = pf.FormatAngleToString(pf.AngularUnitsToUserUnits(txnClrPosition.Txn.El));
            textBoxRg.Text = pf.FormatLinearToString(pf.LinearUnitsToUserUnits(txnClrPosition.Txn.Range));

            // The unconverted values are stored because later measure calls pass them back to the
            // controller in its own units.
            _rg = txnClrPosition.Txn.Range;
            _az = txnClrPosition.Txn.Az;
            _el = txnClrPosition.Txn.El;
        }

        #endregion //Private Methods

    }
}
