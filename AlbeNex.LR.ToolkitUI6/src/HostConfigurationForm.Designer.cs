using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlbeNex.LR.ToolkitUI6
{
    partial class HostConfigurationForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnConfigure;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label labelIPAddress;
        private System.Windows.Forms.TextBox txtNodeNumber;
        private System.Windows.Forms.Label labelNodeNumber;
        private System.Windows.Forms.Label labelSubnetMask;
        private AlbeNex.LR.UI.NetworkAddressCtrl nacIPAddress;
        private AlbeNex.LR.UI.NetworkAddressCtrl nacSubnetMask;
        private CheckBox chkAdjustDateTime;
        private CheckBox chkUseDefaultQNXNetMask;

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
            this.btnConfigure = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.labelIPAddress = new System.Windows.Forms.Label();
            this.txtNodeNumber = new System.Windows.Forms.TextBox();
            this.labelNodeNumber = new System.Windows.Forms.Label();
            this.labelSubnetMask = new System.Windows.Forms.Label();
            this.nacIPAddress = new AlbeNex.LR.UI.NetworkAddressCtrl();
            this.nacSubnetMask = new AlbeNex.LR.UI.NetworkAddressCtrl();
            this.chkAdjustDateTime = new System.Windows.Forms.CheckBox();
            this.chkUseDefaultQNXNetMask = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // btnConfigure
            // 
            this.btnConfigure.Anchor = ((AnchorStyles)(AnchorStyles.Bottom));
            this.btnConfigure.Location = new System.Drawing.Point(36, 143);
            this.btnConfigure.Name = "btnConfigure";
            this.btnConfigure.Size = new System.Drawing.Size(75, 23);
            this.btnConfigure.TabIndex = 4;
            this.btnConfigure.Text = "Configure";
            this.btnConfigure.UseVisualStyleBackColor = true;
            this.btnConfigure.Click += new System.EventHandler(this.btnConfigure_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((AnchorStyles)(AnchorStyles.Bottom));
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = ((DialogResult)(DialogResult.Cancel));
            this.btnCancel.Location = new System.Drawing.Point(131, 143);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // labelIPAddress
            // 
            this.labelIPAddress.AutoSize = true;
            this.labelIPAddress.Location = new System.Drawing.Point(10, 32);
            this.labelIPAddress.Name = "labelIPAddress";
            this.labelIPAddress.Size = new System.Drawing.Size(61, 13);
            this.labelIPAddress.TabIndex = 0;
            this.labelIPAddress.Text = "IP Address:";
            // 
            // txtNodeNumber
            // 
            this.txtNodeNumber.Location = new System.Drawing.Point(91, 7);
            this.txtNodeNumber.Name = "txtNodeNumber";
            this.txtNodeNumber.Size = new System.Drawing.Size(65, 20);
            this.txtNodeNumber.TabIndex = 3;
            this.txtNodeNumber.TextChanged += new System.EventHandler(this.OnChange);
            this.txtNodeNumber.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtNodeNumber_KeyDown);
            this.txtNodeNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtNodeNumber_KeyPress);
            this.txtNodeNumber.Validating += new System.ComponentModel.CancelEventHandler(this.txtNodeNumber_Validating);
            // 
            // labelNodeNumber
            // 
            this.labelNodeNumber.AutoSize = true;
            this.labelNodeNumber.Location = new System.Drawing.Point(10, 7);
            this.labelNodeNumber.Name = "labelNodeNumber";
            this.labelNodeNumber.Size = new System.Drawing.Size(76, 13);
            this.labelNodeNumber.TabIndex = 2;
            this.labelNodeNumber.Text = "Node Number:";
            // 
            // labelSubnetMask
            // 
            this.labelSubnetMask.AutoSize = true;
            this.labelSubnetMask.Location = new System.Drawing.Point(10, 56);
            this.labelSubnetMask.Name = "labelSubnetMask";
            this.labelSubnetMask.Size = new System.Drawing.Size(73, 13);
            this.labelSubnetMask.TabIndex = 6;
            this.labelSubnetMask.Text = "Subnet Mask:";
            // 
            // nacIPAddress
            // 
            this.nacIPAddress.Address = "";
            this.nacIPAddress.AddressType = AlbeNex.LR.UI.AddressType.IPAddress;
            this.nacIPAddress.Location = new System.Drawing.Point(91, 32);
            this.nacIPAddress.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.nacIPAddress.Name = "nacIPAddress";
            this.nacIPAddress.Size = new System.Drawing.Size(136, 15);
            this.nacIPAddress.TabIndex = 9;
            // 
            // nacSubnetMask
            // 
            this.nacSubnetMask.Address = "";
            this.nacSubnetMask.AddressType = AlbeNex.LR.UI.AddressType.SubnetMask;
            this.nacSubnetMask.Location = new System.Drawing.Point(91, 54);
            this.nacSubnetMask.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.nacSubnetMask.Name = "nacSubnetMask";
            this.nacSubnetMask.Size = new System.Drawing.Size(136, 15);
            this.nacSubnetMask.TabIndex = 10;

            // chkAdjustDateTime
            //
            this.chkAdjustDateTime.AutoSize = true;
            this.chkAdjustDateTime.Location = new System.Drawing.Point(10, 103);
            this.chkAdjustDateTime.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.chkAdjustDateTime.Name = "chkAdjustDateTime";
            this.chkAdjustDateTime.Size = new System.Drawing.Size(208, 17);
            this.chkAdjustDateTime.TabIndex = 11;
            this.chkAdjustDateTime.Text = "Adjust Embedded Firmware Date/Time";
            this.chkAdjustDateTime.UseVisualStyleBackColor = true;
            this.chkAdjustDateTime.CheckedChanged += new System.EventHandler(this.OnChange);

            // chkUseDefaultQNXNetMask
            //
            this.chkUseDefaultQNXNetMask.AutoSize = true;
            this.chkUseDefaultQNXNetMask.Location = new System.Drawing.Point(10, 73);
            this.chkUseDefaultQNXNetMask.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.chkUseDefaultQNXNetMask.Name = "chkUseDefaultQNXNetMask";
            this.chkUseDefaultQNXNetMask.Size = new System.Drawing.Size(157, 17);
            this.chkUseDefaultQNXNetMask.TabIndex = 11;
            this.chkUseDefaultQNXNetMask.Text = "Use Default QNX Net Mask";
            this.chkUseDefaultQNXNetMask.UseVisualStyleBackColor = true;
            this.chkUseDefaultQNXNetMask.CheckedChanged += new System.EventHandler(this.OnChange);

            // 
            // HostConfigurationForm
            // 
            this.AcceptButton = this.btnConfigure;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(243, 178);
            this.Controls.Add(this.chkUseDefaultQNXNetMask);
            this.Controls.Add(this.chkAdjustDateTime);
            this.Controls.Add(this.labelSubnetMask);
            this.Controls.Add(this.txtNodeNumber);
            this.Controls.Add(this.labelNodeNumber);
            this.Controls.Add(this.labelIPAddress);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnConfigure);
            this.Controls.Add(this.nacIPAddress);
            this.Controls.Add(this.nacSubnetMask);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "HostConfigurationForm";
            this.Text = "Host Configuration";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HostConfigurationForm_FormClosing);
            this.Load += new System.EventHandler(this.HostConfigurationForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion Windows Form Designer generated code
    }
}
