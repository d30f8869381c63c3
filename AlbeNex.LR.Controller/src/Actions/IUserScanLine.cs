using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// <see cref="AlbeNex.LR.Controller.Actions.IUserScanAction"/> may call an action of this type. This specifies the 
    /// area to extract permitted by the scanner and other parameters to influence the scan.
    /// </summary>
    /// <seealso cref="AlbeNex.LR.Controller.Actions.IAction" />.
    internal interface IUserScanLine
    {
        /// <summary>
        /// Converts this line to a LR2 simple metrology or vision type scan line
        /// </summary>
        /// <param name="metrology">if <c>true</c> [metrology].</param>
        /// <returns>ITxnClrScan.</returns>
        ITxnClrScan ConvertTo(bool metrology);

        /// <summary>
        /// AER coordinates representing the start of the line scanned.
        /// </summary>
        double Range1 { get; set; }
        /// <summary>
        /// AER coordinates representing the start of the line scanned.
        /// </summary>
        double Azimuth1 { get; set; }
        /// <summary>
        /// AER coordinates representing the start of the line scanned.
        /// </summary>
        double Elevation1 { get; set; }

        /// <summary>
        /// AER coordinates representing the end of the line scanned.
        /// </summary>
        double Range2 { get; set; }
        /// <summary>
        /// AER coordinates representing the end of the line scanned.
        /// </summary>
        double Azimuth2 { get; set; }
        /// <summary>
        /// AER coordinates representing the end of the line scanned.
        /// </summary>
        double Elevation2 { get; set; }

        /// <summary>
        /// Angular separation between points on the target, in degrees
        /// </summary>
        double PointSpacing { get; set; }

        /// <summary>
        /// Requested number of records to accumulate for each measurement.
        /// </summary>
        int Stacking { get; set; }

        /// <summary>
        /// Requested number of records to decimate for each measurement.
        /// </summary>
        int Decimation { get; set; }

        /// <summary>
        /// Set to true to turn Doppler discrimination on
        /// </summary>
        bool Doppler { get; set; }

        /// <summary>
        /// Used to define the restriction parameter when Scanner Measurement Region (SMR) type filter is enabled.
        /// </summary>
        FilterType FilterType { get; set; }

        /// <summary>
        /// Used to define the restriction parameter when Scanner Measurement Region (SMR) type filter is enabled.
        /// </summary>
        int FilterValue { get; set; }

        /// <summary>
        /// Used to define the restriction parameter when Scanner Measurement Region (SMR) type filter is enabled.
        /// </summary>
        double Freq { get; set; }

        /// <summary>
        /// Used to define the restriction parameter when Scanner Measurement Region (SMR) type filter is enabled.
        /// </summary>
        int Tracking { get; set; }

        /// <summary>
        /// Used to define the restriction parameter when Scanner Measurement Region (SMR) type filter is enabled.
        /// </summary>
        double TrackingValue { get; set; }

        /// <summary>
        /// Used to define the restriction parameter when Scanner Measurement Region (SMR) type filter is enabled.
        /// </summary>
        TargetType TargetType { get; set; }

        /// <summary>
        /// Used to define the restriction parameter when Scanner Measurement Region (SMR) type filter is enabled.
        /// </summary>
        int Focus { get; set; }

        /// <summary>
        /// Used to define the restriction parameter when Scanner Measurement Region (SMR) type filter is enabled.
        /// </summary>
        double FocusValue { get; set; }

        /// <summary>
        /// Defines the height and width of vision scanned plane in inches
        /// </summary>
        [Mv200]
        double BoxDimension { get; set; }

        /// <summary>
        /// Requested number of records to accumulate for each measurement.
        /// </summary>
        [Mv200]
        int PVIStacking { get; set; }

        /// <summary>
        /// Number of dps along tilted plane
        /// </summary>
        [Mv200]
        int NumPoints { get; set; }

        /// <summary>
        /// Used to define the noise level of the reflection that LR2 is subjected to when LR2 is measuring.
        /// (Default: 5000*Constant.ScanNoiseFloor)
        /// </summary>
        [Mv200]
        [Mv300]
        double ReflectionNoiseFloor { get; set; }
    }

    /// <summary>
    /// Describes the measurement quality per line on an MV300. If you are using an MV200, cast to an IUserScanLine.
    /// </summary>
    /// <seealso cref="AlbeNex.LR.Controller.Actions.IUserScanLine" />
    internal interface IUserScanLineMV300 : IUserScanLine
    {
        /// <summary>
        /// Defines the lowest data quality to accept for this line.
        /// </summary>
        double QualityThreshold { get; set; }
    }
}
