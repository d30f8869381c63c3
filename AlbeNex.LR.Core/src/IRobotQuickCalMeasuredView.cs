/*
 * Holds one measured view: a transform, environment readings keyed by ClrEnvironment, and two
 * AzElRangeQuality lists, measured and compensated; the view is cloneable.
 */
using System;
using System.Collections.Generic;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Core
{
    internal interface IRobotQuickCalMeasuredView : ICloneable
    {
        AsiTransformationMatrix Transform { get; }
        Dictionary<ClrEnvironment, double> Environment { get; }
        List<AzElRangeQuality> Measured { get; }
        List<AzElRangeQuality> MeasuredCompensated { get; }
    }
}
