/*
 * Guides an operator through camera pointing calibration: capture a video frame at a scanner
 * position, mark two target points with a crosshair, append each view to a text file, then fit a
 * pointing model from that file and write it into the controller's configuration. Capture and zoom
 * changes run on worker threads that batch controller calls in a group and block on the shared
 * `_eventHandler`, which the group-done and zoom-reply handlers set. Controller events arrive off
 * the UI thread and are re-posted with BeginInvoke before they touch controls. Calculate parses
 * the file into two equal-sized sets of views taken at two ranges, derives per-view pixel scale,
 * solves axis parameters per pair, fits Phi and a quadratic zoom correction against zoom, then
 * reads, edits and saves the MC configuration through a results dialog. Closing the form
 * unsubscribes the persistent handlers and restores the zoom recorded at startup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Threading;
using System.Windows.Forms;

using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.UI;

using MError = AlbeNex.LR.Common.MError;

namespace AlbeNex.LR.ToolkitUI6
{
    /// <summary>
    /// Dialog that holds the state of the current captured frame, the crosshair position, the
    /// points marked so far and the calibration results computed from a saved file.
    /// </summary>
    internal class VideoCalibrationForm : CLRFormBase
    {
        /// <summary>
        /// Crosshair position in raw-bitmap pixels, origin top-left. The nudge buttons change these
        /// without bounds; only the drawing in DrawCrossHair is clamped.
        /// </summary>
        private int _mouseX;
        private int _mouseY;
        /// <summary>
        /// Colour used by DrawCrossHair; a change shows on the next redraw.
        /// </summary>
        private Color _crossColor = Color.Red;
        /// <summary>
        /// Transaction id of the GetPosition sent by CaptureThread; -1 means no capture position is
        /// pending, so ordinary position events leave `_lastCapturePosition` alone.
        /// </summary>
        private int _capturePositionTid = -1;
        /// <summary>
        /// Unmarked copy of the captured frame. The crosshair is drawn on a clone so each redraw
        /// starts clean. While null, nudging, clicking and Save Point do nothing.
        /// </summary>
        private Bitmap _rawBitmap;
        private DisplayFormat _df;
        /// <summary>
        /// Last zoom reported by an OnCameraZoom event with code GetCameraZoom; written into the
        /// view header and lowered by the auto-setup step.
        /// </summary>
        private double _zoom;
        /// <summary>
        /// `_initialized` and `_initialZoom` are set once, on the first successful non-stable
        /// GetCameraZoom, and used on close to put the zoom back.
        /// </summary>
        private bool _initialized;
        private double _initialZoom;
        private double _focus;
        /// <summary>
        /// Position recorded for the frame on screen; feeds the default point name, the view header
        /// and right-click moves.
        /// </summary>
        private ITxnClrPosition _lastCapturePosition;
        /// <summary>
        /// Latest position from any event; Save Point stores these angles rather than the capture
        /// position.
        /// </summary>
        private ITxnClrPosition _lastPosition;
        /// <summary>
        /// Set by Save View to the second saved point's angles; the next Save Point moves the
        /// scanner there once and clears the flag.
        /// </summary>
        private bool _viewSaved;
        private double _prevAz;
        private double _prevEl;

        /// <summary>
        /// One marked point. X and Y are pixel offsets from the image centre, and Az and El are
        /// radians.
        /// </summary>
        private class VideoCalPoint
        {
            internal string Name;
            internal int X;
            internal int Y;
            internal double Az;
            internal double El;
        }

        private List<VideoCalCalcPoint> _set1 = new List<VideoCalCalcPoint>();  // list the first set of view data read
        private List<VideoCalCalcPoint> _set2 = new List<VideoCalCalcPoint>();  // list the second set of view data read
        /// <summary>
        /// Filled by CalcAxisParms with one entry per set1/set2 index; entry 0 is the base model
        /// written to configuration.
        /// </summary>
        private List<ModelParms> _parmsX = new List<ModelParms>();          // List to store X Parms
        private List<ModelParms> _parmsY = new List<ModelParms>();          // List to store Y Parms
        /// <summary>
        /// CalcZoomCorrectionCoeff fills these in the reverse of the polyfit's element order.
        /// </summary>
        private double[] _coeffX = new double[3];                            // Coefficients for the 2nd order fit.
        private double[] _coeffY = new double[3];

        //arq values are from the binned images.
        private const double MX = 160.0;
        /// <summary>
        /// MX and MY multiply the per-pixel distance in CalcVideoCalParms, divide it back out in
        /// CalcAxisParms, and are passed as the pixel count to ApplyModel.
        /// </summary>
        private const double MY = 120.0;
        /// <summary>
        /// Smallest normal single-precision value. It replaces a theta of exactly zero so that the
        /// later division by Sin(theta) is not by zero.
        /// </summary>
        private const double FLT_MIN = 1.1754943508222875e-38;

        /// <summary>
        /// Root-mean-square residual of the quadratic zoom fit for each axis, shown as the "Mean
        /// Error" in the results dialog.
        /// </summary>
        private double _dAveErrorX = 0.0;
        private double _dAveErrorY = 0.0;
        /// <summary>
        /// Slope of Phi against zoom from a degree-1 fit; ApplyModel adds slope × (zoom −
        /// _baseZoom) to a model's Phi.
        /// </summary>
        private double _phiXSlope = 0.0;
        private double _phiYSlope = 0.0;
        /// <summary>
        /// Replaced by the first set1 view's zoom in CalcVideoCalParms before ApplyModel uses it.
        /// </summary>
        private double _baseZoom = 18.0;

        /// <summary>
        /// One parsed view: Range and Zoom come from the header line, P1 and P2 from its first two
        /// point lines.
        /// </summary>
        private class VideoCalCalcPoint
        {
            internal double Range;
            internal double Zoom;
            internal VideoCalPoint P1 = new VideoCalPoint();
            internal VideoCalPoint P2 = new VideoCalPoint();
        }

        /// <summary>
        /// Per-axis model solved by CalcAxisParms and evaluated by ApplyModel: Th is an angle, C a
        /// range offset, Phi an angle that varies with zoom, and ZC an intercept term.
        /// </summary>
        private class ModelParms
        {
            internal double Th;
            internal double C;
            internal double Phi;
            internal double ZC;
        }

        /// <summary>
        /// Reply state for GetCameraZoomWorker, written by `_controller_OnCameraZoom` only when the
        /// event's TransID equals `_id`.
        /// </summary>
        private int _id;
        private bool _success;
        private ClrError _error;
        private double _cameraZoom;

        /// <summary>
        /// Auto-reset event shared by the capture, set-zoom and zoom-query waits. Each one resets
        /// it before sending its calls, so a signal left over from an earlier exchange is not
        /// mistaken for its own reply.
        /// </summary>
        private AutoResetEvent _eventHandler = new AutoResetEvent(false);

        /// <summary>
        /// Subscribes the persistent handlers, waits until the session is no longer busy, fetches a
        /// position, and reads the zoom once so that `_initialZoom` is recorded. Errors are shown
        /// and dismissed, so the form still opens.
        /// </summary>
        public VideoCalibrationForm(IClrUIInternal ui, IClrControllerInternal controller)
          : base()
        {
            InitializeComponent();

            UI = ui;
            _controller = controller;
            _df = _controller.Session.Prefs.DisplayFormat;

            // These four subscriptions are removed in VideoCalibrationForm_FormClosing.
            _controller.Session.Connection.OnDisconnect += Connection_OnDisconnect;
            _controller.OnPosition += controller_OnPosition;
            _controller.OnCameraFocus += controller_OnCameraFocus;
            _controller.OnCameraZoom += controller_OnCameraZoom;

            try
            {
                while (_controller.Session.IsBusy) ;

                // Times out after 5000 ms.
                _controller.SynchronousCallWrapper.GetPosition(TimeSpan.FromMilliseconds(5000));
                // Passing false takes the path that records `_initialZoom` on the first positive
                // reading.
                GetCameraZoom(false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error occurred loading video calibration form: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                MError.Dismiss(ex);
            }
        }

        /// <summary>
        /// Returns a resource manager for the named resource base in this form's assembly.
        /// </summary>
        public override System.Resources.ResourceManager GetResources()
        {
            return new System.Resources.ResourceManager("MVConfigurator.Properties.Resources",
                 typeof(VideoCalibrationForm).Assembly);
        }

        /// <summary>
        /// Only replies with code GetCameraZoom update `_zoom` and the Set box. This handler runs
        /// alongside `_controller_OnCameraZoom`, which serves the blocking zoom query.
        /// </summary>
        private void controller_OnCameraZoom(object sender, ClrEventArgsTxn<ITxnClrCameraZoom> e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrCameraZoom>>(controller_OnCameraZoom), new object[] { sender, e });
                return;
            }

            if (e.Code == ClrCode.GetCameraZoom)
            {
                _zoom = e.Txn.CameraZoom;
                // Setting NumericUpDown.Value throws if the zoom falls outside the control's
                // Minimum..Maximum range.
                numericUpDownSet.Value = Convert.ToDecimal(_zoom);
            }
        }

        private void controller_OnCameraFocus(object sender, ClrEventArgsTxn<ITxnClrCameraFocus> e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrCameraFocus>>(controller_OnCameraFocus), new object[] { sender, e });
                return;
            }

            _focus = e.Txn.CameraFocus;
        }

        /// <summary>
        /// Every position updates `_lastPosition` and the live boxes in user units. When the event
        /// carries the capture transaction id, it is also kept as the capture position.
        /// </summary>
        private void controller_OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(controller_OnPosition), new object[] { sender, e });
                return;
            }

            if (e.TransID == _capturePositionTid)
            {
                _lastCapturePosition = e.Txn;
                // Clearing the id keeps later position events from overwriting the capture
                // position.
                _capturePositionTid = -1;
            }

            _lastPosition = e.Txn;
            textBoxPosRange.Text = _df.FormatLinearToString(_df.LinearUnitsToUserUnits(e.Txn.Range));
            textBoxPosAz.Text = _df.FormatAngleToString(_df.AngularUnitsToUserUnits(e.Txn.Az));
            textBoxPosEl.Text = _df.FormatAngleToString(_df.AngularUnitsToUserUnits(e.Txn.El));
        }

        /// <summary>
        /// Closing runs FormClosing, which unsubscribes the handlers.
        /// </summary>
        private void Connection_OnDisconnect(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(Connection_OnDisconnect), new object[] { sender, e });
                return;
            }

            Close();
        }

        private void buttonCrossColor_Click(object sender, EventArgs e)
        {
            ColorDialog dlg = new ColorDialog();
            dlg.Color = _crossColor;
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                _crossColor = dlg.Color;
            }
        }

        /// <summary>
        /// The capture runs on a worker thread. If the UI thread waited on `_eventHandler` itself,
        /// the re-posted group-done handler could not run until the 5 s timeout.
        /// </summary>
        private void buttonCapture_Click(object sender, EventArgs e)
        {
            if (UI != null && UI.IsVideoOn)
            {
                Thread thd = new Thread(CaptureThread);
                thd.Start();
            }
            else
            {
                MessageBox.Show(this, Properties.Resources.StartVideo);
            }
        }

        private delegate void EnableAllControlsDelegate(bool enable);

        /// <summary>
        /// Disables the controls, sends GetPosition and GetCameraFocus as one group, and waits up
        /// to 5 s for capture_OnGroupDone to grab the frame and set the event. It then refreshes
        /// the zoom and re-enables the controls whether or not an error occurred.
        /// </summary>
        private void CaptureThread()
        {
            // Invoke is synchronous, so the controls are disabled before any controller call goes
            // out.
            this.Invoke(new EnableAllControlsDelegate(EnableAllControls), new object[] { false });

            try
            {
                // The handler is subscribed and the event reset before the group is sent, so a
                // fast group-done cannot be missed or pre-signalled.
                _controller.OnGroupDone += capture_OnGroupDone;
                _eventHandler.Reset();
                _controller.StartGroup();
                // The id is stored before EndGroup so controller_OnPosition can recognise the
                // reply when it arrives.
                _capturePositionTid = _controller.GetPosition();
                _controller.GetCameraFocus();
                _controller.EndGroup();

                if (_eventHandler.WaitOne(5000, false) == false)
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout");
                }

                // This runs on the worker, so GetCameraZoomWorker's blocking wait does not stall
                // the UI.
                GetCameraZoom(false);
            }
            catch (Exception ex)
            {
                // Worker threads cannot show a dialog owned by the form directly, so
                // MessageBox.Show is marshalled through the showMessageBox delegate.
                this.Invoke(new showMessageBox(MessageBox.Show), new object[] { this, "Error occurred capturing video image: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error });
                MError.Dismiss(ex);
            }

            this.Invoke(new EnableAllControlsDelegate(EnableAllControls), new object[] { true });
        }

        /// <summary>
        /// Runs on the UI thread. It copies the live position text into the image boxes, grabs a
        /// frame (rotated when Rotate is checked), names the point from `_lastCapturePosition` (set
        /// when the reply for `_capturePositionTid` arrived), centres the crosshair and releases
        /// the waiting worker.
        /// </summary>
        private void capture_OnGroupDone(object sender, ClrEventArgs e)
        {
            if (InvokeRequired)
            {
                if (InvokeRequired)
                {
                    BeginInvoke(new EventHandler<ClrEventArgs>(capture_OnGroupDone), new object[] { sender, e });
                    return;
                }
            }

            // Unsubscribing keeps a later group, such as a zoom set, from triggering another frame
            // grab.
            _controller.OnGroupDone -= capture_OnGroupDone;

            textBoxImageRange.Text = textBoxPosRange.Text;
            textBoxImageAz.Text = textBoxPosAz.Text;
            textBoxImageEl.Text = textBoxPosEl.Text;

            _rawBitmap = UI.GetFrameFromVideoRaw(checkBoxRotate.Checked);
            int height = _rawBitmap.Height;
            int width = _rawBitmap.Width;

            textBoxPointName.Text = GetDefaultName(_lastCapturePosition.Az, _lastCapturePosition.El);

            // The crosshair starts at the centre; for a 640×480 frame that is (320, 240).
            _mouseX = width / 2;
            _mouseY = height / 2;
            DrawCrossHair();

            _eventHandler.Set();
        }

        /// <summary>
        /// Builds a name like "AZ000-M01". The azimuth is shifted by 180°, truncated to an integer
        /// and put into 45°-wide sectors; elevation below −22.5° is L, below 22.5° is M, otherwise
        /// U. Example: az 0 rad → 180 → under 202 → "000"; el 0 → "M".
        /// </summary>
        private string GetDefaultName(double dAz, double dEl)
        {
            string szHorz = "180";
            string szVert = "U";

            dAz = dAz * 180.0 / Math.PI;
            dEl = dEl * 180.0 / Math.PI;

            dAz += 180.0;       // in the old firmware positive azimuth went with CCW front view rotation here we need to swap
            // The cast truncates toward zero. Values below 23, including negatives, and values of
            // 337 or more all keep the label "180".
            int nHorz = (int)dAz;
            if (nHorz < 23)
            {
                szHorz = "180";
            }
            else if (nHorz < 67)
            {
                szHorz = "225";
            }
            else if (nHorz < 112)
            {
                szHorz = "270";
            }
            else if (nHorz < 157)
            {
                szHorz = "315";
            }
            else if (nHorz < 202)
            {
                szHorz = "000";
            }
            else if (nHorz < 247)
            {
                szHorz = "045";
            }
            else if (nHorz < 292)
            {
                szHorz = "090";
            }
            else if (nHorz < 337)
            {
                szHorz = "135";
            }

            // Elevations of 22.5° and above keep the default "U".
            if (dEl < -22.5)
            {
                szVert = "L";
            }
            else if (dEl < 22.5)
            {
                szVert = "M";
            }

            return "AZ" + szHorz + "-" + szVert + "01";
        }

        /// <summary>
        /// Draws a cross onto a fresh clone of the raw frame, running 9 pixels each way from the
        /// centre. Each coordinate is clamped to the image, so near an edge the arm piles onto
        /// border pixels instead of making SetPixel throw.
        /// </summary>
        private void DrawCrossHair()
        {
            Bitmap image = _rawBitmap.Clone() as Bitmap;

            int imgMinX = 0;
            int imgMaxX = image.Size.Width - 1;
            int imgMinY = 0;
            int imgMaxY = image.Size.Height - 1;

            int len = 10; // 10 pixels on each side.
            for (int i = 0; i < len; i++)
            {
                image.SetPixel(Math.Max(Math.Min(imgMaxX, _mouseX), imgMinX), Math.Max(Math.Min(imgMaxY, _mouseY + i), imgMinY), _crossColor);
                image.SetPixel(Math.Max(Math.Min(imgMaxX, _mouseX), imgMinX), Math.Max(Math.Min(imgMaxY, _mouseY - i), imgMinY), _crossColor);

                image.SetPixel(Math.Max(Math.Min(imgMaxX, _mouseX + i), imgMinX), Math.Max(Math.Min(imgMaxY, _mouseY), imgMinY), _crossColor);
                image.SetPixel(Math.Max(Math.Min(imgMaxX, _mouseX - i), imgMinX), Math.Max(Math.Min(imgMaxY, _mouseY), imgMinY), _crossColor);
            }

            // The PictureBox shows the marked clone, while `_rawBitmap` stays unmarked for the
            // next redraw.
            pictureBox1.Image = image;
        }

        private void buttonSet_Click(object sender, EventArgs e)
        {
            // The Set value is read here on the UI thread, because the worker must not touch
            // controls.
            Thread thd = new Thread(delegate () { SetThread(Convert.ToDouble(numericUpDownSet.Value)); });
            thd.Start();
        }

        /// <summary>
        /// Same worker pattern as CaptureThread: it sends SetCameraZoom as a group, waits up to 5 s
        /// for setzoom_OnGroupDone, then polls the zoom until two consecutive readings agree.
        /// </summary>
        private void SetThread(double val)
        {
            this.Invoke(new EnableAllControlsDelegate(EnableAllControls), new object[] { false });

            try
            {
                _controller.OnGroupDone += setzoom_OnGroupDone;
                _eventHandler.Reset();
                _controller.StartGroup();
                _controller.SetCameraZoom(val);
                _controller.EndGroup();

                if (_eventHandler.WaitOne(5000, false) == false)
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout");
                }

                // Passing true makes GetCameraZoom wait for a stable, positive reading after the
                // move.
                GetCameraZoom(true);
            }
            catch (Exception ex)
            {
                this.Invoke(new showMessageBox(MessageBox.Show), new object[] { this, "Error occurred capturing video image: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error });
                MError.Dismiss(ex);
            }

            this.Invoke(new EnableAllControlsDelegate(EnableAllControls), new object[] { true });
        }

        /// <summary>
        /// Only releases the worker waiting in SetThread and unsubscribes itself.
        /// </summary>
        private void setzoom_OnGroupDone(object sender, ClrEventArgs e)
        {
            if (InvokeRequired)
            {
                if (InvokeRequired)
                {
                    BeginInvoke(new EventHandler<ClrEventArgs>(setzoom_OnGroupDone), new object[] { sender, e });
                    return;
                }
            }

            _controller.OnGroupDone -= setzoom_OnGroupDone;

            _eventHandler.Set();
        }

        /// <summary>
        /// Step size for the nudge buttons: 1 by default, 5 with Shift, 10 with Shift+Ctrl. Ctrl
        /// alone still gives 1.
        /// </summary>
        private int GetIncrement()
        {
            int increment = 1;
            if ((ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                increment = 5;
                if ((ModifierKeys & Keys.Control) == Keys.Control)
                {
                    increment = 10;
                }
            }
            return increment;
        }

        /// <summary>
        /// Moves the crosshair up, because bitmap Y grows downward. The buttons' "&amp;" texts make
        /// Alt+i/j/k/m shortcuts.
        /// </summary>
        private void buttoni_Click(object sender, EventArgs e)
        {
            if (_rawBitmap != null)
            {
                _mouseY -= GetIncrement();
                DrawCrossHair();
            }
        }

        private void buttonj_Click(object sender, EventArgs e)
        {
            if (_rawBitmap != null)
            {
                _mouseX -= GetIncrement();
                DrawCrossHair();
            }
        }

        private void buttonk_Click(object sender, EventArgs e)
        {
            if (_rawBitmap != null)
            {
                _mouseX += GetIncrement();
                DrawCrossHair();
            }
        }

        private void buttonm_Click(object sender, EventArgs e)
        {
            if (_rawBitmap != null)
            {
                _mouseY += GetIncrement();
                DrawCrossHair();
            }
        }

        /// <summary>
        /// Stores the crosshair as an offset from the frame centre. For example, on a 640-wide
        /// frame, mouse X 330 gives X = 10. The point is inserted at row 0, so the newest point is
        /// first, and the name box advances to an unused name.
        /// </summary>
        private void buttonSavePoint_Click(object sender, EventArgs e)
        {
            if (textBoxPointName.Text.Length == 0)
            {
                MessageBox.Show(this, Properties.Resources.SpecifyPointName);
                return;
            }

            if (_rawBitmap == null)
            {
                return;
            }

            VideoCalPoint pt = new VideoCalPoint();
            pt.X = _mouseX - _rawBitmap.Width / 2;
            pt.Y = _mouseY - _rawBitmap.Height / 2;
            // The live position is stored, not `_lastCapturePosition`, so the scanner's pose at
            // save time is what is recorded.
            pt.Az = _lastPosition.Az;
            pt.El = _lastPosition.El;
            pt.Name = textBoxPointName.Text;

            ListViewItem item = new ListViewItem(pt.Name);
            item.SubItems.Add(pt.X.ToString());
            item.SubItems.Add(pt.Y.ToString());
            item.Tag = pt;
            listView1.Items.Insert(0, item);
            textBoxPointName.Text = FindNextItemName(textBoxPointName.Text);

            // After an auto-setup Save View, the first point saved in the next view sends the
            // scanner to the previous view's second point, with phi 0.
            if (_viewSaved)
            {
                _viewSaved = false;
                var phi = 0;
                _controller.MoveTo(_prevAz, _prevEl, phi);
            }
        }

        /// <summary>
        /// Returns str if no list row has that text. Otherwise it increments the trailing digits,
        /// keeping their width, until the name is unused. Example: "AZ000-M01" taken → "AZ000-M" +
        /// 2 as D2 → "AZ000-M02". With no trailing digits, "ABC" becomes "ABC0", then "ABC1".
        /// </summary>
        private string FindNextItemName(string str)
        {
            int itemCount = listView1.Items.Count;
            int i = 0;

            // the point does not exist in the list
            for (i = 0; i < itemCount; i++)
            {
                if (listView1.Items[i].Text == str)
                    break;
            }

            if (i == itemCount)
            {
                return str;
            }

            // Find the trailing numeric value
            int numericStart = 0;
            string chTest = "0123456789";
            // Counts trailing digits from the end. If every character is a digit, the count
            // reaches str.Length and the leading part becomes empty.
            for (numericStart = 0; numericStart < str.Length; numericStart++)
            {
                if (!chTest.Contains(str.Substring(str.Length - numericStart - 1, 1)))
                    break;
            }

            string szNumeric = str.Substring(str.Length - numericStart);
            string szLeading;
            int nNumeric = 0;
            if (numericStart > 0)
            {
                szLeading = str.Substring(0, str.Length - numericStart);

                // A digit run beyond Int32 range makes Convert.ToInt32 throw OverflowException.
                nNumeric = Convert.ToInt32(szNumeric);
                nNumeric = nNumeric + 1;
            }
            else
            {
                szLeading = str;
            }

            // The doubled braces escape, so width 2 yields "{0}{1:D2}". D2 only sets a minimum, so
            // 99 + 1 formats as "100".
            string szNumericFormat = string.Format("{{0}}{{1:D{0}}}", szNumeric.Length);
            string szTest;
            bool isUniqueStrFound = false;
            do
            {
                szTest = string.Format(szNumericFormat, szLeading, nNumeric);

                for (i = 0; i < itemCount; i++)
                {
                    if (listView1.Items[i].Text == szTest)
                        break;
                }

                if (i == itemCount)
                {
                    isUniqueStrFound = true;
                }
                else
                {
                    nNumeric++;
                }
            } while (!isUniqueStrFound);

            return szTest;
        }

        /// <summary>
        /// Appends one view block: a placeholder line, a header with capture range, az and el in
        /// degrees, zoom and focus, a point-count line, then the points oldest first. This is the
        /// layout ParseViewDataFile reads. With Auto-Setup checked, it then returns to the first
        /// point and lowers the zoom by the increment.
        /// </summary>
        private void buttonSaveView_Click(object sender, EventArgs e)
        {
            if (textBoxFileName.Text.Length == 0)
            {
                saveFileDialog1.FileName = GenerateDefaultFilename();
                saveFileDialog1.Filter = "Camera Calibration files(*.txt)|*.txt|All Files (*.*)|*.*||";
                if (saveFileDialog1.ShowDialog(this) == DialogResult.OK)
                {
                    textBoxFileName.Text = saveFileDialog1.FileName;
                }
                else
                {
                    return;
                }
            }

            // Invariant culture matches the invariant parsing in ParseViewDataFile, so a
            // comma-decimal locale cannot break the file.
            CultureInfo invariant = CultureInfo.InvariantCulture;
            StreamWriter writer = null;

            try
            {
                double dAz1 = 0;
                double dEl1 = 0;

                int itemCount = listView1.Items.Count;
                // At least two points are needed because each view supplies P1 and P2 to the
                // calculation.
                if (itemCount < 2)
                {
                    MessageBox.Show(this, Properties.Resources.NeedTwoPoints);
                    return;
                }

                // Append mode lets successive views accumulate in one file.
                writer = new StreamWriter(textBoxFileName.Text, true);
                writer.Write("bitmap filename goes here\r\n");
                // Range is written in its native units; only the angles are converted to degrees.
                writer.Write("{0} {1} {2} {3} {4} - ra az el zoom focus (for cal image)\r\n", _lastCapturePosition.Range.ToString("F6", invariant), (_lastCapturePosition.Az * (180.0 / Math.PI)).ToString("F6", invariant),
                  (_lastCapturePosition.El * (180.0 / Math.PI)).ToString("F6", invariant), _zoom.ToString("F6", invariant), _focus.ToString("F6", invariant));
                writer.Write("{0} Cal Points (px py az el)\r\n", itemCount);

                // Rows run from newest at index 0 to oldest, so walking backwards writes points in
                // the order they were saved.
                for (int i = itemCount - 1; i >= 0; i--)
                {
                    VideoCalPoint pt = listView1.Items[i].Tag as VideoCalPoint;
                    string szName = pt.Name;
                    double dX = pt.X;
                    double dY = pt.Y;

                    writer.Write("{0} {1} {2} {3} {4}\r\n", szName, dX.ToString("F6", invariant), dY.ToString("F6", invariant),
                      (pt.Az * (180.0 / Math.PI)).ToString("F6", invariant),  // convert to degrees
                      (pt.El * (180.0 / Math.PI)).ToString("F6", invariant)); // convert to degrees

                    // The oldest point, where auto-setup moves the scanner back to.
                    if (i == (itemCount - 1))
                    {
                        dAz1 = pt.Az;
                        dEl1 = pt.El;
                    }
                    // The second saved point; its angles are revisited by the next Save Point.
                    if (i == (itemCount - 2))
                    {
                        _viewSaved = true;
                        _prevAz = pt.Az;
                        _prevEl = pt.El;
                    }
                }

                listView1.Items.Clear();
                textBoxPointName.Text = "";

                if (checkBoxAutoSetup.Checked)
                {
                    _controller.SynchronousCallWrapper.MoveTo(dAz1, dEl1);

                    // The `_zoom -=` runs inside the worker's delegate. Example: zoom 18 and
                    // increment 0.5 store and set 17.5.
                    Thread thd = new Thread(delegate () { SetThread(_zoom -= Convert.ToDouble(numericUpDownIncrement.Value)); });
                    thd.Start();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, string.Format(Properties.Resources.ErrorSaving, ex.Message));
                // Clearing the name makes the next Save View prompt for a file again.
                textBoxFileName.Text = "";
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Produces "Unit&lt;last dot-separated part of the connected
        /// address&gt;CameraCal_&lt;yyyy-MM-dd&gt;". If the address text has no '.', LastIndexOf
        /// gives −1 and the whole address is used.
        /// </summary>
        private string GenerateDefaultFilename()
        {
            DateTime currentTime = DateTime.Now;
            int year = currentTime.Year;
            int month = currentTime.Month;
            int day = currentTime.Day;

            string szIP = _controller.Session.Connection.ConnectedEndPoint.Address.ToString();
            string szUnit = szIP.Substring(szIP.LastIndexOf('.') + 1);

            return string.Format("Unit{0}CameraCal_{1:D4}-{2:D2}-{3:D2}", szUnit, year, month, day);
        }

        /// <summary>
        /// Lets the operator pick an existing calibration file. The dialog is prefilled with the
        /// current or generated default name.
        /// </summary>
        private void buttonEllipses_Click(object sender, EventArgs e)
        {
            openFileDialog1.FileName = textBoxFileName.Text;
            if (openFileDialog1.FileName.Length == 0)
            {
                openFileDialog1.FileName = GenerateDefaultFilename();
            }

            openFileDialog1.Filter = "Camera Calibration files(*.txt)|*.txt|All Files (*.*)|*.*||";
            openFileDialog1.Multiselect = false;
            if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
            {
                textBoxFileName.Text = openFileDialog1.FileName;
            }
        }

        /// <summary>
        /// Removes the four persistent subscriptions. If a startup zoom was recorded, it sends a
        /// request to restore it without waiting for the reply.
        /// </summary>
        private void VideoCalibrationForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            _controller.Session.Connection.OnDisconnect -= Connection_OnDisconnect;
            _controller.OnPosition -= controller_OnPosition;
            _controller.OnCameraFocus -= controller_OnCameraFocus;
            _controller.OnCameraZoom -= controller_OnCameraZoom;

            if (_initialized)
            {
                _controller.SetCameraZoom(_initialZoom);
            }
        }

        /// <summary>
        /// A left click inside the bitmap moves the crosshair; this assumes the PictureBox shows
        /// the image unscaled from its top-left corner. A right click turns the pixel offset from
        /// centre into an angular move relative to the capture position.
        /// </summary>
        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            if (_rawBitmap == null)
            {
                return;
            }

            if (e.Button == MouseButtons.Left)
            {
                if ((e.X >= 0) && (e.X < _rawBitmap.Width) && (e.Y >= 0) && (e.Y < _rawBitmap.Height))
                {
                    _mouseX = e.X;
                    _mouseY = e.Y;
                    DrawCrossHair();
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                if ((e.X >= 0) && (e.X < _rawBitmap.Width) && (e.Y >= 0) && (e.Y < _rawBitmap.Height))
                {
                    double MAPP = 0.0162206;                          // degrees per pixel in camera
                    double DEGTORAD = Math.PI / 180.0;

                    // Example: a click 100 px right of centre gives 100 × 0.0162206 = 1.62206°, or
                    // 0.028310 rad.
                    double dAzOffset = (e.X - _rawBitmap.Width / 2.0) * MAPP * DEGTORAD;                   // In radians
                    double dElOffset = (e.Y - _rawBitmap.Height / 2.0) * MAPP * DEGTORAD;
                    double dCos = Math.Abs(Math.Cos(_lastCapturePosition.El));
                    // Near ±90° elevation the cosine approaches zero, so the correction is skipped
                    // to avoid a huge azimuth step. At El 60°, cos = 0.5, which doubles 0.028310
                    // to 0.056620 rad.
                    if (dCos > 0.01)
                    {
                        dAzOffset = dAzOffset / dCos;  // correct for cosine error (|| effects on camera screw)
                    }

                    double dMoveAz = _lastCapturePosition.Az + dAzOffset;
                    // Pixel Y grows downward, so a click below centre lowers the elevation.
                    double dMoveEl = _lastCapturePosition.El - dElOffset;
                    _controller.MoveTo(dMoveAz, dMoveEl);
                }
            }
        }

        /// <summary>
        /// Delete removes the selected point rows, so they are not written by Save View.
        /// </summary>
        private void listView1_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.Delete) && listView1.SelectedIndices.Count > 0)
            {
                foreach (ListViewItem item in listView1.SelectedItems)
                {
                    listView1.Items.Remove(item);
                }
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Reads view blocks in order. Views go to set1 while each range stays within 1.0 of the
        /// previous set1 range; the first view beyond that switches to set2. Parsing succeeds once
        /// set2 has as many views as set1, and any later views are ignored. Example: ranges
        /// 2,2,2,5,5,5 → 3 + 3.
        /// </summary>
        private bool ParseViewDataFile(string filename)
        {
            string str = null;
            bool parsed = false;
            // Failure codes: 1–5 mean the file ended at successive line stages, 7 a bad header, 8
            // a bad first point, 9 a bad second point, and 6 an exception. Only 0 returns true.
            int nParse = 0;
            double dRange = 0.0;
            double dZoom = 0.0;
            double dpx = 0;
            double dpy = 0.0;
            double dAz = 0.0;
            double dEl = 0.0;

            // Reset the parse lists to start over
            _set1.Clear();
            _set2.Clear();

            CultureInfo invariantCulture = CultureInfo.InvariantCulture;
            // NumberStyles.Number accepts signs, a decimal point and thousands separators, but not
            // exponents; the F6 values Save View writes never use an exponent.
            NumberStyles parseStyle = NumberStyles.Number;

            StreamReader reader = null;

            try
            {
                reader = new StreamReader(filename);

                double dLastRange = 0;
                bool bFirstSet = true;
                int nSet1 = 0;
                int nSet2 = 0;

                // The brute strength approach to parsing the data points file...
                while (parsed == false)
                {
                    // Each view is read as a skipped first line, a "ra az el zoom focus" line, a
                    // count line, then that many point lines. Only the first two points of a view
                    // are used.
                    VideoCalCalcPoint vp = new VideoCalCalcPoint();

                    if ((str = reader.ReadLine()) == null)
                    {
                        nParse = 1;
                        break;
                    }

                    if ((str = reader.ReadLine()) == null)
                    {
                        nParse = 2;
                        break;
                    }

                    // Splitting on single spaces turns repeated spaces into empty fields, which
                    // shifts the field indexes.
                    string[] subStr = str.Split(new char[] { ' ' });
                    if (subStr.Length < 5)
                    {
                        nParse = 7;
                        break;
                    }

                    if (double.TryParse(subStr[0], parseStyle, invariantCulture, out dRange) == false)
                    {
                        nParse = 7;
                        break;
                    }

                    if (double.TryParse(subStr[3], parseStyle, invariantCulture, out dZoom) == false)
                    {
                        nParse = 7;
                        break;
                    }

                    vp.Range = dRange;
                    vp.Zoom = dZoom;

                    if ((str = reader.ReadLine()) == null)
                    {
                        nParse = 3;
                        break;
                    }

                    int nPoints;
                    // Only the first token of the count line is read. If it is not an integer, 2
                    // is assumed, so no extra lines are skipped.
                    if (!int.TryParse(str.Split(new char[] { ' ' })[0], NumberStyles.Integer, invariantCulture, out nPoints))
                    {
                        nPoints = 2;
                    }

                    if ((str = reader.ReadLine()) == null)
                    {
                        nParse = 4;
                        break;
                    }

                    subStr = str.Split(new char[] { ' ' });
                    if (subStr.Length < 5)
                    {
                        nParse = 8;
                        break;
                    }
                    if (double.TryParse(subStr[1], parseStyle, invariantCulture, out dpx) == false)
                    {
                        nParse = 8;
                        break;
                    }
                    if (double.TryParse(subStr[2], parseStyle, invariantCulture, out dpy) == false)
                    {
                        nParse = 8;
                        break;
                    }
                    if (double.TryParse(subStr[3], parseStyle, invariantCulture, out dAz) == false)
                    {
                        nParse = 8;
                        break;
                    }
                    if (double.TryParse(subStr[4], parseStyle, invariantCulture, out dEl) == false)
                    {
                        nParse = 8;
                        break;
                    }

                    // Convert.ToInt32(double) rounds to the nearest integer with ties to even, so
                    // 10.5 becomes 10.
                    vp.P1.X = Convert.ToInt32(dpx);
                    vp.P1.Y = Convert.ToInt32(dpy);
                    vp.P1.Az = dAz * Math.PI / 180.0;  // value read from file in degrees
                    vp.P1.El = dEl * Math.PI / 180.0;  // value read from file in degrees

                    if ((str = reader.ReadLine()) == null)
                    {
                        nParse = 5;
                        break;
                    }

                    subStr = str.Split(new char[] { ' ' });
                    if (subStr.Length < 5)
                    {
                        nParse = 9;
                        break;
                    }
                    if (double.TryParse(subStr[1], parseStyle, invariantCulture, out dpx) == false)
                    {
                        nParse = 9;
                        break;
                    }
                    if (double.TryParse(subStr[2], parseStyle, invariantCulture, out dpy) == false)
                    {
                        nParse = 9;
                        break;
                    }
                    if (double.TryParse(subStr[3], parseStyle, invariantCulture, out dAz) == false)
                    {
                        nParse = 9;
                        break;
                    }
                    if (double.TryParse(subStr[4], parseStyle, invariantCulture, out dEl) == false)
                    {
                        nParse = 9;
                        break;
                    }

                    vp.P2.X = Convert.ToInt32(dpx);
                    vp.P2.Y = Convert.ToInt32(dpy);
                    vp.P2.Az = dAz * Math.PI / 180.0;  // value read from file in degrees
                    vp.P2.El = dEl * Math.PI / 180.0;  // value read from file in degrees

                    // Point lines after the second are read and not used.
                    for (int k = 2; k < nPoints; k++)
                    {
                        reader.ReadLine();
                    }

                    // Because `dLastRange` starts at 0, the first view never switches sets. The
                    // comparison uses the latest set1 range, so slow drift between views stays in
                    // set1.
                    if (bFirstSet && ((dLastRange > 0.0) && (Math.Abs(vp.Range - dLastRange) > 1.0)))
                    {
                        bFirstSet = false;
                    }

                    if (bFirstSet)
                    {
                        _set1.Add(vp);
                        nSet1++;
                        dLastRange = vp.Range;
                    }
                    else
                    {
                        _set2.Add(vp);
                        nSet2++;

                        // Equal counts end the loop; the Calculate step needs set1[p] and set2[p]
                        // to pair up.
                        if (nSet1 == nSet2)
                        {
                            parsed = true;
                        }
                    }
                }

                if (!parsed)
                {
                    // The message includes the failure code, whether parsing was still in set1,
                    // and both counts.
                    string szMessage = string.Format(Properties.Resources.FailedToParse, nParse, (bFirstSet ? "t" : "f"), nSet1, nSet2);
                    MessageBox.Show(this, szMessage);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, Properties.Resources.FailedToLoad, ex.Message);
                nParse = 6;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return (nParse == 0);
        }

        /// <summary>
        /// Needs at least two pairs. For every view it turns the two points' angular separation at
        /// its range into a distance per pixel; set1 values fill the first half of each array and
        /// set2 values the second half. It then solves axis parameters, fits Phi against zoom, and
        /// fits the zoom correction.
        /// </summary>
        private bool CalcVideoCalParms()
        {
            int nDataSize = _set1.Count;
            if (nDataSize < 2)
            {
                MessageBox.Show(this, Properties.Resources.NeedTwoPoints);
                return false;
            }

            if (nDataSize != _set2.Count)
            {
                MessageBox.Show(this, Properties.Resources.SameNumberPts);
                return false;
            }

            double[] delX = new double[nDataSize * 2];
            double[] delY = new double[nDataSize * 2];
            double[] pixX = new double[nDataSize * 2];
            double[] pixY = new double[nDataSize * 2];

            for (int p = 0; p < nDataSize; p++)
            {
                VideoCalCalcPoint s1 = _set1[p];
                VideoCalCalcPoint s2 = _set2[p];

                // Lateral distance between the two points at the view's range, for example range 5
                // and az difference 0.01 rad → about 0.05. For Y, both the elevation and pixel
                // differences are taken P1 − P2, because pixel Y grows downward.
                delX[p] = Math.Tan(s1.P2.Az - s1.P1.Az) * s1.Range;   //range is the RANGE value recorded in the .txt file
                delY[p] = Math.Tan(s1.P1.El - s1.P2.El) * s1.Range;

                // Distance per pixel, scaled by MX (160). Continuing the
                // example, a 40 px X separation gives 0.05/40*160 = 0.2. If the two points share
                // an X (or Y) the division by zero yields infinity or NaN.
                pixX[p] = delX[p] / (s1.P2.X - s1.P1.X) * MX;
                pixY[p] = delY[p] / (s1.P1.Y - s1.P2.Y) * MY;

                delX[p + nDataSize] = Math.Tan(s2.P2.Az - s2.P1.Az) * s2.Range;
                delY[p + nDataSize] = Math.Tan(s2.P1.El - s2.P2.El) * s2.Range;

                pixX[p + nDataSize] = delX[p + nDataSize] / (s2.P2.X - s2.P1.X) * MX;
                pixY[p + nDataSize] = delY[p + nDataSize] / (s2.P1.Y - s2.P2.Y) * MY;
            }

            // CalcAxisParms fills `_parmsX` and `_parmsY`, which the Phi fits below read.
            bool rtnStatus = CalcAxisParms(pixX, pixY);
            AsiVectorN xp = new AsiVectorN();
            AsiVectorN yp = new AsiVectorN();

            // Each pair's Phi is fitted against its set1 zoom; element 1 of the degree-1 fit
            // becomes the slope.
            List<double> zoomList = new List<double>();
            foreach (var set in _set1)
            {
                zoomList.Add(set.Zoom);
            }
            List<double> phiXList = new List<double>();
            List<double> phiYList = new List<double>();
            foreach (var parm in _parmsX)
            {
                phiXList.Add(parm.Phi);
            }
            foreach (var parm in _parmsY)
            {
                phiYList.Add(parm.Phi);
            }
            xp.Polyfit(new AsiVectorN(zoomList.ToArray()), new AsiVectorN(phiXList.ToArray()), 1);
            yp.Polyfit(new AsiVectorN(zoomList.ToArray()), new AsiVectorN(phiYList.ToArray()), 1);
            _phiXSlope = xp[1];
            _phiYSlope = yp[1];
            // This must be set before CalcZoomCorrectionCoeff, because ApplyModel measures zoom
            // from `_baseZoom`.
            _baseZoom = zoomList[0];

            if (rtnStatus)
            {
                CalcZoomCorrectionCoeff();
            }

            return rtnStatus;
        }

        /// <summary>
        /// For each index p, it combines the pixel scales at the set1 and set2 ranges with P1's
        /// pixel coordinate to solve Th, C, Phi and ZC for each axis. The range difference is the
        /// shared divisor, so equal ranges give infinity or NaN. An Asin argument outside [−1, 1]
        /// gives NaN.
        /// </summary>
        private bool CalcAxisParms(double[] pPixX, double[] pPixY)
        {
            int dataCount = _set1.Count;

            _parmsX.Clear();
            _parmsY.Clear();

            for (int p = 0; p < dataCount; p++)
            {
                ModelParms datX = new ModelParms();       // Temporary structure to hold X Parms 

                VideoCalCalcPoint s1 = _set1[p];
                VideoCalCalcPoint s2 = _set2[p];
                int ss2 = p + dataCount;

                double dNumX, dDenX, dNumY;

                // Target theta
                dNumX = pPixX[p] * s1.P1.X - pPixX[ss2] * s2.P1.X;
                dDenX = s1.Range - s2.Range;
                // The MX division undoes the scaling applied in CalcVideoCalParms.
                datX.Th = Math.Asin(dNumX / dDenX / MX);
                if (datX.Th == 0.0)
                {
                    datX.Th = FLT_MIN;
                }

                double[] num = new double[2];

                // Target Slope
                num[0] = pPixX[p] * s1.P1.X / MX;
                num[1] = pPixX[ss2] * s2.P1.X / MX;
                // C is the mean of the two per-range estimates, Range − num / Sin(Th).
                datX.C = (s1.Range - (num[0] / Math.Sin(datX.Th)) + s2.Range - (num[1] / Math.Sin(datX.Th))) / 2.0;

                // Vector Angle
                datX.Phi = Math.Atan((pPixX[p] - pPixX[ss2]) / dDenX * Math.Cos(datX.Th));

                // Intercept
                double[] dzNum = new double[2];
                // The intercept ZC is the mean of the two per-range estimates; (0.0 − C) added to
                // Range is just Range − C.
                dzNum[0] = (pPixX[p] / Math.Tan(datX.Phi)) - ((s1.Range + (0.0 - datX.C)) * Math.Cos(datX.Th));
                dzNum[1] = (pPixX[ss2] / Math.Tan(datX.Phi)) - ((s2.Range + (0.0 - datX.C)) * Math.Cos(datX.Th));
                datX.ZC = (dzNum[0] + dzNum[1]) / 2.0;

                _parmsX.Add(datX);


                ModelParms datY = new ModelParms();       // Temporary structure to hold Y Parms

                // Target theta
                dNumY = pPixY[p] * s1.P1.Y - pPixY[ss2] * s2.P1.Y;
                // The Y axis uses the same range difference as X, with MY in place of MX.
                datY.Th = Math.Asin(dNumY / dDenX / MY);
                if (datY.Th == 0.0)
                {
                    datY.Th = FLT_MIN;
                }

                // Target Slope
                num[0] = pPixY[p] * s1.P1.Y / MY;
                num[1] = pPixY[ss2] * s2.P1.Y / MY;
                datY.C = (s1.Range - num[0] / Math.Sin(datY.Th) + s2.Range - num[1] / Math.Sin(datY.Th)) / 2.0;

                // Vector Angle
                datY.Phi = Math.Atan((pPixY[p] - pPixY[ss2]) / dDenX * Math.Cos(datY.Th));

                // Intercept
                dzNum[0] = pPixY[p] / Math.Tan(datY.Phi) - (s1.Range - datY.C) * Math.Cos(datY.Th);
                dzNum[1] = pPixY[ss2] / Math.Tan(datY.Phi) - (s2.Range - datY.C) * Math.Cos(datY.Th);
                datY.ZC = (dzNum[0] + dzNum[1]) / 2.0;

                _parmsY.Add(datY);
            }

            return true;
        }

        /// <summary>
        /// For each view i ≥ 1, it averages the difference between the base model at `_baseZoom`
        /// and view i's model at its own zoom over ranges 1.0 to 9.0 in 0.5 steps (17 samples);
        /// view 0's difference is 0. It then fits a quadratic in zoom and stores the RMS residual.
        /// </summary>
        private void CalcZoomCorrectionCoeff()
        {
            int dataCount = _set1.Count;

            AsiVectorN xdiff = new AsiVectorN(dataCount);
            AsiVectorN ydiff = new AsiVectorN(dataCount);
            AsiVectorN zoom = new AsiVectorN(dataCount);

            zoom[0] = _set1[0].Zoom;
            xdiff[0] = 0.0;
            ydiff[0] = 0.0;

            ModelParms baseX = _parmsX[0];
            ModelParms baseY = _parmsY[0];

            _dAveErrorX = 0.0;
            _dAveErrorY = 0.0;

            for (int i = 1; i < dataCount; i++)
            {
                ModelParms testX = _parmsX[i];
                ModelParms testY = _parmsY[i];

                zoom[i] = _set1[i].Zoom;
                xdiff[i] = 0.0;
                ydiff[i] = 0.0;
                int numberOfSamples = 0;
                for (float range = 1.0F; range < 9.5F; range += 0.5F)
                {
                    xdiff[i] = xdiff[i] + ApplyModel(range, baseX, _phiXSlope, _baseZoom, Convert.ToInt32(MX)) - ApplyModel(range, testX, _phiXSlope, _set1[i].Zoom, Convert.ToInt32(MX));
                    ydiff[i] = ydiff[i] + ApplyModel(range, baseY, _phiYSlope, _baseZoom, Convert.ToInt32(MY)) - ApplyModel(range, testY, _phiYSlope, _set1[i].Zoom, Convert.ToInt32(MY));
                    numberOfSamples++;
                }

                xdiff[i] = xdiff[i] / numberOfSamples;
                ydiff[i] = ydiff[i] / numberOfSamples;
                _dAveErrorX += xdiff[i];
                _dAveErrorY += ydiff[i];
            }

            // The accumulators restart here; the reported error comes only from the residual sum
            // below.
            _dAveErrorX = 0.0;
            _dAveErrorY = 0.0;

            AsiVectorN xp = new AsiVectorN();
            AsiVectorN yp = new AsiVectorN();

            xp.Polyfit(zoom, xdiff, 2);
            yp.Polyfit(zoom, ydiff, 2);
            AsiVectorN xEval = xp.Polyval(zoom);
            AsiVectorN yEval = yp.Polyval(zoom);
            for (int i = 0; i < dataCount; i++)
            {
                _dAveErrorX += (xdiff[i] - xEval[i]) * (xdiff[i] - xEval[i]);
                _dAveErrorY += (ydiff[i] - yEval[i]) * (ydiff[i] - yEval[i]);
            }

            // The RMS is taken over every view, including view 0.
            _dAveErrorX = Math.Sqrt(_dAveErrorX / dataCount);
            _dAveErrorY = Math.Sqrt(_dAveErrorY / dataCount);

            // Stages store coefficients sorted in the reverse order as recived here
            _coeffX[0] = xp[2];
            _coeffX[1] = xp[1];
            _coeffX[2] = xp[0];

            _coeffY[0] = yp[2];
            _coeffY[1] = yp[1];
            _coeffY[2] = yp[0];
        }

        /// <summary>
        /// Shifts Phi linearly with zoom, then returns (R − C)·sinTh / (((R − C)·cosTh +
        /// ZC)·tanPhi) × nPixels. Example: R 5, C 1, Th π/2, ZC 2, Phi π/4 at base zoom, 160 px → 4
        /// / 2 × 160 = 320.
        /// </summary>
        private double ApplyModel(double dRange, ModelParms parms, double phiSlope, double zoom, int nPixels)
        {
            double Phi = phiSlope * (zoom - _baseZoom) + parms.Phi;
            double num = ((dRange - parms.C) * Math.Cos(parms.Th) + parms.ZC) * Math.Tan(Phi);
            return ((dRange - parms.C) * Math.Sin(parms.Th) / num) * nPixels;
        }


        /// <summary>
        /// Parses and computes synchronously, then asks for the MC configuration;
        /// calculate_OnConfiguration continues the work when that reply arrives.
        /// </summary>
        private void buttonCalculate_Click(object sender, EventArgs e)
        {
            if (textBoxFileName.Text.Length == 0)
            {
                MessageBox.Show(this, Properties.Resources.SelectFile);
                return;
            }

            if (!ParseViewDataFile(textBoxFileName.Text))
            {
                return;
            }

            if (!CalcVideoCalParms())
            {
                return;
            }

            // The handler is subscribed before the request so the reply cannot be missed.
            _controller.OnConfiguration += calculate_OnConfiguration;
            _controller.GetConfig(ConfigType.MCConfig, false);
        }

        /// <summary>
        /// Unsubscribes on the first configuration event. For an MC configuration with data, it
        /// builds the error message, derives a rotation, and shows the results. On OK it writes the
        /// CirclePointingModel keys and saves the configuration; otherwise it reports that nothing
        /// was applied.
        /// </summary>
        private void calculate_OnConfiguration(object sender, ClrEventArgsTxn<ITxnClrConfiguration> e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrConfiguration>>(calculate_OnConfiguration), new object[] { sender, e });
                return;
            }

            _controller.OnConfiguration -= calculate_OnConfiguration;

            if (e.Txn.Type == ConfigType.MCConfig && e.Txn.ConfigData != null)
            {
                ICfgGeneric cfg = e.Txn.ConfigData;

                string szMsg = string.Format("Mean Error: X - {0:F2}, Y - {1:F2}", _dAveErrorX, _dAveErrorY);

                VideoCalCalcPoint vc1Pt = _set1[0];
                // Rotation is set1 view 0's P1 azimuth in degrees, either as is or as −(az + 180).
                // For example, 0.5 rad = 28.6479° or −208.6479°. Unknown camera models and
                // sessions without features choose by zoom above 12; one tower-mounted model
                // always takes the negated form; other models take it as is.
                double dRot = 0;
                ISessionMV300 session = _controller.Session as ISessionMV300;
                if(session != null && session.ScannerFeatures != null)
                {
                    ScannerInfo scanner = new ScannerInfo(session.ScannerFeatures);
                    if(scanner.CameraModel == CameraModel.Unknown)
                    {
                        if (vc1Pt.Zoom > 12)
                        {
                            dRot = (-((vc1Pt.P1.Az * 180.0 / Math.PI) + 180.0));
                        }
                        else
                        {
                            dRot = (vc1Pt.P1.Az * 180.0 / Math.PI);
                        }
                    }
                    else if (scanner.CameraModel == CameraModel.XD330 && scanner.CameraLocation == CameraLocation.TowerMounted)
                    {
                        dRot = (-((vc1Pt.P1.Az * 180.0 / Math.PI) + 180.0));
                    }
                    else
                    {
                        dRot = (vc1Pt.P1.Az * 180.0 / Math.PI);
                    }
                }
                else if (vc1Pt.Zoom > 12)
                {
                    dRot = (-((vc1Pt.P1.Az * 180.0 / Math.PI) + 180.0));
                }
                else
                {
                    dRot = (vc1Pt.P1.Az * 180.0 / Math.PI);
                }

                // Only index 0 of the axis models is written; the other views contribute only
                // through the slope and quadratic fits.
                ModelParms modelParmsX = _parmsX[0];
                double dDX = modelParmsX.C;
                double dZdx = modelParmsX.ZC;
                double dThetaX = modelParmsX.Th;
                double dPhiX = modelParmsX.Phi;
                double dAX = _coeffX[0];
                double dBX = _coeffX[1];
                double dCX = _coeffX[2];

                ModelParms modelParmsY = _parmsY[0];
                double dDY = modelParmsY.C;
                double dZdY = modelParmsY.ZC;
                double dThetaY = modelParmsY.Th;
                double dPhiY = modelParmsY.Phi;
                double dAY = _coeffY[0];
                double dBY = _coeffY[1];
                double dCY = _coeffY[2];

                CameraCalResultsDialog parms;
                // Major version 8 and above also receive the Phi slopes and the
                // CirclePointingModelCoeff keys.
                if (_controller.Session.FirmwareVersion.Major >= 8)
                {
                    parms = new CameraCalResultsDialog(szMsg, cfg, dDX, dZdx, dThetaX, dPhiX, dAX, dBX, dCX,
                        dDY, dZdY, dThetaY, dPhiY, dAY, dBY, dCY, dRot, _phiXSlope, _phiYSlope);
                }
                else
                {
                    parms = new CameraCalResultsDialog(szMsg, cfg, dDX, dZdx, dThetaX, dPhiX, dAX, dBX, dCX,
                        dDY, dZdY, dThetaY, dPhiY, dAY, dBY, dCY, dRot);
                }

                if (parms.ShowDialog(this) == DialogResult.OK)
                {
                    // Values are written with invariant culture so the stored decimals use '.' in
                    // every locale.
                    cfg["CirclePointingModel", "Enable"] = "True";
                    cfg["CirclePointingModel", "dDX"] = dDX.ToString(CultureInfo.InvariantCulture);
                    cfg["CirclePointingModel", "dZdX"] = dZdx.ToString(CultureInfo.InvariantCulture);
                    cfg["CirclePointingModel", "dThetaX"] = dThetaX.ToString(CultureInfo.InvariantCulture);
                    cfg["CirclePointingModel", "dPhiX"] = dPhiX.ToString(CultureInfo.InvariantCulture);
                    cfg["CirclePointingModel", "dAX"] = dAX.ToString(CultureInfo.InvariantCulture);
                    cfg["CirclePointingModel", "dBX"] = dBX.ToString(CultureInfo.InvariantCulture);
                    cfg["CirclePointingModel", "dCX"] = dCX.ToString(CultureInfo.InvariantCulture);

                    cfg["CirclePointingModel", "dDY"] = dDY.ToString(CultureInfo.InvariantCulture);
                    cfg["CirclePointingModel", "dZdY"] = dZdY.ToString(CultureInfo.InvariantCulture);
                    cfg["CirclePointingModel", "dThetaY"] = dThetaY.ToString(CultureInfo.InvariantCulture);
                    cfg["CirclePointingModel", "dPhiY"] = dPhiY.ToString(CultureInfo.InvariantCulture);
                    cfg["CirclePointingModel", "dAY"] = dAY.ToString(CultureInfo.InvariantCulture);
                    cfg["CirclePointingModel", "dBY"] = dBY.ToString(CultureInfo.InvariantCulture);
                    cfg["CirclePointingModel", "dCY"] = dCY.ToString(CultureInfo.InvariantCulture);

                    cfg["CirclePointingModel", "dRotation"] = dRot.ToString(CultureInfo.InvariantCulture);

                    if (_controller.Session.FirmwareVersion.Major >= 8)
                    {
                        cfg["CirclePointingModelCoeff", "dBaseZoom"] = _baseZoom.ToString(CultureInfo.InvariantCulture);
                        cfg["CirclePointingModelCoeff", "dPhiXSlope"] = _phiXSlope.ToString(CultureInfo.InvariantCulture);
                        cfg["CirclePointingModelCoeff", "dPhiYSlope"] = _phiYSlope.ToString(CultureInfo.InvariantCulture);
                    }

                    // Subscribed before SetConfig so the confirmation appears when the save reply
                    // arrives.
                    _controller.OnConfiguration += save_OnConfiguration;
                    _controller.SetConfig(cfg);
                }
                else
                {
                    MessageBox.Show(this, Properties.Resources.NotApplied);
                }
            }
        }

        /// <summary>
        /// Unsubscribes after the first configuration event and tells the operator the calibration
        /// was updated.
        /// </summary>
        private void save_OnConfiguration(object sender, ClrEventArgsTxn<ITxnClrConfiguration> e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrConfiguration>>(save_OnConfiguration), new object[] { sender, e });
                return;
            }

            _controller.OnConfiguration -= save_OnConfiguration;
            MessageBox.Show(this, Properties.Resources.CalibrationUpdated);
        }

        /// <summary>
        /// With checkStable false, it returns on the first positive reading, retrying up to five
        /// more reads, and records the startup zoom once. With checkStable true, it returns when
        /// two consecutive readings are equal and positive, for example 10.0, 12.5, 12.5. Running
        /// out of tries throws the retry-limit error.
        /// </summary>
        private void GetCameraZoom(bool checkStable)
        {
            int nInitialCount = 5;
            int nCount = 0;
            double dLastZoom = GetCameraZoomWorker();

            for (; nCount < nInitialCount; nCount++)
            {
                if (checkStable)
                {
                    double dNewZoom = GetCameraZoomWorker();
                    if ((dLastZoom == dNewZoom) && (dLastZoom > 0)) // stable & we don't need to reseat
                    {
                        return;
                    }

                    dLastZoom = dNewZoom;
                }
                else
                {
                    if (dLastZoom > 0) // we don't need to reseat
                    {
                        if (!_initialized)
                        {
                            // `_cameraZoom` holds the reading just accepted, so it equals
                            // `dLastZoom` here.
                            _initialZoom = _cameraZoom;
                            _initialized = true;
                        }

                        return;
                    }

                    dLastZoom = GetCameraZoomWorker();
                }
            }

            MError.Throw("GetCameraZoomRetryLimitError");
        }

        /// <summary>
        /// Subscribes the reply handler, resets the event, sends the request and waits up to 5 s.
        /// It returns the zoom on success and throws on a negative id, an error reply or a timeout;
        /// the handler is unsubscribed in every case.
        /// </summary>
        private double GetCameraZoomWorker()
        {
            int timeoutMs = 5000;

            _controller.OnCameraZoom += _controller_OnCameraZoom;

            try
            {
                _eventHandler.Reset();
                _id = _controller.GetCameraZoom();
                // A negative id is an immediate failure code, reported as a ClrError.
                if (_id < 0)
                {
                    MError.Throw("GetCameraZoomCallFailed", "ret", (ClrError)_id);
                }

                if (_eventHandler.WaitOne(timeoutMs, false))
                {
                    if (_success)
                    {
                        return _cameraZoom;
                    }
                    else
                    {
                        MError.Throw("TxnError", "error", _error);
                    }
                }
                else
                {
                    // StopAll abandons the pending request before the timeout error is raised.
                    _controller.StopAll();
                    MError.Throw("TxnTimeout");
                }
            }
            finally
            {
                _controller.OnCameraZoom -= _controller_OnCameraZoom;
            }

            return -1.0;
        }

        /// <summary>
        /// Ignores replies for other transactions. A missing error object is recorded as
        /// TransactionInit.
        /// </summary>
        void _controller_OnCameraZoom(object sender, ClrEventArgsTxn<ITxnClrCameraZoom> e)
        {
            if (e.TransID == _id)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TransactionInit : e.Error.ErrorCode;
                if (_success)
                {
                    _cameraZoom = e.Txn.CameraZoom;
                }

                _eventHandler.Set();
            }
        }

        /// <summary>
        /// Disposes the designer container, if one was created, before the base form cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the handlers for mouse clicks, buttons, the list's Delete
        /// key and FormClosing. Auto-Setup and Rotate start checked. The Set box has no explicit
        /// Minimum or Maximum, so it keeps NumericUpDown's defaults of 0 and 100.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxImageEl = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxImageAz = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxImageRange = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxPosEl = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxPosAz = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textBoxPosRange = new System.Windows.Forms.TextBox();
            this.buttonCrossColor = new System.Windows.Forms.Button();
            this.checkBoxAutoSetup = new System.Windows.Forms.CheckBox();
            this.checkBoxRotate = new System.Windows.Forms.CheckBox();
            this.buttonCapture = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.buttonSet = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.numericUpDownIncrement = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownSet = new System.Windows.Forms.NumericUpDown();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.buttonSaveView = new System.Windows.Forms.Button();
            this.label10 = new System.Windows.Forms.Label();
            this.buttonEllipses = new System.Windows.Forms.Button();
            this.textBoxFileName = new System.Windows.Forms.TextBox();
            this.textBoxPointName = new System.Windows.Forms.TextBox();
            this.buttonSavePoint = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.buttonk = new System.Windows.Forms.Button();
            this.buttonm = new System.Windows.Forms.Button();
            this.buttonj = new System.Windows.Forms.Button();
            this.buttoni = new System.Windows.Forms.Button();
            this.buttonCalculate = new System.Windows.Forms.Button();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.buttonClose = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownIncrement)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSet)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.pictureBox1.Location = new System.Drawing.Point(11, 67);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(421, 364);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.textBoxImageEl);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.textBoxImageAz);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.textBoxImageRange);
            this.groupBox1.Location = new System.Drawing.Point(15, 11);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(417, 50);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Scanner Position for this Image";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(301, 25);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(22, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "El: ";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxImageEl
            // 
            this.textBoxImageEl.Location = new System.Drawing.Point(329, 22);
            this.textBoxImageEl.Name = "textBoxImageEl";
            this.textBoxImageEl.ReadOnly = true;
            this.textBoxImageEl.Size = new System.Drawing.Size(71, 20);
            this.textBoxImageEl.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(166, 25);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(25, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Az: ";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxImageAz
            // 
            this.textBoxImageAz.Location = new System.Drawing.Point(197, 22);
            this.textBoxImageAz.Name = "textBoxImageAz";
            this.textBoxImageAz.ReadOnly = true;
            this.textBoxImageAz.Size = new System.Drawing.Size(71, 20);
            this.textBoxImageAz.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(45, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Range: ";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxImageRange
            // 
            this.textBoxImageRange.Location = new System.Drawing.Point(67, 22);
            this.textBoxImageRange.Name = "textBoxImageRange";
            this.textBoxImageRange.ReadOnly = true;
            this.textBoxImageRange.Size = new System.Drawing.Size(71, 20);
            this.textBoxImageRange.TabIndex = 0;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.textBoxPosEl);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.textBoxPosAz);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.textBoxPosRange);
            this.groupBox2.Location = new System.Drawing.Point(11, 441);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(417, 50);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Scanner Position for the Laser";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(301, 25);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(22, 13);
            this.label4.TabIndex = 11;
            this.label4.Text = "El: ";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxPosEl
            // 
            this.textBoxPosEl.Location = new System.Drawing.Point(329, 22);
            this.textBoxPosEl.Name = "textBoxPosEl";
            this.textBoxPosEl.ReadOnly = true;
            this.textBoxPosEl.Size = new System.Drawing.Size(71, 20);
            this.textBoxPosEl.TabIndex = 10;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(166, 25);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(25, 13);
            this.label5.TabIndex = 9;
            this.label5.Text = "Az: ";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxPosAz
            // 
            this.textBoxPosAz.Location = new System.Drawing.Point(197, 22);
            this.textBoxPosAz.Name = "textBoxPosAz";
            this.textBoxPosAz.ReadOnly = true;
            this.textBoxPosAz.Size = new System.Drawing.Size(71, 20);
            this.textBoxPosAz.TabIndex = 8;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(16, 25);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(45, 13);
            this.label6.TabIndex = 7;
            this.label6.Text = "Range: ";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxPosRange
            // 
            this.textBoxPosRange.Location = new System.Drawing.Point(67, 22);
            this.textBoxPosRange.Name = "textBoxPosRange";
            this.textBoxPosRange.ReadOnly = true;
            this.textBoxPosRange.Size = new System.Drawing.Size(71, 20);
            this.textBoxPosRange.TabIndex = 6;
            // 
            // buttonCrossColor
            // 
            this.buttonCrossColor.Location = new System.Drawing.Point(543, 11);
            this.buttonCrossColor.Name = "buttonCrossColor";
            this.buttonCrossColor.Size = new System.Drawing.Size(75, 22);
            this.buttonCrossColor.TabIndex = 4;
            this.buttonCrossColor.Text = "+Cross Color";
            this.buttonCrossColor.UseVisualStyleBackColor = true;
            this.buttonCrossColor.Click += new System.EventHandler(this.buttonCrossColor_Click);
            // 
            // checkBoxAutoSetup
            // 
            this.checkBoxAutoSetup.AutoSize = true;
            this.checkBoxAutoSetup.Checked = true;
            this.checkBoxAutoSetup.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAutoSetup.Location = new System.Drawing.Point(456, 11);
            this.checkBoxAutoSetup.Name = "checkBoxAutoSetup";
            this.checkBoxAutoSetup.Size = new System.Drawing.Size(79, 17);
            this.checkBoxAutoSetup.TabIndex = 5;
            this.checkBoxAutoSetup.Text = "Auto-Setup";
            this.checkBoxAutoSetup.UseVisualStyleBackColor = true;
            // 
            // checkBoxRotate
            // 
            this.checkBoxRotate.AutoSize = true;
            this.checkBoxRotate.Checked = true;
            this.checkBoxRotate.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxRotate.Location = new System.Drawing.Point(456, 33);
            this.checkBoxRotate.Name = "checkBoxRotate";
            this.checkBoxRotate.Size = new System.Drawing.Size(58, 17);
            this.checkBoxRotate.TabIndex = 6;
            this.checkBoxRotate.Text = "Rotate";
            this.checkBoxRotate.UseVisualStyleBackColor = true;
            // 
            // buttonCapture
            // 
            this.buttonCapture.Location = new System.Drawing.Point(562, 36);
            this.buttonCapture.Name = "buttonCapture";
            this.buttonCapture.Size = new System.Drawing.Size(55, 28);
            this.buttonCapture.TabIndex = 7;
            this.buttonCapture.Text = "Capture";
            this.buttonCapture.UseVisualStyleBackColor = true;
            this.buttonCapture.Click += new System.EventHandler(this.buttonCapture_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.buttonSet);
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Controls.Add(this.numericUpDownIncrement);
            this.groupBox3.Controls.Add(this.numericUpDownSet);
            this.groupBox3.Location = new System.Drawing.Point(448, 70);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(169, 73);
            this.groupBox3.TabIndex = 8;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Zoom";
            // 
            // buttonSet
            // 
            this.buttonSet.Location = new System.Drawing.Point(104, 21);
            this.buttonSet.Name = "buttonSet";
            this.buttonSet.Size = new System.Drawing.Size(50, 19);
            this.buttonSet.TabIndex = 3;
            this.buttonSet.Text = "Set";
            this.buttonSet.UseVisualStyleBackColor = true;
            this.buttonSet.Click += new System.EventHandler(this.buttonSet_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(101, 53);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(54, 13);
            this.label7.TabIndex = 2;
            this.label7.Text = "Increment";
            // 
            // numericUpDownIncrement
            // 
            this.numericUpDownIncrement.DecimalPlaces = 2;
            this.numericUpDownIncrement.Increment = new decimal(new int[] {
            25,
            0,
            0,
            131072});
            this.numericUpDownIncrement.Location = new System.Drawing.Point(15, 49);
            this.numericUpDownIncrement.Name = "numericUpDownIncrement";
            this.numericUpDownIncrement.Size = new System.Drawing.Size(71, 20);
            this.numericUpDownIncrement.TabIndex = 1;
            this.numericUpDownIncrement.Value = new decimal(new int[] {
            25,
            0,
            0,
            131072});
            // 
            // numericUpDownSet
            // 
            this.numericUpDownSet.DecimalPlaces = 2;
            this.numericUpDownSet.Location = new System.Drawing.Point(16, 21);
            this.numericUpDownSet.Name = "numericUpDownSet";
            this.numericUpDownSet.Size = new System.Drawing.Size(71, 20);
            this.numericUpDownSet.TabIndex = 0;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.listView1);
            this.groupBox4.Controls.Add(this.buttonSaveView);
            this.groupBox4.Controls.Add(this.label10);
            this.groupBox4.Controls.Add(this.buttonEllipses);
            this.groupBox4.Controls.Add(this.textBoxFileName);
            this.groupBox4.Controls.Add(this.textBoxPointName);
            this.groupBox4.Controls.Add(this.buttonSavePoint);
            this.groupBox4.Controls.Add(this.label9);
            this.groupBox4.Controls.Add(this.label8);
            this.groupBox4.Controls.Add(this.buttonk);
            this.groupBox4.Controls.Add(this.buttonm);
            this.groupBox4.Controls.Add(this.buttonj);
            this.groupBox4.Controls.Add(this.buttoni);
            this.groupBox4.Location = new System.Drawing.Point(451, 149);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(167, 312);
            this.groupBox4.TabIndex = 9;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Manual";
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.listView1.GridLines = true;
            this.listView1.Location = new System.Drawing.Point(8, 116);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(153, 122);
            this.listView1.TabIndex = 12;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView1_KeyDown);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Name";
            this.columnHeader1.Width = 69;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "X";
            this.columnHeader2.Width = 40;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Y";
            this.columnHeader3.Width = 40;
            // 
            // buttonSaveView
            // 
            this.buttonSaveView.Location = new System.Drawing.Point(27, 243);
            this.buttonSaveView.Name = "buttonSaveView";
            this.buttonSaveView.Size = new System.Drawing.Size(107, 23);
            this.buttonSaveView.TabIndex = 11;
            this.buttonSaveView.Text = "Save View";
            this.buttonSaveView.UseVisualStyleBackColor = true;
            this.buttonSaveView.Click += new System.EventHandler(this.buttonSaveView_Click);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(3, 270);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(49, 13);
            this.label10.TabIndex = 10;
            this.label10.Text = "Filename";
            // 
            // buttonEllipses
            // 
            this.buttonEllipses.Location = new System.Drawing.Point(138, 285);
            this.buttonEllipses.Name = "buttonEllipses";
            this.buttonEllipses.Size = new System.Drawing.Size(24, 21);
            this.buttonEllipses.TabIndex = 9;
            this.buttonEllipses.Text = "...";
            this.buttonEllipses.UseVisualStyleBackColor = true;
            this.buttonEllipses.Click += new System.EventHandler(this.buttonEllipses_Click);
            // 
            // textBoxFileName
            // 
            this.textBoxFileName.Location = new System.Drawing.Point(6, 285);
            this.textBoxFileName.Name = "textBoxFileName";
            this.textBoxFileName.Size = new System.Drawing.Size(123, 20);
            this.textBoxFileName.TabIndex = 8;
            // 
            // textBoxPointName
            // 
            this.textBoxPointName.Location = new System.Drawing.Point(10, 93);
            this.textBoxPointName.Name = "textBoxPointName";
            this.textBoxPointName.Size = new System.Drawing.Size(144, 20);
            this.textBoxPointName.TabIndex = 7;
            // 
            // buttonSavePoint
            // 
            this.buttonSavePoint.Location = new System.Drawing.Point(78, 61);
            this.buttonSavePoint.Name = "buttonSavePoint";
            this.buttonSavePoint.Size = new System.Drawing.Size(85, 27);
            this.buttonSavePoint.TabIndex = 6;
            this.buttonSavePoint.Text = "Save Point";
            this.buttonSavePoint.UseVisualStyleBackColor = true;
            this.buttonSavePoint.Click += new System.EventHandler(this.buttonSavePoint_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(10, 75);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(62, 13);
            this.label9.TabIndex = 5;
            this.label9.Text = "Point Name";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(99, 34);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(50, 13);
            this.label8.TabIndex = 4;
            this.label8.Text = "+shift = 5";
            // 
            // buttonk
            // 
            this.buttonk.Location = new System.Drawing.Point(70, 29);
            this.buttonk.Name = "buttonk";
            this.buttonk.Size = new System.Drawing.Size(23, 23);
            this.buttonk.TabIndex = 3;
            this.buttonk.Text = "&k";
            this.buttonk.UseVisualStyleBackColor = true;
            this.buttonk.Click += new System.EventHandler(this.buttonk_Click);
            // 
            // buttonm
            // 
            this.buttonm.Location = new System.Drawing.Point(47, 39);
            this.buttonm.Name = "buttonm";
            this.buttonm.Size = new System.Drawing.Size(23, 23);
            this.buttonm.TabIndex = 2;
            this.buttonm.Text = "&m";
            this.buttonm.UseVisualStyleBackColor = true;
            this.buttonm.Click += new System.EventHandler(this.buttonm_Click);
            // 
            // buttonj
            // 
            this.buttonj.Location = new System.Drawing.Point(25, 29);
            this.buttonj.Name = "buttonj";
            this.buttonj.Size = new System.Drawing.Size(23, 23);
            this.buttonj.TabIndex = 1;
            this.buttonj.Text = "&j";
            this.buttonj.UseVisualStyleBackColor = true;
            this.buttonj.Click += new System.EventHandler(this.buttonj_Click);
            // 
            // buttoni
            // 
            this.buttoni.Location = new System.Drawing.Point(47, 16);
            this.buttoni.Name = "buttoni";
            this.buttoni.Size = new System.Drawing.Size(23, 23);
            this.buttoni.TabIndex = 0;
            this.buttoni.Text = "&i";
            this.buttoni.UseVisualStyleBackColor = true;
            this.buttoni.Click += new System.EventHandler(this.buttoni_Click);
            // 
            // buttonCalculate
            // 
            this.buttonCalculate.Location = new System.Drawing.Point(451, 467);
            this.buttonCalculate.Name = "buttonCalculate";
            this.buttonCalculate.Size = new System.Drawing.Size(83, 24);
            this.buttonCalculate.TabIndex = 10;
            this.buttonCalculate.Text = "Calculate";
            this.buttonCalculate.UseVisualStyleBackColor = true;
            this.buttonCalculate.Click += new System.EventHandler(this.buttonCalculate_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new System.Drawing.Point(540, 467);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(77, 24);
            this.buttonClose.TabIndex = 11;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // VideoCalibrationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(630, 499);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonCalculate);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.buttonCapture);
            this.Controls.Add(this.checkBoxRotate);
            this.Controls.Add(this.checkBoxAutoSetup);
            this.Controls.Add(this.buttonCrossColor);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VideoCalibrationForm";
            this.ShowInTaskbar = false;
            this.Text = "Video Calibration";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.VideoCalibrationForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownIncrement)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSet)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Remains null unless components are added; Dispose checks for that.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox textBoxImageRange;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxImageEl;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxImageAz;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxPosEl;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox textBoxPosAz;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox textBoxPosRange;
        private System.Windows.Forms.Button buttonCrossColor;
        private System.Windows.Forms.CheckBox checkBoxAutoSetup;
        private System.Windows.Forms.CheckBox checkBoxRotate;
        private System.Windows.Forms.Button buttonCapture;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown numericUpDownIncrement;
        private System.Windows.Forms.NumericUpDown numericUpDownSet;
        private System.Windows.Forms.Button buttonSet;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Button buttonk;
        private System.Windows.Forms.Button buttonm;
        private System.Windows.Forms.Button buttonj;
        private System.Windows.Forms.Button buttoni;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button buttonEllipses;
        private System.Windows.Forms.TextBox textBoxFileName;
        private System.Windows.Forms.TextBox textBoxPointName;
        private System.Windows.Forms.Button buttonSavePoint;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Button buttonCalculate;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.Button buttonSaveView;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;

        /// <summary>
        /// Matches the MessageBox.Show overload so worker threads can show errors through Invoke.
        /// </summary>
        private delegate DialogResult showMessageBox(IWin32Window form, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);
    }
}
