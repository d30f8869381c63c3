/*
 * Builds a scan-path trajectory request from a trajectory file the user picks, optionally moved by
 * a transform file, and reports the outcome through a bindable status message. GenerateTrajectory
 * seeds a builder with the controller's current azimuth, elevation and range, loads the transform
 * if its file exists, then loads the trajectory as JSON or CSV, applies a valid transform and
 * builds the request. If either load fails, it logs a warning, says the scan path will be empty,
 * and returns whatever the builder holds so far. Changing either file name clears the status.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;
using System;
using System.IO;
using Windows.Storage;

namespace AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels
{
    /// <summary>
    /// View model for Transform file selection.
    /// </summary>
    [WinRT.GeneratedBindableCustomProperty]
    internal partial class FromFileScanPathSettingsViewModel : ObservableObject, IScanPathSettingsViewModel
    {
        [ObservableProperty]
        private string transformFileName = string.Empty;

        [ObservableProperty]
        private string trajectoryFileName = string.Empty;

        [ObservableProperty]
        private bool omitTravelPoints = true;

        [ObservableProperty]
        private string statusMessage = string.Empty;

        public TrajectoryRequest GenerateTrajectory(Controller controller, out bool omitMovePts, out bool omitTravelPts)
        {
            // Both out flags follow the single OmitTravelPoints setting.
            omitMovePts = omitTravelPts = OmitTravelPoints;
            AzElRange az = new AzElRange(controller.CurrentPosition.Az, controller.CurrentPosition.El, controller.CurrentPosition.Range);
            TrajectoryRequestBuilder builder = new TrajectoryRequestBuilder().SetCurrentPosition(az);
            // Stays Invalid when the transform file does not exist, which is not an error: the
            // trajectory is then used without a transform.
            Transform3D transform = Transform3D.Invalid;
            TrajectoryRequest result;
            try
            {
                if (File.Exists(TransformFileName))
                    transform = Transform3D.LoadPolyWorksMatrixFile(TransformFileName);
            }
            catch (Exception e)
            {
                StatusMessage = $"Error parsing Transform file. Scan Path will be empty.";
                LogManager.GetLogger().Warn($"Error parsing transform file. Scan Path will be empty: {e.Message}");
                // Returning here means the trajectory file is never read once the transform file
                // fails to parse.
                return builder.ToTrajectoryRequest();
            }
            try
            {
                if (!File.Exists(TrajectoryFileName))
                    throw new Exception("File not found.");
                // The extension check lowercases the name, so "path.JSON" goes to the JSON loader;
                // any extension other than .json or .csv throws into the catch below.
                if (TrajectoryFileName.ToLower().EndsWith(".json"))
                    builder.LoadJsonTrajectory(TrajectoryFileName);
                else if (TrajectoryFileName.ToLower().EndsWith(".csv"))
                    builder.LoadCsvTrajectory(TrajectoryFileName);
                else
                    throw new Exception("Unknown file type.");
            }
            catch (Exception e)
            {
                StatusMessage = $"Error parsing Trajectory file. Scan Path will be empty.";
                LogManager.GetLogger().Warn($"Error parsing trajectory file. Scan Path will be empty: {e.Message}");
                return builder.ToTrajectoryRequest();
            }

            if (transform.IsValid())
                builder.TransformBy(transform);

            result = builder.ToTrajectoryRequest();
            // Example: 12 points with an identity transform give "Trajectory containing 12
            // segments loaded."; a non-identity transform ends the message with " and
            // transformed." instead.
            StatusMessage = $"Trajectory containing {result.Points.Count} segments loaded" + (transform.IsIdentity() ? "." : " and transformed.");

            return result;
        }

        /// <summary>
        /// Clears the status so a result from the previous file does not stay on screen after a new
        /// name is entered.
        /// </summary>
        partial void OnTransformFileNameChanged(string value)
        {
            StatusMessage = string.Empty;
        }

        partial void OnTrajectoryFileNameChanged(string value)
        {
            StatusMessage = string.Empty;
        }
    }
}
