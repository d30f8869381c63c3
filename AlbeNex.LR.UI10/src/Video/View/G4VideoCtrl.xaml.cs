/*
 * Shows a video stream rendered by the native Video10Dll library inside a WPF D3DImage, and passes
 * the user's mouse and menu actions to the view model. The constructor first registers the native
 * info and azimuth callbacks and sets up the renderer. It then hooks CompositionTarget.Rendering
 * and starts two dispatcher timers; if the native setup throws, none of these are hooked and
 * StartStream later refuses to run. On each WPF render pass the native back buffer is copied into
 * d3dimg and a sliding-window frame-rate estimate is updated. The size timer pushes the image size
 * to the native side and moves StreamStatus between Streaming and StreamingNoData, based on how
 * old the frame timestamp written by the info callback is. Every view-model access goes through
 * reflection by property name, so renaming a view-model member quietly turns the matching gesture
 * into a no-op.
 */
namespace AlbeNex.LR.UI10.Video.View
{
    using AlbeNex.LR.Common;
    using AlbeNex.LR.Core;
    using System;
    using System.Diagnostics;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Interaction logic for G4VideoCtrl.xaml
    /// </summary>
    public partial class G4VideoCtrl : UserControl, IVideoServices
    {
        /// <summary>
        /// Assigned first in the constructor because the constructor's catch block logs through
        /// InfoCallback, which needs this logger.
        /// </summary>
        private ILog _log;
        /// <summary>
        /// Set to true the first time the size timer sees a fresh frame and never set back to false
        /// in this class. From then on the size timer treats the stream as Streaming whatever the
        /// frame age.
        /// </summary>
        private bool _videostarted;
        /// <summary>
        /// When true, every render pass presents the back buffer even if the front buffer is
        /// unavailable, and SetBackBuffer is called with its software-fallback flag set.
        /// </summary>
        private bool _softwareFallbackMode;
        /// <summary>
        /// Runs at Render priority every 200 ms; it resizes the native surface and updates the
        /// streaming status and overlay.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _sizeTimer;
        /// <summary>
        /// Every 500 ms it reports the image's screen position to the native side.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _adapterTimer;

        public G4VideoCtrl()
        {
            _log = LogManager.GetLogger();
            _videostarted = false;
            // The software-rendering registry flag defaults to false when the value is absent.
            _softwareFallbackMode = LRRegistry.GetRegValueBool("D3dSoftwareRendering", false);

            InitializeComponent();

            try
            {
                // Only the most recently constructed control receives azimuth updates from the
                // static callback. The weak reference lets a discarded control be collected even
                // though a static field points at it.
                s_ActiveCtrlInstance = new WeakReference<G4VideoCtrl>(this);

                // managed delegates to avoid EE crash
                _infoCallback = new Video10Dll.InfoCallbackDelegate(InfoCallback);
                _azimuthCallback = new Video10Dll.AzimuthCallbackDelegate(AzimuthUpdateCallback);
                // Both handlers may be called off the UI thread, so the code that touches UI
                // marshals through the Dispatcher.
                Video10Dll.SetCallbackFunc(_infoCallback);
                Video10Dll.SetAzCallbackFunc(_azimuthCallback);

                // Initial surface size used until the size timer measures the real image and calls
                // SetSize with it.
                HRESULT.Check(Video10Dll.SetSize(512, 512));
                HRESULT.Check(Video10Dll.SetAlpha(false));
                HRESULT.Check(Video10Dll.SetNumDesiredSamples(4));
            }
            catch (Exception e)
            {

                // This is logged as an Error info. Because the type is not Stopped, InfoCallback
                // makes no UI change here.
                InfoCallback(Video10Dll.InfoType.Error, "Error setting up Direct3D: " + e.Message, 0);
                e.Dismiss("Dismissing Exception", LogLevel.Warn);
                //Shut down Video Control from receiving any frames
                _successfulInitialization = false;
                // Returning early leaves _adapterTimer and _sizeTimer null and the rendering hook
                // unregistered; OnUnloaded is written to cope with that.
                return;
            }

            // Registered only after the native setup succeeded, so CompositionTarget_Rendering
            // never calls into an unconfigured renderer.
            System.Windows.Media.CompositionTarget.Rendering += new System.EventHandler(CompositionTarget_Rendering);

            _adapterTimer = new System.Windows.Threading.DispatcherTimer();

            _adapterTimer.Tick += new System.EventHandler(AdapterTimer_Tick);

            _adapterTimer.Interval = new TimeSpan(0, 0, 0, 0, 500); // 500ms
            _adapterTimer.Start();

            _sizeTimer = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Render);

            _sizeTimer.Tick += new System.EventHandler(SizeTimer_Tick);

            _sizeTimer.Interval = new TimeSpan(0, 0, 0, 0, 200); // 200ms (must be greater than Update frequency in Server.cpp)
            _sizeTimer.Start();

            // The field initializer already holds true, so in practice only the catch path above
            // changes this flag, by setting it to false.
            _successfulInitialization = true;
            // Besides filling StreamStats, this seeds the crosshair's SysResolution from the
            // stream width before any stream has started.
            UpdateStatsString();
        }
        #region Crosshair stuff

        /// <summary>
        /// Checked by StartStream; it is false only after the native setup in the constructor
        /// threw.
        /// </summary>
        private bool _successfulInitialization = true;
        /// <summary>
        /// Guards _lastFrameTimestamp. It is written by InfoCallback, possibly on a native thread,
        /// and read by the size timer on the UI thread.
        /// </summary>
        private object _lockFrameTimestamp = new object();

        ~G4VideoCtrl()
        {
        }

