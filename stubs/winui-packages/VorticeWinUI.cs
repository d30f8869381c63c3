// Stand-in for Vortice.WinUI's ISwapChainPanelNative wrapper (the Vortice.WinUI package is not on the
// registry this project builds from): holds the COM pointer of a SwapChainPanel's native interface and
// releases it on Dispose.
using System.Runtime.InteropServices;

namespace Vortice.WinUI
{
    /// <summary>Microsoft.UI.Xaml.Media.Dxinterop ISwapChainPanelNative.</summary>
    [Guid("63aad0b8-7c24-40ff-85a8-640d944cc325")]
    public sealed class ISwapChainPanelNative : IDisposable
    {
        public ISwapChainPanelNative(IntPtr nativePointer)
        {
            NativePointer = nativePointer;
        }

        public IntPtr NativePointer { get; private set; }

        public void Dispose()
        {
            if (NativePointer != IntPtr.Zero)
            {
                Marshal.Release(NativePointer);
                NativePointer = IntPtr.Zero;
            }
        }
    }
}
