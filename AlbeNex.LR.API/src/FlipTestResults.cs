using AlbeNex.LR.UI;

namespace AlbeNex.LR.API
{
    /// <summary>
    /// Results from performing a flip test.
    /// </summary>
    public class FlipTestResults
    {
        /// <summary>
        /// true if test completed successfully; otherwise false.
        /// </summary>
        public bool Success
        {
            // Success is derived, not stored: any non-empty ErrorMessage means failure.
            get
            {
                return string.IsNullOrEmpty( ErrorMessage );
            }
        }

        /// <summary>
        /// The resulting front measurement, if successful.
        /// </summary>
        public AzElRangeQuality FrontMeasurement { get; private set; }
        /// <summary>
        /// The resulting back measurement, if successful.
        /// </summary>
        public AzElRangeQuality BackMeasurement { get; private set; }

        /// <summary>
        /// The resulting front-back difference, if successful.
        /// </summary>
        public AzElRange FrontBackDifference { get; private set; }
        /// <summary>
        /// Non-empty if not successful.
        /// </summary>
        public string ErrorMessage { get; private set; }

        internal FlipTestResults(string errorMessage = null)
        {
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Each measurement is copied only when present, so missing ones stay null. ErrorMessage is
        /// assigned last and overrides the null set by the chained constructor.
        /// </summary>
        internal FlipTestResults(UI.FlipTestResults from)
            : this((string)null)
        {
            if (null != from.FrontMeasurement)
            {
                FrontMeasurement = from.FrontMeasurement.ToApiAERQ();
            }
            if (null != from.BackMeasurement)
            {
                BackMeasurement = from.BackMeasurement.ToApiAERQ();
            }
            if (null != from.FrontBackDifference)
            {
                FrontBackDifference = from.FrontBackDifference.ToApiAER();
            }
            ErrorMessage = from.ErrorMessage;
        }

        /// <summary>
        /// Same mapping as the UI overload, but taking results from the controller.
        /// </summary>
        internal FlipTestResults(Controller.IFlipTestResults from)
            : this((string)null)
        {
            if (null != from.FrontMeasurement)
            {
                FrontMeasurement = from.FrontMeasurement.ToApiAERQ();
            }
            if (null != from.BackMeasurement)
            {
                BackMeasurement = from.BackMeasurement.ToApiAERQ();
            }
            if (null != from.FrontBackDifference)
            {
                FrontBackDifference = from.FrontBackDifference.ToApiAER();
            }
            ErrorMessage = from.ErrorMessage;
        }
    }
}
