using System;
namespace AlbeNex.LR.Controller.Actions
{
	/// <summary>
	/// Interface for section cut / Track action.
	/// </summary>
	internal interface ITrackTapeAction:IAction
	{
		//Label
		string Label { get; set; }

		/// <summary>
		/// A point 'Off Tape'. 
		/// </summary>
		//Azimuth angle off tape
    double AzOffTape { get; set; }
		//Elevation angle off tape
    double ElOffTape { get; set; }
		//Range off tape
    double RangeOffTape { get; set; }

		/// <summary>
		/// A point 'On Tape'. 
		/// </summary>
		//Azimuth angle on tape
    double AzOnTape { get; set; }
		//Elevation angle on tape
    double ElOnTape { get; set; }
		//Range on tape
    double RangeOnTape { get; set; }

		/// <summary>
		/// AzEl points defining the span of the cut line (the scan end points).
		/// </summary>
		//Scan start azimuth
    double AzStartTape { get; set; }
		//Scan start elevation
    double ElStartTape { get; set; }
		//Scan start Range
    double RangeStartTape { get; set; }
		//Scan end azimuth
    double AzEndTape { get; set; }
		//Scan end elevation
    double ElEndTape { get; set; }
		//Scan end range
    double RangeEndTape { get; set; }
		/// <summary>
		/// Measurement error treshold value (sigma) to measure a section.
		/// </summary>
		//Quality threshold (Measurement error for section)
    double Tolerance { get; set; }
		/// <summary>
		/// Predefined width of the tape.
		/// </summary>
    double TapeWidth { get; set; }
		/// <summary>
		/// Pre-Defined thickness of the tape.
		/// </summary>
    double TapeThickness { get; set; }
		//Maximum allowed spacing between two scanned tape points
    double MaxSpacing { get; set; }
		//Minimum allowed spacing between two scanned tape points
    double MinSpacing { get; set; }
		//Maximum allowed chord height for the track 
    double MaxChordHeight { get; set; }
		//Minimum allowed intersection angle
    double MinIntersectionAngle { get; set; }
		//Number of points for short segments
    int NumBsplinePoint { get; set; }    
    //Add stacking count
    int Stacking { get; set; }
	}
}
