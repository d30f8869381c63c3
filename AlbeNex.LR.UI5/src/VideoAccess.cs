/*
 * Wraps a native video library that draws a camera picture and crosshair into a window, and keeps
 * that library in step with the controller's position, zoom and focus reports. StartVideoStream
 * opens the native video and then InitializeVideoDevice subscribes to controller events and sends
 * one grouped batch of configuration, position, focus and zoom requests, waiting up to five
 * seconds for the group to finish. The event handlers store azimuth, elevation, range, zoom and
 * focus in fields, and VideoImagePtsToAzElDelta later reads them to turn a clicked pixel into a
 * pointing move. The configuration handler reads the camera model and the circular pointing model
 * settings and pushes them into native code. StopVideoStream closes the video and removes the
 * position, focus, zoom and zoom-factor handlers, while the group-done and configuration handlers
 * remove themselves once they have done their work.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;
using System.Diagnostics;

using AlbeNex.LR.UI6;

namespace AlbeNex.LR.UI5
{
    /// <summary>
    /// Holds the controller link and the last reported camera state, and every native call goes
    /// through the static externs below.
    /// </summary>
    internal class VideoAccess
    {
        #region P/Invoke Calls

        [DllImport("video.dll", CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        public static extern void PauseVideo();
        /// <summary>
        /// Callers treat a return value greater than zero as a successful start.
        /// </summary>
        [DllImport("video.dll", CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        public static extern int StartVideo(IntPtr handle, bool flipHorizontal, bool invertedScanner, [MarshalAs(UnmanagedType.LPStr)]string deviceName);
        [DllImport("video.dll", CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        public static extern void CloseVideo();
        /// <summary>
        /// A return value greater than zero counts as a successful restart in RestartVideoStream.
        /// </summary>
        [DllImport("video.dll", CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        public static extern int RestartVideo(
            [MarshalAs(UnmanagedType.LPStr)] string deviceName,
            bool setWindowSize);
        [DllImport("video.dll", CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        public static extern void SetRotation(double rotation);
        [DllImport("video.dll", CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        public static extern void SetRotationOffset(double offSet);

        [DllImport("video.dll", CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr GetVideoFrame(bool rotated);
        [DllImport("video.dll", CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr GetVideoFrameRaw(bool rotated);
        [DllImport("video.dll", CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        public static extern void ShowVideoConfigDlg();
        [DllImport("video.dll", CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        public static extern void ShowPinConfigDlg(bool setWindowSize);

        /// <summary>
        /// A nonzero return is treated as success, and angles go in and deltas come back in
        /// degrees, as VideoImagePtsToAzElDelta converts them.
        /// </summary>
        [DllImport("video.dll", CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        public static extern int ImagePtsToAzElDelta(double imageAz, double imageEl, double zoom, double focus,
            double goalPixelX, double goalPixelY, ref double deltaAz, ref double deltaEl, bool fromCapture);
        [DllImport("video.dll", CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        public static extern int AzElDeltaToImagePts(ref double dX, ref double dY, double az, double el, 
            double azDelta, double elDelta, double zoom,double range, bool fromCapture);
        [DllImport("video.dll", CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        public static extern int FindCrosshairCenter(double range, double az, double el);
        [DllImport("video.dll", CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        public static extern void SetCameraState(double zoom, double focus);

        [DllImport("video.dll", CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        public static extern int SetCrosshair(int id);
        [DllImport("video.dll", CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        public static extern void SetCrosshairColor(float r, float g, float b);
       [DllImport("video.dll", CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        public static extern void SetCircularPointingModel(bool enabled, double dx, double zdx, double thetax, double phix,
                                                            double ax, double bx, double cx, double dy, double zdy,
                                                            double thetay, double phiy, double ay, double by, double cy,
                                                            double rotation);

       /// <summary>
       /// Fills array with a pointer to size string pointers, which IntPtrToStringArray reads and
       /// frees.
       /// </summary>
       [DllImport("video.dll", CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
       public static extern void GetVideoDeviceNames(ref IntPtr array, ref int size);
       /// <summary>
       /// Writes the name into a caller-allocated buffer, and CurrentVideoDeviceName supplies 128
       /// characters.
       /// </summary>
       [DllImport("video.dll", CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
       public static extern void GetVideoCurrentDeviceName(
           [MarshalAs(UnmanagedType.LPStr)] StringBuilder errorCode);

       [DllImport("video.dll", CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
       public static extern void GetDeviceResolution(ref int x , ref int y);
       [DllImport("video.dll", CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
       public static extern int SetCaptureDeviceResolution(int x , int y, bool setWindowSize);

       [DllImport("video.dll", CharSet = CharSet.Auto, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
       public static extern int SetCaptureDeviceResolution320x240(bool setWindowSize);

        #endregion

        #region Variables
        private IClrControllerInternal _controller = null;
        /// <summary>
        /// Stays at -1 until a ZoomCalc configuration is received.
        /// </summary>
        private int _cameraModel = -1;
        /// <summary>
        /// Focus and zoom hold -1 until the first successful camera report arrives.
        /// </summary>
        private double _cameraFocus = -1;
        private double _cameraZoom = -1;
        private ICfgGeneric _cfgGeneric;
        /// <summary>
        /// Set only from the Measure configuration, and it switches pointing to use range as focus
        /// and to move the scanner.
        /// </summary>
        private bool _cpmEnabled = false;
        private bool _isVideoStreaming = false;
        private bool _isSystemInverted = false;
        /// <summary>
        /// Position values are kept in radians, and each is converted with RadiansToDegrees before
        /// it reaches native code.
        /// </summary>
        private double _currentAz;
        private double _currentEl;
        private double _currentRg;
        /// <summary>
        /// Transaction id returned by EndGroup, matched in _controller_OnGroupDone to recognise the
        /// end of initialization.
        /// </summary>
        private int _endGroupID = 0;
        /// <summary>
        /// Signalled when the initialization group completes, which releases the wait in
        /// InitializeVideoDevice.
        /// </summary>
        AutoResetEvent _autoResetEvent = new AutoResetEvent(false);
        #endregion

        #region Properties

        public IClrControllerInternal Controller
        {
            get
            {
                return _controller;
            }
            set
            {
                _controller = value;
            }
        }

        public int CameraModel
        {
            get { return _cameraModel; }
        }

        public double CameraZoom
        {
            get { return _cameraZoom; }
        }

        public double CameraFocus
        {
            get { return _cameraFocus; }
        }

        public bool VideoOn
        {
            get { return _isVideoStreaming; }
        }
        public bool IsInverted
        {
            get { return _isSystemInverted; }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Stores the controller before the null check, so a null argument also clears the field.
        /// On a native start greater than zero it sets the default rotation offset, subscribes and
        /// requests the initial state, applies the preferred crosshair colour and marks the stream
        /// as running.
        /// </summary>
        public bool StartVideoStream(IClrControllerInternal controller, IntPtr videoWindowHandle, bool flipHorizontal, bool invertedScanner, string deviceName)
        {
            _controller = controller;
            if (_controller == null)
                return false;

            try
            {
                if (StartVideo(videoWindowHandle, flipHorizontal, invertedScanner, deviceName) > 0)
                {
                    // The 180 degree offset is set before initialization, so a camera model 1
                    // configuration that arrives during InitializeVideoDevice can still replace it
                    // with 0.
                    SetRotationOffset(180.0);
                    InitializeVideoDevice();

                    string color = _controller.Session.Prefs.CrosshairColor;
                    // A name that is not a known colour gives a colour whose components are all
                    // zero, so the crosshair becomes black. For "Red" the values passed are 255, 0
                    // and 0.
                    System.Drawing.Color c = System.Drawing.Color.FromName(color);
                    SetCrosshairColor(c.R, c.G, c.B);

                    _isSystemInverted = invertedScanner;

                    _isVideoStreaming = true;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                // Errors from the native call, such as a library that cannot be loaded, are shown
                // to the user and reported as a false return.
                MessageBox.Show(String.Format("Video failed to start. Reason: {0}", e.Message));
                return false;
            }
        }

        /// <summary>
        /// Does nothing unless a stream is running. The handlers are removed with new delegates,
        /// which match the subscribed ones because they have the same target and method.
        /// </summary>
        public void StopVideoStream()
        {
            if (_isVideoStreaming)
            {
                CloseVideo();

                _controller.OnPosition -= new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(OnPosition);
                _controller.OnCameraFocus -= new EventHandler<ClrEventArgsTxn<ITxnClrCameraFocus>>(OnCameraFocus);
                _controller.OnCameraZoom -= new EventHandler<ClrEventArgsTxn<ITxnClrCameraZoom>>(OnCameraZoom);
                _controller.OnCameraZoomFactor -= new EventHandler<ClrEventArgsTxn<ITxnClrCameraZoomFactor>>(_controller_OnCameraZoomFactor);

                _isVideoStreaming = false;
            }
        }

        /// <summary>
        /// Returns false only when no controller is set or an exception occurs. It returns true
        /// when the stream is not running, and also when the native restart returns zero or less.
        /// </summary>
        public bool RestartVideoStream(string deviceName, bool setWindowSize)
        {
            if (_controller == null)
                return false;

            try
            {
                if (_isVideoStreaming)
                {
                    if (RestartVideo(deviceName, setWindowSize) > 0)
                    {
                        // Asking for the position again makes OnPosition reapply the rotation and,
                        // with the circular model, the crosshair centre on the restarted video.
                        if (_controller.Session.Connection.Connected)
                            _controller.GetPosition();
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(String.Format("Video failed to restart. Reason: {0}", e.Message));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Expects azimuth in radians, for example π/2 is sent as 90 degrees.
        /// </summary>
        public void SetVideoRotation(double currentAzimuth)
        {
            SetRotation(RadiansToDegrees(currentAzimuth));
        }

        public void SetVideoRotationOffset(double offset)
        {
            SetRotationOffset(offset);
        }

        public IntPtr GetFrameFromVideo(bool rotated)
        {
            return GetVideoFrame(rotated);
        }

        public IntPtr GetFrameFromVideoRaw(bool rotated)
        {
            return GetVideoFrameRaw(rotated);
        }

        public void DisplayVideoConfigDialog()
        {
            if (_isVideoStreaming)
            {
                ShowVideoConfigDlg();
            }
        }

        /// <summary>
        /// After the pin dialog closes, the position is requested again so that OnPosition
        /// reapplies the rotation to the new settings.
        /// </summary>
        public void DisplayPinConfigDialog(bool setWindowSize)
        {
            if (_isVideoStreaming)
            {
                ShowPinConfigDlg(setWindowSize);
                if (_controller.Session.Connection.Connected)
                    _controller.GetPosition();         
            }
        }
      
        /// <summary>
        /// Converts a pixel into azimuth and elevation deltas from the last reported position. With
        /// the circular model enabled, range stands in for focus and the scanner is moved to the
        /// corrected position. Every path returns 0, so the caller learns nothing from the result.
        /// </summary>
        public int VideoImagePtsToAzElDelta(double goalPixelX, double goalPixelY)
        {
            double deltaAz = Double.NaN, deltaEl = Double.NaN;
            double focus = _cameraFocus;
            if (_cpmEnabled)
                 focus = _currentRg;
            bool success = (ImagePtsToAzElDelta(RadiansToDegrees(_currentAz), RadiansToDegrees(_currentEl), _cameraZoom, focus,
                goalPixelX, goalPixelY, ref deltaAz, ref deltaEl, false) != 0);
            if (success && _cpmEnabled)
            {
                // The native deltas come back in degrees and are converted to the radians that the
                // controller uses.
                double az = DegreesToRadians(deltaAz);
                double el = DegreesToRadians(deltaEl);
                // The value 2·hel equals π/2 − el, so sin2 is cos(el). For el = 0.5 rad, sin2 =
                // 0.878 and the deltas are kept. For el = 2.0 rad, which is past the zenith, sin2
                // = −0.416 and both deltas are negated.
                double hel = (Math.PI / 2.0 - _currentEl) / 2.0;
                double sin2 = Math.Sin(2.0 * hel);
                bool neg = (sin2 >= 0);
                if (!neg)
                {
                    az = -az;
                    el = -el;
                }
                _controller.SetPosition(_currentRg, (_currentAz + az), (_currentEl + el));
            }
            else
            {
                return 0;
            }
            return 0;
        }

        public int VideoAzElDeltaToImagePts(ref double dX, ref double dY, double az, double el, double azDelta, double elDelta, double zoom, double range, bool fromCapture)
        {
            return AzElDeltaToImagePts(ref dX, ref dY, az, el, azDelta, elDelta, zoom, range, fromCapture);
        }

        public int FindVideoCrosshairCenter(double rg, double az, double el)
        {
            return FindCrosshairCenter(rg, az, el);
        }

        public void SetVideoCameraState(double zoom, double focus)
        {
            SetCameraState(zoom, focus);
        }

        public void SetVideoCrosshairColor(float r, float g, float b)
        {
            SetCrosshairColor(r, g, b);
        }

        #endregion
        /// <summary>
        /// Returns an empty array when the native side reports no devices.
        /// </summary>
        public string[] VideoDeviceNames
        {
            get
            {
                int size = 0;
                IntPtr pVideoList = new IntPtr();
                string[] names = new string[0];
                GetVideoDeviceNames(ref pVideoList, ref size);
                if (size > 0)
                {
                    names = IntPtrToStringArray(size, pVideoList);
                }
                return names;
            }
        }
        public string CurrentVideoDeviceName
        {
            get
            {
                StringBuilder name = new StringBuilder(128);
                GetVideoCurrentDeviceName(name);
                return name.ToString();
            }
        }
        public void GetResolution(ref int width, ref int height)
        {
            GetDeviceResolution(ref width, ref height);
        }

        /// <summary>
        /// Needs a controller set first, because it is dereferenced without a check. The native
        /// result is ignored, and the position is requested again so the rotation is reapplied at
        /// the new resolution.
        /// </summary>
        public void SetResolution(int width, int height, bool setWindowSize)
        {
            SetCaptureDeviceResolution(width, height, setWindowSize);
            if (_controller.Session.Connection.Connected)
                _controller.GetPosition();
        }

        public void SetResolution320x240(bool setWindowSize)
        {
            SetCaptureDeviceResolution320x240(setWindowSize);
            if (_controller.Session.Connection.Connected)
                _controller.GetPosition();
        }
        /// <summary>
        /// A successful zoom-factor change triggers a fresh zoom read, so OnCameraZoom pushes the
        /// new zoom to native code.
        /// </summary>
        void _controller_OnCameraZoomFactor(object sender, ClrEventArgsTxn<ITxnClrCameraZoomFactor> e)
        {
            if (e.Success)
            {
                _controller.GetCameraZoom();
            }
        }

        /// <summary>
        /// Only the transaction id returned by EndGroup in InitializeVideoDevice ends the wait, and
        /// other groups are ignored.
        /// </summary>
        void _controller_OnGroupDone(object sender, ClrEventArgs e)
        {
            if (e.TransID == _endGroupID)
            {
                // Initialization complete
                _autoResetEvent.Set();
                if (_controller != null)
                    _controller.OnGroupDone -= new EventHandler<ClrEventArgs>(_controller_OnGroupDone);
            }
        }
        /// <summary>
        /// The ZoomCalc configuration sets the camera model, and model 1 replaces the 180 degree
        /// offset set at start with 0. The Measure configuration loads the sixteen circular
        /// pointing model values using the invariant culture.
        /// </summary>
        private void OnConfiguration(object sender, ClrEventArgsTxn<ITxnClrConfiguration> e)
        {
            if (e.Success)
            {
                _cfgGeneric = e.Txn.ConfigData;

                if ((int)_cfgGeneric.ConfigType == (int)ConfigType.ZoomCalc)
                {

                    // TryParse writes its out value even when it fails, so this -1 lasts only
                    // until the next line.
                    _cameraModel = -1;

                    if (int.TryParse(_cfgGeneric[null, "CameraModel"], out _cameraModel))
                    {
                        if (_cameraModel == 1)
                        {
                            SetRotationOffset(0.0);
                        }
                    }
                }

                // circular pointing model
                if ((int)_cfgGeneric.ConfigType == (int)ConfigType.Measure)
                {
                    System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.InvariantCulture;
                    System.Globalization.NumberStyles styles = System.Globalization.NumberStyles.Number;

                    try
                    {
                        bool cpm;
                        double dx, zdx, thetax, phix, ax, bx, cx;
                        double dy, zdy, thetay, phiy, ay, by, cy;
                        double rotation;
                        bool parsed = false;

                        parsed = bool.TryParse(_cfgGeneric["CirclePointingModel", "Enable"], out cpm);
                        // Because &= does not short-circuit, every TryParse runs and every out
                        // variable is assigned before the native call below uses it.
                        parsed &= double.TryParse(_cfgGeneric["CirclePointingModel", "dDX"], styles, ci, out dx);
                        parsed &= double.TryParse(_cfgGeneric["CirclePointingModel", "dZdX"], styles, ci, out zdx);
                        parsed &= double.TryParse(_cfgGeneric["CirclePointingModel", "dThetaX"], styles, ci, out thetax);
                        parsed &= double.TryParse(_cfgGeneric["CirclePointingModel", "dPhiX"], styles, ci, out phix);
                        parsed &= double.TryParse(_cfgGeneric["CirclePointingModel", "dAX"], styles, ci, out ax);
                        parsed &= double.TryParse(_cfgGeneric["CirclePointingModel", "dBX"], styles, ci, out bx);
                        parsed &= double.TryParse(_cfgGeneric["CirclePointingModel", "dCX"], styles, ci, out cx);
                        parsed &= double.TryParse(_cfgGeneric["CirclePointingModel", "dDY"], styles, ci, out dy);
                        parsed &= double.TryParse(_cfgGeneric["CirclePointingModel", "dZdY"], styles, ci, out zdy);
                        parsed &= double.TryParse(_cfgGeneric["CirclePointingModel", "dThetaY"], styles, ci, out thetay);
                        parsed &= double.TryParse(_cfgGeneric["CirclePointingModel", "dPhiY"], styles, ci, out phiy);
                        parsed &= double.TryParse(_cfgGeneric["CirclePointingModel", "dAY"], styles, ci, out ay);
                        parsed &= double.TryParse(_cfgGeneric["CirclePointingModel", "dBY"], styles, ci, out by);
                        parsed &= double.TryParse(_cfgGeneric["CirclePointingModel", "dCY"], styles, ci, out cy);
                        parsed &= double.TryParse(_cfgGeneric["CirclePointingModel", "dRotation"], styles, ci, out rotation);

                        // The model is sent to native code whenever Enable parses as true.
                        // _cpmEnabled becomes true only when every value also parsed.
                        if (cpm)
                        {
                            SetCircularPointingModel(cpm, dx, zdx, thetax, phix, ax, bx, cx, dy, zdy, thetay, phiy, ay, by, cy, rotation);
                        }

                        _cpmEnabled = parsed ? cpm : false;
                    }
                    catch
                    {
                    }

                    // We only want the configuration once
                    _controller.OnConfiguration -= new EventHandler<ClrEventArgsTxn<ITxnClrConfiguration>>(OnConfiguration);
                }
            }
        }

        /// <summary>
        /// Stores the reported position. A range of exactly zero skips the rotation and crosshair
        /// updates, but the stored values are still replaced.
        /// </summary>
        private void OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
        {
            if (e.Success)
            {
                _currentAz = e.Txn.Az;
                _currentEl = e.Txn.El;
                _currentRg = e.Txn.Range;
                if (_currentRg != 0.0)
                {
                    SetRotation(RadiansToDegrees(_currentAz));

                    if (_cpmEnabled)
                        FindCrosshairCenter(_currentRg, RadiansToDegrees(_currentAz), RadiansToDegrees(_currentEl));

                    Trace.WriteLine(String.Format("Current az: {0} Range: {1} Elevation: {2}", _currentAz, _currentRg, _currentEl));
                }
            }
        }

        private void OnCameraFocus(object sender, ClrEventArgsTxn<ITxnClrCameraFocus> e)
        {
            if (e.Success)
            {
                _cameraFocus = e.Txn.CameraFocus;
            }
        }

        /// <summary>
        /// Sends the new zoom together with the last known focus, which is -1 if no focus report
        /// has arrived yet.
        /// </summary>
        private void OnCameraZoom(object sender, ClrEventArgsTxn<ITxnClrCameraZoom> e)
        {
            if (e.Success)
            {
                _cameraZoom = e.Txn.CameraZoom;
                SetCameraState(_cameraZoom, _cameraFocus);
                if (_cpmEnabled)
                    FindCrosshairCenter(_currentRg, RadiansToDegrees(_currentAz), RadiansToDegrees(_currentEl));
            }
        }

        private double RadiansToDegrees(double radians) { return radians * (180.0 / Math.PI); }
        /// <summary>
        /// 57.29578 is about 180/π, so 1 degree gives 0.017453 rad.
        /// </summary>
        private double DegreesToRadians(double degrees) { return degrees / 57.29578; }

        /// <summary>
        /// Handlers are attached before any request is sent, so the replies grouped between
        /// StartGroup and EndGroup are not missed. The wait returns after five seconds whether or
        /// not the group finished. The method always returns true, and its caller ignores the
        /// result.
        /// </summary>
        private bool InitializeVideoDevice()
        {
            if (_controller != null)
            {
                _controller.OnPosition += new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(OnPosition);
                _controller.OnCameraFocus += new EventHandler<ClrEventArgsTxn<ITxnClrCameraFocus>>(OnCameraFocus);
                _controller.OnCameraZoom += new EventHandler<ClrEventArgsTxn<ITxnClrCameraZoom>>(OnCameraZoom);
                _controller.OnCameraZoomFactor += new EventHandler<ClrEventArgsTxn<ITxnClrCameraZoomFactor>>(_controller_OnCameraZoomFactor);
                _controller.OnGroupDone += new EventHandler<ClrEventArgs>(_controller_OnGroupDone);
                _controller.OnConfiguration += new EventHandler<ClrEventArgsTxn<ITxnClrConfiguration>>(OnConfiguration);

                // The event is cleared before the group starts, so a signal left over from an
                // earlier start cannot end this wait early.
                _autoResetEvent.Reset();
                _controller.StartGroup();
                _controller.GetConfig(ConfigType.ZoomCalc, true);
                _controller.GetConfig(ConfigType.Measure, true);
                _controller.GetPosition();
                _controller.GetCameraFocus();
                _controller.GetCameraZoom();
                _endGroupID = _controller.EndGroup();
                _autoResetEvent.WaitOne(5000, false);
                _isVideoStreaming = true;
            }

            return true;
        }

		/// <summary>
		/// Copies size native pointers, converts each one from an ANSI string, and then frees each
		/// string and the array itself with FreeCoTaskMem. The native side must therefore allocate
		/// them with the COM task allocator, and the pointers cannot be used after this call.
		/// </summary>
		private static string[] IntPtrToStringArray(int size, IntPtr rRoot)
        {
            IntPtr[] arr = new IntPtr[size];            

            Marshal.Copy(rRoot, arr, 0, size);
            string[] ptrArray = new string[size];

            for (int i = 0; i < size; i++)
            {
                ptrArray[i] = Marshal.PtrToStringAnsi(arr[i]);
                Marshal.FreeCoTaskMem(arr[i]);
            }
            Marshal.FreeCoTaskMem(rRoot);

            return ptrArray;
        }
    }
}
