using System;
using System.Windows.Forms;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Watches the host's video window: a double click on the picture points the beam at the
    /// clicked pixel (VideoAccess.VideoImagePtsToAzElDelta).
    /// </summary>
    internal class MouseListener : NativeWindow
    {
        private const int WM_LBUTTONDBLCLK = 0x0203;

        private VideoAccess _video;

        public void Initialize(IntPtr videoWindowHandle, VideoAccess video)
        {
            CleanUp();
            _video = video;
            if (videoWindowHandle != IntPtr.Zero)
            {
                AssignHandle(videoWindowHandle);
            }
        }

        public void CleanUp()
        {
            if (Handle != IntPtr.Zero)
            {
                ReleaseHandle();
            }
            _video = null;
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_LBUTTONDBLCLK && _video != null && _video.VideoOn)
            {
                long lp = m.LParam.ToInt64();
                int x = (short)(lp & 0xFFFF);
                int y = (short)((lp >> 16) & 0xFFFF);
                _video.VideoImagePtsToAzElDelta(x, y);
            }
            base.WndProc(ref m);
        }
    }
}
