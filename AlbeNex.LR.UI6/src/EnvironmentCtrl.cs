/*
 * Shows the environment sensor readings of a controller session as a two-column list of sensor
 * description and formatted value. After the controller connects, the control subscribes to
 * environment, external-probe, linearization and display-format events. Environment events redraw
 * from the new transaction, and the other events redraw the last stored one. Each handler first
 * moves itself onto the UI thread with BeginInvoke. UpdateData refreshes the rows in three steps:
 * ResetUpdatedFlags records every existing row by sensor, UpdateItem takes each reported sensor
 * out of that record, and CheckUpdatedFlags deletes the rows that were not reported. A static
 * table of predicate objects decides which sensors get a row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using AlbeNex.LR.UI;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Controller;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// The lifecycle overrides below hook into ClrCtrlBase, which also supplies ClrParent and
    /// Controller.
    /// </summary>
    class EnvironmentCtrl : ClrCtrlBase
    {
        public EnvironmentCtrl()
        {
            InitializeComponent();

            // Assigning the sorter makes the list order its rows with EnvSensorSorter.
            listViewEnv.ListViewItemSorter = new EnvSensorSorter();
        }

        /// <summary>
        /// Is false when there is no parent, controller or session; otherwise it is whatever
        /// ScannerTypeHelper.IsG4Plus returns for the session's scanner type.
        /// </summary>
        public bool IsApdis
        {
            get
            {
                var session = ClrParent?.Controller?.Session;
                return session != null && ScannerTypeHelper.IsG4Plus(session.ScannerType);
            }
        }

        /// <summary>
        /// Splits the client width evenly between the columns, with integer division after a
        /// 4-pixel margin; for example, a width of 300 gives (300 - 4) / 2 = 148 per column.
        /// </summary>
        private void EnvironmentCtrl_Resize(object sender, EventArgs e)
        {
            foreach (var col in listViewEnv.Columns)
            {
                (col as ColumnHeader).Width = (listViewEnv.Width - 4) / 2;
            }
        }

        public override void OnConnected()
        {
            base.OnConnected();
            // Only the enabled state changes here; the rows come from the controller events
            // subscribed in OnControllerConnect.
            listViewEnv.Enabled = true;
        }

        public override void OnDisconnected()
        {
            base.OnDisconnected();

            // null fails the type check in UpdateData, so this call returns without touching the
            // rows or _envLast; the old values stay visible in a disabled list.
            UpdateData(null);
            listViewEnv.Enabled = false;
        }

        public override void OnControllerConnect()
        {
            base.OnControllerConnect();
            // Each += here has a matching -= in OnControllerDisconnect; connecting twice without a
            // disconnect would attach every handler twice, so each event would redraw twice.
            if (ClrParent != null && ClrParent.Controller != null)
            {
                ClrParent.Controller.OnEnvironment += Controller_OnEnvironment;
                ClrParent.Controller.OnExtProbes += Controller_OnExtProbes;
                ClrParent.Controller.OnLinearization += Controller_OnLinearization;
                ClrParent.Controller.OnLinearizationUpdate += OnLinearizationUpdate;

                ClrParent.Controller.Session.Prefs.DisplayFormat.DisplayFormatChanged += this.DisplayFormat_DisplayFormatChanged;

                // _visibilityPredicates is static, so these seven assignments replace the entries
                // for every instance of this control, and the session connected most recently
                // decides them. When IsApdis is true the sensors are always hidden; otherwise they
                // need Advanced level and a value that is not NaN.
                _visibilityPredicates[ClrEnvironment.CAPS_RECEIVER_ACT] = IsApdis ? new EnvSensorVisibilityStatic(false) : new EnvSensorVisibilityPriviledgedAndNotNaN(UserLevel.Advanced);
                _visibilityPredicates[ClrEnvironment.CAPS_SEISMIC_SENS_ACT] = IsApdis ? new EnvSensorVisibilityStatic(false) : new EnvSensorVisibilityPriviledgedAndNotNaN(UserLevel.Advanced);
                _visibilityPredicates[ClrEnvironment.CAPS_HEIGHT_SENS_ACT] = IsApdis ? new EnvSensorVisibilityStatic(false) : new EnvSensorVisibilityPriviledgedAndNotNaN(UserLevel.Advanced);
                _visibilityPredicates[ClrEnvironment.CAPS_MARBLE_SENS_ACT] = IsApdis ? new EnvSensorVisibilityStatic(false) : new EnvSensorVisibilityPriviledgedAndNotNaN(UserLevel.Advanced);
                _visibilityPredicates[ClrEnvironment.CAPS_STEEL_SENS_ACT] = IsApdis ? new EnvSensorVisibilityStatic(false) : new EnvSensorVisibilityPriviledgedAndNotNaN(UserLevel.Advanced);
                _visibilityPredicates[ClrEnvironment.CAPS_SCALE_EX_AXIS_X_ACT] = IsApdis ? new EnvSensorVisibilityStatic(false) : new EnvSensorVisibilityPriviledgedAndNotNaN(UserLevel.Advanced);
                _visibilityPredicates[ClrEnvironment.MARBLE_WATER_TEMP] = IsApdis ? new EnvSensorVisibilityStatic(false) : new EnvSensorVisibilityPriviledgedAndNotNaN(UserLevel.Advanced);

                // Fills the list from the session's most recent environment, so rows appear before
                // the next OnEnvironment event.
                UpdateData(ClrParent.Controller.Session.MostRecentEnvironment);
            }
        }
        public override void OnControllerDisconnect()
        {
            // Unsubscribes from the same controller and display-format object used in
            // OnControllerConnect, before the base class handles the disconnect.
            if (ClrParent != null && ClrParent.Controller != null)
            {
                ClrParent.Controller.OnEnvironment -= Controller_OnEnvironment;
                ClrParent.Controller.OnExtProbes -= Controller_OnExtProbes;
                ClrParent.Controller.OnLinearization -= Controller_OnLinearization;
                ClrParent.Controller.OnLinearizationUpdate -= OnLinearizationUpdate;
                ClrParent.Controller.Session.Prefs.DisplayFormat.DisplayFormatChanged -= this.DisplayFormat_DisplayFormatChanged;
            }
            base.OnControllerDisconnect();
        }

        private void Controller_OnLinearization(object sender, ClrEventArgsTxn<ITxnClrLinearization> e)
        {
            // BeginInvoke queues the same handler with the same arguments on the UI thread and
            // returns at once; the queued call sees InvokeRequired as false and falls through to
            // the update.
            if (InvokeRequired) { this.BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrLinearization>>(Controller_OnLinearization), new object[] { sender, e }); return; }
            // A linearization transaction carries no environment data, so the last environment is
            // redrawn to re-run formatting and the visibility predicates.
            UpdateData(_envLast);
        }
        private void OnLinearizationUpdate(object sender, ClrEventArgsTxn<ITxnClrLinearization> e)
        {
            // Same re-dispatch and redraw as Controller_OnLinearization, driven by
            // OnLinearizationUpdate.
            if (InvokeRequired) { this.BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrLinearization>>(OnLinearizationUpdate), new object[] { sender, e }); return; }
            UpdateData(_envLast);
        }

        private void Controller_OnExtProbes(object sender, ClrEventArgsTxn<ITxnClrExtProbes> e)
        {
            if (InvokeRequired) { this.BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrExtProbes>>(Controller_OnExtProbes), new object[] { sender, e }); return; }
            // External-probe events also redraw the last environment instead of reading the probe
            // transaction.
            UpdateData(_envLast);
        }

        private void DisplayFormat_DisplayFormatChanged(object sender, DisplayFormatChangedEventArgs e)
        {
            if (InvokeRequired) { this.BeginInvoke(new EventHandler<DisplayFormatChangedEventArgs>(DisplayFormat_DisplayFormatChanged), new object[] { sender, e }); return; }
            // Values are formatted with the session's DisplayFormat, so a format change redraws
            // the stored environment to show the new format.
            UpdateData(_envLast);
        }

        private void Controller_OnEnvironment(object sender, ClrEventArgsTxn<ITxnClrEnvironment> e)
        {
            if (InvokeRequired) { this.BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrEnvironment>>(Controller_OnEnvironment), new object[] { sender, e }); return; }
            // The only handler that passes in new data; every other handler replays _envLast.
            UpdateData(e.Txn);
        }

        /// <summary>
        /// Holds the last transaction that passed the type check in UpdateData. It stays null until
        /// the first environment arrives, and until then the replaying handlers pass null and
        /// change nothing.
        /// </summary>
        ITxn _envLast = null;

        private void UpdateData(ITxn txn)
        {
            ITxnClrEnvironmentGeneric environment = txn as ITxnClrEnvironmentGeneric;
            // Any transaction that is null or not ITxnClrEnvironmentGeneric is ignored, leaving
            // both the rows and _envLast as they were.
            if (environment == null) return;

            _envLast = environment;

            // Must run before the UpdateItem loop, because UpdateItem finds existing rows through
            // _dictUpdatedFlags and marks them as seen by removing them.
            ResetUpdatedFlags();
            if (environment != null)
            {
                foreach (ClrEnvironment sensor in environment.Sensors)
                { UpdateItem(sensor, environment.GetEnvironmentValue(sensor)); }
            }

            // Removes the rows whose sensors were not in this environment, so a sensor that stops
            // being reported loses its row.
            CheckUpdatedFlags();
        }

        /// <summary>
        /// Between ResetUpdatedFlags and CheckUpdatedFlags, maps each sensor that still has a row
        /// but has not yet been reported in the current update to that row.
        /// </summary>
        Dictionary<ClrEnvironment, ListViewItem> _dictUpdatedFlags = new Dictionary<ClrEnvironment, ListViewItem>();

        private void ResetUpdatedFlags()
        {
            _dictUpdatedFlags.Clear();
            foreach (ListViewItem item in listViewEnv.Items)
            {
                // The cast relies on every row's Tag being the ClrEnvironment set in UpdateItem.
                // Add throws if two rows carry the same sensor, so each sensor may have only one
                // row, which holds while environment.Sensors lists each sensor once.
                _dictUpdatedFlags.Add((ClrEnvironment)item.Tag, item);
            }
        }

        private void CheckUpdatedFlags()
        {
            foreach (ListViewItem item in _dictUpdatedFlags.Values)
            {
                // Whatever is still in the map was not reported in this update.
                listViewEnv.Items.Remove(item);
            }
            _dictUpdatedFlags.Clear();
        }

        /// <summary>
        /// Decides whether the sensor's row should show, then reuses, removes or creates that row
        /// and writes the formatted value into the second column. For example, HD1 reported as NaN
        /// fails its not-NaN predicate, so an existing row is removed and no new row is created.
        /// </summary>
        private void UpdateItem(ClrEnvironment sensor, double value)
        {
            bool isVisible = true;
            // A sensor with no entry in the table, or whose entry is null, stays visible.
            if (_visibilityPredicates.ContainsKey(sensor))
            {
                EnvSensorVisibilityPredicate predicate = _visibilityPredicates[sensor];
                if (predicate != null)
                {
                    // Controller comes from the base class; the privilege predicates read
                    // Controller.Session.CurrentUserLevel, so they need a controller with a
                    // session.
                    isVisible = predicate.IsVisible(Controller, value);
                }
            }


            ListViewItem i = null;
            if (_dictUpdatedFlags.ContainsKey(sensor))
            {
                i = _dictUpdatedFlags[sensor];
                // A row that was visible earlier is removed at once when its predicate now fails,
                // for example after the user level drops below Advanced.
                if (!isVisible)
                {
                    listViewEnv.Items.Remove(i);
                }
            }
            else if (isVisible)
            {
                // New rows get an empty value subitem so that SubItems[1] exists when the value is
                // written below.
                i = new ListViewItem();
                i.Tag = sensor;
                i.Text = EnvironmentEnumHelper.GetDescription(sensor);
                i.SubItems.Add("");
                listViewEnv.Items.Add(i);
            }

            if (isVisible)
            {
                // i is never null here: a visible sensor either had a row in the map or just got a
                // new one.
                i.SubItems[1].Text = EnvironmentEnumHelper.FormatEnvironmentValue(Controller.Session.Prefs.DisplayFormat, sensor, value);
            }

            // Takes the sensor out of the pending map so CheckUpdatedFlags does not delete the row
            // that was just updated.
            _dictUpdatedFlags.Remove(sensor);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes components only when called from Dispose() rather than from a finalizer,
            // and only when the container exists.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a single ListView in Details view that fills the control, adds the "Sensor" and
        /// "Value" columns, and hooks Resize so the column widths follow the control's width.
        /// </summary>
        private void InitializeComponent()
        {
            this.listViewEnv = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            this.listViewEnv.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listViewEnv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewEnv.Location = new System.Drawing.Point(0, 0);
            this.listViewEnv.Name = "listViewEnv";
            this.listViewEnv.Size = new System.Drawing.Size(150, 150);
            this.listViewEnv.TabIndex = 0;
            this.listViewEnv.UseCompatibleStateImageBehavior = false;
            this.listViewEnv.View = System.Windows.Forms.View.Details;
            this.columnHeader1.Text = "Sensor";
            this.columnHeader2.Text = "Value";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listViewEnv);
            this.Name = "EnvironmentCtrl";
            this.Resize += new System.EventHandler(this.EnvironmentCtrl_Resize);
            this.ResumeLayout(false);
        }

        IContainer components = null;
        private System.Windows.Forms.ListView listViewEnv;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;

        /// <summary>
        /// Maps each sensor to the rule that decides whether its row shows. There are four kinds of
        /// rule: a fixed answer, a minimum user level, a value that must not be NaN, or both of the
        /// last two. OnControllerConnect rewrites several entries at run time, and every instance
        /// shares the changes.
        /// </summary>
        static Dictionary<ClrEnvironment, EnvSensorVisibilityPredicate> _visibilityPredicates = new Dictionary<ClrEnvironment, EnvSensorVisibilityPredicate>()
        {
            {ClrEnvironment.Extn_Sensor, new EnvSensorVisibilityStatic(true)},
            {ClrEnvironment.Reserved_2, new EnvSensorVisibilityStatic(true)},
            {ClrEnvironment.MHD, new EnvSensorVisibilityStatic(true)},
            {ClrEnvironment.CondStatus, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CapsAct, new EnvSensorVisibilityStatic(true)},
            {ClrEnvironment.RegimeSrc, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.BufferStatus, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.ReservedStatus, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.Undefined, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.T1, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.T2, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.T3, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.T4, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.T5, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.T6, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.T7, new EnvSensorVisibilityStatic(false)},
            {ClrEnvironment.T8, new EnvSensorVisibilityNotNaN()},
            {ClrEnvironment.HD1, new EnvSensorVisibilityNotNaN()},
            {ClrEnvironment.HD2, new EnvSensorVisibilityNotNaN()},
            {ClrEnvironment.AutoLCStatus, new EnvSensorVisibilityNotNaN()},
            {ClrEnvironment.LCStatus, new EnvSensorVisibilityNotNaN()},
            {ClrEnvironment.TimingA, new EnvSensorVisibilityNotNaN()},
            {ClrEnvironment.TimingB, new EnvSensorVisibilityNotNaN()},
            {ClrEnvironment.TimingC, new EnvSensorVisibilityNotNaN()},
            {ClrEnvironment.TimingD, new EnvSensorVisibilityStatic(false)},
            {ClrEnvironment.ErrorA, new EnvSensorVisibilityStatic(false)},
            {ClrEnvironment.ErrorB, new EnvSensorVisibilityStatic(false)},
            {ClrEnvironment.ErrorC, new EnvSensorVisibilityStatic(false)},
            {ClrEnvironment.ErrorD, new EnvSensorVisibilityStatic(false)},
            {ClrEnvironment.LensValueA, new EnvSensorVisibilityStatic(false)},
            {ClrEnvironment.LensValueB, new EnvSensorVisibilityStatic(false)},
            {ClrEnvironment.LensValueC, new EnvSensorVisibilityStatic(false)},
            {ClrEnvironment.LensValueD, new EnvSensorVisibilityStatic(true)},
            {ClrEnvironment.CapsTemp, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CapsHumid, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CAPS_RECEIVER_ACT, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CAPS_SEISMIC_SENS_ACT, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CapsPressure, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CapsSensorTemp, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CAPS_HEIGHT_SENS_ACT, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CapsReceiverTemp, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CAPS_MARBLE_SENS_ACT, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CAPS_STEEL_SENS_ACT, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CapsReceiverTempExt, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CapsReceiverGain, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CAPS_SCALE_EX_AXIS_X_ACT, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CapsReceiverGainExt, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CapsSeismicSens, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CapsHeightSens, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CapsMarbleSens, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CapsSteelSens, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CapsScaleExAxisX, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CapsExAxisY, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CapsUxSens, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CapsUySens, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CapsExtTemp1, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CapsExtTemp2, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CapsExtTemp3, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CapsExtTemp4, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CapsExtTemp5, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CapsExtTemp6, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.MARBLE_WATER_TEMP, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CapsReserved1, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CapsReserved2, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.CapsSensStatus, new EnvSensorVisibilityPriviledgedAndNotNaN(UserLevel.Advanced)},
            {ClrEnvironment.CapsStatusWord, new EnvSensorVisibilityPriviledgedAndNotNaN(UserLevel.Advanced)},
            {ClrEnvironment.CapsReceiverName, new EnvSensorVisibilityPriviledgedAndNotNaN(UserLevel.Advanced)},
            {ClrEnvironment.CapsReceiverVersion, new EnvSensorVisibilityPriviledgedAndNotNaN(UserLevel.Advanced)},
            {ClrEnvironment.CapsReceiverState, new EnvSensorVisibilityPriviledgedAndNotNaN(UserLevel.Advanced)},
            {ClrEnvironment.CapsNumberOfReceiver, new EnvSensorVisibilityPriviledgedAndNotNaN(UserLevel.Advanced)},
            {ClrEnvironment.CapsReceiverSerial, new EnvSensorVisibilityPriviledgedAndNotNaN(UserLevel.Advanced)},
            {ClrEnvironment.CapsReceiverNameExt, new EnvSensorVisibilityPriviledgedAndNotNaN(UserLevel.Advanced)},
            {ClrEnvironment.CapsReceiverVersionExt, new EnvSensorVisibilityPriviledgedAndNotNaN(UserLevel.Advanced)},
            {ClrEnvironment.CapsReceiverStateExt, new EnvSensorVisibilityPriviledgedAndNotNaN(UserLevel.Advanced)},
            {ClrEnvironment.CapsReceiverSerialExt, new EnvSensorVisibilityPriviledgedAndNotNaN(UserLevel.Advanced)},
            {ClrEnvironment.ModelType, new EnvSensorVisibilityStatic(false)},
            {ClrEnvironment.BeamSize, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.FilterType, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)},
            {ClrEnvironment.TimeCounter, new EnvSensorVisibilityStatic(true)},
            {ClrEnvironment.ReservedCtrlEnv5, new EnvSensorVisibilityPriviledged(UserLevel.Advanced)}
        };

        /// <summary>
        /// Ignores both the controller and the value, so the sensor is either always or never
        /// listed.
        /// </summary>
        private class EnvSensorVisibilityStatic : EnvSensorVisibilityPredicate
        {
            public EnvSensorVisibilityStatic(bool result) { Result = result; }
            public override bool IsVisible(IClrController controller, double value) { return Result; }

            public bool Result { get; set; }
        }
        private class EnvSensorVisibilityPriviledged : EnvSensorVisibilityPredicate
        {
            public EnvSensorVisibilityPriviledged(UserLevel level) { Level = level; }

            public override bool IsVisible(IClrController controller, double value)
            {
                // Compares the session's current level to Level in the enum's numeric order, so
                // any level ordered at or above Level passes. The value is ignored, so a NaN
                // reading still gets a row.
                return controller.Session.CurrentUserLevel >= Level;
            }

            public UserLevel Level { get; set; }
        }

        private class EnvSensorVisibilityPriviledgedAndNotNaN : EnvSensorVisibilityPredicate
        {
            public EnvSensorVisibilityPriviledgedAndNotNaN(UserLevel level) { Level = level; }
            public override bool IsVisible(IClrController controller, double value)
            {
                // The NaN test runs first, so for a NaN value the session is never read and the
                // row is hidden regardless of user level.
                return !double.IsNaN(value) && controller.Session.CurrentUserLevel >= Level;
            }

            public UserLevel Level { get; set; }
        }
        private class EnvSensorVisibilityNotNaN : EnvSensorVisibilityPredicate
        {
            public override bool IsVisible(IClrController controller, double value)
            {
                // Shows the sensor to every user level as long as it reports a number; NaN hides
                // the row.
                return !double.IsNaN(value);
            }
        }
    }


    /// <summary>
    /// The shared base type for the visibility rules: UpdateItem passes the controller and the raw
    /// sensor value, and true keeps or creates the row.
    /// </summary>
    abstract class EnvSensorVisibilityPredicate
    {
        public abstract bool IsVisible(IClrController controller, double value);
    }		
}
