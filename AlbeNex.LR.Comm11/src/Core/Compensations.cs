using AlbeNex.LR.Comm11.Messaging;
using AlbeNex.LR.Comm11.Utils;
using System;
using System.Runtime.CompilerServices;

#pragma warning disable CS1591 // disable warnings about lack of XML comments

namespace AlbeNex.LR.Comm11.Core;

/// <summary>
/// Bit flags that can be combined; RangeAll groups the three range corrections.
/// </summary>
[Flags]
internal enum Compensations : uint
{
    None = 0,
    RangeMirrorOffset = (1 << 0),   //! [STREAM_INTERNAL] Apply correction to mirror offset dependent on system temperature
    RangeIcsmFactor = (1 << 1),     //! [STREAM_INTERNAL] Apply correction to IPR/ILR dependent on system temperature
    RangeModel = (1 << 2),          //! [STREAM_INTERNAL] Apply correction to Range as measured targets
    RangeAll = RangeMirrorOffset | RangeIcsmFactor | RangeModel,

    ScannerAzElHomeOffset = (1 << 3),  //! [STREAM_INTERNAL] Apply correction to angular positions measured at scanner's home position
    ScannerModel = (1 << 4),           //! [STREAM_INTERNAL] Apply correction to angular positioning
    ScannerTempModel = (1 << 5),       //! [STREAM_INTERNAL] Apply scanner temperature dependent compensation to TMAC or encoders - TEST/USE with caution

    /// <summary>
    /// All sets every bit, including bits with no named compensation.
    /// </summary>
    All = uint.MaxValue
}
