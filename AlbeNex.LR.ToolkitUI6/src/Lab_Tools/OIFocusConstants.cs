/*
 * Holds focus calibration measurements of range, IR width, IR stage and red stage, stores them in
 * whitespace-separated text files and XML, and fits curves to them. A measurement adds the IR
 * width to its base class and converts itself to and from one text line. The list reads and writes
 * whole files and runs two fits: a straight line of IR width against range, and, through
 * CalculateConstants, one OIFocusConstants per stage. Each of those holds A, B and C of the curve
 * stage = A / (range + B) + C together with its residual statistics.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

using AlbeNex.LR.MathLib;
using AlbeNex.LR.Common;
using System.Globalization;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    class OIFocusConstantMeasurement : FocusConstantMeasurement, IComparable<OIFocusConstantMeasurement>
    {
        private int _irWidth;

        public OIFocusConstantMeasurement(double range, int irWidth, int irStage, int redStage)
         : base(range, irStage, redStage)
        {
            _irWidth = irWidth;
        }

        /// <summary>
        /// Throws when the line does not have exactly four fields. ReadTxt logs and skips such
        /// lines.
        /// </summary>
        public OIFocusConstantMeasurement(string dataFileLine)
        {
            FromDataFileString(dataFileLine);
        }

        public int IRWidth { get { return _irWidth; } set { _irWidth = value; } }

        public string ToDataFileString()
        {
            // The invariant culture keeps the decimal point fixed, so FromDataFileString, which
            // parses the range with the invariant culture, can read the line back. Range is cut to
            // six decimals.
            return string.Format(CultureInfo.InvariantCulture, "{0:F6}    {1}    {2}    {3}",
                this.Range, this.IRWidth, this.IRStage, this.RedStage);
        }

        public void FromDataFileString(string line)
        {
            // Any run of spaces and tabs separates fields, so a blank line yields zero tokens and
            // is rejected.
            string[] tokens = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (tokens.Length == 4)
            {
                this.Range = double.Parse(tokens[0], CultureInfo.InvariantCulture);
                this.IRWidth = Int32.Parse(tokens[1]);
                this.IRStage = Int32.Parse(tokens[2]);
                this.RedStage = Int32.Parse(tokens[3]);
            }
            else
            {
                throw new Exception("InvalidLineFormat");
            }
        }

        public override string ToString()
        {
            return string.Format("range={0:F6};Width={1};IR={2};Red={3}", this.Range, this.IRWidth, this.IRStage, this.RedStage);
        }

        #region IComparable<OIFocusConstantMeasurement> Members

        /// <summary>
        /// Orders by range first, then by IR width, IR stage and red stage. Example: two entries
        /// with range 1.0 and widths 5 and 3 sort the width 3 entry first.
        /// </summary>
        public int CompareTo(OIFocusConstantMeasurement obj)
        {
            int x = this.Range.CompareTo(obj.Range);
            if (0 != x)
                return x;
            x = this.IRWidth.CompareTo(obj.IRWidth);
            if (0 != x)
                return x;
            x = this.IRStage.CompareTo(obj.IRStage);
            if (0 != x)
                return x;
            return this.RedStage.CompareTo(obj.RedStage);
        }

        #endregion
    }

    class OIFocusConstantMeasurementList : List<OIFocusConstantMeasurement>
    {
        private static ILog _log = LogManager.GetLogger();

        public OIFocusConstantMeasurementList()
        {
        }

        /// <summary>
        /// The list is cleared before the file opens, so with append false a missing file still
        /// leaves the list empty.
        /// </summary>
        public void ReadTxt(string filename, bool append)
        {
            if (!append)
            {
                this.Clear();
            }
            using (StreamReader sr = new StreamReader(filename))
            {
                string line = sr.ReadLine();
                line = sr.ReadLine(); // skip the header
                int lineno = 1;
                while (line != null)
                {
                    lineno++;
                    // A bad line is logged and skipped and reading goes on, so one corrupt entry
                    // does not lose the rest.
                    try
                    {
                        this.Add(new OIFocusConstantMeasurement(line));
                    }
                    catch (Exception ex)
                    {
                        _log.ErrorFormat("Error reading integrationfocus constants data file '{0}', Line {1}. Exception: {2}",
                            filename, lineno, MError.GetFullMessage(ex));
                    }
                    line = sr.ReadLine();
                }
            }
        }

        /// <summary>
        /// With append false the file is replaced and starts with a header. With append true no
        /// header is added, which keeps ReadTxt's single header skip valid.
        /// </summary>
        public void WriteTxt(string filename, bool append)
        {
            using (StreamWriter tw = new StreamWriter(filename, append))
            {
                if (!append)
                {
                    tw.WriteLine("Range  WidthIr  StageIr  StageRed");
                }
                foreach (var oifcm in this)
                {
                    tw.WriteLine(oifcm.ToDataFileString());
                }
            }
        }

        public void WriteFCT(string filename, bool append)
        {
            using (StreamWriter tw = new StreamWriter(filename, append))
            {
                if (!append)
                {
                    tw.WriteLine("Range  StageIr  StageRed");
                }
                // The loop variable has the base type, and the derived ToDataFileString is not an
                // override. The base method therefore writes each line without the IR width, which
                // matches the three-column header.
                foreach (FocusConstantMeasurement fcm in this)
                {
                    tw.WriteLine(fcm.ToDataFileString());
                }
            }
        }

        public void ReadXML(XmlReader xr)
        {
            // A read error goes on to the caller, which then keeps its own measurements. Child
            // elements must come in the order read below, and the meas attribute is not read.
            this.Clear();
            try
            {
                xr.ReadStartElement("data");
                // The loop stops at the first node not named measurement, and the closing data tag
                // is left unread.
                while (xr.Name == "measurement")
                {
                    xr.ReadStartElement("measurement");
                    double range = xr.ReadElementContentAsDouble("range", "");
                    int widthIR = xr.ReadElementContentAsInt("ir_width", "");
                    int stageIR = xr.ReadElementContentAsInt("ir_stage", "");
                    int stageRed = xr.ReadElementContentAsInt("red_stage", "");
                    xr.ReadEndElement();
                    this.Add(new OIFocusConstantMeasurement(range, widthIR, stageIR, stageRed));
                }
            }
            catch
            {
                throw;
            }
        }

        public void WriteXML(XmlWriter xw)
        {
            xw.WriteStartElement("data");

            int meas = 0;
            foreach (var m in this)
            {
                meas++;
                xw.WriteStartElement("measurement");
                xw.WriteAttributeString("meas", meas.ToString());
                xw.WriteElementString("range", m.Range.ToString("F6", CultureInfo.InvariantCulture));
                xw.WriteElementString("ir_width", m.IRWidth.ToString());
                xw.WriteElementString("ir_stage", m.IRStage.ToString());
                xw.WriteElementString("red_stage", m.RedStage.ToString());
                xw.WriteEndElement();
            }

            xw.WriteEndElement();
        }

        /// <summary>
        /// Solves for a and b in width = a * range + b, with one row [range, 1] per measurement,
        /// and returns the fitted width for each measurement in list order. RMS is the root mean
        /// square of width minus fitted width. Example: ranges 1, 2, 3 with widths 2, 4, 6 give a =
        /// 2, b = 0, fitted widths 2, 4, 6 and RMS 0.
        /// </summary>
        public float[] CalculateWidthFit(out double RMS)
        {
            if (this.Count < 2)
                MError.Throw("NotEnoughData");

            double[] w = new double[this.Count];
            double[] r = new double[this.Count];
            for (int i = 0; i < this.Count; ++i)
            {
                w[i] = this[i].IRWidth;
                r[i] = this[i].Range;
            }

            try
            {
                AsiMatrix m = new AsiMatrix(this.Count, 2);
                AsiVectorN soln = new AsiVectorN(2);
                AsiVectorN rhs = new AsiVectorN(this.Count);
                for (int i = 0; i < this.Count; ++i)
                {
                    m[i, 0] = r[i];
                    m[i, 1] = 1.0f;
                    rhs[i] = w[i];
                }
                double condition = 0.0;
                m.SvdSolve(rhs, soln, ref condition);
                double a = soln[0];
                double b = soln[1];

                double diffSq = 0.0;
                float[] fit = new float[this.Count];
                for (int i = 0; i < this.Count; ++i)
                {
                    fit[i] = (float)((a * r[i]) + b); // convert now to save confusing rounding later
                    double diff = w[i] - (a * r[i] + b);
                    diffSq += (diff * diff);
                }
                RMS = Math.Sqrt(diffSq / r.Length);
                return fit;
            }
            catch (Exception e)
            {
                // If MError.Cascade returns, the caller gets an empty array and NaN for RMS.
                RMS = double.NaN;
                MError.Cascade("UnableToFitFocusConstants", e);
                return new float[0];
            }
        }

        public OIFocusConstants[] CalculateConstants()
        {
            double[] ranges = new double[this.Count];
            double[] irStages = new double[this.Count];
            double[] redStages = new double[this.Count];
            for (int i = 0; i < this.Count; ++i)
            {
                ranges[i] = this[i].Range;
                irStages[i] = this[i].IRStage;
                redStages[i] = this[i].RedStage;
            }

            // Index 0 holds the IR stage fit and index 1 the red stage fit. The check for at least
            // two points happens inside Fit.
            OIFocusConstants[] consts = new OIFocusConstants[] { new OIFocusConstants(), new OIFocusConstants() };
            consts[0].Fit(ranges, irStages);
            consts[1].Fit(ranges, redStages);

            return consts;
        }
    }

    class OIFocusConstants
    {
        public double A = double.NaN;
        public double B = double.NaN;
        public double C = double.NaN;
        public double RMS = double.NaN;
        public double AbsMax = double.NaN;

        /// <summary>
        /// Multiplying out stage = A / (range + B) + C gives range * stage = -B * stage + C * range
        /// + (A + B * C). Solving with columns stage, range, 1 puts -B, C and A + B * C into soln,
        /// and the lines below turn these back into A, B and C. Example: A = 10, B = 1, C = 2 at
        /// range 4 gives stage 4, and -1*4 + 2*4 + 12 = 16 = 4 * 4.
        /// </summary>
        public void Fit(double[] ranges, double[] stages)
        {
            try
            {
                if (ranges.Length < 2)
                    MError.Throw("NotEnoughData");

                AsiMatrix m = new AsiMatrix(ranges.Length, 3);
                AsiVectorN soln = new AsiVectorN(3);
                AsiVectorN rhs = new AsiVectorN(ranges.Length);
                for (int i = 0; i < ranges.Length; ++i)
                {
                    m[i, 0] = stages[i];
                    m[i, 1] = ranges[i];
                    m[i, 2] = 1.0f;
                    rhs[i] = ranges[i] * stages[i];
                }
                double condition = 0.0;
                m.SvdSolve(rhs, soln, ref condition);
                this.A = soln[2] + soln[0] * soln[1];
                this.B = -soln[0];
                this.C = soln[1];

                double diffSq = 0.0;
                double max = 0.0;
                for (int i = 0; i < ranges.Length; ++i)
                {
                    // Residuals are measured on the curve itself, not on the multiplied-out
                    // equation. A range equal to -B divides by zero and makes the residual
                    // infinite or NaN.
                    double diff = stages[i] - (A / (ranges[i] + B) + C);
                    // Keeps the signed residual with the largest magnitude, so AbsMax can be
                    // negative. For residuals 0.5 and -0.8 it ends as -0.8.
                    max = (Math.Abs(diff) > Math.Abs(max)) ? diff : max;
                    diffSq += (diff * diff);
                }
                RMS = Math.Sqrt(diffSq / ranges.Length);
                AbsMax = max;
            }
            catch (Exception except)
            {
                // All five values are reset, so no result of an earlier fit survives a failed one.
                A = B = C = RMS = AbsMax = double.NaN;
                MError.Cascade("UnableToFitFocusConstants", except);
            }
        }

        public void ReadXML(XmlReader xr)
        {
            // The elements must come in this order with no wrapper element, as WriteXML writes
            // them.
            this.A = xr.ReadElementContentAsDouble("A", "");
            this.B = xr.ReadElementContentAsDouble("B", "");
            this.C = xr.ReadElementContentAsDouble("C", "");
            this.RMS = xr.ReadElementContentAsDouble("RMS", "");
            this.AbsMax = xr.ReadElementContentAsDouble("AbsMax", "");
        }

        public void WriteXML(XmlWriter xw)
        {
            // Values are rounded to four decimals, so constants read back differ from the computed
            // ones past that place.
            xw.WriteElementString("A", this.A.ToString("F4", CultureInfo.InvariantCulture));
            xw.WriteElementString("B", this.B.ToString("F4", CultureInfo.InvariantCulture));
            xw.WriteElementString("C", this.C.ToString("F4", CultureInfo.InvariantCulture));
            xw.WriteElementString("RMS", this.RMS.ToString("F4", CultureInfo.InvariantCulture));
            xw.WriteElementString("AbsMax", this.AbsMax.ToString("F4", CultureInfo.InvariantCulture));
        }
    }
}
