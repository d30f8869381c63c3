namespace AlbeNex.LR.UI6
{
    partial class CalLinearizationSetCtrl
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblLinearity = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblLinearity
            // 
            this.lblLinearity.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLinearity.Location = new System.Drawing.Point(0, 0);
            this.lblLinearity.Name = "lblLinearity";
            this.lblLinearity.Size = new System.Drawing.Size(391, 188);
            this.lblLinearity.TabIndex = 0;
            this.lblLinearity.Text = "Linearity was recorded to be {0} kHz at {1} on {2}.";
            this.lblLinearity.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CalLinearizationSetCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblLinearity);
            this.Name = "CalLinearizationSetCtrl";
            this.Size = new System.Drawing.Size(391, 188);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblLinearity;
    }
}
