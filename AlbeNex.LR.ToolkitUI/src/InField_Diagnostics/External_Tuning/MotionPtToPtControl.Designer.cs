namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    partial class MotionPtToPtControl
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
            this.components = new System.ComponentModel.Container();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.radioButtonPoint2 = new System.Windows.Forms.RadioButton();
            this.label11 = new System.Windows.Forms.Label();
            this.textBoxFsPoint2 = new System.Windows.Forms.TextBox();
            this.radioButtonPoint1 = new System.Windows.Forms.RadioButton();
            this.textBoxFsPoint1 = new System.Windows.Forms.TextBox();
            this.textBoxAzPoint2 = new System.Windows.Forms.TextBox();
            this.textBoxElPoint2 = new System.Windows.Forms.TextBox();
            this.buttonMove = new System.Windows.Forms.Button();
            this.textBoxElPoint1 = new System.Windows.Forms.TextBox();
            this.textBoxAzPoint1 = new System.Windows.Forms.TextBox();
            this.comboBoxAxisMotion = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            this.buttonRepeat = new System.Windows.Forms.Button();
            this.buttonStream = new System.Windows.Forms.Button();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize) (this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(380, 32);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(67, 13);
            this.label3.TabIndex = 40;
            this.label3.Text = "Focus Stage";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(227, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(51, 13);
            this.label2.TabIndex = 42;
            this.label2.Text = "Elevation";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(110, 33);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 13);
            this.label1.TabIndex = 41;
            this.label1.Text = "Azimuth";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(478, 76);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(39, 13);
            this.label15.TabIndex = 35;
            this.label15.Text = "counts";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(318, 77);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(39, 13);
            this.label17.TabIndex = 36;
            this.label17.Text = "UOAM";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(478, 52);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(39, 13);
            this.label13.TabIndex = 33;
            this.label13.Text = "counts";
            // 
            // radioButtonPoint2
            // 
            this.radioButtonPoint2.AutoCheck = false;
            this.radioButtonPoint2.AutoSize = true;
            this.radioButtonPoint2.Location = new System.Drawing.Point(18, 75);
            this.radioButtonPoint2.Name = "radioButtonPoint2";
            this.radioButtonPoint2.Size = new System.Drawing.Size(58, 17);
            this.radioButtonPoint2.TabIndex = 39;
            this.radioButtonPoint2.TabStop = true;
            this.radioButtonPoint2.Text = "Point 2";
            this.radioButtonPoint2.UseVisualStyleBackColor = true;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(318, 53);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(39, 13);
            this.label11.TabIndex = 34;
            this.label11.Text = "UOAM";
            // 
            // textBoxFsPoint2
            // 
            this.textBoxFsPoint2.Location = new System.Drawing.Point(363, 72);
            this.textBoxFsPoint2.Name = "textBoxFsPoint2";
            this.textBoxFsPoint2.Size = new System.Drawing.Size(100, 20);
            this.textBoxFsPoint2.TabIndex = 27;
            this.textBoxFsPoint2.Validating += new System.ComponentModel.CancelEventHandler(this.txtFocusStage_Validating);
            // 
            // radioButtonPoint1
            // 
            this.radioButtonPoint1.AutoCheck = false;
            this.radioButtonPoint1.AutoSize = true;
            this.radioButtonPoint1.Location = new System.Drawing.Point(18, 51);
            this.radioButtonPoint1.Name = "radioButtonPoint1";
            this.radioButtonPoint1.Size = new System.Drawing.Size(58, 17);
            this.radioButtonPoint1.TabIndex = 38;
            this.radioButtonPoint1.TabStop = true;
            this.radioButtonPoint1.Text = "Point 1";
            this.radioButtonPoint1.UseVisualStyleBackColor = true;
            // 
            // textBoxFsPoint1
            // 
            this.textBoxFsPoint1.Location = new System.Drawing.Point(363, 48);
            this.textBoxFsPoint1.Name = "textBoxFsPoint1";
            this.textBoxFsPoint1.Size = new System.Drawing.Size(100, 20);
            this.textBoxFsPoint1.TabIndex = 28;
            this.textBoxFsPoint1.Validating += new System.ComponentModel.CancelEventHandler(this.txtFocusStage_Validating);
            // 
            // textBoxAzPoint2
            // 
            this.textBoxAzPoint2.Location = new System.Drawing.Point(82, 73);
            this.textBoxAzPoint2.Name = "textBoxAzPoint2";
            this.textBoxAzPoint2.Size = new System.Drawing.Size(100, 20);
            this.textBoxAzPoint2.TabIndex = 31;
            this.textBoxAzPoint2.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxAngle_Validating);
            // 
            // textBoxElPoint2
            // 
            this.textBoxElPoint2.Location = new System.Drawing.Point(202, 72);
            this.textBoxElPoint2.Name = "textBoxElPoint2";
            this.textBoxElPoint2.Size = new System.Drawing.Size(100, 20);
            this.textBoxElPoint2.TabIndex = 32;
            this.textBoxElPoint2.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxAngle_Validating);
            // 
            // buttonMove
            // 
            this.buttonMove.Location = new System.Drawing.Point(444, 131);
            this.buttonMove.Name = "buttonMove";
            this.buttonMove.Size = new System.Drawing.Size(75, 23);
            this.buttonMove.TabIndex = 37;
            this.buttonMove.Text = "Move";
            this.buttonMove.UseVisualStyleBackColor = true;
            this.buttonMove.Click += new System.EventHandler(this.buttonMove_Click);
            // 
            // textBoxElPoint1
            // 
            this.textBoxElPoint1.Location = new System.Drawing.Point(202, 48);
            this.textBoxElPoint1.Name = "textBoxElPoint1";
            this.textBoxElPoint1.Size = new System.Drawing.Size(100, 20);
            this.textBoxElPoint1.TabIndex = 29;
            this.textBoxElPoint1.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxAngle_Validating);
            // 
            // textBoxAzPoint1
            // 
            this.textBoxAzPoint1.Location = new System.Drawing.Point(82, 49);
            this.textBoxAzPoint1.Name = "textBoxAzPoint1";
            this.textBoxAzPoint1.Size = new System.Drawing.Size(100, 20);
            this.textBoxAzPoint1.TabIndex = 30;
            this.textBoxAzPoint1.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxAngle_Validating);
            // 
            // comboBoxAxisMotion
            // 
            this.comboBoxAxisMotion.FormattingEnabled = true;
            this.comboBoxAxisMotion.Items.AddRange(new object[] {
            "Azimuth and Elevation",
            "Focus Stage"});
            this.comboBoxAxisMotion.Location = new System.Drawing.Point(18, 131);
            this.comboBoxAxisMotion.Name = "comboBoxAxisMotion";
            this.comboBoxAxisMotion.Size = new System.Drawing.Size(186, 21);
            this.comboBoxAxisMotion.TabIndex = 46;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(18, 112);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(61, 13);
            this.label4.TabIndex = 47;
            this.label4.Text = "Axis Motion";
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
                ((byte) (0)));
            this.labelTitle.Location = new System.Drawing.Point(15, 10);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(163, 17);
            this.labelTitle.TabIndex = 58;
            this.labelTitle.Text = "Point to Point Control";
            // 
            // buttonRepeat
            // 
            this.buttonRepeat.Location = new System.Drawing.Point(363, 131);
            this.buttonRepeat.Name = "buttonRepeat";
            this.buttonRepeat.Size = new System.Drawing.Size(75, 23);
            this.buttonRepeat.TabIndex = 37;
            this.buttonRepeat.Text = "Repeat";
            this.buttonRepeat.UseVisualStyleBackColor = true;
            this.buttonRepeat.Click += new System.EventHandler(this.buttonRepeat_Click);
            // 
            // buttonStream
            // 
            this.buttonStream.Location = new System.Drawing.Point(282, 131);
            this.buttonStream.Name = "buttonStream";
            this.buttonStream.Size = new System.Drawing.Size(75, 23);
            this.buttonStream.TabIndex = 37;
            this.buttonStream.Text = "Stream";
            this.buttonStream.UseVisualStyleBackColor = true;
            this.buttonStream.Click += new System.EventHandler(this.buttonStream_Click);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // MotionPtToPtControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.comboBoxAxisMotion);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.label17);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.radioButtonPoint2);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.textBoxFsPoint2);
            this.Controls.Add(this.radioButtonPoint1);
            this.Controls.Add(this.textBoxFsPoint1);
            this.Controls.Add(this.textBoxAzPoint2);
            this.Controls.Add(this.textBoxElPoint2);
            this.Controls.Add(this.buttonStream);
            this.Controls.Add(this.buttonRepeat);
            this.Controls.Add(this.buttonMove);
            this.Controls.Add(this.textBoxElPoint1);
            this.Controls.Add(this.textBoxAzPoint1);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "MotionPtToPtControl";
            this.Size = new System.Drawing.Size(525, 165);
            this.Load += new System.EventHandler(this.MotionPtToPtControl_Load);
            ((System.ComponentModel.ISupportInitialize) (this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.RadioButton radioButtonPoint2;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox textBoxFsPoint2;
        private System.Windows.Forms.RadioButton radioButtonPoint1;
        private System.Windows.Forms.TextBox textBoxFsPoint1;
        private System.Windows.Forms.TextBox textBoxAzPoint2;
        private System.Windows.Forms.TextBox textBoxElPoint2;
        private System.Windows.Forms.Button buttonMove;
        private System.Windows.Forms.TextBox textBoxElPoint1;
        private System.Windows.Forms.TextBox textBoxAzPoint1;
        private System.Windows.Forms.ComboBox comboBoxAxisMotion;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Button buttonRepeat;
        private System.Windows.Forms.Button buttonStream;
        private System.Windows.Forms.ErrorProvider errorProvider;
    }
}
