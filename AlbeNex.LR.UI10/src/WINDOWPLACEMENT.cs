/*
 * Sequential layout matching the Win32 WINDOWPLACEMENT structure; Win32 expects length to hold the
 * structure's byte size.
 */
using System;
using System.Runtime.InteropServices;

namespace AlbeNex.LR.UI10
{
    [StructLayout(LayoutKind.Sequential)]
    [Serializable]
    public struct WINDOWPLACEMENT
    {
        public int length;
        public int flags;
        public int showCmd;
        public POINT minPosition;
        public POINT maxPosition;
        public RECT normalPosition;
    }
}