        /// <summary>
        /// These delegates are held in fields so they stay reachable while native code keeps their
        /// function pointers; if the garbage collector reclaimed them, the native callbacks would
        /// point at freed code.
        /// </summary>
        private Video10Dll.InfoCallbackDelegate _infoCallback;
        private Video10Dll.AzimuthCallbackDelegate _azimuthCallback;

        private static WeakReference<G4VideoCtrl> s_ActiveCtrlInstance = null;

        /// <summary>
        /// Fixed tooltip texts describing the double-click gestures handled by
        /// FocusButton_MouseDown, CurrentPosition_MouseDown and MCMText_MouseDown.
        /// </summary>
        public string AutoFocusButtonTips
        {
            get
            {
                return "L-DblClick: Autofocus (F8)";
            }
        }

        public string BeamPositionToolTips
        {
            get
            {
                return "L-DblClick: Beam Position";
            }
        }

        public string MCMTextToolTips
        {
            get
            {
                return "L-DblClick: MCM Database";
            }
        }

        /// <summary>
        /// True only in the Streaming state, not in StreamingNoData. Frame capture and segment
        /// saving therefore do nothing until the size timer has seen a recent frame.
        /// </summary>
        public bool IsStreaming
        {
            get
            {
                return StreamStatus == G4VideoStreamStatus.Streaming;
            }
        }

