/*
 * Maps each StatisticsField value to its role, its caption, its display control and its initial
 * chart settings. Four fields are handled separately: measured targets, scale bars, target images
 * and scale bar data. IsRawDataField reports false for these, and NewControlFor gives each its own
 * control. Every other field, including values not listed, counts as raw data and is shown by
 * MeasurementOutputCtrl, so a new field that needs its own view must be added to both switches.
 */
using System.Windows.Forms;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    /// <summary>
    /// Description of methods used to control user interface and data analysis for
    /// automated data collection.
    /// </summary>
    internal static class StatisticsFieldHelper
    {
        /// <summary>
        /// Written as an extension method, so it can be called as field.IsRawDataField(); values
        /// not listed return true.
        /// </summary>
        public static bool IsRawDataField(this StatisticsField sf)
        {
            switch (sf)
            {
                case StatisticsField.MeasuredTargets:
                case StatisticsField.ScaleBars:
                case StatisticsField.TargetImages:
                case StatisticsField.ScaleBarData:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Only TargetImages counts as an image field; unlike IsRawDataField, this is not an
        /// extension method.
        /// </summary>
        public static bool IsImageField(StatisticsField sf)
        {
            return sf == StatisticsField.TargetImages;
        }

        /// <summary>
        /// Captions come from the plug-in's resources, and values without a case get the Unknown
        /// resource.
        /// </summary>
        public static string Title( StatisticsField sf )
        {
            switch( sf ){
                case StatisticsField.Azimuth: return Properties.Resources.AzimuthVariation;
                case StatisticsField.Elevation: return Properties.Resources.ElevationVariation;
                case StatisticsField.Range: return Properties.Resources.RangeVariation;
                case StatisticsField.CartesianDistance: return Properties.Resources.CartesianVariation;
                case StatisticsField.Quality: return Properties.Resources.Quality;
                case StatisticsField.Radius: return Properties.Resources.RadiusVariation;
                case StatisticsField.MeasuredTargets: return Properties.Resources.MeasuredTargetData;
                case StatisticsField.ScaleBars: return Properties.Resources.ScaleBars;
                case StatisticsField.TargetImages: return Properties.Resources.TargetImages;
                case StatisticsField.ScaleBarData: return Properties.Resources.ScaleBarData;
                default: return Properties.Resources.Unknown;
            }
        }

        public static Control NewControlFor(StatisticsField sf, AutomeasureSession session, MeasurementStatChartSettings settings)
        {
            switch (sf)
            {
                case StatisticsField.MeasuredTargets: return new MeasuredTargetsCtrl(session, settings);
                case StatisticsField.ScaleBars: return new ScaleBarOutputCtrl(session, settings);
                case StatisticsField.TargetImages: return new TargetsVideoFrameCtrl(session, settings);
                case StatisticsField.ScaleBarData: return new MeasuredScaleBarsCtrl(session, settings);
                default: return new MeasurementOutputCtrl(session, settings);
            }
        }

        /// <summary>
        /// Every chart starts with the global display format, an elapsed-time X axis and the
        /// caption from Title; only ScaleBars switches the X axis to measurement number.
        /// </summary>
        public static MeasurementStatChartSettings NewSettingsFor(StatisticsField statType)
        {
            MeasurementStatChartSettings newSettings = new MeasurementStatChartSettings();
            newSettings.StatisticsField = statType;
            newSettings.XAxis = MeasurementStatChartSettings.XAxisType.ElapsedTime;
            newSettings.Title = Title( statType );
            newSettings.IsGlobalDisplayFormat = true;
            if (statType == StatisticsField.ScaleBars)
            {
                newSettings.XAxis = MeasurementStatChartSettings.XAxisType.MeasurementNumber;
            }
            return newSettings;
        }
    }
}
