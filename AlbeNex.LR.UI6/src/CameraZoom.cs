/*
 * Shows the camera's current zoom factor in a small dialog and sends a new factor to the
 * controller. The constructor disables Apply and OK, and the load handler fills the box with the
 * current zoom in invariant-culture text. Typing in the box, or entering it after the first time,
 * enables both buttons. Apply and OK both run the same parse-and-send step, which passes the
 * parsed double to SetCameraZoomFactor. On empty or non-numeric text that step shows a message box
 * and disables the buttons again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// This form allows the user to adjust the Camera's Zoom factor.
    /// </summary>
    class CameraZoom : Form
    {
        #region Members
        private IClrControllerInternal _controller;
        private double _zoomFactor;
        private double _currentZoom;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtZoomFactor;
        private System.Windows.Forms.Button OK;
        private System.Windows.Forms.Button Cancel;
        private System.Windows.Forms.Button setZoom;
        /// <summary>
        /// Starts true so that the first Enter into the box leaves the buttons disabled; later
        /// Enters and any key press clear it or ignore it.
        /// </summary>
        private bool _firstTime = true;
        private int _cameraModel = -1;
        #endregion

        #region Constructors
        public CameraZoom(IClrControllerInternal controller, int cameraModel, double currentZoom)
        {
            _cameraModel = cameraModel;
            _currentZoom = currentZoom;
            _controller = controller;
            this.InitializeComponent();
            this.setZoom.Enabled = false;
            this.OK.Enabled = false;
        }
        #endregion

        #region Form Loads
        private void CameraZoom_Load(object sender, EventArgs e)
        {
            // Invariant culture matches the parse in setZoom_Click, so a zoom of 2.5 is shown as
            // "2.5" on every locale and parses back to the same value.
            string zf = _currentZoom.ToString(System.Globalization.CultureInfo.InvariantCulture);

            this.txtZoomFactor.Text = zf;
            
            // Initial focus goes to Cancel rather than the text box, so nothing can be applied
            // until the user enters or types in the box.
            this.Cancel.Focus();
        }
        #endregion

        #region Form Actions
        private void OK_Click(object sender, EventArgs e)
        {
            // OK reuses the Apply logic so the value is sent before the form closes through the
            // button's DialogResult when shown modally.
            setZoom_Click(sender, e);
        }
        private void txtZoomFactor_Enter(object sender, EventArgs e)
        {
            // The first Enter only spends the flag; every later Enter enables both buttons even if
            // the text was not changed.
            if (_firstTime)
            {
                this.setZoom.Enabled = false;
                this.OK.Enabled = false;
                _firstTime = false;
            }
            else
            {
                this.setZoom.Enabled = true;
                this.OK.Enabled = true;
            }
            
        }
        private void setZoom_Click(object sender, EventArgs e)
        {
            // Empty text is rejected before parsing, and both buttons stay disabled until the next
            // key press.
            if (this.txtZoomFactor.Text.Length == 0)
            {
                DialogResult result = MessageBox.Show(string.Format("Nothing entered in text box."),
                    string.Format("Zoom Setting Alert"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.setZoom.Enabled = false;
                this.OK.Enabled = false;
            }
            else
            {
                try
                {
                    // NumberStyles.Float accepts a sign, a decimal point, an exponent and
                    // surrounding spaces but no thousands separator, so "1e1" gives 10 while
                    // "1,000" is rejected.
                    if (double.TryParse(this.txtZoomFactor.Text, System.Globalization.NumberStyles.Float,
                        System.Globalization.CultureInfo.InvariantCulture, out _zoomFactor))
                    {
                        _controller.SetCameraZoomFactor(_zoomFactor);                        
                    }
                    else
                    {
                        DialogResult result = MessageBox.Show(string.Format("Zoom Factor must be a numeric value."),
                        string.Format("Zoom Setting Alert"),
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                        this.setZoom.Enabled = false;
                        this.OK.Enabled = false;
                        this.txtZoomFactor.Clear();
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the controller call is shown as a bare message box and
                    // the dialog state is left unchanged.
                    MessageBox.Show(string.Format(ex.Message));                    
                }          
            }
            
        }
        private void txtZoomFactor_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Every character key, backspace included, counts as an edit and enables the buttons;
            // the text is only checked when Apply or OK is clicked.
            if (_firstTime)
            {
                this._firstTime = false;
            }
            this.setZoom.Enabled = true;
            this.OK.Enabled = true;
        }
        #endregion

        #region Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Frees the designer's component container only on an explicit dispose, then lets the
            // base form release its own handles.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CameraZoom));
            this.label1 = new System.Windows.Forms.Label();
            this.txtZoomFactor = new System.Windows.Forms.TextBox();
            this.OK = new System.Windows.Forms.Button();
            this.Cancel = new System.Windows.Forms.Button();
            this.setZoom = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Zoom Factor:";
            // 
            // txtZoomFactor
            // 
            this.txtZoomFactor.Location = new System.Drawing.Point(106, 19);
            this.txtZoomFactor.Name = "txtZoomFactor";
            this.txtZoomFactor.Size = new System.Drawing.Size(64, 20);
            this.txtZoomFactor.TabIndex = 3;
            this.txtZoomFactor.Enter += new System.EventHandler(txtZoomFactor_Enter);
            this.txtZoomFactor.KeyPress += new System.Windows.Forms.KeyPressEventHandler(txtZoomFactor_KeyPress);
            // 
            // OK
            // 
            this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OK.Location = new System.Drawing.Point(187, 48);
            this.OK.Name = "OK";
            this.OK.Size = new System.Drawing.Size(75, 23);
            this.OK.TabIndex = 4;
            this.OK.Text = "OK";
            this.OK.UseVisualStyleBackColor = true;
            this.OK.Click += new System.EventHandler(OK_Click);
            // 
            // Cancel
            // 
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel.Location = new System.Drawing.Point(187, 78);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(75, 23);
            this.Cancel.TabIndex = 5;
            this.Cancel.Text = "Cancel";
            this.Cancel.UseVisualStyleBackColor = true;
            // 
            // setZoom
            // 
            this.setZoom.Location = new System.Drawing.Point(187, 17);
            this.setZoom.Name = "setZoom";
            this.setZoom.Size = new System.Drawing.Size(75, 23);
            this.setZoom.TabIndex = 6;
            this.setZoom.Text = "Apply";
            this.setZoom.UseVisualStyleBackColor = true;
            this.setZoom.Click += new System.EventHandler(setZoom_Click);
            // 
            // CameraZoom
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.CancelButton = this.Cancel;
            this.ClientSize = new System.Drawing.Size(274, 113);
            this.ControlBox = false;
            this.Controls.Add(this.setZoom);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.OK);
            this.Controls.Add(this.txtZoomFactor);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CameraZoom";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Camera Zoom";
            this.Load += new System.EventHandler(this.CameraZoom_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }
}
