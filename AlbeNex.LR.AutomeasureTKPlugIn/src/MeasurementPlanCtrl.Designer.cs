namespace AlbeNex.LR.AutomeasureTKPlugIn {
    partial class MeasurementPlanCtrl {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonMeasure = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripButtonMeasureTB = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButtonMeasureMS = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButtonMeasureReferenceArmTarget = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButtonMeasureMeasureMirrorTarget = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButtonMeasureSurfPt = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonReMeasure = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripLabelDiam = new System.Windows.Forms.ToolStripLabel();
            this.toolStripComboBoxTBDiameter = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripLabelDiamUnits = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonMoveTo = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonProperties = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonMoveUp = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonMoveDown = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonDuplicate = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripButtonDuplicateIdentical = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButtonDuplicateBackSight = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButtonRemove = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonScaleBars = new System.Windows.Forms.ToolStripDropDownButton();
            this.openMeasurementPlanDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveMeasurementPlanDialog = new System.Windows.Forms.SaveFileDialog();
            this.contextMenuSelectedItem = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextItemProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.contextItemMoveTo = new System.Windows.Forms.ToolStripMenuItem();
            this.contextItemReMeasure = new System.Windows.Forms.ToolStripMenuItem();
            this.contextItemMoveUp = new System.Windows.Forms.ToolStripMenuItem();
            this.contextItemMoveDown = new System.Windows.Forms.ToolStripMenuItem();
            this.contextItemDuplicate = new System.Windows.Forms.ToolStripMenuItem();
            this.contextItemDuplicateBackSight = new System.Windows.Forms.ToolStripMenuItem();
            this.contextItemRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.contextItemScaleBars = new System.Windows.Forms.ToolStripMenuItem();
            this.measurementPlanListView = new AlbeNex.LR.AutomeasureTKPlugIn.MeasurementPlanListView();
            this.toolStrip1.SuspendLayout();
            this.contextMenuSelectedItem.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownButton1,
            this.toolStripSeparator4,
            this.toolStripButtonMeasure,
            this.toolStripLabelDiam,
            this.toolStripComboBoxTBDiameter,
            this.toolStripLabelDiamUnits,
            this.toolStripSeparator1,
            this.toolStripButtonMoveTo,
            this.toolStripButtonProperties,
            this.toolStripSeparator2,
            this.toolStripButtonMoveUp,
            this.toolStripButtonMoveDown,
            this.toolStripButtonDuplicate,
            this.toolStripButtonRemove,
            this.toolStripSeparator3,
            this.toolStripButtonScaleBars});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1233, 31);
            this.toolStrip1.TabIndex = 36;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem});
            this.toolStripDropDownButton1.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Save));
            this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.Size = new System.Drawing.Size(70, 28);
            this.toolStripDropDownButton1.Text = "File";
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.NewDocument));
            this.newToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.Size = new System.Drawing.Size(152, 26);
            this.newToolStripMenuItem.Text = "New";
            this.newToolStripMenuItem.ToolTipText = "New Measurement Plan";
            this.newToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonNew_Click);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Open));
            this.openToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(152, 26);
            this.openToolStripMenuItem.Text = "Open...";
            this.openToolStripMenuItem.ToolTipText = "Open";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonOpen_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Save));
            this.saveToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(152, 26);
            this.saveToolStripMenuItem.Text = "Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonSave_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Save));
            this.saveAsToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(152, 26);
            this.saveAsToolStripMenuItem.Text = "Save As...";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonSaveAs_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripButtonMeasure
            // 
            this.toolStripButtonMeasure.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonMeasureTB,
            this.toolStripButtonMeasureMS,
            this.toolStripButtonMeasureReferenceArmTarget,
            this.toolStripButtonMeasureMeasureMirrorTarget,
            this.toolStripButtonMeasureSurfPt,
            this.toolStripSeparator5,
            this.toolStripButtonReMeasure});
            this.toolStripButtonMeasure.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Measure));
            this.toolStripButtonMeasure.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonMeasure.Name = "toolStripButtonMeasure";
            this.toolStripButtonMeasure.Size = new System.Drawing.Size(103, 28);
            this.toolStripButtonMeasure.Text = "Measure";
            // 
            // toolStripButtonMeasureTB
            // 
            this.toolStripButtonMeasureTB.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Measure));
            this.toolStripButtonMeasureTB.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonMeasureTB.Name = "toolStripButtonMeasureTB";
            this.toolStripButtonMeasureTB.Size = new System.Drawing.Size(299, 30);
            this.toolStripButtonMeasureTB.Text = "Measure New Tooling Ball";
            this.toolStripButtonMeasureTB.Click += new System.EventHandler(this.toolStripButtonMeasureTB_Click);
            // 
            // toolStripButtonMeasureMS
            // 
            this.toolStripButtonMeasureMS.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Measure));
            this.toolStripButtonMeasureMS.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonMeasureMS.Name = "toolStripButtonMeasureMS";
            this.toolStripButtonMeasureMS.Size = new System.Drawing.Size(299, 30);
            this.toolStripButtonMeasureMS.Text = "Measure New Matte Sphere";
            this.toolStripButtonMeasureMS.Click += new System.EventHandler(this.toolStripButtonMeasureMS_Click);
            // 
            // toolStripButtonMeasureReferenceArmTarget
            // 
            this.toolStripButtonMeasureReferenceArmTarget.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Measure));
            this.toolStripButtonMeasureReferenceArmTarget.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonMeasureReferenceArmTarget.Name = "toolStripButtonMeasureReferenceArmTarget";
            this.toolStripButtonMeasureReferenceArmTarget.Size = new System.Drawing.Size(299, 30);
            this.toolStripButtonMeasureReferenceArmTarget.Text = "Measure Reference Arm Target";
            this.toolStripButtonMeasureReferenceArmTarget.Click += new System.EventHandler(this.ToolStripButtonMeasureReferenceArmTarget_Click);
            // 
            // toolStripButtonMeasureMeasureMirrorTarget
            // 
            this.toolStripButtonMeasureMeasureMirrorTarget.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Measure));
            this.toolStripButtonMeasureMeasureMirrorTarget.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonMeasureMeasureMirrorTarget.Name = "toolStripButtonMeasureMeasureMirrorTarget";
            this.toolStripButtonMeasureMeasureMirrorTarget.Size = new System.Drawing.Size(299, 30);
            this.toolStripButtonMeasureMeasureMirrorTarget.Text = "Measure Mirror Target";
            this.toolStripButtonMeasureMeasureMirrorTarget.Click += new System.EventHandler(this.ToolStripButtonMeasureMeasureMirrorTarget_Click);
            // 
            // toolStripButtonMeasureSurfPt
            // 
            this.toolStripButtonMeasureSurfPt.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Measure));
            this.toolStripButtonMeasureSurfPt.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonMeasureSurfPt.Name = "toolStripButtonMeasureSurfPt";
            this.toolStripButtonMeasureSurfPt.Size = new System.Drawing.Size(299, 30);
            this.toolStripButtonMeasureSurfPt.Text = "Measure Surface Point";
            this.toolStripButtonMeasureSurfPt.Click += new System.EventHandler(this.ToolStripButtonMeasureMeasureSurfacePointTarget_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(296, 6);
            // 
            // toolStripButtonReMeasure
            // 
            this.toolStripButtonReMeasure.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Measure));
            this.toolStripButtonReMeasure.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonReMeasure.Name = "toolStripButtonReMeasure";
            this.toolStripButtonReMeasure.Size = new System.Drawing.Size(299, 30);
            this.toolStripButtonReMeasure.Text = "Remeasure Target";
            this.toolStripButtonReMeasure.Click += new System.EventHandler(this.toolStripButtonReMeasure_Click);
            // 
            // toolStripLabelDiam
            // 
            this.toolStripLabelDiam.Name = "toolStripLabelDiam";
            this.toolStripLabelDiam.Size = new System.Drawing.Size(48, 28);
            this.toolStripLabelDiam.Text = "Diam:";
            // 
            // toolStripComboBoxTBDiameter
            // 
            this.toolStripComboBoxTBDiameter.Name = "toolStripComboBoxTBDiameter";
            this.toolStripComboBoxTBDiameter.Size = new System.Drawing.Size(108, 31);
            this.toolStripComboBoxTBDiameter.ToolTipText = "Tooling Ball Diameter";
            this.toolStripComboBoxTBDiameter.DropDown += new System.EventHandler(this.toolStripComboBoxTBDiameter_DropDown);
            this.toolStripComboBoxTBDiameter.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxTBDiameter_SelectedIndexChanged);
            this.toolStripComboBoxTBDiameter.TextChanged += new System.EventHandler(this.toolStripComboBoxTBDiameter_TextChanged);
            // 
            // toolStripLabelDiamUnits
            // 
            this.toolStripLabelDiamUnits.Name = "toolStripLabelDiamUnits";
            this.toolStripLabelDiamUnits.Size = new System.Drawing.Size(35, 28);
            this.toolStripLabelDiamUnits.Text = "mm";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripButtonMoveTo
            // 
            this.toolStripButtonMoveTo.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.MoveTo));
            this.toolStripButtonMoveTo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonMoveTo.Name = "toolStripButtonMoveTo";
            this.toolStripButtonMoveTo.Size = new System.Drawing.Size(94, 28);
            this.toolStripButtonMoveTo.Text = "Move To";
            this.toolStripButtonMoveTo.ToolTipText = "Move To Selected Target";
            this.toolStripButtonMoveTo.Click += new System.EventHandler(this.toolStripButtonMoveTo_Click);
            // 
            // toolStripButtonProperties
            // 
            this.toolStripButtonProperties.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Properties));
            this.toolStripButtonProperties.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonProperties.Name = "toolStripButtonProperties";
            this.toolStripButtonProperties.Size = new System.Drawing.Size(104, 28);
            this.toolStripButtonProperties.Text = "Properties";
            this.toolStripButtonProperties.ToolTipText = "Properties";
            this.toolStripButtonProperties.Click += new System.EventHandler(this.toolStripButtonProperties_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripButtonMoveUp
            // 
            this.toolStripButtonMoveUp.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.MoveUp));
            this.toolStripButtonMoveUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonMoveUp.Name = "toolStripButtonMoveUp";
            this.toolStripButtonMoveUp.Size = new System.Drawing.Size(56, 28);
            this.toolStripButtonMoveUp.Text = "Up";
            this.toolStripButtonMoveUp.Click += new System.EventHandler(this.toolStripButtonMoveUp_Click);
            // 
            // toolStripButtonMoveDown
            // 
            this.toolStripButtonMoveDown.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.MoveDown));
            this.toolStripButtonMoveDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonMoveDown.Name = "toolStripButtonMoveDown";
            this.toolStripButtonMoveDown.Size = new System.Drawing.Size(76, 28);
            this.toolStripButtonMoveDown.Text = "Down";
            this.toolStripButtonMoveDown.Click += new System.EventHandler(this.toolStripButtonMoveDown_Click);
            // 
            // toolStripButtonDuplicate
            // 
            this.toolStripButtonDuplicate.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonDuplicateIdentical,
            this.toolStripButtonDuplicateBackSight});
            this.toolStripButtonDuplicate.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Copy));
            this.toolStripButtonDuplicate.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonDuplicate.Name = "toolStripButtonDuplicate";
            this.toolStripButtonDuplicate.Size = new System.Drawing.Size(111, 28);
            this.toolStripButtonDuplicate.Text = "Duplicate";
            this.toolStripButtonDuplicate.ToolTipText = "Duplicate";
            // 
            // toolStripButtonDuplicateIdentical
            // 
            this.toolStripButtonDuplicateIdentical.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Copy));
            this.toolStripButtonDuplicateIdentical.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonDuplicateIdentical.Name = "toolStripButtonDuplicateIdentical";
            this.toolStripButtonDuplicateIdentical.Size = new System.Drawing.Size(191, 26);
            this.toolStripButtonDuplicateIdentical.Text = "Identical";
            this.toolStripButtonDuplicateIdentical.Click += new System.EventHandler(this.toolStripButtonDuplicateIdentical_Click);
            // 
            // toolStripButtonDuplicateBackSight
            // 
            this.toolStripButtonDuplicateBackSight.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.BackSight));
            this.toolStripButtonDuplicateBackSight.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonDuplicateBackSight.Name = "toolStripButtonDuplicateBackSight";
            this.toolStripButtonDuplicateBackSight.Size = new System.Drawing.Size(191, 26);
            this.toolStripButtonDuplicateBackSight.Text = "Opposite Sight";
            this.toolStripButtonDuplicateBackSight.Click += new System.EventHandler(this.toolStripButtonDuplicateBackSight_Click);
            // 
            // toolStripButtonRemove
            // 
            this.toolStripButtonRemove.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Delete));
            this.toolStripButtonRemove.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonRemove.Name = "toolStripButtonRemove";
            this.toolStripButtonRemove.Size = new System.Drawing.Size(91, 28);
            this.toolStripButtonRemove.Text = "Remove";
            this.toolStripButtonRemove.ToolTipText = "Remove selected targets";
            this.toolStripButtonRemove.Click += new System.EventHandler(this.toolStripButtonRemove_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripButtonScaleBars
            // 
            this.toolStripButtonScaleBars.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.ScaleBar));
            this.toolStripButtonScaleBars.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonScaleBars.Name = "toolStripButtonScaleBars";
            this.toolStripButtonScaleBars.Size = new System.Drawing.Size(114, 28);
            this.toolStripButtonScaleBars.Text = "Scale Bars";
            this.toolStripButtonScaleBars.DropDownOpening += new System.EventHandler(this.toolStripButtonScaleBars_DropDownOpening);
            // 
            // openMeasurementPlanDialog
            // 
            this.openMeasurementPlanDialog.FileName = "Measurement Plan";
            this.openMeasurementPlanDialog.Filter = "Measurement Plans|*.mvcmp;*.mp|All files|*.*";
            // 
            // saveMeasurementPlanDialog
            // 
            this.saveMeasurementPlanDialog.FileName = "Measurement Plan.mp";
            this.saveMeasurementPlanDialog.Filter = "Measurement Plan|*.mp|Drive File|*.mvcmp";
            // 
            // contextMenuSelectedItem
            // 
            this.contextMenuSelectedItem.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuSelectedItem.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextItemProperties,
            this.contextItemMoveTo,
            this.contextItemReMeasure,
            this.contextItemMoveUp,
            this.contextItemMoveDown,
            this.contextItemDuplicate,
            this.contextItemDuplicateBackSight,
            this.contextItemRemove,
            this.contextItemScaleBars});
            this.contextMenuSelectedItem.Name = "contextMenuSelectedItem";
            this.contextMenuSelectedItem.Size = new System.Drawing.Size(274, 274);
            this.contextMenuSelectedItem.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuSelectedItem_Opening);
            // 
            // contextItemProperties
            // 
            this.contextItemProperties.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Properties));
            this.contextItemProperties.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.contextItemProperties.Name = "contextItemProperties";
            this.contextItemProperties.Size = new System.Drawing.Size(273, 30);
            this.contextItemProperties.Text = "Properties...";
            this.contextItemProperties.Click += new System.EventHandler(this.toolStripButtonProperties_Click);
            // 
            // contextItemMoveTo
            // 
            this.contextItemMoveTo.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.MoveTo));
            this.contextItemMoveTo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.contextItemMoveTo.Name = "contextItemMoveTo";
            this.contextItemMoveTo.Size = new System.Drawing.Size(273, 30);
            this.contextItemMoveTo.Text = "Move To";
            this.contextItemMoveTo.Click += new System.EventHandler(this.toolStripButtonMoveTo_Click);
            // 
            // contextItemReMeasure
            // 
            this.contextItemReMeasure.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Measure));
            this.contextItemReMeasure.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.contextItemReMeasure.Name = "contextItemReMeasure";
            this.contextItemReMeasure.Size = new System.Drawing.Size(273, 30);
            this.contextItemReMeasure.Text = "Re-Measure";
            this.contextItemReMeasure.Click += new System.EventHandler(this.toolStripButtonReMeasure_Click);
            // 
            // contextItemMoveUp
            // 
            this.contextItemMoveUp.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.MoveUp));
            this.contextItemMoveUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.contextItemMoveUp.Name = "contextItemMoveUp";
            this.contextItemMoveUp.Size = new System.Drawing.Size(273, 30);
            this.contextItemMoveUp.Text = "Move Up";
            this.contextItemMoveUp.Click += new System.EventHandler(this.toolStripButtonMoveUp_Click);
            // 
            // contextItemMoveDown
            // 
            this.contextItemMoveDown.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.MoveDown));
            this.contextItemMoveDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.contextItemMoveDown.Name = "contextItemMoveDown";
            this.contextItemMoveDown.Size = new System.Drawing.Size(273, 30);
            this.contextItemMoveDown.Text = "Move Down";
            this.contextItemMoveDown.Click += new System.EventHandler(this.toolStripButtonMoveDown_Click);
            // 
            // contextItemDuplicate
            // 
            this.contextItemDuplicate.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Copy));
            this.contextItemDuplicate.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.contextItemDuplicate.Name = "contextItemDuplicate";
            this.contextItemDuplicate.Size = new System.Drawing.Size(273, 30);
            this.contextItemDuplicate.Text = "Duplicate";
            this.contextItemDuplicate.Click += new System.EventHandler(this.toolStripButtonDuplicateIdentical_Click);
            // 
            // contextItemDuplicateBackSight
            // 
            this.contextItemDuplicateBackSight.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.BackSight));
            this.contextItemDuplicateBackSight.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.contextItemDuplicateBackSight.Name = "contextItemDuplicateBackSight";
            this.contextItemDuplicateBackSight.Size = new System.Drawing.Size(273, 30);
            this.contextItemDuplicateBackSight.Text = "Duplicate as Opposite-Sight";
            this.contextItemDuplicateBackSight.Click += new System.EventHandler(this.toolStripButtonDuplicateBackSight_Click);
            // 
            // contextItemRemove
            // 
            this.contextItemRemove.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.Delete));
            this.contextItemRemove.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.contextItemRemove.Name = "contextItemRemove";
            this.contextItemRemove.Size = new System.Drawing.Size(273, 30);
            this.contextItemRemove.Text = "Remove";
            this.contextItemRemove.Click += new System.EventHandler(this.toolStripButtonRemove_Click);
            // 
            // contextItemScaleBars
            // 
            this.contextItemScaleBars.Image = ((System.Drawing.Image)(global::AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources.ScaleBar));
            this.contextItemScaleBars.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.contextItemScaleBars.Name = "contextItemScaleBars";
            this.contextItemScaleBars.Size = new System.Drawing.Size(273, 30);
            this.contextItemScaleBars.Text = "Scale Bars";
            // 
            // measurementPlanListView
            // 
            this.measurementPlanListView.ContextMenuStrip = this.contextMenuSelectedItem;
            this.measurementPlanListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.measurementPlanListView.Location = new System.Drawing.Point(0, 31);
            this.measurementPlanListView.Margin = new System.Windows.Forms.Padding(1);
            this.measurementPlanListView.Name = "measurementPlanListView";
            this.measurementPlanListView.Size = new System.Drawing.Size(1233, 168);
            this.measurementPlanListView.TabIndex = 0;
            // 
            // MeasurementPlanCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.measurementPlanListView);
            this.Controls.Add(this.toolStrip1);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "MeasurementPlanCtrl";
            this.Size = new System.Drawing.Size(1233, 199);
            this.Load += new System.EventHandler(this.MeasurementPlanCtrl_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.contextMenuSelectedItem.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripDropDownButton toolStripButtonMeasure;
        private System.Windows.Forms.ToolStripMenuItem toolStripButtonMeasureTB;
        private System.Windows.Forms.ToolStripMenuItem toolStripButtonMeasureMS;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripButtonMoveTo;
        private System.Windows.Forms.ToolStripButton toolStripButtonProperties;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton toolStripButtonMoveUp;
        private System.Windows.Forms.ToolStripButton toolStripButtonMoveDown;
        private System.Windows.Forms.ToolStripDropDownButton toolStripButtonDuplicate;
        private System.Windows.Forms.ToolStripButton toolStripButtonRemove;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem toolStripButtonDuplicateIdentical;
        private System.Windows.Forms.ToolStripMenuItem toolStripButtonDuplicateBackSight;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBoxTBDiameter;
        private System.Windows.Forms.OpenFileDialog openMeasurementPlanDialog;
        private System.Windows.Forms.SaveFileDialog saveMeasurementPlanDialog;
        private System.Windows.Forms.ToolStripMenuItem toolStripButtonReMeasure;
        private MeasurementPlanListView measurementPlanListView;
        private System.Windows.Forms.ContextMenuStrip contextMenuSelectedItem;
        private System.Windows.Forms.ToolStripMenuItem contextItemProperties;
        private System.Windows.Forms.ToolStripMenuItem contextItemMoveTo;
        private System.Windows.Forms.ToolStripMenuItem contextItemReMeasure;
        private System.Windows.Forms.ToolStripMenuItem contextItemMoveUp;
        private System.Windows.Forms.ToolStripMenuItem contextItemMoveDown;
        private System.Windows.Forms.ToolStripMenuItem contextItemDuplicate;
        private System.Windows.Forms.ToolStripMenuItem contextItemDuplicateBackSight;
        private System.Windows.Forms.ToolStripMenuItem contextItemRemove;
        private System.Windows.Forms.ToolStripDropDownButton toolStripButtonScaleBars;
        private System.Windows.Forms.ToolStripMenuItem contextItemScaleBars;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton1;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripLabel toolStripLabelDiam;
        private System.Windows.Forms.ToolStripLabel toolStripLabelDiamUnits;
        private System.Windows.Forms.ToolStripMenuItem toolStripButtonMeasureReferenceArmTarget;
        private System.Windows.Forms.ToolStripMenuItem toolStripButtonMeasureMeasureMirrorTarget;
        private System.Windows.Forms.ToolStripMenuItem toolStripButtonMeasureSurfPt;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
    }
}
