using AlbeNex.LR.Common;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller.Actions
{
  /// <summary>
  /// Contract for a fast scan job: the scan targets, stacking and segment settings it runs with.
  /// </summary>
  internal interface IFastMetrologyAction:IAction
	{
    //Label
    string Label { get; set; }
    /// <summary>
    /// Each entry is a target point given as azimuth, elevation and range.
    /// </summary>
    MList<AzElRange> ScanPoints { get; set; }
    //Adding stacking
    int Stacking { get; set; }
    //Adding no of points per segment
    int PointsPerSegment { get; set; }
    //Adding Short segment length
    double ShortSegmentLength { get; set; }
	}
}
