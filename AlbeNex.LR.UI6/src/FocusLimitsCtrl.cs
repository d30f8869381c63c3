/*
 * Draws a horizontal slider with one or two draggable thumbs that pick focus limits within a
 * numeric extent, and reports changes through two events. Paint and the mouse handlers share one
 * mapping, where a value v lands at x = (v - MinExtent) / (MaxExtent - MinExtent) * (Width - 24) +
 * 10, and ScreenToVal inverts it. MouseDown records which thumb was hit. MouseMove feeds the
 * pointer's x into Limit1 or Limit2, whose setters redraw and raise OnFocusLimitChanged. MouseUp
 * ends the drag and raises OnFocusLimitChangeFinished.
 */
namespace AlbeNex.LR.UI6
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using AlbeNex.LR.Comm;
    using AlbeNex.LR.Core;
    using AlbeNex.LR.UI;
    using AlbeNex.LR.Controller;

    internal class FocusLimitsCtrl : System.Windows.Forms.UserControl
    {

        /// <summary>
        /// Raised on every actual change of Limit1 or Limit2, including each step of a drag; Min
        /// and Max are sorted, so the range is ordered even after the thumbs have crossed.
        /// </summary>
        public event EventHandler<FocusLimitEventArgs> OnFocusLimitChanged;

        /// <summary>
        /// Raised once when a drag ends; unlike OnFocusLimitChanged it passes Limit1 as Min and
        /// Limit2 as Max without sorting them.
        /// </summary>
        public event EventHandler<FocusLimitEventArgs> OnFocusLimitChangeFinished;
        private double _rMaxExtent = 20;

        private double _rMinExtent;

        private int _nNumTicks = 10;

        /// <summary>
        /// Step that ScreenToVal rounds dragged values down to.
        /// </summary>
        private double _rResolution = 0.01;

        private double _rLimit1 = 5.0;

        private double _rLimit2 = 15.0;

        /// <summary>
        /// When set, only the Limit1 thumb and label are drawn and only that thumb can be grabbed;
        /// the setter does not redraw, so the change shows on the next paint.
        /// </summary>
        private bool _bSingleLimit;

        private Pen _pnDark;

        private Pen _pnLight;

        private Pen _pnRegular;

        private Pen _pnWhite;

        private Brush _brBlack;

        private Brush _brBlackDisabled;

        private StringFormat _sfTopCenter;

        private StringFormat _sfBottomCenter;

        /// <summary>
        /// Horizontal inset of the groove from each edge; the 24 used elsewhere is twice this.
        /// </summary>
        private const int c_nMargin = 12;

        private Image _imgTick;

        /// <summary>
        /// Thumb being dragged: 0 none, 1 Limit1, 2 Limit2; set by MouseDown, read by MouseMove,
        /// cleared by MouseUp.
        /// </summary>
        private int _nLimSelected = 0;

        private System.ComponentModel.IContainer components;

        public FocusLimitsCtrl() : base()
        {
            InitializeComponent();
            _pnDark = new Pen(new SolidBrush(SystemColors.ControlDark));
            _pnLight = new Pen(new SolidBrush(SystemColors.ControlLight));
            _pnRegular = new Pen(new SolidBrush(SystemColors.Control));
            _pnWhite = new Pen(new SolidBrush(SystemColors.ControlLightLight));
            _brBlack = new SolidBrush(SystemColors.ControlText);
            _brBlackDisabled = new SolidBrush(SystemColors.GrayText);
            _sfTopCenter = new StringFormat();
            _sfTopCenter.Alignment = StringAlignment.Center;
            _sfTopCenter.LineAlignment = StringAlignment.Near;
            _sfBottomCenter = new StringFormat();
            _sfBottomCenter.Alignment = StringAlignment.Center;
            _sfBottomCenter.LineAlignment = StringAlignment.Far;
            // The tick image comes from FocusLimitsForm's resources and is assigned to the field
            // directly, so unlike the TickImage setter it is not passed through MakeTransparent.
            System.ComponentModel.ComponentResourceManager objResources = new System.ComponentModel.ComponentResourceManager(typeof(FocusLimitsForm));
            _imgTick = (System.Drawing.Image) objResources.GetObject("focusLimitsCtrl.TickImage");
        }
 
        /// <summary>
        /// Text turns gray while the control is disabled.
        /// </summary>
        private Brush BlackBrush
        {
            get
            {
                if (!Enabled)
                {
                    return _brBlackDisabled;
                }
                return _brBlack;
            }
        }

        public double MinExtent
        {
            get
            {
                return _rMinExtent;
            }
            set
            {
                // Extent setters only redraw; they raise no event and leave the limits as they
                // are.
                if (_rMinExtent != value)
                {
                    _rMinExtent = value;
                    Invalidate();
                }
            }
        }

        public double MaxExtent
        {
            get
            {
                return _rMaxExtent;
            }
            set
            {
                if (_rMaxExtent != value)
                {
                    _rMaxExtent = value;
                    Invalidate();
                }
            }
        }

        public int NumTicks
        {
            get
            {
                return _nNumTicks;
            }
            set
            {
                if (_nNumTicks != value)
                {
                    _nNumTicks = value;
                    Invalidate();
                }
            }
        }

        public double Limit1
        {
            get
            {
                return this._rLimit1;
            }
            set
            {
                // Comparing first means assigning the same value neither redraws nor raises the
                // event.
                if (this._rLimit1 != value)
                {
                    this._rLimit1 = value;
                    Invalidate();
                    if (this.OnFocusLimitChanged != null)
                    {
                        this.OnFocusLimitChanged(this, new FocusLimitEventArgs(Math.Min(Limit1, Limit2), Math.Max(Limit1, Limit2)));
                    }
                }
            }
        }

        public double Limit2
        {
            get
            {
                return this._rLimit2;
            }
            set
            {
                if (this._rLimit2 != value)
                {
                    this._rLimit2 = value;
                    Invalidate();
                    if (this.OnFocusLimitChanged != null)
                    {
                        this.OnFocusLimitChanged(this, new FocusLimitEventArgs(Math.Min(Limit1, Limit2), Math.Max(Limit1, Limit2)));
                    }
                }
            }
        }

        public bool SingleLimit
        {
            get
            {
                return this._bSingleLimit;
            }
            set
            {
                this._bSingleLimit = value;
            }
        }

        public Image TickImage
        {
            get
            {
                return this._imgTick;
            }
            set
            {
                this._imgTick = value;
                if (this._imgTick is Bitmap)
                {
                    ((Bitmap) (this._imgTick)).MakeTransparent();
                }

                Invalidate();
            }
        }

        private void FocusLimitsCtrl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            Graphics gr = e.Graphics;
            // The groove row sits 12 pixels above the vertical center; four one-pixel lines in
            // dark, light, face and highlight colors give it a sunken look.
            int nY = Height / 2 - c_nMargin;
            gr.DrawLine(_pnDark, new Point(c_nMargin, nY), new Point(Width - c_nMargin, nY));
            gr.DrawLine(_pnLight, new Point(c_nMargin, nY + 1), new Point(Width - c_nMargin, nY + 1));
            gr.DrawLine(_pnRegular, new Point(c_nMargin, nY + 2), new Point(Width - c_nMargin, nY + 2));
            gr.DrawLine(_pnWhite, new Point(c_nMargin, nY + 3), new Point(Width - c_nMargin, nY + 3));
            // Ticks span Width - 24 pixels; with Width 384 and 10 ticks the spacing is 40, so
            // ticks fall at x = 10, 50, ..., 370.
            float fSpacing = (float)(Width - 24) / (float)(NumTicks - 1);
            for (int i = 0; i < NumTicks; i++)
            {
                float r = 10.0f + (i * fSpacing);
                gr.DrawLine(_pnDark, r, nY + 15, r, nY + 18);
            }
            gr.DrawString(string.Format("{0:F1}", MinExtent), Font, BlackBrush, 12.0f, (nY + 20), _sfTopCenter);
            gr.DrawString(string.Format("{0:F1}", MaxExtent), Font, BlackBrush, Width - c_nMargin, (nY + 20), _sfTopCenter);
            // Example: Width 384, extent 0 to 20 and Limit1 5 give 5 / 20 * 360 + 10 = 100.
            float nR1 = ((float)((Limit1 - MinExtent) / (MaxExtent - MinExtent) * (Width - 24))) + 10.0f;
            float nR2 = ((float)((Limit2 - MinExtent) / (MaxExtent - MinExtent) * (Width - 24))) + 10.0f;
            int nCenterX = 0;
            int nCenterY = 0;
            // Without a tick image no thumbs are drawn and nCenterY stays 0, so the limit labels
            // sit right against the groove.
            if (!(_imgTick is null))
            {
                nCenterX = _imgTick.Width / 2;
                nCenterY = _imgTick.Height / 2;
                gr.DrawImage(_imgTick, new PointF(nR1 - nCenterX, nY - nCenterY + 2));
                if (!_bSingleLimit)
                {
                    gr.DrawImage(_imgTick, new PointF(nR2 - nCenterX, nY - nCenterY + 2));
                }
            }
            string strLimit1 = string.Format("{0:F2}", Limit1);
            string strLimit2 = string.Format("{0:F2}", Limit2);
            Size szLimit1 = TextRenderer.MeasureText(gr, strLimit1, Font);
            Size szLimit2 = TextRenderer.MeasureText(gr, strLimit2, Font);
            // Overlap threshold: the average of the two label widths plus one pixel; when the
            // thumbs are closer than this, the Limit2 label moves below the groove instead of
            // above it.
            int nCenterDist = (szLimit1.Width + szLimit2.Width) / 2 + 1;
            gr.DrawString(strLimit1, Font, BlackBrush, nR1, nY - nCenterY + 1, _sfBottomCenter);
            if (!_bSingleLimit)
            {
                if (Math.Abs(nR1 - nR2) > nCenterDist)
                {
                    gr.DrawString(strLimit2, Font, BlackBrush, nR2, nY - nCenterY + 1, _sfBottomCenter);
                }
                else
                {
                    gr.DrawString(strLimit2, Font, BlackBrush, nR2, nY + nCenterY + 8, _sfTopCenter);
                }
            }
        }

        private void FocusLimitsCtrl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (_imgTick == null)
                return;

            // Rebuilds the same thumb rectangles that Paint draws the images into, so a hit
            // matches what is on screen.
            int nY = Height / 2 - c_nMargin;
            int halfWidth = _imgTick.Width / 2;
            int halfHeight = _imgTick.Height / 2;
            float nR1 = ((float)((Limit1 - MinExtent) / (MaxExtent - MinExtent) * (Width - 24))) + 10.0f;
            float nR2 = ((float)((Limit2 - MinExtent) / (MaxExtent - MinExtent) * (Width - 24))) + 10.0f;
            Region rgLim1 = new Region(new RectangleF(nR1 - halfWidth, nY - halfHeight + 2, _imgTick.Width, _imgTick.Height));
            Region rgLim2 = new Region(new RectangleF(nR2 - halfWidth, nY - halfHeight + 2, _imgTick.Width, _imgTick.Height));

            // Limit2 is tested first, so where the thumbs overlap the second one is grabbed; a
            // click outside both clears the selection.
            if (!_bSingleLimit && rgLim2.IsVisible(e.X, e.Y))
            {
                _nLimSelected = 2;
            }
            else
            {
                if (rgLim1.IsVisible(e.X, e.Y))
                {
                    _nLimSelected = 1;
                }
                else
                {
                    _nLimSelected = 0;
                }
            }
        }

        private void FocusLimitsCtrl_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // While a thumb is held, every move sets its limit, which redraws and raises
            // OnFocusLimitChanged; the thumbs may pass each other.
            switch ( _nLimSelected )
            {
                case 0:
                    return;
                case 1:
                    Limit1 = ScreenToVal(e.X);
                    break;
                case 2:
                    Limit2 = ScreenToVal(e.X);
                    break;
            }
        }     

        private void FocusLimitsCtrl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Only a drag that started on a thumb raises the finished event.
            if (_nLimSelected != 0)
            {
                _nLimSelected = 0;
                if (OnFocusLimitChangeFinished != null)
                {
                    OnFocusLimitChangeFinished(this, new FocusLimitEventArgs(Limit1, Limit2));
                }
            }
        }

        private double ScreenToVal(int x)
        {
            // Pointer positions at or left of 10, or at or right of Width - 12, clamp to the
            // extents.
            if (x <= 10)
            {
                return MinExtent;
            }

            if (x >= (Width - c_nMargin))
            {
                return MaxExtent;
            }

            // Inverts the paint mapping using the margin of 12, then floors to a multiple of
            // _rResolution; e.g. Width 384, extent 0 to 20, x 201: 189 / 360 = 0.525, so 10.5
            // before flooring.
            double rScale = (double)(x - c_nMargin) / (double)(Width - 24);
            double rUnroundedValue = (MaxExtent - MinExtent) * rScale + MinExtent;
            return System.Math.Floor(rUnroundedValue / _rResolution) * _rResolution;
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup that wires the paint and mouse handlers; the constructor calls it before
        /// creating the drawing resources.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "FocusLimitsCtrl";
            this.Size = new System.Drawing.Size(384, 166);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FocusLimitsCtrl_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FocusLimitsCtrl_MouseMove);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FocusLimitsCtrl_Paint);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FocusLimitsCtrl_MouseUp);
            this.ResumeLayout(false);
        }
    }
}
