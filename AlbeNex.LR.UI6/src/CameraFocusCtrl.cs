/*
 * Draws a horizontal slider whose scale is logarithmic. A value's fraction of the
 * MinExtent..MaxExtent range is mapped through (10^p − 1)/9 to a screen fraction, so the lower
 * part of the range gets more of the width. Paint draws a grooved ruler, NumTicks tick marks
 * placed by the same mapping, the extent labels, and a tick image with the value text above it. A
 * mouse press on the tick image starts a drag. Each move converts x back through the inverse
 * mapping and sets Value, which repaints and raises OnCameraFocusChanged; releasing raises
 * OnCameraFocusChangeFinished once.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Carries the control's Value at the moment an event was raised; both events build a new
    /// instance from Value.
    /// </summary>
    class CameraFocusEventArgs : EventArgs
    {
        public double Value;
        public CameraFocusEventArgs(double value)
        {
            Value = value;
        }
    }

    class CameraFocusCtrl : UserControl
    {
        #region Private Data

        private Pen _pnDark;
        private Pen _pnLight;
        private Pen _pnRegular;
        private Pen _pnWhite;
        private Brush _brBlack;
        private Brush _brBlackDisabled;
        /// <summary>
        /// Text brush for every string Paint draws; it switches to the GrayText brush while the
        /// control is disabled, so the labels look dimmed.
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
        /// <summary>
        /// Lower end of the range, left at the default 0. Paint and ScreenToVal both divide by
        /// MaxExtent − MinExtent, so the two extents must differ.
        /// </summary>
        private double _rMinExtent;
        private StringFormat _sfTopCenter;
        private StringFormat _sfBottomCenter;

        private double _rMaxExtent = 1.0;
        private int _nNumTicks = 11;
        /// <summary>
        /// Step to which dragged values are floored in ScreenToVal; it matches the four decimals
        /// Paint shows for Value.
        /// </summary>
        private double _rResolution = 0.0001;

        /// <summary>
        /// Horizontal inset of the ruler on each side, and the offset subtracted from half the
        /// height to place the ruler line.
        /// </summary>
        private const int c_nMargin = 12;

        private Image _imgTick;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// With the default 0..1 extents, this starting value puts the tick at
        /// LinToLogPercent(0.75) ≈ 0.514 of the ruler width.
        /// </summary>
        private double _rValue = 0.75;
        /// <summary>
        /// Drag state: MouseDown sets it to 1 when the press lands on the tick image and to 0
        /// otherwise, MouseMove reads it to decide whether to move the value, and MouseUp clears
        /// it.
        /// </summary>
        private int _nLimSelected;

        #endregion

        #region Public Events
        /// <summary>
        /// Raised from the Value setter on every actual change, including each step of a drag and
        /// programmatic sets.
        /// </summary>
        public event EventHandler<CameraFocusEventArgs> OnCameraFocusChanged;
        /// <summary>
        /// Raised only from MouseUp after a drag that started on the tick, carrying the final
        /// Value.
        /// </summary>
        public event EventHandler<CameraFocusEventArgs> OnCameraFocusChangeFinished;
        #endregion

        public CameraFocusCtrl()
        {
            this.InitializeComponent();

            // Four pens in graded system colours draw the four stacked lines of the ruler groove,
            // dark on top and lightest at the bottom.
            _pnDark = new Pen(new SolidBrush(System.Drawing.SystemColors.ControlDark));
            _pnLight = new Pen(new SolidBrush(System.Drawing.SystemColors.ControlLight));
            _pnRegular = new Pen(new SolidBrush(System.Drawing.SystemColors.Control));
            _pnWhite = new Pen(new SolidBrush(System.Drawing.SystemColors.ControlLightLight));

            _brBlack = new SolidBrush(System.Drawing.SystemColors.ControlText);
            _brBlackDisabled = new SolidBrush(System.Drawing.SystemColors.GrayText);

            _sfTopCenter = new StringFormat();
            _sfTopCenter.Alignment = StringAlignment.Center;
            _sfTopCenter.LineAlignment = StringAlignment.Near;

            _sfBottomCenter = new StringFormat();
            _sfBottomCenter.Alignment = StringAlignment.Center;
            _sfBottomCenter.LineAlignment = StringAlignment.Far;

            // Loads the default tick image from the resources of FocusLimitsForm. Assigning the
            // field directly skips the TickImage setter, so this image is not passed through
            // MakeTransparent.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FocusLimitsForm));
            _imgTick = ((System.Drawing.Image)(resources.GetObject("focusLimitsCtrl.TickImage")));
        }

        /// <summary>
        /// The setters of MinExtent, MaxExtent and NumTicks repaint only when the value really
        /// changes; none of them moves or clamps Value.
        /// </summary>
        public double MinExtent
        {
            get
            {
                return _rMinExtent;
            }
            set
            {
                if (_rMinExtent != value)
                {
                    _rMinExtent = value;
                    this.Invalidate();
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
                    this.Invalidate();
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
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// Not clamped to the extents: only values set by dragging are limited, through
        /// ScreenToVal. An equal value is ignored, so no repaint and no OnCameraFocusChanged
        /// follow.
        /// </summary>
        public double Value
        {
            get
            {
                return _rValue;
            }
            set
            {
                if (_rValue != value)
                {
                    _rValue = value;
                    this.Invalidate();

                    if (OnCameraFocusChanged != null)
                    {
                        OnCameraFocusChanged(this, new CameraFocusEventArgs(Value));
                    }
                }
            }
        }

        /// <summary>
        /// MakeTransparent applies only to Bitmap images; other Image types are drawn as they are.
        /// A null image hides the tick and disables dragging, since Paint and MouseDown both check
        /// for null.
        /// </summary>
        public Image TickImage
        {
            get
            {
                return _imgTick;
            }
            set
            {
                _imgTick = value;
                if (_imgTick is Bitmap)
                    ((Bitmap)_imgTick).MakeTransparent();
                this.Invalidate();
            }
        }

        private void CameraFocusLimitsCtrl_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            // Vertical anchor for everything drawn. With the designer height of 166 it is 83 − 12
            // = 71, so the groove fills rows 71 to 74, the ticks run from 86 to 89 and the extent
            // labels start at 91.
            int nMiddle = ((this.Height / 2) - c_nMargin);

            /// Draw the ruler icon.
            g.DrawLine(this._pnDark, new Point(c_nMargin, nMiddle),
                new Point(this.Width - c_nMargin, nMiddle));

            g.DrawLine(this._pnLight, new Point(c_nMargin, nMiddle + 1),
                new Point(this.Width - c_nMargin, nMiddle + 1));

            g.DrawLine(this._pnRegular, new Point(c_nMargin, nMiddle + 2),
                new Point(this.Width - c_nMargin, nMiddle + 2));

            g.DrawLine(this._pnWhite, new Point(c_nMargin, nMiddle + 3),
                new Point(this.Width - c_nMargin, nMiddle + 3));

            // Usable ruler length: 360 at the designer width of 384. Positions below are fraction
            // × rWidth + 10, and MouseMove subtracts the same 10 before ScreenToVal, so drawing
            // and dragging share one origin.
            float rWidth = this.Width - (c_nMargin * 2);

            // tick marks
            for (int i = 0; i < NumTicks; i++)
            {
                // Ticks are evenly spaced in the linear fraction i / (NumTicks − 1) and then
                // mapped through LinToLogPercent, so they crowd toward the left. With 11 ticks,
                // the middle one lands at 0.240 of the width, not 0.5.
                float rTickMiddle = ((float)LinToLogPercent((double)i / (NumTicks - 1)) * rWidth) + 10f;
                g.DrawLine(_pnDark, rTickMiddle, nMiddle + 15, rTickMiddle, nMiddle + 18);
            }

            // The extent labels hang top-aligned just below the ticks, centred on the two ruler
            // ends, with one decimal.
            g.DrawString(String.Format("{0:F1}", MinExtent), Font, BlackBrush, c_nMargin, nMiddle + 20, _sfTopCenter);
            g.DrawString(String.Format("{0:F1}", MaxExtent), Font, BlackBrush, this.Width - c_nMargin, nMiddle + 20, _sfTopCenter);

            // Value's fraction of the range goes through the same mapping as the ticks. For
            // example, with extents 0..1 and Value 0.5, LinToLogPercent gives ≈ 0.240, so at width
            // 384 the tick centre is 0.240 × 360 + 10 ≈ 96.5 px.
            float rTickPos = (float)LinToLogPercent((Value - MinExtent) / (MaxExtent - MinExtent)) * rWidth + 10f;

            int lftWidth = 0;
            int lfyHeight = 0;
            // The image is centred on rTickPos horizontally and on nMiddle + 2 vertically.
            // MouseDown rebuilds the same rectangle, with the same integer halving, for hit
            // testing, so both must change together.
            if (_imgTick != null)
            {
                lftWidth = _imgTick.Width / 2;
                lfyHeight = _imgTick.Height / 2;
                g.DrawImage(_imgTick, new PointF(rTickPos - lftWidth, nMiddle - lfyHeight + 2));
            }

            string strValue = String.Format("{0:F4}", Value);
            System.Windows.Forms.TextRenderer.MeasureText(g, strValue, Font);
            // Bottom-centre alignment makes the value text end one pixel above the image top, so
            // it sits just above the tick; with no image it sits on the groove line.
            g.DrawString(strValue, Font, BlackBrush, rTickPos, nMiddle - lfyHeight + 1, _sfBottomCenter);
        }

        // 0 == None, 1 == tick selected
        private void CameraFocusLimitsCtrl_MouseDown(object sender, MouseEventArgs e)
        {
            /// Don't know tick image, nothing to do.
            if (_imgTick == null)
            {
                return;
            }

            int nMiddle = ((this.Height / 2) - c_nMargin);

            int iImgWidth = _imgTick.Width / 2;
            int iImgHeight = _imgTick.Height / 2;
            float rWidth = (this.Width - (c_nMargin * 2));

            // The hit rectangle repeats Paint's image placement exactly, so the clickable area is
            // the drawn tick image.
            Region region = new Region(new RectangleF
            (
                (float)LinToLogPercent((Value - MinExtent) / (MaxExtent - MinExtent)) * rWidth + 10f - iImgWidth,
                nMiddle - iImgHeight + 2,
                _imgTick.Width,
                _imgTick.Height
            ));

            /// Are we above the current tick?
            if (region.IsVisible(e.X, e.Y))
            {
                _nLimSelected = 1;
                return;
            }

            // A press anywhere else clears the state, so later moves do nothing. Any mouse button
            // starts a drag, because e.Button is not checked.
            _nLimSelected = 0;
        }

        private void CameraFocusLimitsCtrl_MouseMove(object sender, MouseEventArgs e)
        {
            switch (_nLimSelected)
            {
                case 0:
                    {
                        break;
                    }

                case 1:
                    {
                        // Subtracting 10 undoes the offset Paint adds, turning the pointer x into
                        // a distance along the ruler. Each move that lands on a new floored value
                        // repaints and raises OnCameraFocusChanged.
                        Value = ScreenToVal(e.X - 10);
                        break;
                    }
            }
        }

        private void CameraFocusLimitsCtrl_MouseUp(object sender, MouseEventArgs e)
        {
            // Only a drag that began on the tick raises the finished event; a release after a
            // press elsewhere does nothing.
            if (_nLimSelected != 0)
            {
                _nLimSelected = 0;
                if (OnCameraFocusChangeFinished != null)
                {
                    OnCameraFocusChangeFinished(this, new CameraFocusEventArgs(Value));
                }
            }
        }

        /// <summary>
        /// Clamps at the ends, then inverts the log mapping and floors to _rResolution. At width
        /// 384 with extents 0..1, x = 90 gives 90/360 = 0.25 and log10(9 × 0.25 + 1) = log10(3.25)
        /// ≈ 0.51188, floored to 0.5118. Any x ≤ 0 gives MinExtent and any x ≥ 362 gives MaxExtent.
        /// </summary>
        private double ScreenToVal(int x)
        {
            if (x <= 0)
            {
                return MinExtent;
            }

            if (x >= this.Width - c_nMargin - 10)
            {
                return MaxExtent;
            }

            double val = LogToLinPercent((double)x / (this.Width - (c_nMargin * 2))) * (MaxExtent - MinExtent) + MinExtent;
            return Math.Floor((val / _rResolution)) * _rResolution;
        }

        /// <summary>
        /// Maps 0..1 onto 0..1: 0 → 0, 1 → 1, 0.5 → 0.240. LogToLinPercent, log10(9q + 1), is its
        /// exact inverse, which keeps drawn and dragged positions consistent.
        /// </summary>
        private double LinToLogPercent(double linPercent)
        {
            return (Math.Pow(10.0, linPercent) - 1.0) / 9.0;
        }

        private double LogToLinPercent(double logPercent)
        {
            return Math.Log10(9.0 * logPercent + 1);
        }

        //the designer stuff is moved to the bottom of the file so that
        //it doesn't clutter my code behind file.
        #region Designer stuff

		protected override void Dispose(bool disposing)
		{
			// Only the designer container is released here.
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Sets the default 384 × 166 size and subscribes the paint handler and the three mouse
		/// handlers; the constructor calls it before creating the drawing objects.
		/// </summary>
		private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FocusLimitsCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "FocusLimitsCtrl";
            this.Size = new System.Drawing.Size(384, 166);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CameraFocusLimitsCtrl_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CameraFocusLimitsCtrl_MouseMove);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.CameraFocusLimitsCtrl_Paint);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CameraFocusLimitsCtrl_MouseUp);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
