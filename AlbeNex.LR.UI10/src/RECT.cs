using System.Runtime.InteropServices;

namespace AlbeNex.LR.UI10
{
    /// <summary>
    /// Win32 RECT as used in WINDOWPLACEMENT, in the native Left, Top, Right, Bottom field order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [System.Serializable]
    public struct RECT
    {
        public int Left;

        public int Top;

        public int Right;

        public int Bottom;
    }
}