        // The path of the video source, e.g. an RTSP address
        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(string), typeof(G4VideoCtrl), new PropertyMetadata(""));

        // A name that uniquely identifies this stream
        public string StreamIdentifier
        {
            get { return (string)GetValue(StreamIdentifierProperty); }
            set { SetValue(StreamIdentifierProperty, value); }
        }

        /// <summary>
        /// StartStream and StopStream act only when their argument equals this value, so several
        /// controls can receive the same call and only the matching one responds.
        /// </summary>
        public static readonly DependencyProperty StreamIdentifierProperty =
            DependencyProperty.Register("StreamIdentifier", typeof(string), typeof(G4VideoCtrl), new PropertyMetadata("stream0"));

        /// <summary>
        /// Transitions: StartStream sets StreamingNoData, the size timer switches between Streaming
        /// and StreamingNoData, and StopStream or a Stopped info sets NotStreaming.
        /// </summary>
        internal G4VideoStreamStatus StreamStatus
        {
            get
            {
                return (G4VideoStreamStatus)GetValue(StreamStatusProperty);
            }

            private set
            {
                SetValue(StreamStatusProperty, value);
            }
        }

        public static readonly DependencyProperty StreamStatusProperty =
            DependencyProperty.Register("StreamStatus", typeof(G4VideoStreamStatus), typeof(G4VideoCtrl), new PropertyMetadata(G4VideoStreamStatus.NotStreaming));


        public void StartStream(string streamIdentifier, string streamSource = null)     // synchronous call to start the server stream
        {
            if (StreamIdentifier == streamIdentifier)
            {
                try
                {
                    // StreamingNoData also counts as already started, so a second call while
                    // waiting for the first frame does nothing.
                    if (StreamStatus != G4VideoStreamStatus.NotStreaming)
                    {
                        // already streaming, so return
                        return;
                    }

                    if (_successfulInitialization == false)
                    {
                        InfoCallback(Video10Dll.InfoType.Error, "Cannot start stream: Direct3D did not properly initialize", 0);
                        return;
                    }

                    // With the default null argument, Source becomes null and that null is what
                    // StartServerStream receives.
                    Source = streamSource;     // this needs to be the LR decor stream address

                    // Only an exact S_OK moves the state to StreamingNoData. Any other HRESULT
                    // leaves the state at NotStreaming and reports no message.
                    if (Video10Dll.StartServerStream(StreamIdentifier, Source) == HRESULT.S_OK)   // if S_OK -> set the streaming status to streaming
                    {
                        StreamStatus = G4VideoStreamStatus.StreamingNoData;
                        ResetStreamStats();
                    }
                }
                catch (Exception ex)
                {
                    // Pushes the text to the view model's LastErrorMessage property, if it has
                    // one.
                    LastError = "Unable to start video streaming: " + ex.Message;
                }
            }
        }
        public void StopStream(string streamIdentifier, string streamSource = null)
        {
            // Does nothing when the identifier differs or when nothing is streaming, so stopping
            // twice calls StopServerStream only once.
            if ((StreamIdentifier == streamIdentifier) && (StreamStatus != G4VideoStreamStatus.NotStreaming))
            {
                Video10Dll.StopServerStream(StreamIdentifier);
                StreamStatus = G4VideoStreamStatus.NotStreaming;
                // Clears the frame-rate window, so a later StartStream does not measure the pause
                // as one long frame interval.
                ResetFramesPerSecond();
                UpdateStatsString();
            }
        }
        /// <summary>
        /// These three setters pass their values unchanged to the native renderer and make no
        /// UI-thread check.
        /// </summary>
        public void SetCurrentAzimuth(double az)
        {
            Video10Dll.SetCurrentAzimuth(az);
        }

        public void SetRotationOffset(double ro)
        {
            Video10Dll.SetRotationOffset(ro);
        }
        public void SetCurrentZoomFactor(double z)
        {
            Video10Dll.SetCurrentZoomFactor(z);
        }

        /// <summary>
        /// Writes the azimuth into the DataContext's CurrentAzimuth property through reflection.
        /// When called off the UI thread it queues the write with BeginInvoke, so the native caller
        /// does not wait for it.
        /// </summary>
        private void OnAzimuthUpdate(double azimuth)
        {
            Action<double> uiUpdate = (az) =>
            {
                if (DataContext != null)
                {
                    PropertyInfo ppi = DataContext.GetType().GetProperty("CurrentAzimuth");
                    if (ppi != null)
                    {
                        // Checks that the property type is exactly double before invoking its
                        // setter with the boxed value.
                        if (typeof(double).IsAssignableFrom(ppi.PropertyType))
                        {
                            ppi.SetMethod.Invoke(DataContext, new object[] { az });
                        }
                    }
                }
            };
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(uiUpdate, azimuth);
            }
            else
            {
                uiUpdate(azimuth);
            }
        }

        // This is a static callback from the DLL that affects ALL instances of G4VideoCtrl
        // Call OnAzimuthUpdate on the most recently active instance
        private static void AzimuthUpdateCallback(double azimuth)
        {
            G4VideoCtrl ctrlInstance;
            // If that control has already been collected, the update is dropped.
            if ((s_ActiveCtrlInstance != null) && s_ActiveCtrlInstance.TryGetTarget(out ctrlInstance))
            {
                ctrlInstance.OnAzimuthUpdate(azimuth);
            }
        }

        /// <summary>
        /// Returns the crosshair scale for a measured distance; it returns 1 when SysResolution or
        /// rg + tb is not positive. In effect scale = 5 * tb / (2 * R * tan(rpp * sysRes / 2)). For
        /// example, rpp = 0.001, sysRes = 1000, rg = 900 and tb = 100 give R = 1000, aMov = 1, a ≈
        /// 1092.6, pR ≈ 91.5, defAmov = 200 and scale ≈ 0.458.
        /// </summary>
        public double GetTBCrosshairScale(double rpp, double rg, double tb)
        {
            double scale = 1;

            // rg = ruling glass to the measured point (R), inverted sensing, ruling
            // glass is measured to the middle of the sensor head
            // tb = the distance from ruling glass surface to the tip (dimension T)
            // TB distances invariant to axial translations along
            // the instrument axis.

            double phi = rpp; // rad

            double R = rg + tb;
            double T = tb;

            // _crosshairCtrl stores system resolution as half the ruling spacing
            // But we need it as half the major period
            // Full resolution (major period) = _crosshairCtrl.SysResolution * sqrt(2)

            double sysRes = _crosshairCtrl.SysResolution;

            // Avoid divide by zero
            if (sysRes > 0 && R > 0)
            {
                // Angular movement per pixel in radians
                double aMov = phi * sysRes;

                // Angular size of crosshair in radians
                double a = 2 * R * Math.Tan(aMov / 2);

                // TB measurement distance in pixels
                double pR = (T / a) * sysRes;

                // Default crosshair size; 0.2 is technically radius, so double it for diameter
                double defAmov = 0.2 * sysRes;

                // sysRes cancels out of this ratio everywhere except inside a, so the result
                // depends on it only through the tangent.
                scale = pR / defAmov;
            }

            return scale;
        }

        /// <summary>
        /// The WPF color is copied channel by channel, alpha included, into a WinForms ColorDialog
        /// and back again. On cancel the ref argument is left unchanged and the method returns
        /// false.
        /// </summary>
        public bool ShowColorDialog(string title, ref Color selectedColor)
        {
            System.Windows.Forms.ColorDialog dlg = new System.Windows.Forms.ColorDialog();
            dlg.Color = System.Drawing.Color.FromArgb(selectedColor.A, selectedColor.R, selectedColor.G, selectedColor.B);
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                System.Drawing.Color dlgColor = dlg.Color;
                selectedColor = Color.FromArgb(dlgColor.A, dlgColor.R, dlgColor.G, dlgColor.B);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Write-only; it does nothing when there is no DataContext, or when the context has no
        /// LastErrorMessage property or that property has no public setter.
        /// </summary>
        private string LastError
        {
            set
            {
                if (DataContext != null)
                {
                    PropertyInfo ppi = DataContext.GetType().GetProperty("LastErrorMessage");
                    if (ppi != null)
                    {
                        if (ppi.GetSetMethod() != null)
                        {
                            ppi.GetSetMethod().Invoke(DataContext, new object[] { value });
                        }
                    }
                }
            }
        }

        private void AdapterTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // PointToScreen throws while the image is not connected to a presentation source;
                // the empty catch below turns those ticks into no-ops.
                HRESULT.Check(Video10Dll.SetAdapter(new Video10Dll.POINT(_image.PointToScreen(new System.Windows.Point(0, 0)))));
            }
            catch (Exception)
            {
            }
        }

        private void SizeTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Casting truncates the fractional DIP size, for example 640.7 becomes 640.
                // SetSize runs only for a non-zero size that differs from d3dimg's, so a collapsed
                // image never shrinks the surface to zero.
                uint w = (uint)_image.ActualWidth;
                uint h = (uint)_image.ActualHeight;
                if ((w > 0) && (h > 0))
                {
                    if ((w != (uint)d3dimg.Width) || (h != (uint)d3dimg.Height))
                    {
                        HRESULT.Check(Video10Dll.SetSize(w, h));
                    }
                }

                // Hide the "establishing connection" overlay when the first frame arrives
                if (StreamStatus != G4VideoStreamStatus.NotStreaming)
                {
                    // Before the first frame arrives, _lastFrameTimestamp is 0, so
                    // TimeSinceLastFrame equals the whole Unix time in milliseconds and the
                    // overlay stays visible. For example, a frame 300 ms ago gives Streaming,
                    // while 800 ms with no earlier start gives StreamingNoData.
                    if ((TimeSinceLastFrame < 500) || _videostarted)
                    {
                        StreamStatus = G4VideoStreamStatus.Streaming;
                        _establishingConnectionOverlay.Visibility = System.Windows.Visibility.Hidden;
                        if (!_videostarted)
                        {
                            _videostarted = true;
                        }
                    }
                    else
                    {
                        StreamStatus = G4VideoStreamStatus.StreamingNoData;
                        _establishingConnectionOverlay.Visibility = System.Windows.Visibility.Visible;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Write-only; InfoCallback writes the value under the lock that TimeSinceLastFrame also
        /// takes.
        /// </summary>
        private ulong LastFrameTimeStamp
        {
            set
            {
                lock (_lockFrameTimestamp)
                {
                    _lastFrameTimestamp = value;
                }
            }
        }

        private ulong TimeSinceLastFrame
        {
            get
            {
                lock (_lockFrameTimestamp)
                {
                    DateTimeOffset offset = DateTimeOffset.UtcNow;
                    // Subtracts the stored timestamp from the current wall-clock Unix
                    // milliseconds. The native frame timestamp must therefore use the same epoch
                    // and clock.
                    return ((ulong)offset.ToUnixTimeMilliseconds() - _lastFrameTimestamp);
                }
            }
        }

        /// <summary>
        /// Logs each info type at its own level and records frame arrival times. For Stopped it
        /// also moves the control to NotStreaming and reports the text as LastError.
        /// </summary>
        private void InfoCallback(Video10Dll.InfoType infoType, string info, ulong timestampMs)
        {
            switch (infoType)
            {
                case Video10Dll.InfoType.Stopped:
                    // A null info still produces "(Stopped) ", because string concatenation treats
                    // null as empty.
                    _log.InfoFormat("(Stopped) " + info);
                    break;

                case Video10Dll.InfoType.Status:
                    _log.InfoFormat(info ?? "");
                    break;

                case Video10Dll.InfoType.Error:
                    _log.ErrorFormat(info ?? "");
                    break;

                case Video10Dll.InfoType.Debug:
                    _log.DebugFormat(info ?? "");
                    break;

                case Video10Dll.InfoType.FrameArrived:
                    // Only stores the timestamp, with no UI work, so the per-frame callback stays
                    // cheap; the size timer reads it later.
                    LastFrameTimeStamp = timestampMs;
                    break;
            }


            Action<Video10Dll.InfoType, string> uiUpdate = (infTyp, inf) =>
            {
                // reset the video streaming status flag, provide error message
                this.StreamStatus = G4VideoStreamStatus.NotStreaming;
                // The stop reason, which can be null, is passed on to the view model's
                // LastErrorMessage.
                this.LastError = inf;
            };

            // sign that the stream was stopped by an event rather than by user initiated button click
            if (infoType == Video10Dll.InfoType.Stopped)
            {
                if (!this.Dispatcher.CheckAccess())
                {
                    // BeginInvoke is asynchronous, so the callback returns before StreamStatus
                    // changes.
                    this.Dispatcher.BeginInvoke(uiUpdate, infoType, info);
                }
                else
                {
                    uiUpdate(infoType, info);
                }
            }
        }

        private void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            // CompositionTarget.Rendering always supplies RenderingEventArgs; RenderingTime
            // identifies the WPF frame being composed.
            RenderingEventArgs re = (RenderingEventArgs)e;

            // Rendering can fire more than once for the same frame, so matching RenderingTime
            // values skip repeat work. Software fallback bypasses both this check and the
            // front-buffer check.
            if (_softwareFallbackMode || (d3dimg.IsFrontBufferAvailable && _lastRender != re.RenderingTime))
            {
                IntPtr backbuffer = IntPtr.Zero;

                HRESULT.Check(Video10Dll.GetBackBufferNoRef(out backbuffer));

                // A zero pointer means there is nothing to present. Even then
                // UpdateFramesPerSecond still runs, so the rate counts render passes rather than
                // presented frames.
                if (backbuffer != IntPtr.Zero)
                {
                    // Lock, SetBackBuffer, Render, AddDirtyRect and Unlock must stay in this
                    // order; D3DImage only accepts SetBackBuffer and dirty rects while it is
                    // locked. A failed Render is logged, its pass adds no dirty rect, and the
                    // image is unlocked either way.
                    d3dimg.Lock();
                    try
                    {
                        d3dimg.SetBackBuffer(D3DResourceType.IDirect3DSurface9, backbuffer, _softwareFallbackMode);

                        HRESULT.Check(Video10Dll.Render());

                        d3dimg.AddDirtyRect(new Int32Rect(0, 0, d3dimg.PixelWidth, d3dimg.PixelHeight));
                    }
                    catch (Exception ex)
                    {
                        ex.Dismiss("Error rendering video frame", LogLevel.Warn);
                    }
                    finally
                    {
                        d3dimg.Unlock();
                    }

                    // Recorded whether Render succeeded or failed, so that a failed frame is not
                    // retried within the same composition pass.
                    _lastRender = re.RenderingTime;
                }

                UpdateFramesPerSecond();
            }
        }

        /// <summary>
        /// Public read, private write; UpdateFramesPerSecond and ResetFramesPerSecond are the only
        /// writers.
        /// </summary>
        public double RenderingFramesPerSecond
        {
            get
            {
                return (double)GetValue(RenderingFramesPerSecondProperty);
            }

            private set
            {
                SetValue(RenderingFramesPerSecondProperty, value);
            }
        }

        public static readonly DependencyProperty RenderingFramesPerSecondProperty =
            DependencyProperty.Register("RenderingFramesPerSecond", typeof(double), typeof(G4VideoCtrl), new PropertyMetadata(0.0));

        /// <summary>
        /// Ring buffer of the last 30 intervals, in milliseconds, between render passes.
        /// </summary>
        private int[] _ticks = new int[FPS_WINDOW_SIZE];

        private const int FPS_WINDOW_SIZE = 30;

        /// <summary>
        /// The displayed rate is recomputed every 10 intervals rather than on every pass.
        /// </summary>
        private const uint FPS_UPDATE_FREQ = 10;

        /// <summary>
        /// -1 means no previous pass has been seen since the last reset, so the first pass records
        /// a tick but no interval.
        /// </summary>
        private int _tickLast = -1;

        private int _tickIndex = 0;

        /// <summary>
        /// Kept equal to the sum of all entries in _ticks by subtracting the old slot value before
        /// it is overwritten.
        /// </summary>
        private int _tickSum = 0;

        /// <summary>
        /// Counts intervals since the last reset; it sets the divisor until the window has filled.
        /// </summary>
        private uint _totalFrameCount = 0;

        private TimeSpan _lastRender;

        /// <summary>
        /// Unix milliseconds of the latest FrameArrived info, or 0 before any frame arrives.
        /// </summary>
        private ulong _lastFrameTimestamp;

        // Based on http://stackoverflow.com/a/10690388
        private void UpdateFramesPerSecond()
        {
            // Masking off the sign bit keeps the value non-negative after Environment.TickCount
            // wraps, so it never collides with the -1 sentinel.
            int tick = Environment.TickCount & Int32.MaxValue;
            if (_tickLast >= 0)
            {
                int tickDiff = tick - _tickLast;
                _tickSum -= _ticks[_tickIndex];
                _tickSum += tickDiff;
                _ticks[_tickIndex] = tickDiff;
                if (++_tickIndex == FPS_WINDOW_SIZE)
                    _tickIndex = 0;
                _totalFrameCount++;

                if ((_totalFrameCount % FPS_UPDATE_FREQ == 0) && (_totalFrameCount > 0))
                {
                    // Min() divides by the number of filled slots, because unused slots are still
                    // zero. For example, 10 intervals of 16 ms give 10 / 160 * 1000 = 62.5 fps; a
                    // full window of 30 intervals totalling 500 ms gives 60 fps.
                    double fps = (double)Math.Min(_totalFrameCount, FPS_WINDOW_SIZE) / (double)_tickSum * 1000.0;
                    RenderingFramesPerSecond = fps;
                    UpdateStatsString();
                }
            }
            _tickLast = tick;
        }

        private void ResetFramesPerSecond()
        {
            _tickIndex = 0;
            _tickSum = 0;
            _totalFrameCount = 0;
            // Replacing the array as well as zeroing the sum stops stale intervals from being
            // subtracted later, which would push _tickSum out of step.
            _ticks = new int[FPS_WINDOW_SIZE];
            _tickLast = -1;
            RenderingFramesPerSecond = 0.0;
        }

        private void ResetStreamStats()
        {
            ResetFramesPerSecond();
            UpdateStatsString();
        }

        /// <summary>
        /// Multi-line text built by UpdateStatsString; its setter is public, so outside code can
        /// overwrite it until the next refresh.
        /// </summary>
        public string StreamStats
        {
            get
            {
                return (string)GetValue(StreamStatsProperty);
            }

            set
            {
                SetValue(StreamStatsProperty, value);
            }
        }

        #region StreamStatsFields

        public static readonly DependencyProperty StreamStatsProperty =
            DependencyProperty.Register("StreamStats", typeof(string), typeof(G4VideoCtrl), new PropertyMetadata(""));

        #endregion

        #region StreamStats

        /// <summary>
        /// Queries the native stream statistics by name. It runs from the constructor, from
        /// StopStream, from ResetStreamStats and on every 10th render pass.
        /// </summary>
        private void UpdateStatsString()
        {
            double streamWidth = Video10Dll.GetStreamStat(StreamIdentifier, "stream_width");
            double streamHeight = Video10Dll.GetStreamStat(StreamIdentifier, "stream_height");
            // SysResolution is the stream width divided by √2. For example, a width of 1024 gives
            // about 724.08.
            _crosshairCtrl.SysResolution = streamWidth / Math.Sqrt(2.0);
            // The rendering size is the image's truncated DIP size, not the stream's resolution.
            // The n0 format adds thousands separators to the byte rate.
            StreamStats = string.Format("Rendering: {0}x{1} {2:F2} fps\nStreaming: {3}x{4} {5:F2} fps\nReceiving: {6:n0} Bytes/Sec",
                            (uint)_image.ActualWidth,
                            (uint)_image.ActualHeight,
                            RenderingFramesPerSecond,
                            streamWidth,
                            streamHeight,
                            Video10Dll.GetStreamStat(StreamIdentifier, "fps"),
                            Video10Dll.GetStreamStat(StreamIdentifier, "bps"));
        }


        #endregion
        #endregion
        #region UI

        private bool _unloaded = false;
        /// <summary>
        /// Unloaded can fire again when the control is re-parented, so the _unloaded flag makes
        /// teardown happen only once. Nothing here re-hooks the control after that.
        /// </summary>
        public void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (!_unloaded)
            {
                // A freshly created EventHandler removes the earlier subscription because delegate
                // equality compares both the target and the method.
                System.Windows.Media.CompositionTarget.Rendering -= new System.EventHandler(CompositionTarget_Rendering);
                // The timers are null if the constructor failed.
                _adapterTimer?.Stop();
                _sizeTimer?.Stop();
                Video10Dll.DestroyClient();
                Video10Dll.DestroyD3D();
                _unloaded = true;
            }
        }

        /// <summary>
        /// Shared between the first and second MouseDown of a double click, so the second click can
        /// cancel the delayed single-click action.
        /// </summary>
        private bool _isSingleClick;

        /// <summary>
        /// A single left click waits half the system double-click time, then sends the
        /// crosshair-relative offset to PointLRToScreenLocationCommand; a double click clears
        /// _isSingleClick and runs ZoomViaDblClickCommand instead. A second click that arrives
        /// after the half delay but within the double-click time runs both actions.
        /// </summary>
        private async void _image_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1 && e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                _isSingleClick = true;
                // save mouse location
                System.Windows.Point pt = e.GetPosition(_image);
                await Task.Delay(System.Windows.Forms.SystemInformation.DoubleClickTime / 2);
                if (_isSingleClick)
                {
                    //Confirm the image is not 0
                    //Now get the offset of the cursor normalized
                    double clickX = (_image.ActualWidth != 0) ? pt.X / _image.ActualWidth : 0;
                    double clickY = (_image.ActualHeight != 0) ? pt.Y / _image.ActualHeight : 0;

                    //Now get the differences
                    double diffX = clickX - _crosshairCtrl.NormalizedCrosshairCenter.X;
                    double diffY = clickY - _crosshairCtrl.NormalizedCrosshairCenter.Y;

                    //We have the offset for the clicked point.  Now multiply it by the SysResolution
                    //and translate to Screen position and command the move
                    diffX *= _crosshairCtrl.SysResolution;
                    diffY *= _crosshairCtrl.SysResolution;

                    // Looked up after the delay, so it uses whatever DataContext is current at
                    // that moment.
                    ICommand cmd = FindCommandNamed("PointLRToScreenLocationCommand");
                    Point p = new Point(diffX, diffY);
                    if ((cmd != null))
                    {
                        if (cmd.CanExecute(p))
                        {
                            cmd.Execute(p);
                        }
                    }
                }
            }
            else if (e.ClickCount >= 2 && e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                _isSingleClick = false;

                ICommand cmd = FindCommandNamed("ZoomViaDblClickCommand");
                if ((cmd != null))
                {
                    if (cmd.CanExecute(null))
                    {
                        cmd.Execute(null);
                    }
                }
            }
        }


        /// <summary>
        /// Returns null when there is no DataContext, when the property is missing, or when its
        /// type is not an ICommand; every caller treats null as "do nothing".
        /// </summary>
        private ICommand FindCommandNamed(string name)
        {
            ICommand result = null;
            if (DataContext != null)
            {
                PropertyInfo ppi = DataContext.GetType().GetProperty(name);
                if (ppi != null)
                {
                    if (typeof(ICommand).IsAssignableFrom(ppi.PropertyType))
                    {
                        result = ppi.GetMethod.Invoke(DataContext, null) as ICommand;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Hands this control, as IVideoServices, to a writable VideoServices property on each new
        /// non-null DataContext. The previous context keeps its reference.
        /// </summary>
        private void _this_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                PropertyInfo ppi = e.NewValue.GetType().GetProperty("VideoServices");
                if (ppi != null)
                {
                    if (ppi.GetSetMethod() != null)
                    {
                        ppi.GetSetMethod().Invoke(e.NewValue, new object[] { this });
                    }
                }
            }
        }

        /// <summary>
        /// Passes the raw wheel Delta, normally ±120 per notch, both to CanExecute and to Execute.
        /// </summary>
        private void _image_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            Trace.WriteLine(string.Format("MouseWheel.Delta={0}", e.Delta));

            ICommand cmd = FindCommandNamed("ZoomViaMouseWheelCommand");
            if ((cmd != null))
            {
                if (cmd.CanExecute(e.Delta))
                {
                    cmd.Execute(e.Delta);
                }
            }
        }

        private void OnSizeChange(object sender, SizeChangedEventArgs e)
        {
            // Keeps the crosshair placed correctly after the control is resized.
            _crosshairCtrl.SetCrossHairLocation();
        }

        #region Main context menu

        /// <summary>
        /// Shows the two raw-save menu items only when the DataContext's IsUserLevelService is true
        /// and collapses them when it is false. If that property is missing or is not a bool, their
        /// visibility stays as it was.
        /// </summary>
        private void OnContextMenu(object sender, ContextMenuEventArgs e)
        {
            Action uiUpdate = () =>
            {
                if (DataContext != null)
                {
                    PropertyInfo ppi = DataContext.GetType().GetProperty("IsUserLevelService");
                    if (ppi != null)
                    {
                        if (typeof(bool).IsAssignableFrom(ppi.PropertyType))
                        {
                            // The type check above ensures the value is a bool, so this unbox
                            // cannot fail.
                            bool isUserLevelService = (bool)ppi.GetValue(DataContext);
                            if (isUserLevelService)
                            {
                                _saveFrmRawMenuItem.Visibility = System.Windows.Visibility.Visible;
                                _saveRawVidMenuItem.Visibility = System.Windows.Visibility.Visible;
                            }
                            else
                            {
                                _saveFrmRawMenuItem.Visibility = System.Windows.Visibility.Collapsed;
                                _saveRawVidMenuItem.Visibility = System.Windows.Visibility.Collapsed;
                            }
                        }
                    }
                }
            };

            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(uiUpdate);
            }
            else
            {
                uiUpdate();
            }
        }

        /// <summary>
        /// Picks the image format from the file extension, ignoring case. Any other extension,
        /// including ".jpeg", ".bmp" or none at all, saves as BMP. Returns false when nothing is
        /// streaming or when an exception occurs.
        /// </summary>
        public bool SaveVideoFrameRawToDisk(string location)
        {
            try
            {
                System.Drawing.Bitmap bmp = GetVideoFrameRaw();
                if (bmp != null)
                {
                    ImageFormat format = ImageFormat.Bmp;
                    switch (Path.GetExtension(location)?.ToLower())
                    {
                        case ".png":
                            format = ImageFormat.Png;
                            break;

                        case ".jpg":
                            format = ImageFormat.Jpeg;
                            break;

                        case ".tif":
                        case ".tiff":
                            format = ImageFormat.Tiff;
                            break;
                    }

                    bmp.Save(location, format);
                }

                return (bmp != null);
            }
            catch (Exception e)
            {
                e.Dismiss("Error getting raw video frame", LogLevel.Warn);
            }

            return false;
        }

        /// <summary>
        /// Saves a segment of the video to a specified location.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <param name="durationMs">The segment duration in milliseconds.</param>
        public void SaveVideoSegmentRawToDisk(string location, int durationMs)
        {
            if (IsStreaming)
            {
                Video10Dll.SaveVideoSegmentRawToDisk(location, durationMs);
            }
        }

        /// <summary>
        /// Captures the whole control as displayed, overlays and crosshair included, rather than
        /// the raw stream. Off the UI thread it uses Dispatcher.Invoke, which blocks the caller
        /// until the capture finishes.
        /// </summary>
        public System.Drawing.Bitmap GetVideoFrame()
        {
            var newBitmap = new Func<System.Drawing.Bitmap>(() =>
            {
                try
                {
                    if (IsStreaming)
                    {
                        // At 96 DPI one pixel maps to one DIP, so the capture size follows
                        // ActualWidth and ActualHeight, not the device's pixel count.
                        var rtb = new RenderTargetBitmap((int)ActualWidth, (int)ActualHeight, 96.0, 96.0, PixelFormats.Pbgra32);
                        rtb.Render(this);
                        PngBitmapEncoder pngImage = new PngBitmapEncoder();
                        pngImage.Frames.Add(BitmapFrame.Create(rtb));
                        MemoryStream memoryStream = new MemoryStream();
                        pngImage.Save(memoryStream);
                        // Image.FromStream needs its stream for the image's lifetime; copying into
                        // a new Bitmap gives an image that no longer depends on the stream.
                        return new System.Drawing.Bitmap(System.Drawing.Image.FromStream(memoryStream));
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e.Message);
                }
                return null;
            });

            System.Drawing.Bitmap bitmap = null;
            if (!this.Dispatcher.CheckAccess())
            {
                bitmap = this.Dispatcher.Invoke(newBitmap);
            }
            else
            {
                bitmap = newBitmap();
            }
            return bitmap;
        }

        /// <summary>
        /// Returns the frame at stream resolution, as supplied by the native library without the
        /// WPF overlays, or null when not streaming, when the native call fails, or when an
        /// exception occurs.
        /// </summary>
        public System.Drawing.Bitmap GetVideoFrameRaw()
        {
            var newBitmap = new Func<System.Drawing.Bitmap>(() =>
            {
                try
                {
                    if (IsStreaming)
                    {
                        uint width = (uint)Video10Dll.GetStreamStat(StreamIdentifier, "stream_width");
                        uint height = (uint)Video10Dll.GetStreamStat(StreamIdentifier, "stream_height");

                        // One int per pixel. For example, 640×480 needs 307,200 ints, about 1.2
                        // MB.
                        var pixels = new int[width * height];

                        // Pinning keeps the GC from moving the array while native code writes to
                        // its address; the handle is freed in finally even if the call throws.
                        var pinnedArray = GCHandle.Alloc(pixels, GCHandleType.Pinned);
                        bool ok;
                        try
                        {
                            // The buffer size is passed as an element count, not a byte count.
                            ok = Video10Dll.GetVideoFrameRaw(pinnedArray.AddrOfPinnedObject(), (uint)pixels.Length);
                        }
                        finally
                        {
                            pinnedArray.Free();
                        }

                        if (ok)
                        {
                            // new Bitmap(w, h) defaults to 32bpp ARGB, so each int becomes one
                            // pixel. A zero dimension makes this constructor throw, and the catch
                            // then returns null.
                            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap((int)width, (int)height);
                            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height);
                            BitmapData bmpData = bitmap.LockBits(rect, ImageLockMode.WriteOnly, bitmap.PixelFormat);
                            Marshal.Copy(pixels, 0, bmpData.Scan0, (int)(width * height));
                            bitmap.UnlockBits(bmpData);

                            return bitmap;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                catch (Exception e)
                {
                    e.Dismiss("Error getting raw video frame", LogLevel.Warn);
                }
                return null;
            });

            System.Drawing.Bitmap frame = null;
            if (!this.Dispatcher.CheckAccess())
            {
                frame = this.Dispatcher.Invoke(newBitmap);
            }
            else
            {
                frame = newBitmap();
            }
            return frame;
        }

        #endregion
        #region Main Video Channel

        #region Mouse Channels and Events

        /// <summary>
        /// Lets IVideoServices callers reach this control's dispatcher, so they can marshal their
        /// work onto the UI thread.
        /// </summary>
        System.Windows.Threading.Dispatcher IVideoServices.Dispatcher
        {
            get
            {
                return this.Dispatcher;
            }
        }

        /// <summary>
        /// Only a double click does anything here, by running ShowBeamPositionDialogCommand; the
        /// single-click branch only waits.
        /// </summary>
        private async void CurrentPosition_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            //Single Left Mouse Click
            if (e.ClickCount == 1 && e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                //Wait for the double click
                await Task.Delay(System.Windows.Forms.SystemInformation.DoubleClickTime / 2);
                //Single Click not supported so do nothing
            }
            //Double Left Mouse Click
            else if (e.ClickCount >= 2 && e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                ICommand cmd = FindCommandNamed("ShowBeamPositionDialogCommand");
                if ((cmd != null))
                {
                    if (cmd.CanExecute(null))
                    {
                        cmd.Execute(null);
                    }
                }
            }
        }



        /// <summary>
        /// Double click runs ShowMCMDatabaseDialogCommand; a single click only waits.
        /// </summary>
        private async void MCMText_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            //Single Left Mouse Click
            if (e.ClickCount == 1 && e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                await Task.Delay(System.Windows.Forms.SystemInformation.DoubleClickTime / 2);
                //Do Nothing for Single Click at this time
            }
            //Double Left Mouse Click
            else if (e.ClickCount >= 2 && e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                ICommand cmd = FindCommandNamed("ShowMCMDatabaseDialogCommand");
                if ((cmd != null))
                {
                    if (cmd.CanExecute(null))
                    {
                        cmd.Execute(null);
                    }
                }
            }

        }

        /// <summary>
        /// Double click runs RunAutoFocusCommand; a single click only waits.
        /// </summary>
        private async void FocusButton_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            //Single Left Mouse Click
            if (e.ClickCount == 1 && e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                //This code cannot execute with one click
                await Task.Delay(System.Windows.Forms.SystemInformation.DoubleClickTime / 2);
                //Single Click not supported so do nothing
            }
            //Double Left Mouse Click
            else if (e.ClickCount >= 2 && e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                ICommand cmd = FindCommandNamed("RunAutoFocusCommand");
                if ((cmd != null))
                {
                    if (cmd.CanExecute(null))
                    {
                        cmd.Execute(null);
                    }
                }
            }

        }

        #endregion
        #region Environment

        /// <summary>
        /// The first row opens the linearization dialog. Every other index, including -1 when
        /// nothing is selected, opens the environment dialog.
        /// </summary>
        private void listView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (_listView.SelectedIndex == 0)
            {
                ICommand cmd = FindCommandNamed("ShowLinearizationDialogCommand");
                if (cmd != null)
                {
                    if (cmd.CanExecute(null))
                    {
                        cmd.Execute(null);
                    }
                }
            }
            else
            {
                ICommand cmd = FindCommandNamed("ShowEnvironmentDialogCommand");
                if (cmd != null)
                {
                    if (cmd.CanExecute(null))
                    {
                        cmd.Execute(null);
                    }
                }
            }
        }

        /// <summary>
        /// Walks up the visual tree from the element under the pointer to its ListViewItem. It then
        /// writes that item's index into the DataContext's EnvValsItemIdx, provided that property
        /// is an int.
        /// </summary>
        private void listView_MouseMove(object sender, MouseEventArgs e)
        {
            HitTestResult hitResult = VisualTreeHelper.HitTest(_listView, Mouse.GetPosition(_listView));
            DependencyObject depObj = hitResult.VisualHit;
            while (depObj != null)
            {
                if (depObj is ListViewItem)
                    break;
                depObj = VisualTreeHelper.GetParent(depObj);
            }

            if (depObj == null) return;

            // depObj is the item type of ( ListViewItem )
            int n = _listView.Items.IndexOf(((ListViewItem)depObj).DataContext);
            PropertyInfo ppi = DataContext.GetType().GetProperty("EnvValsItemIdx");
            if (ppi != null)
            {
                if (typeof(int).IsAssignableFrom(ppi.PropertyType))
                {
                    ppi.SetMethod.Invoke(DataContext, new object[] { n });
                }
            }
        }

        #endregion

        #endregion

        // The _tbEnvVal_ValueChanged handler is used for the text boxes that contain
        // the environment variables (temp, humid, press), as well as the text boxes hosting
        // the ambient light source data and its scaling components. Highlights text box background
        // red when tag element does not have a valid source of information.
        private void _tbEnvVal_ValueChanged(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            // Only TextBlock senders are handled; any other sender returns without changes.
            TextBlock tb = sender as TextBlock;
            if (tb == null)
            {
                return;
            }

            // limit is the upper bound; limit2 is the lower bound, and double.MaxValue there means
            // no lower bound.
            double limit = double.MinValue;
            double limit2 = double.MaxValue;

            // default background
            var red = System.Windows.Media.Brushes.Red;
            var clear = System.Windows.Media.Brushes.Transparent;

            // if N/A found, highlight background
            if (tb.Text.ToLower().Contains("n/a"))
            {
                tb.Background = red;
                return;
            }

            // internal data tags
            // 0 = all ambient light source value/scale text boxes

            if ((int)tb.Tag == 0)
            {
                limit = 80.0;
                // In-range ambient light values are shown green instead of transparent.
                clear = System.Windows.Media.Brushes.Green;
            }
            else if ((EnvironmentValueType)tb.Tag == EnvironmentValueType.Temperature)
            {
                // take into account user temperature units - default Celsius
                limit = DisplayFormat.TheInstance.TemperatureUnitsToUserUnits(40.0);
                limit2 = DisplayFormat.TheInstance.TemperatureUnitsToUserUnits(5.0);
            }
            else if ((EnvironmentValueType)tb.Tag == EnvironmentValueType.Humidity)
            {
                // Humidity has only an upper bound; low readings are never flagged.
                limit = 95.0;
            }

            // Takes only the leading number, for example 23.5 from "23.5 °C". Text with a leading
            // space, a plus sign or a bare ".5" does not match, and the background stays as it
            // was.
            System.Text.RegularExpressions.MatchCollection mc = Regex.Matches(tb.Text, @"^-?\d+(\.\d+)?");
            if (mc == null || mc.Count == 0)
            {
                return;
            }

            double value = 0;
            if (!double.TryParse(mc[0].Value, out value))
            {
                return;
            }

            // For example, humidity 96.2 exceeds 95 and turns red. A temperature of 3 in Celsius
            // units is below 5 and also turns red, while 20 stays transparent.
            if ((value > limit) || ((limit2 != double.MaxValue) && (value < limit2)))
            {
                tb.Background = red;
            }
            else
            {
                tb.Background = clear;
            }
        }
        #endregion
    }
}
