/*
 * Declares an internal callback delegate type that takes an Exception and returns nothing.
 */
using System;

namespace AlbeNex.LR.ToolkitUI6
{
    delegate void TaskFinishedHandler(Exception ex);
}
