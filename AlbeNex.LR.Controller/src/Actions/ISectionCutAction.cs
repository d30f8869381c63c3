using System;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller.Actions
{
	/// <summary>
	/// Interface for section cut / tiepoll action.
	/// </summary>
	internal interface ISectionCutAction:IAction
	{
		//Label
		string Label { get; set; }

		/// <summary>
		/// Normal of measurement plane
		/// </summary>
		//Plane normal Azimuth
    double AzPlnNormal { get; set; }
		//Plane normal elevation
    double ElPlnNormal { get; set; }
		//Plane normal range
    double RangePlnNormal { get; set; }

		/// <summary>
		/// A point on the measurement plane
		/// </summary>
		//Plane point Azimuth
    double AzPlnPoint { get; set; }
		//Plane point elevation
    double ElPlnPoint { get; set; }
		//Plane point range
    double RangePlnPoint { get; set; }

		/// <summary>
		/// AzEl points defining the span of the cut line (the scan end points).
		/// </summary>
		//Scan start azimuth
    double AzScanStart { get; set; }
		//Scan start elevation
    double ElScanStart { get; set; }
		//Scan start Range
    double RangeScanStart { get; set; }
		//Scan end azimuth
    double AzScanEnd { get; set; }
		//Scan end elevation
    double ElScanEnd { get; set; }
		//Scan end range
    double RangeScanEnd { get; set; }

		/// <summary>
		/// Measurement error treshold value (sigma) to measure a section.
		/// </summary>
		//Quality threshold (Measurement error for section)
    double QualityTreshold { get; set; }
		//Not in use, Placeholder
    double Spare1 { get; set; }
    /// <summary>
    /// Compensation travels with the section cut settings, so each cut carries its own correction
    /// choice.
    /// </summary>
    Compensation Compensation { get; set; }

		/// <summary>
		/// Minimum distance to move between two measured points, below this treshold a move is not executed when actually measuring points.
		/// The value shall be between 0 and 0.01 inclusive (0 and 10 mm). Table positioning is not reliable for moves smaller than this value.
		/// </summary>
		//Minimum distance to move between two measured points 
    double MoveIncrementDist {get;set;}
		/// <summary>
		/// Maximum chord height allowed for an ideal section measurement. Chords exceeding this limit are a signal for adapting the stacking.
		/// Parameter value shall be between 0 and 0.05 meter inclusive.
		/// </summary>
    double ChordHeightLimit {get;set;}
		/// <summary>
		/// Maximum number of contiguous points with low quality allowed. 
		/// A setting of 0 to force high quality during measurement. 
		/// Parameter value can be between 0 and 5 where 5 is the default value.
		/// </summary>
    double MaxContigLowQual {get;set;}
		/// <summary>
		/// Maximum number of points to measure before a section measurement routine is stopped. This to prevent a runaway in any case. 
		/// Parameter value can be between 2 and 1000 where 1000 is the default value.
		/// </summary>
    int MaxPointsToMeasure {get;set;}
	}
}
