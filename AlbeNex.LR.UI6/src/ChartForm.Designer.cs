namespace AlbeNex.LR.UI6
{
    partial class ChartForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private AlbeNex.LR.UI.ChartCtrl chartCtrl;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChartForm));
            this.chartCtrl = new AlbeNex.LR.UI.ChartCtrl();
            this.SuspendLayout();
            // 
            // chartCtrl
            // 
            this.chartCtrl.BackColor = System.Drawing.SystemColors.Window;
            this.chartCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chartCtrl.Location = new System.Drawing.Point(0, 0);
            this.chartCtrl.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.chartCtrl.Markers = false;
            this.chartCtrl.MinXAxisMax = 0;
            this.chartCtrl.Name = "chartCtrl";
            this.chartCtrl.Size = new System.Drawing.Size(962, 872);
            this.chartCtrl.TabIndex = 0;
            this.chartCtrl.Title = "Title";
            this.chartCtrl.XAxisLabel = "X-Axis";
            this.chartCtrl.XAxisLimitsBuffer = 0;
            this.chartCtrl.YAxisLabel = "Y-Axis";
            // 
            // ChartForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(962, 872);
            this.ControlBox = true;
            this.Controls.Add(this.chartCtrl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.Name = "ChartForm";
            this.Text = "ChartForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ChartForm_FormClosing);
            this.TextChanged += new System.EventHandler(this.ChartForm_TextChanged);
            this.ResumeLayout(false);

        }

        #endregion

        #region ClrUI
        //----------------------------------------------------------------------
        public override System.Resources.ResourceManager GetResources()
        {
            return new System.Resources.ResourceManager("AlbeNex.LR.UI6.Properties.Resources", typeof(ClrUI).Assembly); 
        }


        /// <summary>
        /// Gets the chart title IF localized, otherwise returns the input
        /// </summary>
        public static string GetLocalTitle(string str)
        {
            string strLocal;
            if (!ClrUI.TryGetLocalStr(ChartNameToStrID(str), out strLocal))
                strLocal = str;
            return strLocal;
        }

        #endregion
    }
}
