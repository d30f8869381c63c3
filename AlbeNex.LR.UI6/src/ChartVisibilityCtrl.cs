/*
 * Lets the user choose which charts are shown. Init loads a ChartVisibilitySetter from the
 * Controller and fills a grouped, checkable list with one row per chart, tagging each row with its
 * chart. Ticking a row passes the change to the setter, which may also change other charts; those
 * rows are refreshed through a chart-to-row dictionary. The Apply button follows the setter's
 * IsDirty flag and saves through the Controller. CheckAllowLoseFocus offers to save pending
 * changes before the user leaves, and the setter only exists once Init has succeeded while
 * connected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller6;
using AlbeNex.LR.UI;
using AlbeNex.LR.UI6.Properties;

namespace AlbeNex.LR.UI6
{
    internal class ChartVisibilityCtrl : ClrCtrlBase
    {
        #region Chart state passed in tag of ListViewItem

        /// <summary>
        /// Stored in each row's Tag, so the check handler can tell which chart a toggled row stands
        /// for.
        /// </summary>
        private class ChartState
        {
            public LRChart Chart;
            /// <summary>
            /// The visibility the setter reported when the list was built.
            /// </summary>
            public bool InitialState; // visibility

            public ChartState(LRChart chart, bool vis)
            {
                Chart = chart;
                InitialState = vis;
            }
        }

        #endregion

        public ChartVisibilityCtrl()
        {
            InitializeComponent();
        }

        #region Event handlers

        public override void OnControllerConnect()
        {
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Guarded by _bInitialized, so only the first successful call made while connected loads
        /// the list; later calls keep the user's unsaved edits.
        /// </summary>
        public void Init()
        {
            // for peace of mind, do nothing if initialized already
            if (_bInitialized)
                return;

            // are we connected to LR?
            if (!Controller.Session.Connection.Connected)
            {
                // hack checkbox
                listViewCharts.CheckBoxes = false;
                // Removing the handler here and adding it back only after a successful load keeps
                // at most one subscription, whichever path earlier Init calls took.
                listViewCharts.ItemChecked -= listViewCharts_ItemChecked;
                // The first, checkbox column is left empty, and the second shows the not-connected
                // text in angle brackets.
                ListViewItem itemDummy = new ListViewItem(new string[] { "", "<" + Resources.NotConnected + ">" });
                listViewCharts.Items.Clear();
                listViewCharts.Items.Add(itemDummy);

                // disable everything
                listViewCharts.Enabled = btnApply.Enabled = false;

                // Left unset since nothing is loaded, so a later Init call loads the charts
                // once a connection is made.
                _bInitialized = false;

                return;
            }

            try
            {
                listViewCharts.CheckBoxes = true;
                // Detached while filling, so that adding rows that are already checked is not sent
                // to the setter as a user change.
                listViewCharts.ItemChecked -= listViewCharts_ItemChecked;

                // set busy cursor
                ParentForm.Cursor = Cursors.WaitCursor;

                // Each load builds a fresh setter, so any changes held by an earlier setter are
                // discarded.
                _setter = new ChartVisibilitySetter();
                _setter.Load(Controller);

                // build table of charts
                listViewCharts.Items.Clear();
                // Groups and the dictionary are cleared together with the rows, so a reload keeps
                // no stale groups and does not hit duplicate keys in the dictionary.
                listViewCharts.Groups.Clear();
                _dictChartsToItems.Clear();
                foreach (LRChart chart in _setter.GetCharts())
                {
                    // Charts are grouped by category, and the loop below matches groups by Name.
                    // For example, two charts in category "Sales" share one group, created when
                    // the first of them is met.
                    string groupName = ChartInfo.ChartCategory(chart);
                    ListViewGroup group = null;

                    // create group if it doesn't exist already
                    foreach (ListViewGroup g in listViewCharts.Groups)
                    {
                        if (g.Name == groupName)
                        {
                            group = g;
                            break;
                        }
                    }
                    if (group == null)
                    {
                        group = new ListViewGroup(groupName, groupName);
                        listViewCharts.Groups.Add(group);
                    }

                    // add to list
                    ListViewItem item = new ListViewItem(new string[] { "", ChartInfo.ChartTitle(chart), ChartInfo.ChartDescription(chart) }, group);
                    item.Checked = _setter.GetVisibility(chart);
                    item.Tag = new ChartState(chart, item.Checked);
                    listViewCharts.Items.Add(item);
                    // Add throws if GetCharts yields the same chart twice, which sends control to
                    // the catch below.
                    _dictChartsToItems.Add(chart, item);
                }

                // re-enable events
                listViewCharts.ItemChecked += listViewCharts_ItemChecked;

                // normal state
                listViewCharts.Enabled = true;
                // The handler is re-attached just before this point, and Apply starts enabled only
                // if the setter is already dirty after loading.
                btnApply.Enabled = _setter.IsDirty;
                _bInitialized = true;
            }
            catch (Exception ex)
            {
                // On failure the full error text is shown, and _bInitialized stays false, so a
                // later Init call tries the load again.
                System.Windows.Forms.MessageBox.Show(Resources.ErrorLoadingChartVisibilitySettings + "\n\n" + MError.GetFullMessage(ex), Resources.Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                MError.Dismiss(ex);

                listViewCharts.Enabled = false;
                btnApply.Enabled = false;
            }
            finally
            {
                // reset cursor
                ParentForm.Cursor = Cursors.Default;
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Runs for every change of check state while attached, including the programmatic ones
        /// made below.
        /// </summary>
        private void listViewCharts_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            bool chk = e.Item.Checked;
            ChartState chartstate = (ChartState)e.Item.Tag;

            try
            {
                // set visibility; will also set DirtyState flag in ChartViewer
                LRChart[] arModifiedCharts;
                // SetVisibility can refuse the change by returning false, or it can change other
                // charts as well and list them in arModifiedCharts.
                if (!_setter.SetVisibility(chartstate.Chart, chk, out arModifiedCharts))
                {
                    // After the message, the row's check state is flipped back, which raises
                    // ItemChecked again for the same row.
                    System.Windows.Forms.MessageBox.Show(string.Format(Resources.CannotSetChartState, ChartInfo.ChartTitle(chartstate.Chart)), Resources.CLR, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);

                    // revert check state
                    e.Item.Checked = !e.Item.Checked;

                  return;
                }

                // update checkboxes
                if (arModifiedCharts != null)
                {
                    // Each reported chart's row takes the setter's current value, keeping
                    // dependent rows in step. A chart missing from the dictionary throws and is
                    // handled by the catch.
                    foreach (LRChart chart in arModifiedCharts)
                    {
                        _dictChartsToItems[chart].Checked = _setter.GetVisibility(chart);
                    }
                }

                // Apply is enabled exactly while the setter holds unsaved changes.
                btnApply.Enabled = _setter.IsDirty;
            }
            catch (Exception ex)
            {
                // Unlike the load and apply errors, only ex.Message is shown here, and the row's
                // check state is then reverted.
                System.Windows.Forms.MessageBox.Show(string.Format(Resources.ErrorSettingChartState, ChartInfo.ChartTitle(chartstate.Chart), ex.Message), Resources.CLR, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);

                // revert check state
                e.Item.Checked = !e.Item.Checked;
            }
        }

        /// <summary>
        /// IsDirty is read again after Save, so Apply turns grey once the save succeeds. If Save
        /// throws, the button keeps its state.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                _setter.Save(Controller);
                btnApply.Enabled = _setter.IsDirty;
            }
            catch (Exception ex)
            {
                MessageBox.Show(Resources.ErrorApplyingChartViewSettings + "\n\n" + MError.GetFullMessage(ex), Resources.Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                MError.Dismiss(ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        #endregion

        #region User interface events and functions

        /// <summary>
        /// Return true if it is OK to leave this control, false if not.
        /// Should only return false if user clicked Yes or No in a dialog in this function.
        /// </summary>
        public bool CheckAllowLoseFocus()
        {
            // _setter stays null until Init has succeeded, for example when the page was visited
            // before connecting, so no prompt is shown then.
            if (_setter != null && _setter.IsDirty) // skip this step if user connected and visited this page before connecting
            {
                // Yes saves through the Apply handler, No discards nothing, and Cancel keeps the
                // user on the page.
                DialogResult dr = MessageBox.Show(Resources.ChartVisibilityChangesMade, Resources.CLR, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                // don't allow leaving the page if cancel is clicked
                if (dr == DialogResult.Cancel)
                    return false;

                // apply changes if requested
                if (dr == DialogResult.Yes)
                    btnApply_Click(this, null);
            }

            // Reached after No, and after Yes even if the save failed, because the Apply handler
            // only reports errors; leaving proceeds in both cases.
            return true;
        }

        #endregion

        #region Data members

        private ChartVisibilitySetter _setter;
        private bool _bInitialized;

        /// <summary>
        /// Filled by Init and used by the check handler to find the rows of charts the setter
        /// changed as a side effect.
        /// </summary>
        private Dictionary<LRChart, ListViewItem> _dictChartsToItems = new Dictionary<LRChart, ListViewItem>();

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer container, then lets the base class release the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.listViewCharts = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.btnApply = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listViewCharts
            // 
            this.listViewCharts.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right);
            this.listViewCharts.CheckBoxes = true;
            this.listViewCharts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.listViewCharts.FullRowSelect = true;
            this.listViewCharts.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewCharts.Location = new System.Drawing.Point(0, 0);
            this.listViewCharts.Name = "listViewCharts";
            this.listViewCharts.Size = new System.Drawing.Size(309, 284);
            this.listViewCharts.TabIndex = 1;
            this.listViewCharts.UseCompatibleStateImageBehavior = false;
            this.listViewCharts.View = System.Windows.Forms.View.Details;
            this.listViewCharts.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listViewCharts_ItemChecked);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Show";
            this.columnHeader1.Width = 42;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Name";
            this.columnHeader2.Width = 154;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Description";
            this.columnHeader3.Width = 180;
            // 
            // btnApply
            // 
            this.btnApply.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnApply.Location = new System.Drawing.Point(231, 290);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 2;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // ChartVisibilityCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.listViewCharts);
            this.Name = "ChartVisibilityCtrl";
            this.Size = new System.Drawing.Size(309, 320);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.ListView listViewCharts;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;

        private System.Windows.Forms.Button btnApply;

        #endregion
    }
}
