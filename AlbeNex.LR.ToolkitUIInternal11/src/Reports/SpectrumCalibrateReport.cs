/*
 * Builds a PDF report of one spectrum calibration run from a controller and stored calibration
 * results, using the base report's builder calls. GenerateReport always lays out sections in the
 * same order. First come the initial and final DSP control tables with status messages, then a
 * page of before and after spectrum images, then scanner info and a disclaimer, and finally the
 * file is written. Any exception while building is dismissed and returned as (false, message)
 * instead of propagating.
 */
using System;
using AlbeNex.LR.ToolkitUIInternal11.ViewModels;

namespace AlbeNex.LR.ToolkitUIInternal11.Reports
{
    internal class SpectrumCalibrateReport : LR.ToolkitUI11.Helpers.BaseLrReport
    {
        private readonly LR.Comm11.Controller controller;
        private readonly SpectrumCalibrateResults results;

        public SpectrumCalibrateReport(LR.Comm11.Controller controller, SpectrumCalibrateResults results)
        {
            this.controller = controller;
            this.results = results;
        }

        /// <summary>
        /// HostName is read only while the controller is connected; otherwise the title uses
        /// "UNKNOWN".
        /// </summary>
        private string LrName => controller.IsConnected ? controller.HostName : "UNKNOWN";

        public override (bool Success, string ErrorMessage) GenerateReport(string pdfFilename)
        {
            try
            {
                SetTitle("Spectrum Calibration Report for " + LrName);

                AddHeading2("Initial DSP Control Values");
                if (results.InitialDspControlValues == null || results.InitialDspControlValues.Length == 0)
                    AddText("Unable to read initial dsp control values.");
                else
                    AddDspControlValuesTable(results.InitialDspControlValues);

                AddSpace(MigraDocCore.DocumentObjectModel.Unit.FromInch(0.125));

                // The final section depends on the initial values having been read; when they were
                // not, neither the final table nor the "no changes" text appears.
                if (results.InitialDspControlValues != null && results.InitialDspControlValues.Length > 0)
                {
                    if (results.FinalDspControlValues != null && results.FinalDspControlValues.Length > 0)
                    {
                        AddHeading2("Final DSP Control Values");
                        AddDspControlValuesTable(results.FinalDspControlValues);

                        AddSpace(MigraDocCore.DocumentObjectModel.Unit.FromInch(0.125));
                    }
                    else
                        AddText("No dsp control value changes were required.");
                }

                // Only a null final array shows the fiber type message; an empty final array still
                // suppresses it.
                if (results.FinalDspControlValues == null && results.FiberTypeMessage != null)
                    AddText(results.FiberTypeMessage);

                if (!string.IsNullOrEmpty(results.ErrorMessage))
                    AddText(results.ErrorMessage);

                PageBreak();

                AddCalibrationSpectrumPlots();

                PageBreak();

                AddScannerInfoTable(controller);

                AddDisclaimerText();

                WriteToFile(pdfFilename);

                return (true, string.Empty);
            }
            catch (Exception e)
            {
                LR.Common11.ExceptionHelper.Dismiss(e, "Dismissing Exception");
                return (false, e.Message);
            }
        }

        private void AddDspControlValuesTable((string, double)[] values)
        {
            // One row per control, in input order, with the name and its formatted value.
            var valueStrings = new string[values.Length, 2];

            int index = 0;
            foreach (var (name, value) in values)
            {
                valueStrings[index, 0] = name;
                // NaN marks a value that could not be read; other values are rounded to whole
                // numbers, e.g. 1234.6 prints as "1235".
                valueStrings[index, 1] = double.IsNaN(value) ? "Unable to read value." : $"{value:F0}";
                index++;
            }

            AddTable(new[] {2.0, 1.25}, new[] {"Control Setting", "Value"}, valueStrings, true);
        }

        private void AddCalibrationSpectrumPlots()
        {
            // Length is read directly, so a null image array throws and GenerateReport returns
            // failure, while an empty array just skips that image and its spacing.
            if (results.SpectrumBeforeImage.Length > 0)
            {
                AddImage(600, 400, results.SpectrumBeforeImage);
                AddSpace(MigraDocCore.DocumentObjectModel.Unit.FromInch(0.125));
            }

            if (results.SpectrumAfterImage.Length > 0)
                AddImage(600, 400, results.SpectrumAfterImage);
        }
    }
}
