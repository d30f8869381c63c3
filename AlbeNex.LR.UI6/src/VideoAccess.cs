/*
 * Runs a camera stream through a native video library, keeping its rotation, labels, crosshair and
 * pointing model in step with the controller's position and camera state. StartVideoStream starts
 * the native stream and sets the rotation offset. InitializeVideoDevice then subscribes to
 * controller events and sends one grouped batch of configuration, position, focus and zoom
 * requests under the controller lock, waiting up to five seconds for the group to finish. The
 * event handlers cache azimuth, elevation, range, zoom and focus in fields and push them to the
 * native side. VideoImagePtsToAzElDelta reads those cached values to turn a pixel into a jog.
 * StopVideoStream closes the stream and removes the position, camera and preference subscriptions.
 */
namespace AlbeNex.LR.UI6
{
    using AlbeNex.LR.Comm;
    using AlbeNex.LR.Comm6;
    using AlbeNex.LR.Controller;
    using AlbeNex.LR.Core;
    using AlbeNex.LR.UI;
    using AlbeNex.LR.UI6.Properties;
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    internal class VideoAccess : IVideoAccess
    {
        /// <summary>
        /// Seconds to wait for the controller lock. A null lock from AcquireLock means the wait
        /// timed out, and every lock-taking method here treats it that way.
        /// </summary>
        private const double LockTimeoutSeconds = 5.0;

        /// <summary>
        /// Set by StartVideoStream or the Controller setter. SetResolution, SetResolution320x240
        /// and the jog path use it without a null check, so it must be set before those are called.
        /// </summary>
        private IClrControllerInternal _controller;
        /// <summary>
        /// Last successful configuration payload received by OnConfiguration.
        /// </summary>
        private ICfgGeneric _cfgGeneric;
        /// <summary>
        /// True only when the pointing-model configuration parsed completely with Enable true. It
        /// decides whether range replaces focus, whether a pixel turns into a jog, and whether the
        /// crosshair centre is searched.
        /// </summary>
        private bool _cpmEnabled;
        /// <summary>
        /// Gates frame grabs, dialogs, restart and stop. It is set by InitializeVideoDevice and
        /// again by StartVideoStream after a successful start.
        /// </summary>
        private bool _isVideoStreaming;
        /// <summary>
        /// Holds the invertedScanner argument of the last successful start, exposed through
        /// IsInverted.
        /// </summary>
        private bool _isSystemInverted;
        /// <summary>
        /// Position cached from the latest successful OnPosition, in radians for angles. The jog
        /// reads these values, so a jog uses the last reported position.
        /// </summary>
        private double _currentAz;
        private double _currentEl;
        private double _currentRg;
        /// <summary>
        /// Transaction id returned by EndGroup for the startup batch. OnGroupDone compares incoming
        /// ids against it.
        /// </summary>
        private int _endGroupID;
        /// <summary>
        /// Stays -1 until the scanner features or a CTCS2500 configuration report a model. It is 0
        /// when no camera is installed.
        /// </summary>
        private int _cameraModel = -1;
        /// <summary>
        /// Focus and zoom stay -1 until the first successful focus or zoom event arrives.
        /// </summary>
        private double _cameraFocus = -1;
        private double _cameraZoom = -1;
        /// <summary>
        /// Signalled by OnGroupDone when the startup group ends. InitializeVideoDevice resets it
        /// before the group and waits on it afterwards.
        /// </summary>
        private AutoResetEvent _autoResetEvent = new AutoResetEvent(false); // AutoResetEvent to indicate Configuration data available
        /// <summary>
        /// Base offset in degrees for the native rotation. It is 180 by default and 0 for camera
        /// model 1 or a ground-based ZCM2. An inverted system adds 180, so the default inverted
        /// case sends 360 and an inverted ground-based ZCM2 sends 180.
        /// </summary>
        private double _baseRotationOffset = 180.0; 

        public VideoAccess()
        {

        }

        #region VideoAccess

        /// <summary>
        /// Native entry points use stdcall. Parameters marked LPStr are marshalled as ANSI strings.
        /// </summary>
        [DllImport("video.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern void PauseVideo();

        /// <summary>
        /// A positive return counts as a successful start in StartVideoStream.
        /// </summary>
        [DllImport("video.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int StartVideo(IntPtr handle, bool flipHorizontal, bool invertedScanner, [MarshalAs(UnmanagedType.LPStr)] string deviceName);

        [DllImport("video.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern void CloseVideo();

        /// <summary>
        /// A positive return counts as success in RestartVideoStream.
        /// </summary>
        [DllImport("video.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int RestartVideo([MarshalAs(UnmanagedType.LPStr)] string deviceName, bool setWindowSize);

        [DllImport("video.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern void SetRotation(double rotation);

        [DllImport("video.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int SetTextOverlayMCM([MarshalAs(UnmanagedType.LPStr)] string name);

        [DllImport("video.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern void SetRotationOffset(double offSet);

        /// <summary>
        /// The wrappers below return IntPtr.Zero instead of calling these when no stream is
        /// running.
        /// </summary>
        [DllImport("video.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr GetVideoFrame(bool rotated);

        [DllImport("video.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr GetVideoFrameRaw(bool rotated);

        [DllImport("video.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern void ShowVideoConfigDlg();

        [DllImport("video.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		private static extern void ShowPinConfigDlg(Boolean setWindowSize);
		
        /// <summary>
        /// Angles in and out are in degrees. VideoImagePtsToAzElDelta treats a nonzero return as
        /// success and only then reads the deltas.
        /// </summary>
        [DllImport("video.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int ImagePtsToAzElDelta(double imageAz, double imageEl, double zoom, double focus, double goalPixelX, double goalPixelY, ref double deltaAz, ref double deltaEl, Boolean fromCapture);

        [DllImport("video.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int AzElDeltaToImagePts(ref double dX, ref double dY, double az, double el, double azDelta, double elDelta, double zoom, double range, Boolean fromCapture);

        [DllImport("video.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int FindCrosshairCenter(double range, double az, double el);

        [DllImport("video.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern void SetCameraState(double zoom, double focus);

        [DllImport("video.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern void SetCrosshairColor(float r, float g, float b);

        [DllImport("video.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern void SetCircularPointingModel(Boolean enabled, double dx, double zdx, double thetax, double phix, double ax, double bx, double cx, double dy, double zdy, double thetay, double phiy, double ay, double by, double cy, double rotation);

        [DllImport("video.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern void SetCircularPointingModelCoeff(double baseZoom, double phixSlope, double phiySlope);

        /// <summary>
        /// Fills a pointer to an array of string pointers and its count. IntPtrToStringArray then
        /// frees both.
        /// </summary>
        [DllImport("video.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern void GetVideoDeviceNames(ref IntPtr array, ref int size);

        /// <summary>
        /// Writes the device name into the caller's buffer. CurrentVideoDeviceName passes one with
        /// capacity 128.
        /// </summary>
        [DllImport("video.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern void GetVideoCurrentDeviceName([MarshalAs(UnmanagedType.LPStr)] StringBuilder errorCode);

        [DllImport("video.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern void GetDeviceResolution(ref int x, ref int y);

        [DllImport("video.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int SetCaptureDeviceResolution(int x, int y, Boolean setWindowSize);

        /// <summary>
        /// DLL Function to Set the Resolution to 320x240
        /// </summary>
        /// <param name="setWindowSize">If to set default Window Size</param>
        /// <returns></returns>
        [DllImport("video.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int SetCaptureDeviceResolution320x240(Boolean setWindowSize);

        [DllImport("video.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern void SetVideoInvertedLabel(Boolean enable, [MarshalAs(UnmanagedType.LPStr)] string mcmText);

        /// <summary>
        /// Takes ownership of the native array. On return, every element and rRoot itself are freed
        /// with FreeCoTaskMem, so it must run exactly once per array, and only on memory the native
        /// side allocated that way.
        /// </summary>
        private static string[] IntPtrToStringArray(int size, IntPtr rRoot)
        {
            IntPtr[] array = new IntPtr[size];

            // Copies the size element pointers out of the native block before any of them is
            // freed.
            Marshal.Copy(rRoot, array, 0, size);
            string[] stringArray = new string[size];
            for (int i = 0; i < size; i++)
            {
                stringArray[i] = Marshal.PtrToStringAnsi(array[i]);
                // PtrToStringAnsi has already made a managed copy, so the native string can be
                // released right away.
                Marshal.FreeCoTaskMem(array[i]);
            }
            Marshal.FreeCoTaskMem(rRoot);
            return stringArray;
        }

        #endregion

        #region IVideoAccess Members

        /// <summary>
        /// Setting this does not subscribe to any events. Subscriptions are made only by
        /// InitializeVideoDevice during StartVideoStream.
        /// </summary>
        public IClrControllerInternal Controller
        {
            get { return _controller; }
            set { _controller = value; }
        }

        public int CameraModel { get { return _cameraModel; } }
        public double CameraZoom
        {
            get { return _cameraZoom; }
        }
        public double CameraFocus
        {
            get { return _cameraFocus; }
        }

        public bool VideoOn { get { return _isVideoStreaming; } }
        public bool IsInverted { get { return _isSystemInverted; } }

        /// <summary>
        /// Start the video stream.
        /// </summary>
        /// <param name="ui"></param>
        /// <param name="videoWindowHandle"></param>
        /// <param name="flipHorizontal"></param>
        /// <returns></returns>
        public ClrError StartVideoStream(IClrControllerInternal controller, IClrUI ui, IntPtr videoWindowHandle, bool flipHorizontal, bool invertedScanner, string deviceName)
        {
            // The controller is stored before the null check, so passing null also replaces any
            // earlier controller before ErrBadControllerSpecifier is returned.
            _controller = controller;
            if (_controller == null)
            {
                return ClrError.ErrBadControllerSpecifier;
            }

            try
            {
                // The native start gets Prefs.InvertedSystem as its inverted flag. After success
                // the order is: rotation offset, device initialisation (subscriptions and the
                // startup batch), MCM overlay, crosshair colour.
                if (StartVideo(videoWindowHandle, flipHorizontal, _controller.Session.Prefs.InvertedSystem, deviceName) > 0)
                {
                    // For example, with the default base of 180 on an inverted system the native
                    // offset becomes 360.
                    double offset = _controller.Session.Prefs.InvertedSystem ? 180.0 : 0.0;
                    SetRotationOffset(_baseRotationOffset + offset);

                    // InitializeVideoDevice returns false only when the lock cannot be acquired.
                    // In that case the native stream is closed and a lock timeout is reported.
                    if (!InitializeVideoDevice())
                    {
                        CloseVideo();
                        return ClrError.ErrTimeoutOnLock;
                    }

                    // Passing an empty string clears the overlay when the MCM name is not to be
                    // displayed.
                    SetTextOverlayforMCM(_controller.Session.Prefs.DisplayMCMName ? _controller.Session.CurrentMCM : string.Empty);

                    System.Drawing.Color crosshairColor = ClrUI.StrToColor(_controller.Session.Prefs.CrosshairColor);
                    // The native call takes channels from 0 to 1. For example, R=255 gives 1.0 and
                    // G=128 gives about 0.502.
                    SetCrosshairColor(crosshairColor.R/255.0f, crosshairColor.G/255.0f, crosshairColor.B/255.0f);

                    _isSystemInverted = invertedScanner;
                    _isVideoStreaming = true;
                    return ClrError.ErrNone;
                }

                return ClrError.ErrCannotInitializeVideo;
            }
            catch (Exception e)
            {
                // Any exception is shown to the user and reported as ErrCannotInitializeVideo.
                // This includes a DllNotFoundException raised when the native library cannot be
                // loaded.
                MessageBox.Show(string.Format("Video failed to start. Reason: {0}", e.Message));
                return ClrError.ErrCannotInitializeVideo;
            }
        }

        /// <summary>
        /// Stop Processing Video Stream.
        /// </summary>
        public void StopVideoStream()
        {
            // Does nothing when no stream is running, so repeated calls are harmless. The handlers
            // removed here must match those added in InitializeVideoDevice.
            if (_isVideoStreaming)
            {
                CloseVideo();

                _controller.OnPosition -= OnPosition;
                _controller.OnCameraFocus -= OnCameraFocus;
                _controller.OnCameraZoom -= OnCameraZoom;
                _controller.OnCameraZoomFactor -= _controller_OnCameraZoomFactor;
                // OnPreferencesChanged is registered on both preference events, so it is removed
                // from both.
                _controller.Session.Prefs.OnPreferencesInvertedSystenChanged -= OnPreferencesChanged;
                _controller.Session.Prefs.OnPreferencesDisplayMCMChanged -= OnPreferencesChanged;
                _isVideoStreaming = false;
            }
        }

        public bool RestartVideoStream(string deviceName, bool setWindowSize)
        {
            // Without a controller there is no lock manager, so the restart is refused.
            if (_controller == null)
            {
                return false;
            }

            try
            {
                // The lock is held across the native restart and the position request. It is
                // released by the using block even on early return.
                using (ILRLock lck = _controller.LockManager.AcquireLock(TimeSpan.FromSeconds(LockTimeoutSeconds)))
                {
                    if (lck == null)
                    {
                        return false;
                    }

                    // The native restart runs only while streaming. A false return from this
                    // method means a missing controller, a lock timeout or an exception.
                    if (_isVideoStreaming && RestartVideo(deviceName, setWindowSize) > 0)
                    {
                        // Only request position information if connected.
                        if (_controller.Session.Connection.Connected)
                        {
                            // The position reply drives OnPosition, which reapplies the rotation
                            // and, with CPM, the crosshair to the restarted stream.
                            _controller.GetPosition(lck);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(string.Format("Video failed to restart. Reason: {0}", e.Message));
                return false;
            }

            return true;
        }

        public void SetVideoRotation(double currentAzimuth)
        {
            // Positions are in radians and the native side takes degrees. For example, an azimuth
            // of π/2 is sent as 90.
            SetRotation(RadiansToDegrees(currentAzimuth));
        }

        public void SetTextOverlayforMCM(string text)
        {
            SetTextOverlayMCM(text);
        }

        public void SetVideoRotationOffset(double offset)
        {
            // The value goes straight to the native side with no base or inverted term added. A
            // later preference change overwrites it with base plus inverted offset.
            SetRotationOffset(offset);
        }

        public IntPtr GetFrameFromVideo(bool rotated)
        {
            // Callers must check for IntPtr.Zero, which is returned whenever no stream is running.
            if (!_isVideoStreaming)
            {
                return IntPtr.Zero;
            }

            return GetVideoFrame(rotated);
        }

        public IntPtr GetFrameFromVideoRaw(bool rotated)
        {
            if (!_isVideoStreaming)
            {
                return IntPtr.Zero;
            }

            return GetVideoFrameRaw(rotated);
        }

        public void SaveVideoFrameRawToDisk(string location)
        {
        }

        /// <summary>
        /// Display Dialog To Control Settings of the Video Device.
        /// </summary>
        /// <returns></returns>
        public ClrError DisplayVideoConfigDialog()
        {
            // Reports ErrBadControllerSpecifier when no stream is running.
            if (_isVideoStreaming)
            {
                ShowVideoConfigDlg();
                return ClrError.ErrNone;
            }

            return ClrError.ErrBadControllerSpecifier;
        }

        /// <summary>
        /// Displays Dialog To Control Settings of the Video Device.
        /// All devices open as this the Camera device specific dialog.
        /// </summary>
        /// <param name="setWindowSize"></param>
        /// <returns></returns>
		public ClrError DisplayPinConfigDialog(Boolean setWindowSize)
        {
            if (_isVideoStreaming)
            {
                // The dialog runs before the lock is taken. The position is then requested again
                // so OnPosition reapplies rotation to the stream. If the lock times out,
                // ErrTimeoutOnLock is returned even though the dialog was already shown.
                ShowPinConfigDlg(setWindowSize);
                using (ILRLock lck = _controller.LockManager.AcquireLock(TimeSpan.FromSeconds(LockTimeoutSeconds)))
                {
                    if (lck == null)
                    {
                        return ClrError.ErrTimeoutOnLock;
                    }

                    // Only request position information if connected.
                    if (_controller.Session.Connection.Connected)
                    {
                        _controller.GetPosition(lck);
                    }
                }
                return ClrError.ErrNone;
            }

            return ClrError.ErrBadControllerSpecifier;
        }

        public int VideoImagePtsToAzElDelta(double goalPixelX, double goalPixelY)
        {
            #region Circular_Pointing_Model

            // NaN marks deltas the native call has not written. They are read only after a nonzero
            // return.
            double deltaAz = double.NaN;
            double deltaEl = double.NaN;
            double currentFocus = _cameraFocus;
            // With CPM on, the cached range is passed in the focus slot of the native conversion
            // instead of the camera focus.
            if (_cpmEnabled) currentFocus = _currentRg;
            // Cached angles are converted to degrees for the native call. A zero return leaves the
            // position untouched.
            if (ImagePtsToAzElDelta(RadiansToDegrees(_currentAz), RadiansToDegrees(_currentEl), _cameraZoom, currentFocus, goalPixelX, goalPixelY, ref deltaAz, ref deltaEl, false) != 0)
            {
                // Jog should occur only when the Circular Pointing Model is enabled.
                if (_cpmEnabled)
                {
                    // The deltas come back in degrees and are converted to radians so they can be
                    // added to the cached position. For example, 0.5 becomes about 0.00873.
                    double jogAz = DegreesToRadians(deltaAz);
                    double jogEl = DegreesToRadians(deltaEl);

                    // API indicates that azimuth is adjusted the wrong way when below the horizon so correct this..
                    if (_currentEl < -Math.PI / 2)
                    {
                        jogAz = -jogAz;
                    }

                    if (_controller.Session.Prefs.InvertedSystem)
                    {
                        jogAz = -jogAz;
                        jogEl = -jogEl;
                    }

                    using (ILRLock lck = _controller.LockManager.AcquireLock(TimeSpan.FromSeconds(LockTimeoutSeconds)))
                    {
                        if (lck == null)
                        {
                            return 0;
                        }

                        // The range is kept and the target angles are built from the cached
                        // position plus the jog.
                        _controller.SetPosition(_currentRg, _currentAz + jogAz, _currentEl + jogEl, lck);
                    }
                }
            }
            #endregion

            // Returns 0 on every path: after a jog, when nothing is done, and on lock timeout.
            return 0;
        }
        /// <summary>
        /// Convert between image points (uncentered) and az/el deltas. 
        /// If dX and dY are known, compute az and el deltas.
        /// If az and el deltas are known, compute dX and dY.
        /// Provide one or the other, NEVER both.
        /// </summary>
        /// <param name="dX">(out or in) Delta X pixel from video center.</param>
        /// <param name="dY">(out or in) Delta Y pixel from video center.</param>
        /// <param name="az">Azimuth in degrees from Position.</param>
        /// <param name="el">Elevation in degrees from Position.</param>
        /// <param name="azDelta">(out or in) Delta Azimuth in degrees.</param>
        /// <param name="elDelta">(out or in) Delta Elevation in degrees.</param>
        /// <param name="zoom">Camera zoom from LT.</param>
        /// <param name="range">Range from Position.</param>
        /// <returns></returns>
        public int VideoAzElDeltaToImagePts(ref double dX, ref double dY, double az, double el, double azDelta, double elDelta, double zoom, double range, Boolean fromCapture)
        {
            // Passes the values straight through to the native call. Its summary above gives the
            // units and in/out roles.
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

        public string[] VideoDeviceNames
        {
            get
            {
                // When the native call reports a size of zero, the empty array is returned and
                // nothing is freed.
                int size = 0;

                IntPtr array = new IntPtr();

                // Pass null to get the size of the array
                string[] devices = new string[0];
                GetVideoDeviceNames(ref array, ref size);
                if (size > 0)
                {
                    devices = IntPtrToStringArray(size, array);
                }

                return devices;
            }
        }

        public string CurrentVideoDeviceName
        {
            get
            {
                // The buffer is created with a capacity of 128 for the native call to fill.
                StringBuilder sb = new StringBuilder(128);
                GetVideoCurrentDeviceName(sb);
                return sb.ToString();
            }
        }

        public void GetResolution(ref int width, ref int height)
        {
            // Both values are written by the native call through the references.
            GetDeviceResolution(ref width, ref height);
        }

        public void SetResolution(int width, int height, bool setWindowSize)
        {
            int returnCode;
            // The native return code is stored but not checked. Afterwards the position is
            // requested again under the lock so rotation and crosshair follow the new resolution.
            // On lock timeout the method returns quietly.
            returnCode = SetCaptureDeviceResolution(width, height, setWindowSize);
            using (ILRLock lck = _controller.LockManager.AcquireLock(TimeSpan.FromSeconds(LockTimeoutSeconds)))
            {
                if (lck == null)
                {
                    return;
                }

                // Only request position information if connected.
                if (_controller.Session.Connection.Connected)
                {
                    _controller.GetPosition(lck);
                }
            }
        }

        public void SetResolution320x240(bool setWindowSize)
        {
            int returnCode;
            // Follows the same steps as SetResolution, but with the fixed native 320x240 call.
            returnCode = SetCaptureDeviceResolution320x240(setWindowSize);
            using (ILRLock lck = _controller.LockManager.AcquireLock(TimeSpan.FromSeconds(LockTimeoutSeconds)))
            {
                if (lck == null)
                {
                    return;
                }

                // Only request position information if connected.
                if (_controller.Session.Connection.Connected)
                {
                    _controller.GetPosition(lck);
                }
            }
        }

        #endregion

        #region Private methods

        void _controller_OnCameraZoomFactor(object sender, ClrEventArgsTxn<ITxnClrCameraZoomFactor> e)
        {
            // A successful zoom-factor change triggers a zoom read. The reply goes through
            // OnCameraZoom, which updates _cameraZoom and the native camera state. This call
            // passes no lock.
            if (e.Success)
            {
                _controller.GetCameraZoom();
            }

        }

        void _controller_OnGroupDone(object sender, ClrEventArgs e)
        {
            // Only the startup group's end signals the wait; other group ids are ignored. After
            // matching, the handler detaches itself so later groups cannot signal the event.
            if (e.TransID == _endGroupID)
            {
                _autoResetEvent.Set();
                if (_controller != null)
                {
                    _controller.OnGroupDone -= this._controller_OnGroupDone;
                }
            }
        }

        private void OnConfiguration(object sender, ClrEventArgsTxn<ITxnClrConfiguration> e)
        {
            // Failed configuration replies are ignored, and the handler stays subscribed.
            if (e.Success)
            {
                _cfgGeneric = e.Txn.ConfigData;

                // A CTCS2500 configuration supplies the camera model. Model 1 switches the base
                // offset to 0, as a ground-based ZCM2 does in InitializeVideoDevice.
                if (_cfgGeneric.ConfigType == AlbeNex.LR.Core.ConfigType.CTCS2500)
                {
                    _cameraModel = -1;
                    // TryParse writes 0 to its out argument on failure, so an unparsable entry
                    // leaves _cameraModel at 0, not at the -1 set just before.
                    if (Int32.TryParse(_cfgGeneric[null, "CameraModel"], out _cameraModel) && (_cameraModel == 1))
                    {
                        _baseRotationOffset = 0.0;
                        double offset = _controller.Session.Prefs.InvertedSystem ? 180.0 : 0.0;
                        SetRotationOffset(_baseRotationOffset + offset);
                    }
                }

                // Sixteen values are parsed. isSucceeded is the AND of every parse, so one bad
                // entry disables the whole model.
                if (_cfgGeneric.ConfigType == AlbeNex.LR.Core.ConfigType.CirclePointingModelInformation)
                {
                    #region Configure Circle Pointing Model
                    // Invariant culture makes values like 1.5 parse the same on any machine
                    // locale.
                    CultureInfo provider = CultureInfo.InvariantCulture;
                    NumberStyles style = NumberStyles.Number;
                    try
                    {
                        bool cpmEnabled = false; double dx = 0; double zdx = 0; double thetax = 0; double phix = 0; double ax = 0; double bx = 0; double cx = 0;
                        double dy = 0; double zdy = 0; double thetay = 0; double phiy = 0;double ay = 0; double by = 0; double cy = 0; double rotation = 0;
                        Boolean isSucceeded = false;
                        // Boolean.TryParse accepts true or false in any letter case, and fails on
                        // anything else, including 1 or 0.
                        isSucceeded = Boolean.TryParse(_cfgGeneric["CirclePointingModel", "Enable"], out cpmEnabled);
                        string dX = _cfgGeneric["CirclePointingModel", "dDX"]; isSucceeded &= double.TryParse(dX, style, provider, out dx);
                        string dzdX = _cfgGeneric["CirclePointingModel", "dZdX"]; isSucceeded &= double.TryParse(dzdX, style, provider, out zdx);
                        string dthetaX = _cfgGeneric["CirclePointingModel", "dThetaX"]; isSucceeded &= double.TryParse(dthetaX, style, provider, out thetax);
                        string dphix = _cfgGeneric["CirclePointingModel", "dPhiX"]; isSucceeded &= double.TryParse(dphix, style, provider, out phix);
                        string dax = _cfgGeneric["CirclePointingModel", "dAX"]; isSucceeded &= double.TryParse(dax, style, provider, out ax);
                        string dbx = _cfgGeneric["CirclePointingModel", "dBX"]; isSucceeded &= double.TryParse(dbx, style, provider, out bx);
                        string dcx = _cfgGeneric["CirclePointingModel", "dCX"]; isSucceeded &= double.TryParse(dcx, style, provider, out cx);
                        string dY = _cfgGeneric["CirclePointingModel", "dDY"]; isSucceeded &= double.TryParse(dY, style, provider, out dy);
                        string dzdY = _cfgGeneric["CirclePointingModel", "dZdY"]; isSucceeded &= double.TryParse(dzdY, style, provider, out zdy);
                        string dthetaY = _cfgGeneric["CirclePointingModel", "dThetaY"]; isSucceeded &= double.TryParse(dthetaY, style, provider, out thetay);
                        string dphiY = _cfgGeneric["CirclePointingModel", "dPhiY"]; isSucceeded &= double.TryParse(dphiY, style, provider, out phiy);
                        string day = _cfgGeneric["CirclePointingModel", "dAY"]; isSucceeded &= double.TryParse(day, style, provider, out ay);
                        string dby = _cfgGeneric["CirclePointingModel", "dBY"]; isSucceeded &= double.TryParse(dby, style, provider, out by);
                        string dcy = _cfgGeneric["CirclePointingModel", "dCY"]; isSucceeded &= double.TryParse(dcy, style, provider, out cy);
                        string drot = _cfgGeneric["CirclePointingModel", "dRotation"]; isSucceeded &= double.TryParse(drot, style, provider, out rotation);

                        // The model reaches the native side only when it is enabled and every
                        // value parsed. On bools, & evaluates both sides and gives the same result
                        // as &&.
                        if (cpmEnabled & isSucceeded)
                        {
                            SetCircularPointingModel(cpmEnabled, dx, zdx, thetax, phix, ax, bx, cx, dy, zdy, thetay, phiy, ay, by, cy, rotation);
                        }
                        // For example, Enable true with dPhiX set to abc makes isSucceeded false.
                        // _cpmEnabled then becomes false and no model is sent.
                        _cpmEnabled = isSucceeded ? cpmEnabled : false;

                        //set the correct zoom factor for a model using the z axis in zoom calculations
                        if (_controller.Session.FirmwareVersion.Major >= 8)
                        {
                            double baseZoom = 0; double phixSlope = 0; double phiySlope = 0; 
                            string zoom = _cfgGeneric["CirclePointingModelCoeff", "dBaseZoom"]; isSucceeded &= double.TryParse(zoom, style, provider, out baseZoom);
                            string pxslope = _cfgGeneric["CirclePointingModelCoeff", "dPhiXSlope"]; isSucceeded &= double.TryParse(pxslope, style, provider, out phixSlope);
                            string pyslope = _cfgGeneric["CirclePointingModelCoeff", "dPhiYSlope"]; isSucceeded &= double.TryParse(pyslope, style, provider, out phiySlope);
                            if (cpmEnabled & isSucceeded)
                            {
                                SetCircularPointingModelCoeff(baseZoom, phixSlope, phiySlope);
                            }
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                    #endregion
                    // The handler detaches only after a pointing-model configuration. A CTCS2500
                    // reply alone leaves it subscribed for the pointing-model reply that follows.
                    _controller.OnConfiguration -= OnConfiguration;
                }
            }
        }

        private void OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
        {
            // Failed transactions leave the cached position unchanged.
            if (e.Success)
            {
                _currentAz = e.Txn.Az;
                _currentEl = e.Txn.El;
                _currentRg = e.Txn.Range;

                // With a range of 0 the angles are still cached, but rotation and crosshair are
                // left as they were.
                if (_currentRg != 0)
                {
                    // Configure video rotation.

                    SetRotation(RadiansToDegrees(_currentAz));

                    // For Circular Pointing Model, only enable world crosshair when CPM is turned on.
                    if (_cpmEnabled)
                    {
                        // The crosshair search takes range plus angles in degrees.
                        FindCrosshairCenter(_currentRg, RadiansToDegrees(_currentAz), RadiansToDegrees(_currentEl));
                    }
                    // The traced angles are the raw values in radians.
                    Trace.WriteLine(string.Format("Current az: {0} Range: {1} Elevation: {2}", _currentAz, _currentRg, _currentEl));
                }
            }
        }

        private void OnCameraFocus(object sender, ClrEventArgsTxn<ITxnClrCameraFocus> e)
        {
            if (e.Success)
            {
                // Focus is only cached here. It reaches the native side with the next zoom event.
                _cameraFocus = e.Txn.CameraFocus;
            }
        }

        private void OnCameraZoom(object sender, ClrEventArgsTxn<ITxnClrCameraZoom> e)
        {
            if (e.Success)
            {
                _cameraZoom = e.Txn.CameraZoom;
                // Zoom and the cached focus are pushed together. Focus is still -1 if no focus
                // reply has arrived yet.
                SetCameraState(_cameraZoom, _cameraFocus);

                // For Circular Pointing Model, only enable world crosshair when CPM is turned on.
                if (_cpmEnabled)
                {
                    FindCrosshairCenter(_currentRg, RadiansToDegrees(_currentAz), RadiansToDegrees(_currentEl));
                }
            }
        }

        private double RadiansToDegrees(double radians)
        {
            // Multiplies by 180/π. For example, π gives 180.
            return radians * (180.0f / System.Math.PI);
        }

        private double DegreesToRadians(double degrees)
        {
            // Divides by 180/π. For example, 90 gives about 1.5708.
            return degrees / (180.0f / (float)System.Math.PI);
        }

        private bool InitializeVideoDevice()
        {
            // StartVideoStream has already rejected a null controller, so this branch always runs
            // when called from there.
            if (_controller != null)
            {
                using (ILRLock lck = _controller.LockManager.AcquireLock(TimeSpan.FromSeconds(LockTimeoutSeconds)))
                {
                    if (lck == null)
                    {
                        // Lock timeout is the only path that returns false.
                        MessageBox.Show(Resources.UnableToAcquireLock, Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }

                    // Handlers are attached before the group is sent, so the replies to the
                    // batched requests are caught.
                    _controller.OnPosition += OnPosition;
                    _controller.OnCameraFocus += OnCameraFocus;
                    _controller.OnCameraZoom += OnCameraZoom;
                    _controller.OnCameraZoomFactor += _controller_OnCameraZoomFactor;
                    _controller.OnGroupDone += _controller_OnGroupDone;
                    _controller.OnConfiguration += OnConfiguration;
                    _controller.Session.Prefs.OnPreferencesInvertedSystenChanged += OnPreferencesChanged;
                    _controller.Session.Prefs.OnPreferencesDisplayMCMChanged += OnPreferencesChanged;

                    // Resetting first keeps an earlier signal from ending the wait below.
                    _autoResetEvent.Reset();
                    // Requests between StartGroup and EndGroup form one group. EndGroup's id
                    // identifies it in OnGroupDone.
                    _controller.StartGroup(lck);

                    // This access will bypass the firmware call to get the scanner information.
                    ISessionMV300 session = _controller.Session as ISessionMV300;
                    // MV300 sessions with scanner features read the camera model locally. Every
                    // other case requests a CTCS2500 configuration, which OnConfiguration handles.
                    if ((session != null) && (session.ScannerFeatures != null))
                    {
                        // This is where the Camera Model information is found
                        var scannerInfo = new ScannerInfo(session.ScannerFeatures);

                        // Check and configure camera model based on the values in the firmware.

                        if (scannerInfo.IsCameraModelAvailable && scannerInfo.IsCameraLocationAvailable)
                        {
                            _cameraModel = -1;
                            // sanity check, set to 0 if never read
                            AlbeNex.LR.Core.CameraModel cameraModel = scannerInfo.CameraModel;
                            // NoCameraInstalled maps to 0, and any other model to its enum value.
                            _cameraModel = (cameraModel != AlbeNex.LR.Core.CameraModel.NoCameraInstalled) ? (int)cameraModel : 0;

                            // A ground-based ZCM2 uses a base offset of 0. The inverted system
                            // still adds 180 on top.
                            if (cameraModel == AlbeNex.LR.Core.CameraModel.ZCM2 && scannerInfo.CameraLocation == CameraLocation.GroundBased)
                            {
                                _baseRotationOffset = 0.0;
                                double offset = _controller.Session.Prefs.InvertedSystem ? 180.0 : 0.0;
                                SetRotationOffset(_baseRotationOffset + offset);
                            }
                        }
                        else
                        {
                            _controller.GetConfig(ConfigType.CTCS2500, true, lck);
                        }
                    }
                    else
                    {
                        _controller.GetConfig(ConfigType.CTCS2500, true, lck);
                    }
                    // The pointing-model configuration is requested on every start, whatever the
                    // camera source.
                    _controller.GetConfig(ConfigType.CirclePointingModelInformation, true, lck);

                    _controller.GetPosition(lck);
                    _controller.GetCameraFocus(lck);

                    // The zoom reply also pushes zoom and focus to the native side through
                    // OnCameraZoom.
                    _controller.GetCameraZoom(lck);

                    _endGroupID = _controller.EndGroup(lck);

                    // Blocks the calling thread for up to five seconds while still holding the
                    // lock. The wait result is not checked, so startup goes on either way, and
                    // late replies are applied when their events fire.
                    _autoResetEvent.WaitOne((int)TimeSpan.FromSeconds(5).TotalMilliseconds, false); // Wait for Configuration, CPM Status, Position.

                    _isVideoStreaming = true;
                }
            }

            return true;
        }

        /// <summary>
        /// Handle preferences changing that affect rotation.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPreferencesChanged(object sender, EventArgs e)
        {
            // Configure video rotation.
            double offset = _controller.Session.Prefs.InvertedSystem ? 180.0 : 0.0;
            // The offset is rebuilt from the base, so it reflects any switch made by camera model
            // detection.
            SetRotationOffset(_baseRotationOffset + offset);

            // Set or clear the inverted label and mcm label in video.
            string mcmToText = _controller.Session.Prefs.DisplayMCMName ? _controller.Session.CurrentMCM : string.Empty;
            // Sets the inverted label and the MCM text together. An empty text is sent when the
            // MCM name is not to be displayed.
            SetVideoInvertedLabel(_controller.Session.Prefs.InvertedSystem, mcmToText);

            // A fresh position makes OnPosition reapply rotation under the new offset. Unlike the
            // other position requests here, this call passes no lock.
            _controller.GetPosition();
        }

        #endregion

    }
}
