/*
 * Base control for one page of a calibration sequence shown inside a CalibrationForm, holding the
 * page's CalData and CalTreeNode. The host form's Next, Prev and Close buttons are reached through
 * the parent form. The virtual hooks for initialization, activation, deactivation and the Next
 * click are meant for subclasses to override. By default they allow leaving the page and moving
 * on.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using AlbeNex.LR.Core;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.UI6
{
	/// <summary/> 
	internal class CalCtrl : ClrCtrlBase
	{
        private System.ComponentModel.IContainer components;

		#region Member Variables
		private CalTreeNode _treeNode;
		private CalData _calData;
		#endregion 

		#region Constructor/Dispose
		/// <summary/> 
		public CalCtrl()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}
		#endregion 

		#region Accessors
		public virtual CalData CalData
		{
			get { return _calData; }
			set {_calData = value; }
		}
		public virtual CalTreeNode TreeNode
		{
			get {return _treeNode; }
			set {_treeNode = value;}
		}

		public Button NextButton
		{
			get
			{
				// Returns null while the control has no parent form; if the parent is any form
				// other than a CalibrationForm, the cast below throws InvalidCastException.
				if (this.ParentForm == null)
					return null;
				return ((CalibrationForm) this.ParentForm).btnNext;
			}
		}

		public Button CloseButton
		{
			get
			{
				if (this.ParentForm == null)
					return null;
				return ((CalibrationForm) this.ParentForm).btnClose;
			}
		}

		public Button PrevButton
		{
			get
			{
				if (this.ParentForm == null)
					return null;
				return ((CalibrationForm) this.ParentForm).btnPrev;
			}
		}

		public virtual string Description
		{
			get { return "Description"; }
		}
		#endregion

		#region Operations
		/// <summary/> 
		public virtual void OnInitialized()
		{
			
		}
		/// <summary/> 
		public virtual bool OnDeactivating(bool bCommitting)
		{
			// Returning true by default lets the page be left, whether committing or not; an
			// override can return false to keep it active.
			return true;
		}

		/// <summary/> 
		public virtual void OnDeactivated(bool bCommit)
		{
		
		}
		/// <summary/> 
		public virtual void OnActivating()
		{
			// NextButton is used without a null check, so this must only run once the control sits
			// on a CalibrationForm.
			NextButton.Text = Properties.Resources.NextArrow;
		}
		
		/// <summary/> 
		protected override void EnableOK(bool bEnable)
		{
			base.EnableOK(bEnable);
		}

		/// <summary/>
		public virtual bool OnNextClicked()
		{
			// By default the Next click is allowed to proceed.
			return true;
		}

		#endregion 


        #region Clean up

		/// <summary/> 
		protected override void Dispose(bool disposing)
		{
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// CalCtrl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "CalCtrl";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
