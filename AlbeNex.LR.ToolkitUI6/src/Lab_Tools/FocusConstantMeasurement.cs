using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    /// <summary>
    /// One focus measurement: the range of the target (m) and the IR and red focus-stage positions
    /// that focus on it.
    /// </summary>
    class FocusConstantMeasurement
    {
        protected FocusConstantMeasurement()
        {
        }

        public FocusConstantMeasurement(double range, int irStage, int redStage)
        {
            Range = range;
            IRStage = irStage;
            RedStage = redStage;
        }

        public double Range { get; set; }

        public int IRStage { get; set; }

        public int RedStage { get; set; }

        /// <summary>
        /// One line of the measurement file: range (6 decimals), IR stage, red stage.
        /// </summary>
        public string ToDataFileString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:F6}    {1}    {2}", Range, IRStage, RedStage);
        }

        public static FocusConstantMeasurement FromDataFileString(string line)
        {
            string[] tokens = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (tokens.Length != 3)
            {
                throw new FormatException("InvalidLineFormat");
            }

            return new FocusConstantMeasurement(double.Parse(tokens[0], CultureInfo.InvariantCulture),
                int.Parse(tokens[1], CultureInfo.InvariantCulture), int.Parse(tokens[2], CultureInfo.InvariantCulture));
        }

        public override string ToString()
        {
            return string.Format("range={0:F6};IR={1};Red={2}", Range, IRStage, RedStage);
        }
    }

    /// <summary>
    /// The focus measurements of a calibration, kept in a text file (a header line, then one
    /// measurement a line), and the focus constants fitted to them.
    /// </summary>
    class FocusConstantMeasurementList : List<FocusConstantMeasurement>
    {
        const string Header = "Range  StageIr  StageRed";

        public void Read(string filename, bool append)
        {
            if (!append)
            {
                Clear();
            }

            int lineno = 0;
            foreach (string line in File.ReadLines(filename))
            {
                lineno++;
                // The header and the summary block are not measurements.
                if (lineno == 1 || line.Trim().Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }

                try
                {
                    Add(FocusConstantMeasurement.FromDataFileString(line));
                }
                catch (Exception ex)
                {
                    LogManager.GetLogger().ErrorFormat("Error reading focus constants data file '{0}', Line {1}. Exception: {2}",
                        filename, lineno, MError.GetFullMessage(ex));
                }
            }
        }

        /// <summary>
        /// Writes the measurements; with writeSummary the fitted IR and red constants follow as
        /// '#' lines.
        /// </summary>
        public void Write(string filename, bool writeSummary)
        {
            using (var writer = new StreamWriter(filename, false))
            {
                writer.WriteLine(Header);
                foreach (var m in this)
                {
                    writer.WriteLine(m.ToDataFileString());
                }

                if (writeSummary)
                {
                    var constants = CalculateConstants(false);
                    writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "# IR  A={0:F6} B={1:F6} C={2:F6} RMS={3:F6}", constants[0].A, constants[0].B, constants[0].C, constants[0].RMS));
                    writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "# Red A={0:F6} B={1:F6} C={2:F6} RMS={3:F6}", constants[1].A, constants[1].B, constants[1].C, constants[1].RMS));
                }
            }
        }

        /// <summary>
        /// The focus constants fitted to range and stage: index 0 IR, index 1 red.
        /// </summary>
        public FocusConstants[] CalculateConstants(bool useEnhancedSolver)
        {
            double[] ranges = this.Select(m => m.Range).ToArray();
            var ir = new FocusConstants(useEnhancedSolver);
            ir.Fit(ranges, this.Select(m => (double)m.IRStage).ToArray());
            var red = new FocusConstants(useEnhancedSolver);
            red.Fit(ranges, this.Select(m => (double)m.RedStage).ToArray());
            return new[] { ir, red };
        }
    }
}
