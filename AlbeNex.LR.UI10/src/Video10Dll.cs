/*
 * Declares the managed entry points into the native video library AlbeNex.LR.Video10.dll. These
 * cover surface size, alpha, adapter and rendering; starting and stopping server streams and
 * reading their statistics; azimuth, rotation and zoom inputs; raw frame capture and segment
 * saving; and a real-to-complex FFT. Native code reports back through two Cdecl callbacks, one for
 * info messages and one for azimuth. Imports without an explicit calling convention use the
 * platform default, while the FFT functions declare Cdecl.
 */
using GalaSoft.MvvmLight.Ioc;
using AlbeNex.LR.Core;
using AlbeNex.LR.UI;
using System;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Windows;

namespace AlbeNex.LR.UI10
{
    internal static class Video10Dll
    {
        /// <summary>
        /// These codes arrive as a 32-bit integer in the info callback; 1 to 6 are defined.
        /// </summary>
        public enum InfoType
        {
            Error = 1,
            Status = 2,
            Log = 3,
            Stopped = 4,
            Debug = 5,
            FrameArrived = 6,
        }

        /// <summary>
        /// Any delegate passed to native code must stay referenced from managed code for as long as
        /// the library may call it, or the garbage collector can reclaim it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void InfoCallbackDelegate([MarshalAs(UnmanagedType.I4)]InfoType infoType, [MarshalAs(UnmanagedType.LPStr)]string msg, [MarshalAs(UnmanagedType.U8)] UInt64 timestamp);

        [DllImport("AlbeNex.LR.Video10.dll")]
        public static extern Int32 GetBackBufferNoRef(out IntPtr pSurface);

        [DllImport("AlbeNex.LR.Video10.dll")]
        public static extern Int32 SetSize(UInt32 width, UInt32 height);

        [DllImport("AlbeNex.LR.Video10.dll")]
        public static extern Int32 SetAlpha(bool useAlpha);

        [DllImport("AlbeNex.LR.Video10.dll")]
        public static extern Int32 SetNumDesiredSamples(UInt32 numSamples);

        /// <summary>
        /// Two 32-bit integers in sequential layout. The constructor truncates each double toward
        /// zero, so 12.7 becomes 12 and -3.9 becomes -3.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int x;
            public int y;
            public POINT(Point p)
            {
                this.x = (Int32)p.X;
                this.y = (Int32)p.Y;
            }
        }

        [DllImport("AlbeNex.LR.Video10.dll")]
        public static extern Int32 SetAdapter(POINT screenSpacePoint); // Point.X and Point.Y are doubles! That requires marshalling.

        [DllImport("AlbeNex.LR.Video10.dll")]
        public static extern Int32 Render();

        [DllImport("AlbeNex.LR.Video10.dll")]
        public static extern void DestroyD3D();

        [DllImport("AlbeNex.LR.Video10.dll")]
        public static extern Int32 SetCallbackFunc ([MarshalAs(UnmanagedType.FunctionPtr)] InfoCallbackDelegate func);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void AzimuthCallbackDelegate([MarshalAs(UnmanagedType.R8)] double az);

        [DllImport("AlbeNex.LR.Video10.dll")]
        public static extern int SetAzCallbackFunc([MarshalAs(UnmanagedType.FunctionPtr)] AzimuthCallbackDelegate func);

        [DllImport("AlbeNex.LR.Video10.dll")]
        public static extern Int32 StartServerStream([MarshalAs(UnmanagedType.LPStr)] string streamName, [MarshalAs(UnmanagedType.LPStr)] string uri);

        [DllImport("AlbeNex.LR.Video10.dll")]
        public static extern Int32 StopServerStream([MarshalAs(UnmanagedType.LPStr)] string streamName);

        [DllImport("AlbeNex.LR.Video10.dll")]
        public static extern void SetCurrentAzimuth(double az);

        [DllImport("AlbeNex.LR.Video10.dll")]
        public static extern void SetRotationOffset(double ro);

        [DllImport("AlbeNex.LR.Video10.dll")]
        public static extern void SetCurrentZoomFactor(double z);

        [DllImport("AlbeNex.LR.Video10.dll")]
        public static extern void DestroyClient();

        [DllImport("AlbeNex.LR.Video10.dll")]
        public static extern double GetStreamStat([MarshalAs(UnmanagedType.LPStr)] string streamName, [MarshalAs(UnmanagedType.LPStr)] string statName);

        /// <summary>
        /// The caller supplies a buffer of at least size bytes. The native BOOL result is
        /// marshalled as a 4-byte value.
        /// </summary>
        [DllImport("AlbeNex.LR.Video10.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetVideoFrameRaw([MarshalAs(UnmanagedType.SysUInt)] IntPtr buffer, uint size);

        /// <summary>
        /// The duration is given in milliseconds.
        /// </summary>
        [DllImport("AlbeNex.LR.Video10.dll")]
        public static extern void SaveVideoSegmentRawToDisk([MarshalAs(UnmanagedType.LPStr)] string location, int durationMs);

        /// <summary>
        /// AllocFFTR returns a plan handle for a transform of size sz. Pass it to FFTR and release
        /// it with FreeFFTR when done.
        /// </summary>
        [DllImport("AlbeNex.LR.Video10.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.SysInt)]
        public static extern IntPtr AllocFFTR([MarshalAs(UnmanagedType.I4)]int sz);

        [DllImport("AlbeNex.LR.Video10.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreeFFTR(IntPtr plan);

        /// <summary>
        /// time is only copied in, while freq is marked In and Out so the results written by the
        /// native side come back into the Complex array, whose elements are pairs of doubles.
        /// </summary>
        [DllImport("AlbeNex.LR.Video10.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FFTR(IntPtr plan, [In] double[] time, [In][Out] Complex[] freq);

        /// <summary>
        /// A pair of single-precision floats, so half the size of System.Numerics.Complex.
        /// </summary>
        public struct ComplexFloat
        {
            public float Real;
            public float Imag;
            public ComplexFloat(float real, float imag) { Real = real; Imag = imag; }
        }
    }
}
