/*
 * Wraps one native video renderer handle and sends every call into a native library, turning its
 * status codes into managed results or exceptions. The first use of the type configures the
 * GStreamer environment and loads the library from the application base directory. The first
 * instance also registers a process-wide log callback that passes native messages to a named
 * logger. A caller creates the renderer for a panel handle, sends panel metrics, starts a
 * pipeline, then calls Tick and SetTransform per frame, and finally calls Stop, DetachSwapChain
 * and Dispose. Each native call except create, destroy and the log hookup returns a uint where 0
 * means success.
 */
using System.Numerics;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using AlbeNex.LR.Common11;

namespace AlbeNex.LR.UI11.Video.Controls;

internal sealed class NativeVideoRenderer : IDisposable
{
    private const string LibraryName = "AlbeNex.LR.UI11.Video.Native.dll";
    private const string NativeLoggerName = "UI11NativeVideo";
    /// <summary>
    /// Tick codes that are not failures; Tick checks for them before ThrowIfFailed, which treats
    /// any nonzero value as an error.
    /// </summary>
    private const uint TickOccluded = 1u;
    private const uint TickNoNewFrame = 2u;
    /// <summary>
    /// Loaded once per process by static initialization, so the library is in the process before
    /// any DllImport call to LibraryName is resolved; a load failure surfaces as a type
    /// initialization error on first use.
    /// </summary>
    private static readonly nint NativeLibraryHandle = LoadNativeLibrary();
    /// <summary>
    /// Held in a static field so the delegate stays reachable while native code may still call it;
    /// a delegate only passed to the call could be garbage-collected.
    /// </summary>
    private static readonly NativeLogCallback NativeLogDelegate = HandleNativeLogMessage;
    private static readonly Lock NativeLoggingSync = new();

    /// <summary>
    /// Read and written only under NativeLoggingSync.
    /// </summary>
    private static bool _nativeLoggingRegistered;

    private readonly nint _panelNativeHandle;
    private readonly nint _rendererHandle;
    private bool _disposed;

    public NativeVideoRenderer(nint panelNativeHandle)
    {
        // Reading the static field makes sure LoadNativeLibrary has run before the first P/Invoke
        // below.
        _ = NativeLibraryHandle;
        EnsureNativeLoggingRegistered();
        _panelNativeHandle = panelNativeHandle;
        _rendererHandle = nm_ui11_video_create();
        // A zero handle means nothing was allocated, so there is nothing to destroy when the
        // constructor throws.
        if (_rendererHandle == nint.Zero)
        {
            throw new InvalidOperationException("Unable to allocate native UI11 video renderer.");
        }
    }

    /// <summary>
    /// Runs initialize and then resize on every metrics update, and both must return 0; the panel
    /// handle given to the constructor is passed to native code here.
    /// </summary>
    public void UpdatePanelMetrics(RenderMetrics metrics)
    {
        ThrowIfDisposed();

        ThrowIfFailed(
            nm_ui11_video_initialize_renderer(
                _rendererHandle,
                _panelNativeHandle,
                metrics.PixelWidth,
                metrics.PixelHeight,
                metrics.ScaleX,
                metrics.ScaleY),
            "Unable to initialize native UI11 video renderer.");

        ThrowIfFailed(
            nm_ui11_video_resize_renderer(
                _rendererHandle,
                metrics.PixelWidth,
                metrics.PixelHeight,
                metrics.ScaleX,
                metrics.ScaleY),
            "Unable to resize native UI11 video renderer.");
    }

    /// <summary>
    /// The pipeline description is marshalled as a UTF-8, null-terminated string.
    /// </summary>
    public void Start(string pipelineDescription, uint videoWidth, uint videoHeight)
    {
        ThrowIfDisposed();
        ThrowIfFailed(
            nm_ui11_video_start_pipeline_utf8(
                _rendererHandle,
                pipelineDescription,
                videoWidth,
                videoHeight),
            "Unable to start native UI11 video pipeline.");
    }
    public void Stop()
    {
        // Unlike the other methods, Stop is a silent no-op after Dispose, so teardown code may
        // call it in either order.
        if (_disposed)
        {
            return;
        }

        ThrowIfFailed(nm_ui11_video_stop_pipeline(_rendererHandle), "Unable to stop native UI11 video pipeline.");
    }

    public void SetTransform(Matrix4x4 transform)
    {
        ThrowIfDisposed();
        ThrowIfFailed(nm_ui11_video_set_transform(_rendererHandle, in transform), "Unable to update native video transform.");
    }

