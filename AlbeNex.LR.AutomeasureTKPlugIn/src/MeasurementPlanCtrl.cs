/*
 * Provides the user control for editing a measurement plan: a list of targets with a toolbar and a
 * context menu for measuring, reordering, duplicating, removing and linking targets with scale
 * bars. Assigning an AutomeasureContext subscribes to its connection and status events and its
 * worker's events, and takes the session's plan and the stored preferences from it. Events raised
 * off the UI thread are marshalled back before they touch controls. Selection changes, plan
 * Dirty/Filename changes and device state changes all end in UpdateTbButtons, which recomputes
 * every enable state in one place. The diameter combo is rebuilt from the preferences' radius list
 * and writes valid entries back to SelectedRadius. Closing the parent form prompts to save and
 * then detaches every subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using AlbeNex.LR.Core;
using AlbeNex.LR.Controller;
using AlbeNex.LR.UI;
using System.IO;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.AutomeasureTKPlugIn {
    internal partial class MeasurementPlanCtrl : UserControl {
        /// <summary>
        /// Context whose events this control is subscribed to; it is null until the
        /// AutomeasureContext property is set and is set back to null when the parent form closes.
        /// </summary>
        private AutomeasureContext _context;
        /// <summary>
        /// After the constructor this is never null, because the MeasurementPlan setter replaces a
        /// null value with an empty plan.
        /// </summary>
        private MeasurementPlan _measurementPlan;
        /// <summary>
        /// Shared preferences object; while it is null, ResetDiameterCombo leaves the combo items
        /// untouched.
        /// </summary>
        private MeasurementPlanCtrlData _configPrefs;

        /// <summary>
        /// Raised only for the "Title" property, from the Title setter.
        /// </summary>
        public event PropertyChangedEventHandler OnPropertyChanged;

        /// <summary>
        /// MeasurementPlan is assigned after InitializeComponent because its setter writes to
        /// measurementPlanListView; the first UpdateTbButtons runs with no context, so busy is
        /// false and every device-dependent button starts disabled.
        /// </summary>
        public MeasurementPlanCtrl() {
            this.Title = AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Unnamed;
            this.InitializeComponent();
            this.measurementPlanListView.DisplayFormat = DisplayFormat.TheInstance;
            this.MeasurementPlan = new MeasurementPlan();
            this.measurementPlanListView.OnSelectionChanged += new EventHandler(this.MeasurementPlanListView_OnSelectionChanged);
            this.UpdateTbButtons();
        }

        /// <summary>
        /// Change is detected by reference; a new preferences object rebuilds the diameter combo
        /// around its own SelectedRadius.
        /// </summary>
        internal MeasurementPlanCtrlData ConfigurationPreferences {
            get { return _configPrefs; }
            set {
                if(_configPrefs!=value) {
                    _configPrefs = value;
                    ResetDiameterCombo(_configPrefs.SelectedRadius);
                }
            }
        }

        /// <summary>
        /// Rebuilds the combo from a sorted copy of the radius choices, so the stored list keeps
        /// its order, and each item shows the diameter (2 × radius) in user units. The item whose
        /// radius is closest to selectedRadius is selected, and strict &lt; keeps the smaller
        /// radius on a tie. For example, radii {0.25, 0.1} sort to {0.1, 0.25}; with selectedRadius
        /// 0.24 the deltas are 0.14 and 0.01, so index 1 is chosen. A NaN selectedRadius selects
        /// nothing.
        /// </summary>
        private void ResetDiameterCombo(double selectedRadius) {
            DisplayFormat df = DisplayFormat.TheInstance;
            if(_configPrefs!=null) {
                this.toolStripComboBoxTBDiameter.Items.Clear();
                int selectedIndex = -1;
                double smallestDifference = double.MaxValue;
                var radii = ConfigurationPreferences.BallRadiusChoices.ToArray();
                Array.Sort(radii);
                foreach(double radius in radii) {
                    // Items.Add returns the new item's index, which is remembered as the candidate
                    // selection.
                    int itemIndex = this.toolStripComboBoxTBDiameter.Items.Add(df.FormatLinearToString(df.LinearUnitsToUserUnits(radius*2)));
                    var delta = Math.Abs(radius-selectedRadius);
                    if(!double.IsNaN(selectedRadius) && delta<smallestDifference) {
                        smallestDifference = delta;
                        selectedIndex = itemIndex;
                    }
                }
                // The Configure entry is always added last;
                // toolStripComboBoxTBDiameter_SelectedIndexChanged detects it by being the final
                // item.
                this.toolStripComboBoxTBDiameter.Items.Add(AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Configure);
                if(selectedIndex>=0) {
                    this.toolStripComboBoxTBDiameter.SelectedIndex = selectedIndex;
                } else {
                    // Reached when selectedRadius is NaN or the list is empty; the preferences'
                    // stored radius is then shown as free text instead of a selected item.
                    this.toolStripComboBoxTBDiameter.Text = df.FormatLinearToString(df.LinearUnitsToUserUnits(ConfigurationPreferences.SelectedRadius*2));
                }
            }
            // The units label is refreshed even when no preferences are set, so it follows display
            // format changes.
            this.toolStripLabelDiamUnits.Text = df.LinearUnitsSuffix.Trim();
        }


        /// <summary>
        /// Detaches from the previous context's events, attaches to the new one, then adopts its
        /// session plan and preferences. Assigning null, as ParentForm_FormClosed does, only
        /// detaches and leaves the current plan and preferences in place.
        /// </summary>
        public AutomeasureContext AutomeasureContext {
            get { return _context; }
            set {
                if(_context!=value && _context!=null) {
                    _context.OnLRConnectedChanged -= new EventHandler(this.OnLRStatusChanged);
                    _context.OnLRStatusChanged -= new EventHandler(this.OnLRStatusChanged);
                    // OnLRStatusChanged takes plain EventArgs, so the same method also serves the
                    // generic stopped event below.
                    _context.Worker.OnAutomeasureStarted -= new EventHandler(this.OnLRStatusChanged);
                    _context.Worker.OnAutomeasureStopped -= new EventHandler<AutomeasureStoppedEventArgs>(this.OnLRStatusChanged);
                    _context.Worker.OnProgress -= new EventHandler<AutomeasureProgressEventArgs>(this.Worker_OnProgress);
                    _context.Worker.OnSelfTestRequest -= new EventHandler<AutomeasurSelfTestEventArgs>(Worker_OnSelfTestRequest);
                }
                _context = value;
                if(_context!=null) {
                    _context.OnLRConnectedChanged += new EventHandler(this.OnLRStatusChanged);
                    _context.OnLRStatusChanged += new EventHandler(this.OnLRStatusChanged);
                    _context.Worker.OnAutomeasureStarted += new EventHandler(this.OnLRStatusChanged);
                    _context.Worker.OnAutomeasureStopped += new EventHandler<AutomeasureStoppedEventArgs>(this.OnLRStatusChanged);
                    _context.Worker.OnProgress += new EventHandler<AutomeasureProgressEventArgs>(this.Worker_OnProgress);
                    _context.Worker.OnSelfTestRequest += new EventHandler<AutomeasurSelfTestEventArgs>(Worker_OnSelfTestRequest);
                    // The plan comes from the session, so edits here act on the session's instance
                    // through the view.
                    this.MeasurementPlan = _context.AutomeasureSession.MeasurementPlan;
                    this.ConfigurationPreferences = _context.Preferences.MeasurementPlanCtrlData;
                }
                this.UpdateTitle();
                this.UpdateTbButtons();
            }
        }

        /// <summary>
        /// Invoke rather than BeginInvoke is used so the self-test runs on the UI thread and
        /// e.Results has been filled in by the time the call returns to the raising thread.
        /// </summary>
        void Worker_OnSelfTestRequest(object sender, AutomeasurSelfTestEventArgs e) {
            if(this.InvokeRequired) {
                this.Invoke(new EventHandler<AutomeasurSelfTestEventArgs>(this.Worker_OnSelfTestRequest),new object[] { sender, e });
            } else {
                ISelfTestResults results;
                this._context.PerformSelfTest(out results);
                e.Results = results;
            }
        }

        /// <summary>
        /// BeginInvoke posts without blocking the worker. An empty Guid clears the selection;
        /// otherwise the plan is scanned in order for the target being measured, and if no Guid
        /// matches, the selection stays as it was.
        /// </summary>
        void Worker_OnProgress(object sender, AutomeasureProgressEventArgs e) {
            if(this.InvokeRequired) {
                this.BeginInvoke(new EventHandler<AutomeasureProgressEventArgs>(this.Worker_OnProgress),new object[] { sender, e });
            } else {
                if(e.MeasuringTarget==Guid.Empty) {
                    this.measurementPlanListView.SelectTarget(null, false, true, false);
                } else {
                    foreach(MeasurementPlanTarget target in this.MeasurementPlan) {
                        if(target.Guid==e.MeasuringTarget) {
                            this.measurementPlanListView.SelectTarget(target, true, true, true);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscriptions are made here rather than in the constructor because ParentForm is only
        /// known once the control is loaded. If there is no parent form, no save prompt is hooked
        /// to closing.
        /// </summary>
        private void MeasurementPlanCtrl_Load(object sender, EventArgs e) {
            // The weak subscription means the DisplayFormat singleton does not keep this control
            // alive.
            WeakEventManager<DisplayFormat, DisplayFormatChangedEventArgs>.AddHandler(
                DisplayFormat.TheInstance, "DisplayFormatChanged", this.DisplayFormat_DisplayFormatChanged);
            if(this.ParentForm!=null) {
                this.ParentForm.FormClosing += new FormClosingEventHandler(this.ParentForm_FormClosing);
                this.ParentForm.FormClosed += new FormClosedEventHandler(this.ParentForm_FormClosed);
            }
        }

        /// <summary>
        /// Closing is cancelled when the user picks Cancel, cancels the file dialog, or the save
        /// throws.
        /// </summary>
        private void ParentForm_FormClosing(object sender, FormClosingEventArgs e) {
            if(!this.AskSaveMeasurementPlan()) { e.Cancel = true; };
        }

        /// <summary>
        /// Undoes what Load attached; setting AutomeasureContext to null also removes all context
        /// and worker subscriptions.
        /// </summary>
        private void ParentForm_FormClosed(object sender, FormClosedEventArgs e) {
            WeakEventManager<DisplayFormat, DisplayFormatChangedEventArgs>.RemoveHandler(
                DisplayFormat.TheInstance, "DisplayFormatChanged", this.DisplayFormat_DisplayFormatChanged);
            if(this.ParentForm!=null) {
                this.ParentForm.FormClosing -= new FormClosingEventHandler(this.ParentForm_FormClosing);
                this.ParentForm.FormClosed -= new FormClosedEventHandler(this.ParentForm_FormClosed);
            }
            this.AutomeasureContext = null;
        }

        /// <summary>
        /// Context and worker events can arrive on another thread, so the refresh is posted to the
        /// UI thread.
        /// </summary>
        private void OnLRStatusChanged(object sender,EventArgs e) {
            if(this.InvokeRequired) {
                this.BeginInvoke(new EventHandler(this.OnLRStatusChanged),new object[] { sender, e });
            } else {
                this.UpdateTbButtons();
            }
        }

        /// <summary>
        /// Refreshes the list and rebuilds the combo so stored radii are shown again in the new
        /// user units.
        /// </summary>
        private void DisplayFormat_DisplayFormatChanged(object sender,DisplayFormatChangedEventArgs e) {
            this.measurementPlanListView.DisplayFormat = DisplayFormat.TheInstance;
            ResetDiameterCombo(this.ConfigurationPreferences.SelectedRadius);
        }

        /// <summary>
        /// False when no context is assigned.
        /// </summary>
        private bool LRAvailable { get { return this.AutomeasureContext!=null&&this.AutomeasureContext.LRAvailable; } }

        /// <summary>
        /// Title is set only through UpdateTitle and the constructor, and notifies listeners only
        /// when the text actually changes.
        /// </summary>
        public string Title {
            get { return _title; }
            private set {
                if(_title!=value) {
                    _title = value;
                    if(OnPropertyChanged!=null) OnPropertyChanged(this,new PropertyChangedEventArgs("Title"));
                }
            }
        }
        private string _title;

        /// <summary>
        /// A named, dirty plan saved as "Part.mp" in any folder shows "Part.mp*"; Path.GetFileName
        /// drops the directory.
        /// </summary>
        private void UpdateTitle() {
            if(this.MeasurementPlan.IsUnnamed) {
                this.Title = AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Unnamed + (this.MeasurementPlan.Dirty ? "*" : "");
            } else {
                this.Title = Path.GetFileName(this.MeasurementPlan.Filename) + (this.MeasurementPlan.Dirty ? "*" : "");
            }
        }

        /// <summary>
        /// Moves the weak PropertyChanged subscription from the old plan to the new one, rebinds
        /// the list view and refreshes the title. A null value becomes a fresh empty plan.
        /// </summary>
        public MeasurementPlan MeasurementPlan {
            get { return _measurementPlan; }
            set {
                if(_measurementPlan!=value) {
                    if(_measurementPlan!=null) WeakEventManager<MeasurementPlan, PropertyChangedEventArgs>.RemoveHandler(_measurementPlan, "PropertyChanged", this.MeasurementPlan_PropertyChanged);
                    _measurementPlan = value==null ? new MeasurementPlan() : value;
                    WeakEventManager<MeasurementPlan, PropertyChangedEventArgs>.AddHandler(_measurementPlan, "PropertyChanged", this.MeasurementPlan_PropertyChanged);
                    this.measurementPlanListView.MeasurementPlan = _measurementPlan;
                    this.UpdateTitle();
                }
            }
        }

        /// <summary>
        /// Only Dirty and Filename matter here, because Save/Save As enablement and the title
        /// depend on them.
        /// </summary>
        void MeasurementPlan_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if(e.PropertyName=="Dirty" || e.PropertyName=="Filename") {
                this.UpdateTbButtons();
                this.UpdateTitle();
            }
        }

        /// <summary>
        /// Selection count drives most enable states, so every selection change recomputes them.
        /// </summary>
        private void MeasurementPlanListView_OnSelectionChanged(object sender,EventArgs e) {
            this.UpdateTbButtons();
        }

        /// <summary>
        /// Central enable logic. While the worker runs, the whole list and toolbar are disabled.
        /// Device actions need LRAvailable; Move To and Re-Measure also need exactly one selected
        /// target; the edit actions need at least one.
        /// </summary>
        private void UpdateTbButtons() {
            int sel = this.measurementPlanListView.SelectedTargets.Length;
            bool busy = this.AutomeasureContext!=null && this.AutomeasureContext.Worker.Running;
            this.measurementPlanListView.Enabled = !busy;
            this.toolStrip1.Enabled = !busy;
            // Save is offered when there is something unsaved or no file yet; Save As only once
            // the plan has a file name.
            this.saveToolStripMenuItem.Enabled = this.MeasurementPlan.Dirty || this.MeasurementPlan.IsUnnamed;
            this.saveAsToolStripMenuItem.Enabled = !this.MeasurementPlan.IsUnnamed;

            this.toolStripButtonMoveTo.Enabled = this.LRAvailable && sel==1;
            this.toolStripButtonMeasure.Enabled = this.LRAvailable;
            this.toolStripButtonMeasureTB.Enabled = this.LRAvailable;
            this.toolStripButtonMeasureMS.Enabled = this.LRAvailable;
            this.toolStripButtonReMeasure.Enabled = this.LRAvailable && sel==1;
            this.toolStripButtonMeasureReferenceArmTarget.Enabled = this.LRAvailable;
            this.toolStripButtonMeasureMeasureMirrorTarget.Enabled = this.LRAvailable;
            this.toolStripButtonMeasureSurfPt.Enabled = this.LRAvailable;

            this.toolStripButtonProperties.Enabled = sel>=1;
            this.toolStripButtonMoveUp.Enabled = sel>=1;
            this.toolStripButtonMoveDown.Enabled = sel>=1;
            this.toolStripButtonDuplicate.Enabled = sel>=1;
            this.toolStripButtonRemove.Enabled = sel>=1;

            // PrepScaleBarMenu in count-only mode starts at 1 for its Configure entry, so this is
            // true whenever the toolbar itself is enabled.
            this.toolStripButtonScaleBars.Enabled = PrepScaleBarMenu(null)>0;

            // Context menu items copy the toolbar states; the scale bar item is handled in
            // contextMenuSelectedItem_Opening instead.
            this.contextItemProperties.Enabled = this.toolStripButtonProperties.Enabled;
            this.contextItemMoveTo.Enabled = this.toolStripButtonMoveTo.Enabled;
            this.contextItemReMeasure.Enabled = this.toolStripButtonReMeasure.Enabled;
            this.contextItemMoveUp.Enabled = this.toolStripButtonMoveUp.Enabled;
            this.contextItemMoveDown.Enabled = this.toolStripButtonMoveDown.Enabled;
            this.contextItemDuplicate.Enabled = this.toolStripButtonDuplicate.Enabled;
            this.contextItemDuplicateBackSight.Enabled = this.toolStripButtonDuplicate.Enabled;
            this.contextItemRemove.Enabled = this.toolStripButtonRemove.Enabled;
        }

        /// <summary>
        /// Returns true when the caller may go on discarding the current contents: the plan was
        /// clean, the user chose No, or the save succeeded. It returns false for Cancel, for a
        /// cancelled file dialog, or after showing an error when saving throws.
        /// </summary>
        private bool AskSaveMeasurementPlan() {
            try {
                if(this.MeasurementPlan.Dirty) {
                    var answer = MessageBox.Show(
                        AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.AskSaveMeasurementPlan,
                        AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.SaveMeasurementPlanTitle,
                        MessageBoxButtons.YesNoCancel,
                        MessageBoxIcon.Question);
                    switch(answer) {
                    case DialogResult.Yes:
                        // A named plan is saved with Save(null); only an unnamed one asks for a
                        // file name first.
                        if(!this.MeasurementPlan.IsUnnamed) {
                            this.MeasurementPlan.Save(null);
                        } else {
                            answer = this.saveMeasurementPlanDialog.ShowDialog();
                            if(answer==DialogResult.Cancel) return false;
                            this.MeasurementPlan.Save(this.saveMeasurementPlanDialog.FileName);
                        }
                        return true;
                    case DialogResult.No:
                        return true;
                    default: return false;
                    }
                }
                return true;
            } catch(Exception exception) {
                MessageBox.Show(
                    AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.ErrorOccurredSavingMeasurementPlan + "\r\n" + exception.Message,
                    AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
            }
            return false;
        }

        /// <summary>
        /// Clears the existing plan object instead of assigning a new one, so the view and the
        /// session keep the same instance.
        /// </summary>
        private void toolStripButtonNew_Click(object sender,EventArgs e) {
            if(!this.AskSaveMeasurementPlan()) return;
            this.MeasurementPlan.Clear();
        }

        /// <summary>
        /// Loads into the same plan instance; on failure the error is shown and the plan is cleared
        /// so whatever Load left behind does not remain.
        /// </summary>
        private void toolStripButtonOpen_Click(object sender,EventArgs e) {
            if(!this.AskSaveMeasurementPlan()) return;

            if(this.openMeasurementPlanDialog.ShowDialog()==System.Windows.Forms.DialogResult.OK) {
                try {
                    this.MeasurementPlan.Load(this.openMeasurementPlanDialog.FileName);
                } catch(Exception exception) {
                    MessageBox.Show(
                        AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.UnableToLoadMeasurementPlan + "\r\n" + exception.Message,
                        AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Error,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                    this.MeasurementPlan.Clear();
                }
            }
        }

        /// <summary>
        /// An unnamed plan goes through the file dialog, and cancelling it saves nothing.
        /// Exceptions are shown to the user and not rethrown.
        /// </summary>
        private void toolStripButtonSave_Click(object sender,EventArgs e) {
            try {
                if(this.MeasurementPlan.IsUnnamed) {
                    if(this.saveMeasurementPlanDialog.ShowDialog()==System.Windows.Forms.DialogResult.OK) {
                        this.MeasurementPlan.Save(this.saveMeasurementPlanDialog.FileName);
                    }
                } else {
                    this.MeasurementPlan.Save(null);
                }
            } catch(Exception exception) {
                MessageBox.Show(
                    AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.ErrorOccurredSavingMeasurementPlan + "\r\n" + exception.Message,
                    AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
            }
        }
        /// <summary>
        /// For a named plan the dialog opens on the current file name; a new name from the dialog
        /// is passed to Save.
        /// </summary>
        private void toolStripButtonSaveAs_Click(object sender, EventArgs e) {
            try {
                if(!this.MeasurementPlan.IsUnnamed) this.saveMeasurementPlanDialog.FileName = this.MeasurementPlan.Filename;
                if(this.saveMeasurementPlanDialog.ShowDialog()==System.Windows.Forms.DialogResult.OK) {
                    this.MeasurementPlan.Save(this.saveMeasurementPlanDialog.FileName);
                }
            } catch(Exception exception) {
                MessageBox.Show(
                    AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.ErrorOccurredSavingMeasurementPlan + "\r\n" + exception.Message,
                    AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Parses the combo text as a diameter in user units, converts it to linear units and
        /// halves it. The radius must lie in 0..1 inclusive in linear units; for example, a
        /// converted diameter of 0.5 gives radius 0.25 and is accepted, while 3.0 gives 1.5 and is
        /// rejected. With showUI false it fails silently, as the combo handlers need. On a parse
        /// failure radius stays NaN; on a range failure it holds the rejected value.
        /// </summary>
        private bool GetMeasureRadius(out double radius, bool showUI = true) {
            radius = double.NaN;
            double diam;
            if(!double.TryParse(this.toolStripComboBoxTBDiameter.Text, out diam)) {
                if(showUI) {
                    MessageBox.Show(
                        AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.UnableToParseDiameter,
                        AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Error,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                    this.toolStripComboBoxTBDiameter.Focus();
                }
                return false;
            }
            diam = DisplayFormat.TheInstance.UserUnitsToLinearUnits(diam);
            radius = diam/2;
            // The IsNaN test is needed because text that parses to NaN would pass both range
            // comparisons, which are false for NaN.
            if(radius<0 || radius>1f || double.IsNaN(radius)) {
                if(showUI) {
                    MessageBox.Show(
                        AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.DiameterOutOfRange,
                        AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Error,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                    this.toolStripComboBoxTBDiameter.Focus();
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// The radius is validated before anything is sent to the device. Finished is called before
        /// any message box so the wait cursor is gone while the dialog is up. On success a tooling
        /// ball target is built from the returned az/el/range/quality, appended, selected, and its
        /// radius is added to the diameter choices.
        /// </summary>
        private async void toolStripButtonMeasureTB_Click(object sender,EventArgs e) {
            double radius;
            if(!GetMeasureRadius(out radius)) {
                return;
            }
            using(WaitCursorHelper waitCursor = new WaitCursorHelper(this.ParentForm)) {
                var result =await this._context.MeasureToolingBallCurrentLocation(radius);
                ClrError rc = result.Item1;
                AzElRangeQuality aer = result.Item2;
                waitCursor.Finished();
                if(rc==ClrError.Success) {
                    MeasurementPlanTarget target = new MeasurementPlanTarget();
                    target.TargetType = AutomeasureTargetType.ToolingBall;
                    target.Radius = radius;
                    target.Azimuth = aer.Az;
                    target.Elevation = aer.El;
                    target.Range = aer.Range;
                    target.Quality = aer.Quality;
                    target.Radius = radius;
                    this.MeasurementPlan.Add(target);
                    this.measurementPlanListView.SelectTarget(target, false, false, true);
                    this.AddToRadiiList(radius);
                } else {
                    MessageBox.Show(
                        AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.UnableToMeasureTB + "\r\n" + ErrorLookup.ErrorToString(rc),
                        AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Error,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                }
            }
        }


        /// <summary>
        /// The nominal radius from the combo goes to the measurement together with the stacking
        /// count and quality threshold from preferences. The measured radius returned in Item3 is
        /// stored on the target, but the nominal value is what goes into the choice list, so the
        /// combo keeps the user's entry. The target also records the stacking and threshold used,
        /// which a re-measure reuses.
        /// </summary>
        private async void toolStripButtonMeasureMS_Click(object sender,EventArgs e) {
            double radiusNominal;
            if(!GetMeasureRadius(out radiusNominal)) {
                return;
            }
            using(WaitCursorHelper waitCursor = new WaitCursorHelper(this.ParentForm)) {
                double radius = radiusNominal;
                var result = await _context.MeasureMatteSphereCurrentLocation(radius, ConfigurationPreferences.MatteSphereStacking, ConfigurationPreferences.MatteSphereQualityThreshold);
                ClrError rc = result.Item1;
                AzElRangeQuality aer = result.Item2;
                radius = result.Item3;
                waitCursor.Finished();
                if(rc==ClrError.Success) {
                    MeasurementPlanTarget target = new MeasurementPlanTarget();
                    target.TargetType = AutomeasureTargetType.MatteSphere;
                    target.Radius = radius;
                    target.Azimuth = aer.Az;
                    target.Elevation = aer.El;
                    target.Range = aer.Range;
                    target.Quality = aer.Quality;
                    target.Radius = radius;
                    target.QualityThreshold = ConfigurationPreferences.MatteSphereQualityThreshold;
                    target.Stacking = ConfigurationPreferences.MatteSphereStacking;
                    this.MeasurementPlan.Add(target);
                    this.measurementPlanListView.SelectTarget(target, false, false, true);
                    this.AddToRadiiList(radiusNominal);
                } else {
                    MessageBox.Show(
                        AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.UnableToMeasureMS + "\r\n" + ErrorLookup.ErrorToString(rc),
                        AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Error,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                }
            }

        }

        /// <summary>
        /// Radii within 1e-6 of an existing choice count as duplicates and change nothing, not even
        /// SelectedRadius. A new radius, such as 0.3 when only 0.25 exists, is appended, made the
        /// selection and the combo is rebuilt around it.
        /// </summary>
        private void AddToRadiiList(double radius) {
            foreach(var choice in ConfigurationPreferences.BallRadiusChoices) {
                if(Math.Abs(choice-radius)<1e-6) return;
            }
            ConfigurationPreferences.BallRadiusChoices.Add(radius);
            ConfigurationPreferences.SelectedRadius = radius;
            ResetDiameterCombo(radius);
        }

        /// <summary>
        /// Acts on the first selected target; the button and context item are enabled only when
        /// exactly one is selected. Each target type repeats its original kind of measurement, and
        /// a matte sphere reuses its stored stacking and threshold. Only the matte sphere case can
        /// change the stored radius. On success the target is updated in place and its row
        /// refreshed, without adding a new target.
        /// </summary>
        private async void toolStripButtonReMeasure_Click(object sender,EventArgs e) {
            var selectedTargets = this.measurementPlanListView.SelectedTargets;
            MeasurementPlanTarget target = selectedTargets[0];
            double radius = target.Radius;
            using(WaitCursorHelper waitCursor = new WaitCursorHelper(this.ParentForm)) {
                ClrError rc = ClrError.Success;
                // Seeded from the stored position; the default branch sets a failure code, so this
                // seed never overwrites the target.
                AzElRangeQuality aer = new AzElRangeQuality(target.AER,target.Quality);
                string errorContext=null;
                switch(target.TargetType) {
                case AutomeasureTargetType.ToolingBall: {
                        var tuple = await _context.MeasureToolingBallCurrentLocation(radius);
                        rc = tuple.Item1;
                        aer = tuple.Item2;
                        errorContext = AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.UnableToMeasureTB;
                        break;
                    }
                case AutomeasureTargetType.MatteSphere: {
                        var tuple = await this._context.MeasureMatteSphereCurrentLocation(radius, target.Stacking, target.QualityThreshold);
                        rc = tuple.Item1;
                        aer = tuple.Item2;
                        radius = tuple.Item3;
                        errorContext = AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.UnableToMeasureMS;
                        break;
                    }
                case AutomeasureTargetType.ReferenceArm: {
                        var tuple = await this._context.MeasureReferenceArmAsync();
                        rc = tuple.Item1;
                        aer = tuple.Item2;
                        errorContext = AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.UnableToMeasureRefArm;
                        break;
                    }
                case AutomeasureTargetType.Mirror: {
                        var tuple = await this._context.MeasureMirrorAsync();
                        rc = tuple.Item1;
                        aer = tuple.Item2;
                        errorContext = AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.UnableToMeasureMirror;
                        break;
                    }
                case AutomeasureTargetType.SurfacePoint: {
                        var tuple = await this._context.MeasureSurfacePointCurrentLocation();
                        rc = tuple.Item1;
                        aer = tuple.Item2;
                        errorContext = AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.UnableToMeasureSurfacePoint;
                        break;
                    }
                default: {
                        rc = ClrError.OperationNotPermitted;
                        errorContext = AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.UnknownTarget;
                        break;
                    }
                }
                waitCursor.Finished();
                if(rc==ClrError.Success) {
                    target.Radius = radius;
                    target.Azimuth = aer.Az;
                    target.Elevation = aer.El;
                    target.Range = aer.Range;
                    target.Quality = aer.Quality;
                    this.measurementPlanListView.RefreshTarget(target);
                } else {
                    MessageBox.Show(
                        errorContext + "\r\n" + ErrorLookup.ErrorToString(rc),
                        AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Error,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// The diameter combo must hold a valid diameter for the measurement to start, but the new
        /// target records radius 0, quality threshold 0 and stacking 1 rather than any combo or
        /// preference value, and the choice list is not touched.
        /// </summary>
        private async void ToolStripButtonMeasureReferenceArmTarget_Click(object sender,EventArgs e) {
            double radius;
            if(!GetMeasureRadius(out radius)) {
                return;
            }
            using(WaitCursorHelper waitCursor = new WaitCursorHelper(this.ParentForm)) {
                var result =await this._context.MeasureReferenceArmAsync();
                ClrError rc = result.Item1;
                AzElRangeQuality aer = result.Item2;
                waitCursor.Finished();
                if(rc==ClrError.Success) {
                    MeasurementPlanTarget target = new MeasurementPlanTarget();
                    target.TargetType = AutomeasureTargetType.ReferenceArm;
                    target.Radius = 0;
                    target.Azimuth = aer.Az;
                    target.Elevation = aer.El;
                    target.Range = aer.Range;
                    target.Quality = aer.Quality;
                    target.Radius = 0;
                    target.QualityThreshold = 0;
                    target.Stacking = 1;
                    this.MeasurementPlan.Add(target);
                    this.measurementPlanListView.SelectTarget(target, false, false, true);
                } else {
                    MessageBox.Show(
                        AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.UnableToMeasureRefArm + "\r\n" + ErrorLookup.ErrorToString(rc),
                        AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Error,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// Same flow as the reference arm handler, using the mirror measurement and the Mirror
        /// target type.
        /// </summary>
        private async void ToolStripButtonMeasureMeasureMirrorTarget_Click(object sender,EventArgs e) {
            double radius;
            if(!GetMeasureRadius(out radius)) {
                return;
            }
            using(WaitCursorHelper waitCursor = new WaitCursorHelper(this.ParentForm)) {
                var result = await this._context.MeasureMirrorAsync();
                ClrError rc = result.Item1;
                AzElRangeQuality aer = result.Item2;
                waitCursor.Finished();
                if(rc==ClrError.Success) {
                    MeasurementPlanTarget target = new MeasurementPlanTarget();
                    target.TargetType = AutomeasureTargetType.Mirror;
                    target.Radius = 0;
                    target.Azimuth = aer.Az;
                    target.Elevation = aer.El;
                    target.Range = aer.Range;
                    target.Quality = aer.Quality;
                    target.Radius = 0;
                    target.QualityThreshold = 0;
                    target.Stacking = 1;
                    this.MeasurementPlan.Add(target);
                    this.measurementPlanListView.SelectTarget(target, false, false, true);
                } else {
                    MessageBox.Show(
                        AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.UnableToMeasureMirror + "\r\n" + ErrorLookup.ErrorToString(rc),
                        AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Error,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                }
            }
        }
        /// <summary>
        /// Same flow as the reference arm handler, using the surface point measurement at the
        /// current location and the SurfacePoint target type.
        /// </summary>
        private async void ToolStripButtonMeasureMeasureSurfacePointTarget_Click(object sender,EventArgs e) {
            double radius;
            if(!GetMeasureRadius(out radius)) {
                return;
            }
            using(WaitCursorHelper waitCursor = new WaitCursorHelper(this.ParentForm)) {
                var result = await this._context.MeasureSurfacePointCurrentLocation();
                ClrError rc = result.Item1;
                AzElRangeQuality aer = result.Item2;
                waitCursor.Finished();
                if(rc==ClrError.Success) {
                    MeasurementPlanTarget target = new MeasurementPlanTarget();
                    target.TargetType = AutomeasureTargetType.SurfacePoint;
                    target.Radius = 0;
                    target.Azimuth = aer.Az;
                    target.Elevation = aer.El;
                    target.Range = aer.Range;
                    target.Quality = aer.Quality;
                    target.Radius = 0;
                    target.QualityThreshold = 0;
                    target.Stacking = 1;
                    this.MeasurementPlan.Add(target);
                    this.measurementPlanListView.SelectTarget(target, false, false, true);
                } else {
                    MessageBox.Show(
                        AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.UnableToMeasureSurfacePoint + "\r\n" + ErrorLookup.ErrorToString(rc),
                        AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Error,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                }
            }
        }


        /// <summary>
        /// Drives the device synchronously to the first selected target's stored position; only a
        /// failure is reported.
        /// </summary>
        private void toolStripButtonMoveTo_Click(object sender,EventArgs e) {
            var selectedTargets = this.measurementPlanListView.SelectedTargets;
            MeasurementPlanTarget target = selectedTargets[0];
            using(WaitCursorHelper waitCursor = new WaitCursorHelper(this.ParentForm)) {
                ClrError rc = this._context.SetPosition(target.AER);
                waitCursor.Finished();
                if(rc!=ClrError.Success) {
                    MessageBox.Show(
                        AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.UnableToSetPosition + "\r\n" + ErrorLookup.ErrorToString(rc),
                        AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Error,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// The modal form receives every selected target, so properties can be edited for several
        /// targets at once.
        /// </summary>
        private void toolStripButtonProperties_Click(object sender,EventArgs e) {
            MeasurementPlanTargetPropertiesForm form = new MeasurementPlanTargetPropertiesForm();
            form.Targets = this.measurementPlanListView.SelectedTargets;
            form.ShowDialog();
        }

        private void toolStripButtonMoveUp_Click(object sender,EventArgs e) {
            this.measurementPlanListView.MoveSelectionUp();
        }

        private void toolStripButtonMoveDown_Click(object sender,EventArgs e) {
            this.measurementPlanListView.MoveSelectionDown();
        }

        private void toolStripButtonDuplicateIdentical_Click(object sender,EventArgs e) {
            this.measurementPlanListView.DuplicateSelected(false);
        }

        private void toolStripButtonDuplicateBackSight_Click(object sender,EventArgs e) {
            this.measurementPlanListView.DuplicateSelected(true);
        }

        /// <summary>
        /// Enable states are recomputed right after deleting because the removed targets were the
        /// selection.
        /// </summary>
        private void toolStripButtonRemove_Click(object sender,EventArgs e) {
            this.measurementPlanListView.DeleteSelected();
            UpdateTbButtons();
        }

        //
        // Scale Bars
        //

        /// <summary>
        /// Sets up menu options for a) adding scale bars b) removing scale bars
        /// </summary>
        /// <param name="menu"></param>
        /// <returns>The number of menu items added</returns>
        private int PrepScaleBarMenu(ToolStripDropDownItem menu) {
            // Serves two callers. With a menu it rebuilds the drop-down; with null it only counts,
            // as UpdateTbButtons does. Add options appear only when exactly two targets are
            // selected, one per scale bar definition the plan accepts for that pair. Remove
            // options appear for scale bars attached to any selected target, with only the first
            // one kept per Color1. For example, two targets, two candidate definitions and one bar
            // shared by both give 1 + 2 + 1 = 4.
            int rc = 1; //start at 1 because the Configure option always exists
            if(menu!=null) menu.DropDownItems.Clear();
            // add scale bar
            MeasurementPlanTarget[] targets = this.measurementPlanListView.SelectedTargets;
            if(targets.Length==2) {
                foreach(var sbd in this.ConfigurationPreferences.ScaleBarDefinitions) {
                    if(this.MeasurementPlan.IsCandidateScaleBar(targets[0],targets[1],sbd)) {
                        if(menu!=null) {
                            string txt = AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.AddScaleBar + " " + sbd.ToString();
                            var item = menu.DropDownItems.Add(txt, Properties.Resources.ScaleBar, this.OnAddScaleBarButton);
                            item.ImageTransparentColor = System.Drawing.Color.Magenta;
                            item.Tag = sbd;
                        }
                        ++rc;
                    }
                }
            }
            // remove scale bar
            List<Color> addedColors = new List<Color>();
            foreach(MeasurementPlanTarget target in targets) {
                foreach(var sbi in this.MeasurementPlan.GetScaleBarsFor(target)) {
                    if(!addedColors.Contains(sbi.Color1)) {
                        if(menu!=null) {
                            string txt = AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.RemoveScaleBar + " " + sbi.ToString();
                            var item = menu.DropDownItems.Add(txt, Properties.Resources.Delete, this.OnRemoveScaleBarButton);
                            item.ImageTransparentColor = System.Drawing.Color.Magenta;
                            item.Tag = sbi;
                            addedColors.Add(sbi.Color1);
                        }
                        ++rc;
                    }
                }
            }
            // configure menu item
            if(menu!=null)
                menu.DropDownItems.Add(
                    AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Configure,
                    AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Properties,
                    this.OnConfigureScaleBars).
                    ImageTransparentColor = System.Drawing.Color.Magenta;
            // When Configure is the only item, a disabled hint about selecting two targets is
            // appended.
            if(menu!=null && menu.DropDownItems.Count==1)
                menu.DropDownItems.Add(AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.SelectTwoTargetsToAddScaleBar).Enabled=false;
            return rc;
        }
        /// <summary>
        /// Rebuilt each time the drop-down opens so it matches the current selection.
        /// </summary>
        private void toolStripButtonScaleBars_DropDownOpening(object sender,EventArgs e) {
            PrepScaleBarMenu(this.toolStripButtonScaleBars);
        }

        /// <summary>
        /// Tag holds the definition chosen when the menu was built; the first two selected targets
        /// are used, and the add entries exist only when exactly two were selected.
        /// </summary>
        private void OnAddScaleBarButton(object sender,EventArgs e) {
            var sbd = (ScaleBarDefinition)((ToolStripItem)sender).Tag;
            MeasurementPlanTarget[] targets = this.measurementPlanListView.SelectedTargets;
            this.MeasurementPlan.AddScaleBar(sbd, targets[0],targets[1]);
            this.UpdateTbButtons();
        }
        /// <summary>
        /// Tag holds the scale bar assignment to remove; enable states are refreshed afterwards.
        /// </summary>
        private void OnRemoveScaleBarButton(object sender,EventArgs e) {
            var sbi = (ScaleBarAssignment)((ToolStripItem)sender).Tag;
            MeasurementPlanTarget[] targets = this.measurementPlanListView.SelectedTargets;
            this.MeasurementPlan.RemoveScaleBar(sbi);
            this.UpdateTbButtons();
        }

        /// <summary>
        /// Opens the scale bar definition dialog modally with the current context.
        /// </summary>
        private void OnConfigureScaleBars(object sender,EventArgs e) {
            ScaleBarConfigurationForm form = new ScaleBarConfigurationForm(this.AutomeasureContext);
            form.ShowDialog();
        }

        /// <summary>
        /// Rebuilds the context submenu on each opening; the count includes Configure, so the item
        /// stays enabled.
        /// </summary>
        private void contextMenuSelectedItem_Opening(object sender,System.ComponentModel.CancelEventArgs e) {
            int count = PrepScaleBarMenu(this.contextItemScaleBars);
            this.contextItemScaleBars.Enabled = count>0;
        }


        //
        // Tooling Ball Diameter Combo
        //

        private double _mostRecentTBRadius = double.NaN;

        /// <summary>
        /// Silently records the radius shown before the user opens the list, so choosing Configure
        /// can fall back to it; an unparsable entry records NaN.
        /// </summary>
        private void toolStripComboBoxTBDiameter_DropDown(object sender,EventArgs e) {
            this.GetMeasureRadius(out _mostRecentTBRadius, false);
        }

        /// <summary>
        /// The last item is the Configure entry added by ResetDiameterCombo. After the
        /// configuration dialog, a radius it returns replaces the remembered one, and the combo is
        /// rebuilt so the "Configure" text no longer stands as the choice. If both are NaN, the
        /// rebuild shows the preferences' stored radius. Any other pick is handled as edited text.
        /// </summary>
        private void toolStripComboBoxTBDiameter_SelectedIndexChanged(object sender,EventArgs e) {
            if(this.toolStripComboBoxTBDiameter.SelectedIndex==this.toolStripComboBoxTBDiameter.Items.Count-1) {
                ToolingBallDiameterConfigurationForm form = new ToolingBallDiameterConfigurationForm(this.AutomeasureContext);
                form.ShowDialog();
                if(!double.IsNaN(form.SelectedRadius)) {
                    _mostRecentTBRadius = form.SelectedRadius;
                }
                this.ResetDiameterCombo(_mostRecentTBRadius);
            } else {
                this.toolStripComboBoxTBDiameter_TextChanged(sender,e);
            }
        }

        /// <summary>
        /// A valid entry is written to the shared preferences at once; invalid text leaves
        /// SelectedRadius unchanged and shows no message.
        /// </summary>
        private void toolStripComboBoxTBDiameter_TextChanged(object sender,EventArgs e) {
            double radius;
            if(this.GetMeasureRadius(out radius,false)) {
                ConfigurationPreferences.SelectedRadius = radius;
            }
        }

    }
}
