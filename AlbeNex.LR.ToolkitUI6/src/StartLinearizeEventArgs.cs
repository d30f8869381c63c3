using System;

using System.Windows.Forms;
using System.Drawing.Printing;
using System.Threading;

using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.UI;
using AlbeNex.LR.ToolkitUI;

namespace AlbeNex.LR.ToolkitUI6
{
    //Linearization Control
    class StartLinearizeEventArgs : EventArgs { public AutoResetEvent EventDone; public StartLinearizeEventArgs(AutoResetEvent eventDone) { EventDone = eventDone; } }
}
