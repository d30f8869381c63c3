using System;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// The video of the LR's camera as ClrUI drives it (VideoAccess over the native video library).
    /// </summary>
    internal interface IVideoAccess
    {
        bool VideoOn { get; }

        bool IsInverted { get; }

        ClrError StartVideoStream(IClrControllerInternal controller, IClrUI ui, IntPtr videoWindowHandle, bool flipHorizontal, bool invertedScanner, string deviceName);

        void StopVideoStream();

        string[] VideoDeviceNames { get; }
    }
}
