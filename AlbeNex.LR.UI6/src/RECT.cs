/*
 * Holds four integer rectangle edges, kept in declared order for native interop marshaling.
 */
using System.Runtime.InteropServices;

namespace AlbeNex.LR.UI6
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct RECT
    {
        public int Left;

        public int Top;

        public int Right;

        public int Bottom;
    }
}
