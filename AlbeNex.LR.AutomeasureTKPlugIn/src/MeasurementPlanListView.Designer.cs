namespace AlbeNex.LR.AutomeasureTKPlugIn
{
  partial class MeasurementPlanListView
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.listViewMeasurementPlan = new ListViewCustomCheckBox();
      this.columnHeader0 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
      this.columnHeaderFSBS = new System.Windows.Forms.ColumnHeader();
      this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
      this.SuspendLayout();
      // 
      // listViewMeasurementPlan
      // 
      this.listViewMeasurementPlan.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader0,
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeaderFSBS,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader6,
            this.columnHeader7,
            this.columnHeader8});
      this.listViewMeasurementPlan.Dock = System.Windows.Forms.DockStyle.Fill;
      this.listViewMeasurementPlan.FullRowSelect = true;
      this.listViewMeasurementPlan.HideSelection = false;
      this.listViewMeasurementPlan.Location = new System.Drawing.Point(0, 0);
      this.listViewMeasurementPlan.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.listViewMeasurementPlan.Name = "listViewMeasurementPlan";
      this.listViewMeasurementPlan.OwnerDraw = true;
      this.listViewMeasurementPlan.Size = new System.Drawing.Size(832, 299);
      this.listViewMeasurementPlan.TabIndex = 31;
      this.listViewMeasurementPlan.UseCompatibleStateImageBehavior = false;
      this.listViewMeasurementPlan.View = System.Windows.Forms.View.Details;
      this.listViewMeasurementPlan.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.listViewMeasurementPlan_DrawColumnHeader);
      this.listViewMeasurementPlan.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.listViewMeasurementPlan_DrawItem);
      this.listViewMeasurementPlan.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.listViewMeasurementPlan_DrawSubItem);
      this.listViewMeasurementPlan.SelectedIndexChanged += new System.EventHandler(this.listViewMeasurementPlan_SelectedIndexChanged);
      this.listViewMeasurementPlan.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listViewMeasurementPlan_MouseMove);
      // 
      // columnHeader0
      // 
      this.columnHeader0.Text = "";
      this.columnHeader0.Width = 30;
      // 
      // columnHeader1
      // 
      this.columnHeader1.Text = "Name";
      // 
      // columnHeader2
      // 
      this.columnHeader2.Text = "Type";
      this.columnHeader2.Width = 99;
      // 
      // columnHeaderFSBS
      // 
      this.columnHeaderFSBS.Text = "FS/BS";
      // 
      // columnHeader3
      // 
      this.columnHeader3.Text = "Range, m";
      this.columnHeader3.Width = 104;
      // 
      // columnHeader4
      // 
      this.columnHeader4.Text = "Az, deg";
      this.columnHeader4.Width = 102;
      // 
      // columnHeader5
      // 
      this.columnHeader5.Text = "El, deg";
      this.columnHeader5.Width = 102;
      // 
      // columnHeader6
      // 
      this.columnHeader6.Text = "Quality";
      this.columnHeader6.Width = 96;
      // 
      // columnHeader7
      // 
      this.columnHeader7.Text = "Diameter, m";
      this.columnHeader7.Width = 102;
      // 
      // columnHeader8
      // 
      this.columnHeader8.Text = "Scale Bars";
      this.columnHeader8.Width = 140;
      // 
      // MeasurementPlanListView
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.listViewMeasurementPlan);
      this.Name = "MeasurementPlanListView";
      this.Size = new System.Drawing.Size(832, 299);
      this.ResumeLayout(false);

    }

    #endregion

    private ListViewCustomCheckBox listViewMeasurementPlan;
    private System.Windows.Forms.ColumnHeader columnHeader1;
    private System.Windows.Forms.ColumnHeader columnHeader2;
    private System.Windows.Forms.ColumnHeader columnHeader3;
    private System.Windows.Forms.ColumnHeader columnHeader4;
    private System.Windows.Forms.ColumnHeader columnHeader5;
    private System.Windows.Forms.ColumnHeader columnHeader6;
    private System.Windows.Forms.ColumnHeader columnHeader7;
    private System.Windows.Forms.ColumnHeader columnHeader8;
    private System.Windows.Forms.ColumnHeader columnHeaderFSBS;
    private System.Windows.Forms.ColumnHeader columnHeader0;
  }
}
