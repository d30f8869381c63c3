/*
 * Shows video in a resizable window whose client area is held at a fixed width-to-height ratio,
 * and whose context menu passes each command to the IClrUI instance. WndProc intercepts WM_SIZING,
 * rewrites the proposed window rectangle so the client area matches _aspectRatio, and records the
 * result in static fields shared by every VideoForm. The window size is read from HKCU in the
 * constructor and written back in OnClosed before video is stopped. Frame border and caption sizes
 * are read at Load, so the sizing math relies on Load having run before the user drags an edge.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using AlbeNex.LR.UI;
using AlbeNex.LR.ToolkitUI;
using Microsoft.Win32;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.ToolkitUI6
{
    class VideoForm : Form
    {
        /// <summary>
        /// Write-only; the value is read each time the context menu opens to enable or disable the
        /// Configure Output item.
        /// </summary>
        public bool EnableVideoOutputConfig { set { _enableVideoOutputConfig = value; } }
        /// <summary>
        /// Windows sends this message repeatedly while the user drags a frame edge; the WMSZ values
        /// are the edge or corner codes it carries in wParam.
        /// </summary>
        internal const int WM_SIZING = 0x0214;
        internal const int WMSZ_LEFT = 1;
        internal const int WMSZ_RIGHT = 2;
        internal const int WMSZ_TOP = 3;
        internal const int WMSZ_TOPLEFT = 4;
        internal const int WMSZ_TOPRIGHT = 5;
        internal const int WMSZ_BOTTOM = 6;
        internal const int WMSZ_BOTTOMLEFT = 7;
        internal const int WMSZ_BOTTOMRIGHT = 8;
        /// <summary>
        /// Client width divided by client height, which WndProc enforces; at 1.0 the client area is
        /// kept square.
        /// </summary>
        private double _aspectRatio = 1.0;
        private static int _width; // we're using a static for this state to make sure our video window is consistent with others
        private static int _height;
        /// <summary>
        /// Both are set in VideoForm_Load from system metrics and used to convert between the outer
        /// window rectangle and the client size.
        /// </summary>
        private int _borderWidth;
        private int _titlebarHeight;
        private bool _enableVideoOutputConfig = true;
        private IClrUI _ui;
        private IToolkitUI _toolkitUI;
        public VideoForm(IToolkitUI tui, IClrUI ui)
        {
            InitializeComponent();
            _toolkitUI = tui;
            _ui = ui;
            // Values equal to MinimumSize come back when nothing is stored, and they fail the
            // strict comparison, so the designer size is kept; for example, a stored 500x600
            // replaces it, but a stored 245x600 does not.
            LoadVideoDimensions(out int width, out int height);
            if (width > MinimumSize.Width && height > MinimumSize.Height)
                Size = new Size(width, height);
        }
        protected override void OnClosed(EventArgs e)
        {
            // Stores the full window size, which matches how the constructor restores it through
            // Size rather than ClientSize.
            SaveVideoDimensions(Size.Width, Size.Height);
            if (_ui != null)
                _ui.StopVideo();
            base.OnClosed(e);
        }
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_SIZING)
            {
                RECT rc = (RECT)Marshal.PtrToStructure(m.LParam, typeof(RECT));
                // lParam points to the proposed window RECT in screen coordinates; subtracting
                // both borders and the caption gives the proposed client size.
                int width = rc.Right - rc.Left - 2 * _borderWidth;
                int height = rc.Bottom - rc.Top - 2 * _borderWidth - _titlebarHeight;
                int side = m.WParam.ToInt32();
                // On a corner drag, the dimension that is too small for the ratio grows. With
                // ratio 1.0, a 300x400 proposal gives 300/400 = 0.75 < 1.0, so width becomes 400.
                if (side == WMSZ_BOTTOMRIGHT || side == WMSZ_BOTTOMLEFT || side == WMSZ_TOPLEFT || side == WMSZ_TOPRIGHT)
                {
                    if (width / (double)height < _aspectRatio)
                        width = (int)(height * _aspectRatio);
                    else
                        height = (int)(width / _aspectRatio);
                }
                else
                {
                    // On an edge drag, if width differs from the last applied width in _width, a
                    // side edge moved and height follows it; otherwise a top or bottom edge moved
                    // and width follows height.
                    if (width - _width != 0)
                        height = (int)(width / _aspectRatio);
                    else
                        width = (int)(height * _aspectRatio);
                }
                // For top-side drags the bottom edge stays anchored and Top moves; otherwise Top
                // stays and Bottom is placed from the new client height.
                if (m.WParam.ToInt32() == WMSZ_TOP || m.WParam.ToInt32() == WMSZ_TOPLEFT || m.WParam.ToInt32() == WMSZ_TOPRIGHT)
                    rc.Top = rc.Bottom - height - 2 * _borderWidth - _titlebarHeight;
                else
                    rc.Bottom = rc.Top + height + 2 * _borderWidth + _titlebarHeight;
                // For the listed sides Right stays fixed and Left moves; for all other sides Left
                // stays and Right is recomputed.
                if (m.WParam.ToInt32() == WMSZ_TOP || m.WParam.ToInt32() == WMSZ_TOPLEFT || m.WParam.ToInt32() == WMSZ_BOTTOMLEFT)
                    rc.Left = rc.Right - width - 2 * _borderWidth;
                else
                    rc.Right = rc.Left + width + 2 * _borderWidth;
                // Writing the rectangle back into lParam and returning TRUE makes Windows use the
                // adjusted size; base.WndProc is skipped for this message.
                Marshal.StructureToPtr(rc, m.LParam, false);
                m.Result = (IntPtr)1;
                // Recorded after every adjustment, so the next edge drag in any VideoForm compares
                // against it.
                _width = rc.Right - rc.Left - 2 * _borderWidth;
                _height = rc.Bottom - rc.Top - 2 * _borderWidth - _titlebarHeight;
                return;
            }
            base.WndProc(ref m);
        }
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }
        private void zoomToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _ui.SetCameraZoomDlg();
        }
        private void focusToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _ui.ShowCameraFocusFormModal(_toolkitUI.CameraAutoFocusEnabled);
        }
        private void configureToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _ui.ConfigureVideo();
        }
        private void crosshairColorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _ui.SetCrosshairColor();
        }
        private void VideoForm_Load(object sender, EventArgs e)
        {
            _borderWidth = SystemInformation.FrameBorderSize.Width;
            _titlebarHeight = SystemInformation.CaptionHeight;
        }
        private void videoCaptureDeviceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _ui.ShowSelectVideoDeviceModal(false);
        }
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            // The item is shown only when a controller exists and the session user is at Service
            // level; _enableVideoOutputConfig only greys it out.
            configurePinToolStripMenuItem.Visible = _ui.Controller != null && _ui.Controller.Session.CurrentUserLevel == UserLevel.Service;
            configurePinToolStripMenuItem.Enabled = _enableVideoOutputConfig;
        }
        private void configurePinToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _ui.ConfigureVideoOutput(true);
        }
        void LoadVideoDimensions(out int width, out int height)
        {
            // The minimum sizes are the fallback when the key, a value or the read is missing or
            // fails.
            width = MinimumSize.Width;
            height = MinimumSize.Height;
            // Any exception is passed to MError.Dismiss rather than thrown, which leaves whatever
            // width and height were already set.
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"Software\AlbeNex\LR\Toolkit"))
                {
                    if (rk != null)
                    {
                        width  = GetRegValueInt(rk, "VideoWidth",  MinimumSize.Width);
                        height = GetRegValueInt(rk, "VideoHeight", MinimumSize.Height);
                        rk.Close();
                    }
                }
            }
            catch (Exception e) { MError.Dismiss("Unable to retrieve video dimensions from the registry", e); }
        }
        int GetRegValueInt(RegistryKey rk, string strName, int nDefault)
        {
            object obj = rk.GetValue(strName);
            // A value that is missing or not read back as an int, such as one stored as a string,
            // gives the default.
            return (obj == null || !(obj is int)) ? nDefault : (int)obj;
        }
        void SaveVideoDimensions(int width, int height)
        {
            // Errors are handed to MError.Dismiss, so OnClosed still goes on to stop video.
            try
            {
                // CreateSubKey opens the key or creates it; values are written as DWORD so that
                // GetRegValueInt reads them back as int.
                using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(@"Software\AlbeNex\LR\Toolkit"))
                {
                    if (rk != null)
                    {
                        rk.SetValue("VideoWidth",  width,  RegistryValueKind.DWord);
                        rk.SetValue("VideoHeight", height, RegistryValueKind.DWord);
                        rk.Close();
                    }
                }
            }
            catch (Exception e) { MError.Dismiss("Unable to store video window dimensions to registry", e); }
        }


        #region "Constructor & Dispose"

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns the context menu, which is created with it in InitializeComponent.
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #endregion
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VideoForm));
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.zoomToolStripMenuItem = new ToolStripMenuItem();
            this.focusToolStripMenuItem = new ToolStripMenuItem();
            this.configureToolStripMenuItem = new ToolStripMenuItem();
            this.configurePinToolStripMenuItem = new ToolStripMenuItem();
            this.crosshairColorToolStripMenuItem = new ToolStripMenuItem();
            this.videoCaptureDeviceToolStripMenuItem = new ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {this.zoomToolStripMenuItem,this.focusToolStripMenuItem,this.configureToolStripMenuItem,this.configurePinToolStripMenuItem,this.crosshairColorToolStripMenuItem,this.videoCaptureDeviceToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size(267, 184);
            this.contextMenuStrip1.Opening += this.contextMenuStrip1_Opening;
            // 
            // zoomToolStripMenuItem
            // 
            this.zoomToolStripMenuItem.Name = "zoomToolStripMenuItem";
            this.zoomToolStripMenuItem.Size = new Size(266, 30);
            this.zoomToolStripMenuItem.Text = "Zoom...";
            this.zoomToolStripMenuItem.Click += this.zoomToolStripMenuItem_Click;
            // 
            // focusToolStripMenuItem
            // 
            this.focusToolStripMenuItem.Name = "focusToolStripMenuItem";
            this.focusToolStripMenuItem.Size = new Size(266, 30);
            this.focusToolStripMenuItem.Text = "Focus...";
            this.focusToolStripMenuItem.Click += this.focusToolStripMenuItem_Click;
            // 
            // configureToolStripMenuItem
            // 
            this.configureToolStripMenuItem.Name = "configureToolStripMenuItem";
            this.configureToolStripMenuItem.Size = new Size(266, 30);
            this.configureToolStripMenuItem.Text = "Configure...";
            this.configureToolStripMenuItem.Click += this.configureToolStripMenuItem_Click;
            // 
            // configurePinToolStripMenuItem
            // 
            this.configurePinToolStripMenuItem.Name = "configurePinToolStripMenuItem";
            this.configurePinToolStripMenuItem.Size = new Size(266, 30);
            this.configurePinToolStripMenuItem.Text = "Configure Output...";
            this.configurePinToolStripMenuItem.Click += this.configurePinToolStripMenuItem_Click;
            // 
            // crosshairColorToolStripMenuItem
            // 
            this.crosshairColorToolStripMenuItem.Name = "crosshairColorToolStripMenuItem";
            this.crosshairColorToolStripMenuItem.Size = new Size(266, 30);
            this.crosshairColorToolStripMenuItem.Text = "Crosshair Color...";
            this.crosshairColorToolStripMenuItem.Click += this.crosshairColorToolStripMenuItem_Click;
            // 
            // videoCaptureDeviceToolStripMenuItem
            // 
            this.videoCaptureDeviceToolStripMenuItem.Name = "videoCaptureDeviceToolStripMenuItem";
            this.videoCaptureDeviceToolStripMenuItem.Size = new Size(266, 30);
            this.videoCaptureDeviceToolStripMenuItem.Text = "Video Capture Device...";
            this.videoCaptureDeviceToolStripMenuItem.Click += this.videoCaptureDeviceToolStripMenuItem_Click;
            // 
            // VideoForm
            // 
            this.AutoScaleDimensions = new SizeF(9.0F, 20.0F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(381, 424);
            this.ContextMenuStrip = this.contextMenuStrip1;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(4, 5, 4, 5);
            this.MinimumSize = new Size(245, 259);
            this.Name = "VideoForm";
            this.ShowInTaskbar = false;
            this.Text = "Video";
            this.Load += this.VideoForm_Load;
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The menu items are created and wired to the click handlers above in InitializeComponent.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem zoomToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem focusToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem configureToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem crosshairColorToolStripMenuItem;
        private ToolStripMenuItem videoCaptureDeviceToolStripMenuItem;
        private ToolStripMenuItem configurePinToolStripMenuItem;
        private System.ComponentModel.IContainer components;

        #endregion
    }
}
