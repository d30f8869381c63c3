using System.Runtime.InteropServices;

namespace AlbeNex.LR.UI10
{
    /// <summary>
    /// Win32 POINT as used in WINDOWPLACEMENT: x, y in screen pixels.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [System.Serializable]
    public struct POINT
    {
        public int x;

        public int y;
    }
}
