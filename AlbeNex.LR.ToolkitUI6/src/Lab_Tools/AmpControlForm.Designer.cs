namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    partial class AmpControlForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AmpControlForm));
            this.btnClose = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnAzOff = new System.Windows.Forms.Button();
            this.btnAzOn = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnElOff = new System.Windows.Forms.Button();
            this.btnElOn = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.btnRangeOff = new System.Windows.Forms.Button();
            this.btnRangeOn = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(62, 181);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnAzOff);
            this.groupBox1.Controls.Add(this.btnAzOn);
            this.groupBox1.Location = new System.Drawing.Point(10, 13);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(168, 50);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Azimuth Amp";
            // 
            // btnAzOff
            // 
            this.btnAzOff.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAzOff.Location = new System.Drawing.Point(87, 19);
            this.btnAzOff.Name = "btnAzOff";
            this.btnAzOff.Size = new System.Drawing.Size(75, 23);
            this.btnAzOff.TabIndex = 1;
            this.btnAzOff.Text = "Set OFF";
            this.toolTip1.SetToolTip(this.btnAzOff, "Turn OFF the azimuth amplifier");
            this.btnAzOff.UseVisualStyleBackColor = true;
            this.btnAzOff.Click += new System.EventHandler(this.btnSet_Click);
            // 
            // btnAzOn
            // 
            this.btnAzOn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAzOn.Location = new System.Drawing.Point(6, 19);
            this.btnAzOn.Name = "btnAzOn";
            this.btnAzOn.Size = new System.Drawing.Size(75, 23);
            this.btnAzOn.TabIndex = 0;
            this.btnAzOn.Text = "Set ON";
            this.toolTip1.SetToolTip(this.btnAzOn, "Turn ON the azimuth amplifier");
            this.btnAzOn.UseVisualStyleBackColor = true;
            this.btnAzOn.Click += new System.EventHandler(this.btnSet_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnElOff);
            this.groupBox2.Controls.Add(this.btnElOn);
            this.groupBox2.Location = new System.Drawing.Point(10, 69);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(168, 50);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Elevation Amp";
            // 
            // btnElOff
            // 
            this.btnElOff.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnElOff.Location = new System.Drawing.Point(87, 19);
            this.btnElOff.Name = "btnElOff";
            this.btnElOff.Size = new System.Drawing.Size(75, 23);
            this.btnElOff.TabIndex = 1;
            this.btnElOff.Text = "Set OFF";
            this.toolTip1.SetToolTip(this.btnElOff, "Turn OFF the elevation axis amplifier");
            this.btnElOff.UseVisualStyleBackColor = true;
            this.btnElOff.Click += new System.EventHandler(this.btnSet_Click);
            // 
            // btnElOn
            // 
            this.btnElOn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnElOn.Location = new System.Drawing.Point(6, 19);
            this.btnElOn.Name = "btnElOn";
            this.btnElOn.Size = new System.Drawing.Size(75, 23);
            this.btnElOn.TabIndex = 0;
            this.btnElOn.Text = "Set ON";
            this.toolTip1.SetToolTip(this.btnElOn, "Turn ON the elevation axis amplifier");
            this.btnElOn.UseVisualStyleBackColor = true;
            this.btnElOn.Click += new System.EventHandler(this.btnSet_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.btnRangeOff);
            this.groupBox3.Controls.Add(this.btnRangeOn);
            this.groupBox3.Location = new System.Drawing.Point(10, 125);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(168, 50);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Range Amp";
            // 
            // btnRangeOff
            // 
            this.btnRangeOff.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnRangeOff.Location = new System.Drawing.Point(87, 19);
            this.btnRangeOff.Name = "btnRangeOff";
            this.btnRangeOff.Size = new System.Drawing.Size(75, 23);
            this.btnRangeOff.TabIndex = 1;
            this.btnRangeOff.Text = "Set OFF";
            this.toolTip1.SetToolTip(this.btnRangeOff, "Turn OFF the focus stage amplifier (and latch the focus stage)");
            this.btnRangeOff.UseVisualStyleBackColor = true;
            this.btnRangeOff.Click += new System.EventHandler(this.btnSet_Click);
            // 
            // btnRangeOn
            // 
            this.btnRangeOn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnRangeOn.Location = new System.Drawing.Point(6, 19);
            this.btnRangeOn.Name = "btnRangeOn";
            this.btnRangeOn.Size = new System.Drawing.Size(75, 23);
            this.btnRangeOn.TabIndex = 0;
            this.btnRangeOn.Text = "Set ON";
            this.toolTip1.SetToolTip(this.btnRangeOn, "Turn ON the focus stage amplifier (and release the focus stage latch)");
            this.btnRangeOn.UseVisualStyleBackColor = true;
            this.btnRangeOn.Click += new System.EventHandler(this.btnSet_Click);
            // 
            // AmpControlForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(199, 211);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AmpControlForm";
            this.Text = "Amp Control";
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button btnAzOff;
        private System.Windows.Forms.Button btnAzOn;
        private System.Windows.Forms.Button btnElOff;
        private System.Windows.Forms.Button btnElOn;
        private System.Windows.Forms.Button btnRangeOff;
        private System.Windows.Forms.Button btnRangeOn;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