    public TickResult Tick()
    {
        ThrowIfDisposed();

        var result = nm_ui11_video_tick(_rendererHandle);
        // Status 1 maps to Occluded, 2 to NoNewFrame, 0 to Rendered, and any other value throws.
        if (result == TickOccluded)
        {
            return TickResult.Occluded;
        }

        if (result == TickNoNewFrame)
        {
            return TickResult.NoNewFrame;
        }

        ThrowIfFailed(result, "Native UI11 video render tick failed.");
        return TickResult.Rendered;
    }

    public unsafe void CapturePresentedSnapshot(string path)
    {
        ThrowIfDisposed();

        ThrowIfFailed(
            nm_ui11_video_get_presented_frame_size(_rendererHandle, out var width, out var height),
            "Unable to query presented video capture size.");

        // A zero dimension means no frame has been presented yet.
        if (width == 0 || height == 0)
        {
            throw new InvalidOperationException("No presented video frame is available to capture yet.");
        }

        // Four bytes per pixel; a 1920x1080 frame needs 8,294,400 bytes. The checked context
        // throws OverflowException if the uint product or the int cast overflows.
        var bgra = new byte[checked((int)(width * height * 4))];
        // The buffer stays pinned only while the native copy runs, and its length is passed so the
        // native side knows the capacity.
        fixed (byte* destination = bgra)
        {
            ThrowIfFailed(
                nm_ui11_video_copy_presented_frame_bgra(_rendererHandle, (nint)destination, (uint)bgra.Length),
                "Unable to capture the presented video frame.");
        }

        var directory = Path.GetDirectoryName(path);
        if (!string.IsNullOrWhiteSpace(directory))
        {
            Directory.CreateDirectory(directory);
        }

        using var bitmap = new System.Drawing.Bitmap(
            (int)width,
            (int)height,
            System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
        var bounds = new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height);
        var data = bitmap.LockBits(
            bounds,
            System.Drawing.Imaging.ImageLockMode.WriteOnly,
            System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

        try
        {
            // At 32 bits per pixel each row is width*4 bytes, so one contiguous copy fills the
            // locked bits; BGRA byte order matches the little-endian layout of the ARGB format.
            Marshal.Copy(bgra, 0, data.Scan0, bgra.Length);
        }
        finally
        {
            // Unlocking in finally keeps the bitmap usable for Save, or for disposal if the copy
            // throws.
            bitmap.UnlockBits(data);
        }

        bitmap.Save(path, GetImageFormat(path));
    }

    public void Dispose()
    {
        // The flag is set before destroy, so a second Dispose never frees the handle twice; with
        // no finalizer, the native renderer is freed only here.
        if (_disposed)
        {
            return;
        }

        _disposed = true;
        nm_ui11_video_destroy(_rendererHandle);
    }

    public void DetachSwapChain()
    {
        ThrowIfDisposed();
        ThrowIfFailed(
            nm_ui11_video_detach_swap_chain(_rendererHandle),
            "Unable to detach the native video swap chain from SwapChainPanel.");
    }

    private void ThrowIfDisposed()
    {
        if (_disposed)
        {
            throw new ObjectDisposedException(nameof(NativeVideoRenderer));
        }
    }

    /// <summary>
    /// The message joins the operation, the native status text and the code in hex; for example,
    /// result 5 ends with "(0x00000005)".
    /// </summary>
    private void ThrowIfFailed(uint result, string operation)
    {
        if (result == 0)
        {
            return;
        }

        throw new InvalidOperationException($"{operation} {GetStatus()} (0x{result:X8})");
    }

    private unsafe string GetStatus()
    {
        // Two-call pattern: a null buffer of size 0 returns the byte count needed, including the
        // terminator.
        var requiredBytes = nm_ui11_video_copy_status_utf8(_rendererHandle, nint.Zero, 0);
        // Counts of 0 or 1 are treated as no message, since at most a terminator would be copied.
        if (requiredBytes <= 1)
        {
            return "No native status was reported.";
        }

        var buffer = new byte[checked((int)requiredBytes)];
        uint copiedBytes;
        fixed (byte* destination = buffer)
        {
            copiedBytes = nm_ui11_video_copy_status_utf8(_rendererHandle, (nint)destination, (uint)buffer.Length);
        }

        // Removes the terminator and clamps to the buffer; with 12 bytes copied, 11 are decoded,
        // and with 0 copied the Max keeps the count at 0.
        var usedBytes = (int)Math.Max(0L, Math.Min(copiedBytes, (uint)buffer.Length) - 1L);
        return Encoding.UTF8.GetString(buffer, 0, usedBytes);
    }

    private static System.Drawing.Imaging.ImageFormat GetImageFormat(string path)
    {
        // Any other extension, including none, saves as PNG.
        return Path.GetExtension(path).ToLowerInvariant() switch
        {
            ".bmp" => System.Drawing.Imaging.ImageFormat.Bmp,
            ".jpg" or ".jpeg" => System.Drawing.Imaging.ImageFormat.Jpeg,
            _ => System.Drawing.Imaging.ImageFormat.Png,
        };
    }

    private static nint LoadNativeLibrary()
    {
        // Environment setup runs before the load, since the library depends on the GStreamer
        // runtime named in the error below.
        GStreamerEnvironment.Configure();

        var libraryPath = Path.Combine(AppContext.BaseDirectory, LibraryName);
        if (!File.Exists(libraryPath))
        {
            throw new DllNotFoundException($"Native UI11 video DLL not found at '{libraryPath}'.");
        }

        try
        {
            return NativeLibrary.Load(libraryPath);
        }
        catch (Exception exception)
        {
            // Any load failure is wrapped as DllNotFoundException, with the cause kept as the
            // inner exception.
            throw new DllNotFoundException(
                $"Unable to load '{libraryPath}'. Ensure the MSVC GStreamer runtime is available to the process.",
                exception);
        }
    }

    /// <summary>
    /// Cdecl with exact export names; each function takes the handle from nm_ui11_video_create.
    /// </summary>
    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern nint nm_ui11_video_create();

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void nm_ui11_video_set_log_callback(NativeLogCallback callback);

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern void nm_ui11_video_destroy(nint renderer);

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern uint nm_ui11_video_detach_swap_chain(nint renderer);

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern uint nm_ui11_video_initialize_renderer(
        nint renderer,
        nint swapChainPanelNativeHandle,
        uint panelPixelWidth,
        uint panelPixelHeight,
        float compositionScaleX,
        float compositionScaleY);

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern uint nm_ui11_video_resize_renderer(
        nint renderer,
        uint panelPixelWidth,
        uint panelPixelHeight,
        float compositionScaleX,
        float compositionScaleY);

    [DllImport(
        LibraryName,
        CallingConvention = CallingConvention.Cdecl,
        CharSet = CharSet.Ansi,
        ExactSpelling = true)]
    private static extern uint nm_ui11_video_start_pipeline_utf8(
        nint renderer,
        [MarshalAs(UnmanagedType.LPUTF8Str)] string pipelineDescription,
        uint videoWidth,
        uint videoHeight);

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern uint nm_ui11_video_stop_pipeline(nint renderer);

    /// <summary>
    /// The in modifier passes a pointer to the caller's 16-float matrix.
    /// </summary>
    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern uint nm_ui11_video_set_transform(nint renderer, in Matrix4x4 transform);

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern uint nm_ui11_video_tick(nint renderer);

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern uint nm_ui11_video_copy_status_utf8(nint renderer, nint buffer, uint bufferSize);

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern uint nm_ui11_video_get_presented_frame_size(
        nint renderer,
        out uint width,
        out uint height);

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
    private static extern uint nm_ui11_video_copy_presented_frame_bgra(
        nint renderer,
        nint destination,
        uint destinationBytes);

    private static void EnsureNativeLoggingRegistered()
    {
        // The lock makes registration happen once per process even when renderers are created on
        // several threads.
        using var _ = NativeLoggingSync.EnterScope();
        if (_nativeLoggingRegistered)
        {
            return;
        }

        nm_ui11_video_set_log_callback(NativeLogDelegate);
        _nativeLoggingRegistered = true;
    }

    /// <summary>
    /// Native code may call this on any thread; every exception is swallowed so none unwinds into
    /// native frames, and a null message pointer gets fallback text.
    /// </summary>
    private static void HandleNativeLogMessage(int level, nint messageUtf8)
    {
        var message = Marshal.PtrToStringUTF8(messageUtf8) ?? "Native UI11 video emitted an empty log message.";

        try
        {
            var logger = LogManager.GetLogger(NativeLoggerName);
            switch ((NativeLogLevel)level)
            {
                case NativeLogLevel.Debug:
                    logger.Debug(message);
                    break;
                case NativeLogLevel.Info:
                    logger.Info(message);
                    break;
                case NativeLogLevel.Warn:
                    logger.Warn(message);
                    break;
                case NativeLogLevel.Error:
                    logger.Error(message);
                    break;
                case NativeLogLevel.Fatal:
                    logger.Fatal(message);
                    break;
                // Levels outside 0 to 4 are logged as Info.
                default:
                    logger.Info(message);
                    break;
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// The values must match the integer levels the native library sends to the callback.
    /// </summary>
    private enum NativeLogLevel
    {
        Debug = 0,
        Info = 1,
        Warn = 2,
        Error = 3,
        Fatal = 4,
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void NativeLogCallback(int level, nint messageUtf8);
}
