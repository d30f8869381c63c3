namespace AlbeNex.LR.API
{
    /// <summary>
    /// Points to scan with laser tracker metrology in a defined area.
    /// </summary>
    public class MetrologyScanSegment
    {
        /// <summary>
        /// The starting point of the area to scan.
        /// </summary>
        public AzElRange Start { get; set; }

        /// <summary>
        /// The ending point of the area to scan.
        /// </summary>
        public AzElRange End { get; set; }

        /// <summary>
        /// Point spacing (meters).
        /// </summary>
        public double PointSpacing { get; set; }

        /// <summary>
        /// Stack factor (count).
        /// </summary>
        public int SVIStacking { get; set; }

        /// <summary>
        /// Box dimension (meters).
        /// </summary>
        public double SVIBoxDimension { get; set; }

        /// <summary>
        /// Point count (count).
        /// </summary>
        public int SVINumPoints { get; set; }

        /// <summary>
        /// Threshold above which scanning stops.
        /// </summary>
        public double SVIQualityThreshold { get; set; }

        /// <summary>
        /// Enable/disable for the tracking ratios.
        /// </summary>
        public int Tracking { get; set; }

        /// <summary>
        /// Tracking ratio.
        /// </summary>
        public double TrackingValue { get; set; }

        /// <summary>
        /// Enable/disable for focus.
        /// </summary>
        public int Focus { get; set; }

        /// <summary>
        /// Focus distance in meters.
        /// </summary>
        public double FocusValue { get; set; }

        /// <summary>
        /// MetrologyScanSegment constructor that initializes to defaults.
        /// </summary>
        public MetrologyScanSegment()
        {
            // Start and End default to a default AzElRange. The quality threshold defaults to
            // 50.0, while the parameterized constructor defaults it to 0.0.
            InitDefaults();
        }

        /// <summary>
        /// MetrologyScanSegments constructor that initializes defaults and overrides with param values.
        /// </summary>
        /// <param name="start">Starting AzElRange in meters.</param>
        /// <param name="end">Ending AzElRange in meters.</param>
        /// <param name="pointSpacing">Point spacing (meters).</param>
        /// <param name="stacking">Number of steps between each visited box.</param>
        /// <param name="boxDimension">Dimension of each box visited in meter.</param>
        /// <param name="numPoints">Number of points acquired at a box.</param>
        /// <param name="qualityThreshold">Threshold above which scanning stops.</param>
        public MetrologyScanSegment(AzElRange start, AzElRange end, double pointSpacing = 0.0005, int stacking = 4, double boxDimension = 0.001, int numPoints = 25, double qualityThreshold = 0.0)
            : this()
        {
            // The tracking and focus settings keep the values from InitDefaults. Here the point
            // spacing defaults to 0.0005, against 0.005 in InitDefaults.
            Start = start;
            End = end;
            PointSpacing = pointSpacing;
            SVIStacking = stacking;
            SVIBoxDimension = boxDimension;
            SVINumPoints = numPoints;
            SVIQualityThreshold = qualityThreshold;
        }

        /// <summary>
        /// Initialize MetrologyScanSegment with default settings.
        /// </summary>
        void InitDefaults()
        {
            Start = new AzElRange();
            End = new AzElRange();
            // This default is ten times the 0.0005 default of the parameterized constructor.
            PointSpacing = 0.005;
            SVIStacking = 4;
            SVIBoxDimension = 0.001;
            SVINumPoints = 25;
            SVIQualityThreshold = 50.0;
            Tracking = 0;
            TrackingValue = 0.0;
            Focus = 0;
            FocusValue = 0.0;
        }
    }
}
