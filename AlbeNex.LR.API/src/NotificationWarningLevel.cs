using System;
using System.Linq;

namespace AlbeNex.LR.API
{

    /// <summary>
    /// Event data related to notification events from the LaserTracker
    /// </summary>
    public class NotificationEventArgs : System.EventArgs
    {
        /// <summary>
        /// Reports the notification level of the event.
        /// </summary>
        public NotificationWarningLevel Level { get; private set; }

        /// <summary>
        /// Retrieves the message contained in the event.
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Internal constructor, building from core.
        /// </summary>
        internal NotificationEventArgs(NotificationWarningLevel level, string message)
        {
            // The level and the message are stored as given; a null message is allowed.
            Level = level;
            Message = message;
        }
    }

    /// <summary>
    /// Stores supplier-variant parameters of shiny ball intersection for CAA scanning.
    /// </summary>
    public class SVIntersectionParameters
    {
        /// <summary>
        /// Gets or sets the nominal point for the supplier-variant intersection.
        /// </summary>
        public AzElRangeVector Nominal { get; set; }

        /// <summary>
        /// Gets or sets the dimensions of the intersection box, centered on the nominal.
        /// </summary>
        public double BoxDimension { get; set; }

        /// <summary>
        /// Gets or sets the number of layers in the measurement.
        /// </summary>
        public int Stacking { get; set; }

        /// <summary>
        /// Gets or sets the number of scan points in the measurement.
        /// </summary>
        public int NumScanPoints { get; set; }

        /// <summary>
        /// Gets or sets the quality threshold to use when intersecting the scanned points.
        /// </summary>
        public double QualityThreshold { get; set; }

        /// <summary>
        /// Constructor to support CAA intersection.
        /// </summary>
        /// <param name="nominal">The location of the suppliervariant to use.</param>
        /// <param name="boxDim">Dimension of box centered on nominal, to determine measurement area.</param>
        /// <param name="stacking">Number of vertical planes of measurement.</param>
        /// <param name="numScanPoints">Number of scan points to use in the algorithm.</param>
        /// <param name="qualityThreshold">The threshold by which to discard scan points.</param>
        public SVIntersectionParameters(AzElRangeVector nominal, double boxDim, int stacking, 
                                        int numScanPoints, double qualityThreshold)
        {
            // The constructor stores values only; it does not check box size, stacking, point
            // count or threshold.
            this.Nominal = nominal;
            this.BoxDimension = boxDim;
            this.Stacking = stacking;
            this.NumScanPoints = numScanPoints;
            this.QualityThreshold = qualityThreshold;
        }
    }
}
