/*
 * Declares the settable parameters of a hole action on top of IAction: three points given as
 * range, azimuth and elevation, a radius, and scan and search settings.
 */
namespace AlbeNex.LR.Controller.Actions
{
  internal interface IHoleAction:IAction
	{
    string Label { get; set; }
    /// <summary>
    /// Each of the three points is the same range, azimuth and elevation triple, numbered 1 to 3.
    /// </summary>
    double Range1 { get; set; }
    double Azimuth1 { get; set; }
    double Elevation1 { get; set; }
    double Range2 { get; set; }
    double Azimuth2 { get; set; }
    double Elevation2 { get; set; }
    double Range3 { get; set; }
    double Azimuth3 { get; set; }
    double Elevation3 { get; set; }
    double Radius { get; set; }
    bool IsHolePlane { get; set; }
    int Stacking { get; set; }
    double Tolerance { get; set; }
    double ClearanceZone { get; set; }
    int ScanLines { get; set; }
    bool HoleSearch { get; set; }
    bool RefinedSearch { get; set; }
	}
}
