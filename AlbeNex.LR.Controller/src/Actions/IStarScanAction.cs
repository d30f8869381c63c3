namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Describes the star scanning 
    /// </summary>
    internal interface IStarScanAction : IAction
    {
        /// <summary>
        /// Describes the minimum acceptable measurement quality. Points below this limit will not be returned.
        /// </summary>
        double RequiredQuality { get; set; }

        /// <summary>
        /// User defined metadata assigned to this action. Not used by TMACS
        /// </summary>
        string Label { get; set; }

        /// <summary>
        /// Nominal X-Coordinate in reference Frame
        /// </summary>
        double X { get; set; }

        /// <summary>
        /// Nominal Y-Coordinate in reference Frame
        /// </summary>
        double Y { get; set; }

        /// <summary>
        /// Nominal Z-Coordinate in reference Frame
        /// </summary>
        double Z { get; set; }

        /// <summary>
        /// Nominal I-Coordinate in reference Frame
        /// </summary>
        double I { get; set; }

        /// <summary>
        /// Nominal J-Coordinate in reference Frame
        /// </summary>
        double J { get; set; }

        /// <summary>
        /// Nominal K-Coordinate in reference Frame
        /// </summary>
        double K { get; set; }


        /// <summary>
        /// Nominal radius of star scan
        /// </summary>
        [Mv200]
        [Mv300]
        double Radius { get; set; }

        /// <summary>
        /// Target angular separation between points on each line [degrees]
        /// </summary>
        [Mv200]
        [Mv300]
        double PointSpacing { get; set; }

        /// <summary>
        /// Target number of lines to scan
        /// </summary>
        [Mv200]
        [Mv300]
        int LineCount { get; set; }

        /// <summary>
        /// Requested number of records to accumulate for each measurement.
        /// </summary>
        [Mv200]
        [Mv300]
        int Stacking { get; set; }

        /// <summary>
        /// Requested number of records to decimate for each measurement.
        /// </summary>
        [Mv200]
        [Mv300]
        int Decimation { get; set; }

        /// <summary>
        /// Set to true to turn Doppler discrimination on
        /// </summary>
        [Mv200]
        [Mv300]
        bool Doppler { get; set; }
    }
}
