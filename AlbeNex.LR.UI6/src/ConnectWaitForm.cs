/*
 * Shows a small fixed tool window whose single label asks the user to wait while the laser radar
 * connection is made. It holds only designer layout; its icon comes from the form's resources.
 */
using System.Drawing;
using System.Windows.Forms;

using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.UI6
{
    internal class ConnectWaitForm : CLRFormBase
	{
		#region Designer

		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.Windows.Forms.Label label1;
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
        public ConnectWaitForm()
            : base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

		}

		/// <summary>
		/// Designer layout: one auto-sized label on a 248 × 73 client area.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectWaitForm));
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(18, 30);
			this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(211, 13);
			this.label1.TabIndex = 0;
			this.label1.Tag = "";
			this.label1.Text = "Connecting to the laser radar, please wait...";
			// 
			// ConnectWaitForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(248, 73);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.Name = "ConnectWaitForm";
			this.Text = "Connecting";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
