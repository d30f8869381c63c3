/*
 * Runs the calibration calculation for a measurement session and keeps its results: CompOut
 * records the chosen measurement pairs and confidence, Mapper holds the compensation parameters,
 * and InputMapper keeps a copy of Mapper from before the run. PerformCalcs copies measurements
 * from the inner, outer and FBB views of the parent data. It re-flips back-site readings when the
 * setup appears flipped, replaces an out-of-range temperature, dispatches by calibration type to
 * CalCalc routines, and on success sets a confidence value and writes a parameter file.
 * SetCfgValues pushes Mapper into the compensation configuration. UpdateTransform refines a drive
 * file's transform by iterative weighted least squares. CalcB89 writes a pass/fail log and shows a
 * result dialog. XML serialization writes and reads CompOut, Mapper and InputMapper in that fixed
 * order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using System.Windows.Forms;
using AlbeNex.LR.Common;
using System.Globalization;
using System.IO;

using AlbeNex.LR.UI6;

namespace AlbeNex.LR.UI5
{
    /// <summary>
    /// Calculation section of a CalibrationData: the results live in the public CompOut, Mapper and
    /// InputMapper fields, and the inputs are read through ParentData from the Settings and
    /// Measurements sections.
    /// </summary>
    internal class CalCalculationData : CalData
    {
        /// <summary>
        /// Returned by Version and written as the Version attribute in XmlSerialize.
        /// </summary>
        private const int c_nVerNum = 1;
        /// <summary>
        /// Degrees-to-radians factor, used to turn the 25 and 115 degree azimuth limits of
        /// QuickCalEvaluateAxAy into radians.
        /// </summary>
        readonly double D2R = Math.PI / 180;
        private const double DANTH = 6.54e-6;
        /// <summary>
        /// Scale factor in the pair-quality value computed by QuickCalEvaluateAxAy.
        /// </summary>
        private const double DRTH = 25.4e-6;
        

        /// <summary>
        /// Holds the measurement pair indices chosen by the pair-selection steps and the confidence
        /// value. Zero in both indices of a pair means the pair has not been chosen yet, and
        /// PerformCalcs then selects it again.
        /// </summary>
        public CompOut CompOut = new CompOut();
        /// <summary>
        /// Parameters read by LoadParameters, used as input by the calculator calls and then
        /// overwritten with their results; also the source for SetCfgValues and the import files.
        /// </summary>
        public TMapper Mapper = new TMapper();
        /// <summary>
        /// Filled from Mapper at the start of each PerformCalcs run, so the values that went into
        /// the last calculation stay available and are serialized next to the results.
        /// </summary>
        public TMapper InputMapper = new TMapper();

        public CalCalculationData(CalibrationData dataParent)
            : base(dataParent)
        {
            
        }

        /// <summary>
        /// Replaces CompOut with a new instance after the base reset; Mapper and InputMapper keep
        /// their values.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            CompOut = new CompOut();
        }
     
        /// <summary>
        /// True only when every one of the five listed sections is read-only; the first section
        /// that is still editable makes it false.
        /// </summary>
        public bool ReadyForCalcs
        {
            get
            {
                foreach (CalData cd in new CalData[]{ParentData.Settings, 
                     ParentData.Linearization, 
                     ParentData.Environment, 
                     ParentData.Measurements, 
                     ParentData.EndingEnvironment})
                {
                    if (!cd.IsReadOnly)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Raw data loading leaves only a reset Mapper and CompOut; nothing is read from the stream
        /// here.
        /// </summary>
        public override void LoadRawData(StreamReader sr, bool extendedData)
        {
            Mapper.Reset();
            CompOut.Reset();
        }

        /// <summary>
        /// Reads "name:value" lines into a dictionary and hands it to Mapper in one call. Keys are
        /// lowercased but not trimmed, so "A1:0.5" gives key "a1" and value 0.5, while "A1 :0.5"
        /// gives key "a1 ".
        /// </summary>
        public override void LoadParameters(StreamReader sr)
        {
            CompOut.Reset();
            Mapper.Reset();

            // Read until the end of the stream; blank and whitespace-only lines are skipped after
            // trimming.
            string sLine = "";
            Dictionary<string, double> dictMapper = new Dictionary<string, double>();
            while ((sLine = sr.ReadLine()) != null)
            {
                sLine = sLine.Trim();
                if (sLine.Length == 0)
                    continue;
                string[] sArray;
                double dValue;
                sArray = sLine.Split('\t');
                // A line with a tab splits into more than one field and is ignored. Only tab-free
                // lines are split again on the colon.
                if (sArray.Length == 1)
                {
                    sArray = sLine.Split(':');
                    // Exactly one colon is required, and the value must parse with the current
                    // culture's number format; other lines are dropped silently. A key seen twice
                    // makes Dictionary.Add throw ArgumentException.
                    if (sArray.Length == 2 && double.TryParse(sArray[1], out dValue))
                        dictMapper.Add(sArray[0].ToLower(), dValue);
                }
            }
            if (Mapper == null)
                Mapper = new TMapper();
            // Loaded is set only after the dictionary has been applied, so it marks a Mapper that
            // was filled from a parameter stream.
            Mapper.FillFromRawDataDictionary(dictMapper);
            Mapper.Loaded = true;
        }

        /// <summary>
        /// Sets Mapper.dTc to the mean temperature of the front-site measurements only; back-site
        /// readings in the list do not affect the average.
        /// </summary>
        public void FillMapperWithAverageTemperature(List<ICalDriveFileMeasurement> listDfm)
        {
            AsiStat statTemp = new AsiStat();
            foreach (ICalDriveFileMeasurement meas in listDfm)
            {
                if (meas.FrontSite)
                    statTemp.AddValue(meas.Temperature);
            }
            Mapper.dTc = statTemp.Mean;
        }

        /// <summary>
        /// Same as the two-argument overload with suppressFile false, so a successful run also
        /// writes the parameter file.
        /// </summary>
        public int PerformCalcs(bool sixHarmonicsOnly)
        {
            return PerformCalcs(sixHarmonicsOnly, false);
        }

        /// <summary>
        /// Returns 0 when the selected calculation succeeds, otherwise the first nonzero code from
        /// the pair-selection or compensation steps. The parameter file is written only on success
        /// and only when suppressFile is false.
        /// </summary>
        public int PerformCalcs(bool sixHarmonicsOnly, bool suppressFile)
        {
            // Taken before any step can change Mapper, so InputMapper holds the parameters as they
            // were when this run started.
            InputMapper.CopyFrom(Mapper);

            List<ICalDriveFileMeasurement> DFMList_inner = new List<ICalDriveFileMeasurement>();
            List<ICalDriveFileMeasurement> DFMList_front = new List<ICalDriveFileMeasurement>();
            List<ICalDriveFileMeasurement> DFMList_back = new List<ICalDriveFileMeasurement>();
            List<ICalDriveFileMeasurement> DFMList_fbb = new List<ICalDriveFileMeasurement>();

            // Flip detection looks at the first inner view only, whether or not that view is
            // flagged as unused. With 9 measurements numT is (9 - 1) / 2 = 4, so entries 1 and 5
            // are compared. The list needs at least two entries for index 1 to exist.
            int numT = (ParentData.Measurements.InnerViews[0].Targets.MeasurementsMinusDrift.Count - 1) / 2;
            ICalDriveFileMeasurement dummyMeas_2 = ParentData.Measurements.InnerViews[0].Targets.MeasurementsMinusDrift[1]; // t0->1
            ICalDriveFileMeasurement dummyMeas_1 = ParentData.Measurements.InnerViews[0].Targets.MeasurementsMinusDrift[1+numT]; // t1->N
            double dummy = Math.Abs(dummyMeas_2.Az - dummyMeas_1.Az);
            // The threshold is in the units of Az, which QuickCalEvaluateAxAy treats as radians by
            // comparing azimuth differences with pi.
            bool setupFlipped = dummy > 1; // flipped setup as indicated by azimuth profile

            // Inner views flagged as unused are skipped entirely. Each remaining measurement is
            // wrapped in a new CalDriveFileMeasurement, and only that object's AER and Point are
            // reassigned.
            foreach (CalMeasView measView in ParentData.Measurements.InnerViews)
            {
                if (measView.UnusedViewInCalibrationCalculation)
                    continue;
                
                foreach (ICalDriveFileMeasurement Current in measView.Targets.MeasurementsMinusDrift)
                {
                    CalDriveFileMeasurement tmpCurrent = new CalDriveFileMeasurement(Current);
                    // On a flipped setup the back-site readings are flipped. Point is then rebuilt
                    // from the new AER so the two representations agree.
                    if (setupFlipped && !tmpCurrent.FrontSite)
                    {
                        tmpCurrent.AER = tmpCurrent.AER.Flip();
                        tmpCurrent.Point = tmpCurrent.AER.ToAsiPoint3D();
                    }
                    DFMList_inner.Add(tmpCurrent);
                }
            }

            // The outer view is read in blocks of four starting after the first LockDownCount
            // entries. The first two entries of each block go to the back list and the last two to
            // the front list.
            if (ParentData.Measurements.OuterView != null)
            {
                CalMeasViewOuter measView = ParentData.Measurements.OuterView;
                List<ICalDriveFileMeasurement> outerMeasList = measView.Targets.MeasurementsMinusDrift;
                int lockDownCount = measView.LockDownCount;

                // Only whole blocks are taken. With LockDownCount 2 and 11 entries, i takes the
                // values 2 and 6 (blocks 2..5 and 6..9), and entry 10 is not used.
                for (int i = lockDownCount; i <= outerMeasList.Count - 4; i += 4)
                {
                    // First two entries of the block: back list.
                    CalDriveFileMeasurement tmpCurrent = new CalDriveFileMeasurement(outerMeasList[i]);
                    if (setupFlipped && !tmpCurrent.FrontSite)
                    {
                        tmpCurrent.AER = tmpCurrent.AER.Flip();
                        tmpCurrent.Point = tmpCurrent.AER.ToAsiPoint3D();
                    }
                    DFMList_back.Add(tmpCurrent);

                    tmpCurrent = new CalDriveFileMeasurement(outerMeasList[i + 1]);
                    if (setupFlipped && !tmpCurrent.FrontSite)
                    {
                        tmpCurrent.AER = tmpCurrent.AER.Flip();
                        tmpCurrent.Point = tmpCurrent.AER.ToAsiPoint3D();
                    }
                    DFMList_back.Add(tmpCurrent);

                    // Third and fourth entries of the block: front list.
                    tmpCurrent = new CalDriveFileMeasurement(outerMeasList[i + 2]);
                    if (setupFlipped && !tmpCurrent.FrontSite)
                    {
                        tmpCurrent.AER = tmpCurrent.AER.Flip();
                        tmpCurrent.Point = tmpCurrent.AER.ToAsiPoint3D();
                    }
                    DFMList_front.Add(tmpCurrent);

                    tmpCurrent = new CalDriveFileMeasurement(outerMeasList[i + 3]);
                    if (setupFlipped && !tmpCurrent.FrontSite)
                    {
                        tmpCurrent.AER = tmpCurrent.AER.Flip();
                        tmpCurrent.Point = tmpCurrent.AER.ToAsiPoint3D();
                    }
                    DFMList_front.Add(tmpCurrent);
                }
            }

            // FBB views are gathered like the inner views: unused views are skipped and back-site
            // readings are flipped when the setup is flipped.
            foreach (CalMeasView measView in ParentData.Measurements.FBBViews)
            {
                if (measView.UnusedViewInCalibrationCalculation)
                    continue;

                foreach (ICalDriveFileMeasurement Current in measView.Targets.MeasurementsMinusDrift)
                {
                    CalDriveFileMeasurement tmpCurrent = new CalDriveFileMeasurement(Current);
                    if (setupFlipped && !tmpCurrent.FrontSite)
                    {
                        tmpCurrent.AER = tmpCurrent.AER.Flip();
                        tmpCurrent.Point = tmpCurrent.AER.ToAsiPoint3D();
                    }
                    DFMList_fbb.Add(tmpCurrent);
                }

            }

            CalCalc calculator = new CalCalc();

            // A dTc below 10 or above 120, for example 0, is replaced by the mean front-site
            // temperature. That mean is taken from the FBB measurements when there are any, and
            // from the inner measurements otherwise.
            if (Mapper.dTc < 10 || Mapper.dTc > 120)
            {
                List<ICalDriveFileMeasurement> dfmTempList = new List<ICalDriveFileMeasurement>();
                if (DFMList_fbb.Count > 0)
                {
                    foreach (ICalDriveFileMeasurement d in DFMList_fbb)
                    {
                        dfmTempList.Add(d);
                    }
                }
                else //inner view
                {
                    foreach (ICalDriveFileMeasurement d in DFMList_inner)
                    {
                        dfmTempList.Add(d);
                    }
                }
                FillMapperWithAverageTemperature(dfmTempList);
            }

            // Each later step runs only while this stays 0, except FullFullComp, which runs in the
            // angle cases whatever the earlier steps returned.
            int noSolution = 0;

            // Index of the first inner view that is in use. This relies on at least one inner view
            // not being flagged as unused; otherwise indexing runs past the last view.
            int firstActiveMeasView = 0;
            while (ParentData.Measurements.InnerViews[firstActiveMeasView].UnusedViewInCalibrationCalculation)
                firstActiveMeasView++;

            // The x0y0 pair is evaluated only when both of its indices are still zero. Once
            // chosen, later runs keep the stored pair. With 9 measurements ct1 is (9 - 1) / 2 + 1
            // = 5.
            if (CompOut.m_n1_x0y0 == 0 && CompOut.m_n2_x0y0 == 0)
            {
                ICalDriveFileMeasurement[] points = ParentData.Measurements.InnerViews[firstActiveMeasView].Targets.MeasurementsMinusDrift.ToArray();
                int ct1 = (points.Length - 1) / 2 + 1;
                noSolution = calculator.Evaluate_x0y0(ParentData.Measurements.InnerViews[firstActiveMeasView].Targets.MeasurementsMinusDrift.ToArray(), ct1, null, CompOut);
            }
            // Filled by ResidualPoints and read by ComputeConfidence; they stay empty if no
            // residual step runs.
            AsiPoint3DCollection ptResX = new AsiPoint3DCollection();
            AsiPoint3DCollection ptResY = new AsiPoint3DCollection();
            AsiPoint3DCollection ptResZ = new AsiPoint3DCollection();

            switch (ParentData.Settings.CalibrationType)
            {
                // Quick and DataCollection share one chain: axis pair, then compensation, then
                // residuals. Each step runs only if the previous one returned 0.
                case CalType.Quick:
                case CalType.DataCollection:
                    if (noSolution == 0)
                        noSolution = QuickCalEvaluateAxAy(ParentData.Measurements.InnerViews[firstActiveMeasView].Targets, false);
                    if (noSolution == 0)
                        noSolution = calculator.QuickCompInsertion(DFMList_inner.ToArray(), Mapper, CompOut);
                    if (noSolution == 0)
                        calculator.ResidualPoints(DFMList_inner, null, null, null, Mapper, ptResX, ptResY, ptResZ);
                    break;

                case CalType.Angle:
                    // The back-list pair is chosen (flag false) only while its indices are unset,
                    // and the front-list pair (flag true) likewise. Stored choices survive between
                    // runs until CompOut is reset.
                    if (noSolution == 0 && CompOut.m_n1_d2 == 0 && CompOut.m_n2_d2 == 0)
                        noSolution = calculator.SelectPair_d2cm(DFMList_back.ToArray(), ParentData.Measurements.InnerViews[firstActiveMeasView].Targets.MeasurementsMinusDrift.ToArray(), CompOut, false);
                    if (noSolution == 0 && CompOut.m_n1_cm == 0 && CompOut.m_n2_cm == 0)
                        noSolution = calculator.SelectPair_d2cm(DFMList_front.ToArray(), ParentData.Measurements.InnerViews[firstActiveMeasView].Targets.MeasurementsMinusDrift.ToArray(), CompOut, true);

                    // Its return value replaces any code from the pair selections above, so the
                    // angle cases report FullFullComp's result. The fifth argument is 0 here and
                    // the eighth is 2.
                    noSolution = calculator.FullFullComp(DFMList_inner.ToArray(), DFMList_back.ToArray(), DFMList_front.ToArray(), DFMList_fbb.ToArray(), 0, Mapper, CompOut, 2, sixHarmonicsOnly);

                    if (noSolution == 0)
                        calculator.ResidualPoints(DFMList_inner, DFMList_back, DFMList_front, DFMList_fbb, Mapper, ptResX, ptResY, ptResZ);
                    break;

                case CalType.FactoryAngle:
                    if (noSolution == 0 && CompOut.m_n1_d2 == 0 && CompOut.m_n2_d2 == 0)
                        noSolution = calculator.SelectPair_d2cm(DFMList_back.ToArray(), ParentData.Measurements.InnerViews[firstActiveMeasView].Targets.MeasurementsMinusDrift.ToArray(), CompOut, false);
                    if (noSolution == 0 && CompOut.m_n1_cm == 0 && CompOut.m_n2_cm == 0)
                        noSolution = calculator.SelectPair_d2cm(DFMList_front.ToArray(), ParentData.Measurements.InnerViews[firstActiveMeasView].Targets.MeasurementsMinusDrift.ToArray(), CompOut, true);

                    // Here the fifth argument is the number of FBB measurements per view, halved:
                    // 40 measurements over 2 views give 40 / 2 / 2 = 10. FBBViews.Count must be
                    // nonzero or the integer division throws. The eighth argument is 1.
                    noSolution = calculator.FullFullComp(DFMList_inner.ToArray(), DFMList_back.ToArray(), DFMList_front.ToArray(), DFMList_fbb.ToArray(), DFMList_fbb.Count / ParentData.Measurements.FBBViews.Count / 2, Mapper, CompOut, 1, sixHarmonicsOnly);

                    if (noSolution == 0)
                        calculator.ResidualPoints(DFMList_inner, DFMList_back, DFMList_front, DFMList_fbb, Mapper, ptResX, ptResY, ptResZ);
                    break;

                // Other calibration types run no calculation, so noSolution keeps the x0y0 result.
                default:
                    break;
            }

            if (noSolution == 0)
            {
                // Compute Confidence
                double c = CalibrationSolver.ComputeConfidence(ptResX, ptResY, ptResZ);
                // Convert.ToInt32 rounds half to even, so a confidence of 72.5 is stored as 72 and
                // 73.5 as 74.
                CompOut.m_nConf = Convert.ToInt32(c);
                if (!suppressFile)
                {
                    // The file layout follows the calibration type: the short quick list for Quick
                    // and DataCollection, the full parameter list for both angle types. The bool
                    // results of the writers are not checked.
                    switch (ParentData.Settings.CalibrationType)
                    {
                        case CalType.Quick:
                        case CalType.DataCollection:
                            CreateImportFileQuick(ParentData.Settings.EmbParamDeltaFile);
                            break;
                        case CalType.Angle:
                        case CalType.FactoryAngle:
                            CreateImportFileFull(ParentData.Settings.EmbParamDeltaFile);
                            break;
                    }
                }
            }
            return noSolution;

        }

        /// <summary>
        /// Writes one pass/fail line per checked measurement to the B89 log file, overwriting any
        /// earlier log, then shows the results dialog. The dialog is shown whether or not writing
        /// the log succeeded.
        /// </summary>
        public void CalcB89()
        {
            try
            {
                StreamWriter sw = new StreamWriter(ParentData.Settings.B89LogFile, false);

                double dL = ParentData.Settings.B89ReferenceLength;
                DisplayFormat disp = DisplayFormat.TheInstance;
                // The reference length is converted to the user's units and formatted by the
                // shared DisplayFormat instance.
                sw.WriteLine("Reference Length {0}", disp.FormatLinearToString(disp.LinearUnitsToUserUnits(dL)));

                foreach (CalMeasView measView in ParentData.Measurements.InnerViews)
                {
                    if (measView.B89Test == CalMeasView.B89TestType.B89Distance)
                    {
                        // Distance tests score every second measurement (indices 1, 3, 5, ...).
                        // The value printed is 100 times signed error divided by MPE, with no
                        // decimals. A signed error of 0.02 against an MPE of 0.05 prints "40
                        // Pass", because the ratio 0.4 lies within plus or minus 1.
                        int cnt = 1;
                        for (int i = 1; i < measView.Targets.Measurements.Count; i += 2)
                        {
                            double signedToMpe = measView.Targets.Measurements[i].B89SignedError / measView.Targets.Measurements[i].B89MPE;

                            // Spaces in the view name become dots, so view "Dist A" gives labels
                            // "Dist.A.1", "Dist.A.2", and so on.
                            sw.WriteLine("{0} {1:F0} {2}", measView.Name.Replace(' ', '.') + "." + cnt, 100 * signedToMpe, Math.Abs(signedToMpe) <= 1 ? "Pass" : "Fail");
                            cnt++;
                        }
                    }
                    else if (measView.B89Test == CalMeasView.B89TestType.B89TwoFace)
                    {
                        sw.WriteLine("TwoFaceTest");

                        int cnt = 1;
                        // Two-face tests use blocks of six measurements. This loop takes offset 1
                        // of each block (1, 7, 13, ...) and labels every line with the target name
                        // of measurement 1.
                        for (int i = 1; i < measView.Targets.Measurements.Count; i += 6)
                        {
                            double signedToMpe = measView.Targets.Measurements[i].B89SignedError / measView.Targets.Measurements[i].B89MPE;
                            sw.WriteLine("{0} {1:F0} {2}", measView.Name.Replace(' ', '.') + "." +
                                measView.Targets.Measurements[1].TargetName.Replace(' ', '.') + "." + cnt, 100 * signedToMpe,
                                Math.Abs(signedToMpe) <= 1 ? "Pass" : "Fail");

                            cnt++;
                        }
                        cnt = 1;
                        // Offset 2 of each six-measurement block (2, 8, 14, ...), labelled with
                        // the target name of measurement 2.
                        for (int i = 2; i < measView.Targets.Measurements.Count; i += 6)
                        {
                            double signedToMpe = measView.Targets.Measurements[i].B89SignedError / measView.Targets.Measurements[i].B89MPE;
                            sw.WriteLine("{0} {1:F0} {2}", measView.Name.Replace(' ', '.') + "." +
                                measView.Targets.Measurements[2].TargetName.Replace(' ', '.') + "." + cnt, 100 * signedToMpe,
                                Math.Abs(signedToMpe) <= 1 ? "Pass" : "Fail");

                            cnt++;
                        }
                        cnt = 1;
                        // Offset 3 of each six-measurement block (3, 9, 15, ...), labelled with
                        // the target name of measurement 3.
                        for (int i = 3; i < measView.Targets.Measurements.Count; i += 6)
                        {
                            double signedToMpe = measView.Targets.Measurements[i].B89SignedError / measView.Targets.Measurements[i].B89MPE;
                            sw.WriteLine("{0} {1:F0} {2}", measView.Name.Replace(' ', '.') + "." +
                                measView.Targets.Measurements[3].TargetName.Replace(' ', '.') + "." + cnt, 100 * signedToMpe,
                                Math.Abs(signedToMpe) <= 1 ? "Pass" : "Fail");

                            cnt++;
                        }
                    }

                }

                sw.Close();
            }
            catch (Exception ex)
            {
            }

            // Reached after the try block in every case; any exception thrown while writing the
            // log is discarded above.
            B89ResultsForm b89 = new B89ResultsForm(ParentData);
            b89.ShowDialog();
        }

        /// <summary>
        /// Copies Mapper into the measurement section's compensation configuration. Calling it
        /// before the import files are written turns the copied fields' "Difference" columns into
        /// zeros, since those columns compare against this configuration.
        /// </summary>
        public void SetCfgValues()
        {
            CfgCompensation loads = ParentData.Measurements.CompensationCfg;

            // Quick and DataCollection copy only these seven values and return. All other types
            // copy the full set below, including Tc.
            if (ParentData.Settings.CalibrationType == CalType.Quick || ParentData.Settings.CalibrationType == CalType.DataCollection)
            {
                loads.A1 = Mapper.dA1;
                loads.A2 = Mapper.dA2;
                loads.A3 = Mapper.dA3;
                loads.Ax = Mapper.dAx;
                loads.Ay = Mapper.dAy;
                loads.D1 = Mapper.dD1;
                loads.El_ElS = Mapper.dEl_ElS;
                return;
            }
            loads.A1 = Mapper.dA1;
            loads.A1_s = Mapper.dA1_s;
            loads.A1_A1 = Mapper.dA1_a1;
            loads.A1_B1 = Mapper.dA1_b1;
            loads.A1_A2 = Mapper.dA1_a2;
            loads.A1_B2 = Mapper.dA1_b2;
            loads.A1_A3 = Mapper.dA1_a3;
            loads.A1_B3 = Mapper.dA1_b3;
            loads.A1_A4 = Mapper.dA1_a4;
            loads.A1_B4 = Mapper.dA1_b4;
            loads.A1_A5 = Mapper.dA1_a5;
            loads.A1_B5 = Mapper.dA1_b5;
            loads.A1_A6 = Mapper.dA1_a6;
            loads.A1_B6 = Mapper.dA1_b6;
            loads.A1_A7 = Mapper.dA1_a7;
            loads.A1_B7 = Mapper.dA1_b7;
            loads.A1_A8 = Mapper.dA1_a8;
            loads.A1_B8 = Mapper.dA1_b8;
            loads.A1_A9 = Mapper.dA1_a9;
            loads.A1_B9 = Mapper.dA1_b9;
            loads.A2 = Mapper.dA2;
            loads.A2_s = Mapper.dA2_s;
            loads.A2_A3 = Mapper.dA2_a3;
            loads.A2_B3 = Mapper.dA2_b3;
            loads.A2_A5 = Mapper.dA2_a5;
            loads.A2_B5 = Mapper.dA2_b5;
            loads.A2_A7 = Mapper.dA2_a7;
            loads.A2_B7 = Mapper.dA2_b7;
            loads.A2_A9 = Mapper.dA2_a9;
            loads.A2_B9 = Mapper.dA2_b9;
            loads.A3 = Mapper.dA3;
            loads.A3_s = Mapper.dA3_s;
            loads.A3_A1 = Mapper.dA3_a1;
            loads.A3_B1 = Mapper.dA3_b1;
            loads.A3_A2 = Mapper.dA3_a2;
            loads.A3_B2 = Mapper.dA3_b2;
            loads.A3_A2_s = Mapper.dA3_a2_s;
            loads.A3_B2_s = Mapper.dA3_b2_s;
            loads.A3_A3 = Mapper.dA3_a3;
            loads.A3_B3 = Mapper.dA3_b3;
            loads.A3_A4 = Mapper.dA3_a4;
            loads.A3_B4 = Mapper.dA3_b4;
            loads.A3_A5 = Mapper.dA3_a5;
            loads.A3_B5 = Mapper.dA3_b5;
            loads.A3_A6 = Mapper.dA3_a6;
            loads.A3_B6 = Mapper.dA3_b6;
            loads.A3_A7 = Mapper.dA3_a7;
            loads.A3_B7 = Mapper.dA3_b7;
            loads.A3_A8 = Mapper.dA3_a8;
            loads.A3_B8 = Mapper.dA3_b8;
            loads.A3_A9 = Mapper.dA3_a9;
            loads.A3_B9 = Mapper.dA3_b9;
            loads.Ax = Mapper.dAx;
            loads.Ay = Mapper.dAy;
            loads.Ax_s = Mapper.dAx_s;
            loads.Ay_s = Mapper.dAy_s;
            loads.D1 = Mapper.dD1;
            loads.D2 = Mapper.dD2;
            loads.D2_s = Mapper.dD2_s;
            loads.D2_A1 = Mapper.dD2_a1;
            loads.D2_B1 = Mapper.dD2_b1;
            loads.X0 = Mapper.dX0;
            loads.Y0 = Mapper.dY0;
            loads.Az_AzC = Mapper.dAz_AzC;
            loads.Az_AzS = Mapper.dAz_AzS;
            loads.Az_AzC_s = Mapper.dAz_AzC_s;
            loads.Az_AzS_s = Mapper.dAz_AzS_s;
            loads.Az_2AzC = Mapper.dAz_2AzC;
            loads.Az_2AzS = Mapper.dAz_2AzS;
            loads.Az_3AzC = Mapper.dAz_3AzC;
            loads.Az_3AzS = Mapper.dAz_3AzS;
            loads.Az_4AzC = Mapper.dAz_4AzC;
            loads.Az_4AzS = Mapper.dAz_4AzS;
            loads.Az_5AzC = Mapper.dAz_5AzC;
            loads.Az_5AzS = Mapper.dAz_5AzS;
            loads.Az_6AzC = Mapper.dAz_6AzC;
            loads.Az_6AzS = Mapper.dAz_6AzS;
            loads.Az_7AzC = Mapper.dAz_7AzC;
            loads.Az_7AzS = Mapper.dAz_7AzS;
            loads.Az_8AzC = Mapper.dAz_8AzC;
            loads.Az_8AzS = Mapper.dAz_8AzS;
            loads.Az_9AzC = Mapper.dAz_9AzC;
            loads.Az_9AzS = Mapper.dAz_9AzS;
            loads.El_2AzC = Mapper.dEl_2AzC;
            loads.El_2AzS = Mapper.dEl_2AzS;
            loads.El_2AzC_s = Mapper.dEl_2AzC_s;
            loads.El_2AzS_s = Mapper.dEl_2AzS_s;
            loads.El_4AzC = Mapper.dEl_4AzC;
            loads.El_4AzS = Mapper.dEl_4AzS;
            loads.El_6AzC = Mapper.dEl_6AzC;
            loads.El_6AzS = Mapper.dEl_6AzS;
            loads.El_8AzC = Mapper.dEl_8AzC;
            loads.El_8AzS = Mapper.dEl_8AzS;
            loads.El_ElS = Mapper.dEl_ElS;
            loads.El_ElC = Mapper.dEl_ElC;
            loads.El_ElS_s = Mapper.dEl_ElS_s;
            loads.El_ElC_s = Mapper.dEl_ElC_s;
            loads.A_Plus = Mapper.dA_plus;
            loads.B_Plus = Mapper.dB_plus;
            loads.D_Plus = Mapper.dD_plus;
            loads.A_Minus = Mapper.dA_minus;
            loads.B_Minus = Mapper.dB_minus;
            loads.C_Minus = Mapper.dC_minus;
            loads.D_Minus = Mapper.dD_minus;
            loads.Tc = Mapper.dTc;
        }

        /// <summary>
        /// Returns false only for a null or empty path. Otherwise it returns true even when opening
        /// or writing the file threw, because exceptions are caught and discarded.
        /// </summary>
        private bool CreateImportFileQuick(string path)
        {
            if (path == null || path.Length == 0)
                return false;
            try
            {
                using (StreamWriter sw = new StreamWriter(path))
                {
                    CfgCompensation orig = ParentData.Measurements.CompensationCfg;
                    // After the header, each row holds a name, the new Mapper value and the
                    // absolute difference from the configured value, separated by spaces and
                    // written with the round-trip "R" format. A configured a1 of 2.5 and a new
                    // value of 2 give "a1 2 0.5".
                    sw.WriteLine("Name,Value,Difference");
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "a1", Mapper.dA1, Math.Abs(orig.A1 - Mapper.dA1)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "a2", Mapper.dA2, Math.Abs(orig.A2 - Mapper.dA2)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "a3", Mapper.dA3, Math.Abs(orig.A3 - Mapper.dA3)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "ax", Mapper.dAx, Math.Abs(orig.Ax - Mapper.dAx)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "ay", Mapper.dAy, Math.Abs(orig.Ay - Mapper.dAy)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "x0", Mapper.dX0, Math.Abs(orig.X0 - Mapper.dX0)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "y0", Mapper.dY0, Math.Abs(orig.Y0 - Mapper.dY0)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "d1", Mapper.dD1, Math.Abs(orig.D1 - Mapper.dD1)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "d2", Mapper.dD2, Math.Abs(orig.D2 - Mapper.dD2)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "El_ElS", Mapper.dEl_ElS, Math.Abs(orig.El_ElS - Mapper.dEl_ElS)));
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
            }
            return true;
        }

        /// <summary>
        /// Same row layout and return rules as CreateImportFileQuick, but over the full parameter
        /// set, with names prefixed by "d".
        /// </summary>
        public bool CreateImportFileFull(string path)
        {
            if (path == null || path.Length == 0)
            {
                return false;
            }
            try
            {
                using (StreamWriter sw = new StreamWriter(path))
                {
                    sw.WriteLine("Name,Value,Difference");

                    CfgCompensation c = ParentData.Measurements.CompensationCfg;
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA1", Mapper.dA1, Math.Abs(c.A1 - Mapper.dA1)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA1_a1", Mapper.dA1_a1, Math.Abs(c.A1_A1 - Mapper.dA1_a1)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA1_b1", Mapper.dA1_b1, Math.Abs(c.A1_B1 - Mapper.dA1_b1)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA1_a2", Mapper.dA1_a2, Math.Abs(c.A1_A2 - Mapper.dA1_a2)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA1_b2", Mapper.dA1_b2, Math.Abs(c.A1_B2 - Mapper.dA1_b2)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA1_a3", Mapper.dA1_a3, Math.Abs(c.A1_A3 - Mapper.dA1_a3)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA1_b3", Mapper.dA1_b3, Math.Abs(c.A1_B3 - Mapper.dA1_b3)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA1_a4", Mapper.dA1_a4, Math.Abs(c.A1_A4 - Mapper.dA1_a4)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA1_b4", Mapper.dA1_b4, Math.Abs(c.A1_B4 - Mapper.dA1_b4)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA1_a5", Mapper.dA1_a5, Math.Abs(c.A1_A5 - Mapper.dA1_a5)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA1_b5", Mapper.dA1_b5, Math.Abs(c.A1_B5 - Mapper.dA1_b5)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA1_a6", Mapper.dA1_a6, Math.Abs(c.A1_A6 - Mapper.dA1_a6)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA1_b6", Mapper.dA1_b6, Math.Abs(c.A1_B6 - Mapper.dA1_b6)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA1_a7", Mapper.dA1_a7, Math.Abs(c.A1_A7 - Mapper.dA1_a7)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA1_b7", Mapper.dA1_b7, Math.Abs(c.A1_B7 - Mapper.dA1_b7)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA1_a8", Mapper.dA1_a8, Math.Abs(c.A1_A8 - Mapper.dA1_a8)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA1_b8", Mapper.dA1_b8, Math.Abs(c.A1_B8 - Mapper.dA1_b8)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA1_a9", Mapper.dA1_a9, Math.Abs(c.A1_A9 - Mapper.dA1_a9)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA1_b9", Mapper.dA1_b9, Math.Abs(c.A1_B9 - Mapper.dA1_b9)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA2", Mapper.dA2, Math.Abs(c.A2 - Mapper.dA2)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA2_a3", Mapper.dA2_a3, Math.Abs(c.A2_A3 - Mapper.dA2_a3)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA2_b3", Mapper.dA2_b3, Math.Abs(c.A2_B3 - Mapper.dA2_b3)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA2_a5", Mapper.dA2_a5, Math.Abs(c.A2_A5 - Mapper.dA2_a5)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA2_b5", Mapper.dA2_b5, Math.Abs(c.A2_B5 - Mapper.dA2_b5)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA2_a7", Mapper.dA2_a7, Math.Abs(c.A2_A7 - Mapper.dA2_a7)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA2_b7", Mapper.dA2_b7, Math.Abs(c.A2_B7 - Mapper.dA2_b7)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA2_a9", Mapper.dA2_a9, Math.Abs(c.A2_A9 - Mapper.dA2_a9)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA2_b9", Mapper.dA2_b9, Math.Abs(c.A2_B9 - Mapper.dA2_b9)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA3", Mapper.dA3, Math.Abs(c.A3 - Mapper.dA3)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA3_a1", Mapper.dA3_a1, Math.Abs(c.A3_A1 - Mapper.dA3_a1)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA3_b1", Mapper.dA3_b1, Math.Abs(c.A3_B1 - Mapper.dA3_b1)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA3_a2", Mapper.dA3_a2, Math.Abs(c.A3_A2 - Mapper.dA3_a2)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA3_b2", Mapper.dA3_b2, Math.Abs(c.A3_B2 - Mapper.dA3_b2)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA3_a3", Mapper.dA3_a3, Math.Abs(c.A3_A3 - Mapper.dA3_a3)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA3_b3", Mapper.dA3_b3, Math.Abs(c.A3_B3 - Mapper.dA3_b3)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA3_a4", Mapper.dA3_a4, Math.Abs(c.A3_A4 - Mapper.dA3_a4)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA3_b4", Mapper.dA3_b4, Math.Abs(c.A3_B4 - Mapper.dA3_b4)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA3_a5", Mapper.dA3_a5, Math.Abs(c.A3_A5 - Mapper.dA3_a5)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA3_b5", Mapper.dA3_b5, Math.Abs(c.A3_B5 - Mapper.dA3_b5)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA3_a6", Mapper.dA3_a6, Math.Abs(c.A3_A6 - Mapper.dA3_a6)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA3_b6", Mapper.dA3_b6, Math.Abs(c.A3_B6 - Mapper.dA3_b6)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA3_a7", Mapper.dA3_a7, Math.Abs(c.A3_A7 - Mapper.dA3_a7)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA3_b7", Mapper.dA3_b7, Math.Abs(c.A3_B7 - Mapper.dA3_b7)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA3_a8", Mapper.dA3_a8, Math.Abs(c.A3_A8 - Mapper.dA3_a8)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA3_b8", Mapper.dA3_b8, Math.Abs(c.A3_B8 - Mapper.dA3_b8)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA3_a9", Mapper.dA3_a9, Math.Abs(c.A3_A9 - Mapper.dA3_a9)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA3_b9", Mapper.dA3_b9, Math.Abs(c.A3_B9 - Mapper.dA3_b9)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dAx", Mapper.dAx, Math.Abs(c.Ax - Mapper.dAx)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dAy", Mapper.dAy, Math.Abs(c.Ay - Mapper.dAy)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dD1", Mapper.dD1, Math.Abs(c.D1 - Mapper.dD1)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dD2", Mapper.dD2, Math.Abs(c.D2 - Mapper.dD2)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dD2_a1", Mapper.dD2_a1, Math.Abs(c.D2_A1 - Mapper.dD2_a1)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dD2_b1", Mapper.dD2_b1, Math.Abs(c.D2_B1 - Mapper.dD2_b1)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dX0", Mapper.dX0, Math.Abs(c.X0 - Mapper.dX0)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dY0", Mapper.dY0, Math.Abs(c.Y0 - Mapper.dY0)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dAz_AzC", Mapper.dAz_AzC, Math.Abs(c.Az_AzC - Mapper.dAz_AzC)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dAz_AzS", Mapper.dAz_AzS, Math.Abs(c.Az_AzS - Mapper.dAz_AzS)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dAz_2AzC", Mapper.dAz_2AzC, Math.Abs(c.Az_2AzC - Mapper.dAz_2AzC)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dAz_2AzS", Mapper.dAz_2AzS, Math.Abs(c.Az_2AzS - Mapper.dAz_2AzS)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dAz_3AzC", Mapper.dAz_3AzC, Math.Abs(c.Az_3AzC - Mapper.dAz_3AzC)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dAz_3AzS", Mapper.dAz_3AzS, Math.Abs(c.Az_3AzS - Mapper.dAz_3AzS)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dAz_4AzC", Mapper.dAz_4AzC, Math.Abs(c.Az_4AzC - Mapper.dAz_4AzC)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dAz_4AzS", Mapper.dAz_4AzS, Math.Abs(c.Az_4AzS - Mapper.dAz_4AzS)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dAz_5AzC", Mapper.dAz_5AzC, Math.Abs(c.Az_5AzC - Mapper.dAz_5AzC)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dAz_5AzS", Mapper.dAz_5AzS, Math.Abs(c.Az_5AzS - Mapper.dAz_5AzS)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dAz_6AzC", Mapper.dAz_6AzC, Math.Abs(c.Az_6AzC - Mapper.dAz_6AzC)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dAz_6AzS", Mapper.dAz_6AzS, Math.Abs(c.Az_6AzS - Mapper.dAz_6AzS)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dAz_7AzC", Mapper.dAz_7AzC, Math.Abs(c.Az_7AzC - Mapper.dAz_7AzC)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dAz_7AzS", Mapper.dAz_7AzS, Math.Abs(c.Az_7AzS - Mapper.dAz_7AzS)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dAz_8AzC", Mapper.dAz_8AzC, Math.Abs(c.Az_8AzC - Mapper.dAz_8AzC)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dAz_8AzS", Mapper.dAz_8AzS, Math.Abs(c.Az_8AzS - Mapper.dAz_8AzS)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dAz_9AzC", Mapper.dAz_9AzC, Math.Abs(c.Az_9AzC - Mapper.dAz_9AzC)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dAz_9AzS", Mapper.dAz_9AzS, Math.Abs(c.Az_9AzS - Mapper.dAz_9AzS)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dEl_2AzC", Mapper.dEl_2AzC, Math.Abs(c.El_2AzC - Mapper.dEl_2AzC)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dEl_2AzS", Mapper.dEl_2AzS, Math.Abs(c.El_2AzS - Mapper.dEl_2AzS)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dEl_4AzC", Mapper.dEl_4AzC, Math.Abs(c.El_4AzC - Mapper.dEl_4AzC)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dEl_4AzS", Mapper.dEl_4AzS, Math.Abs(c.El_4AzS - Mapper.dEl_4AzS)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dEl_6AzC", Mapper.dEl_6AzC, Math.Abs(c.El_6AzC - Mapper.dEl_6AzC)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dEl_6AzS", Mapper.dEl_6AzS, Math.Abs(c.El_6AzS - Mapper.dEl_6AzS)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dEl_8AzC", Mapper.dEl_8AzC, Math.Abs(c.El_8AzC - Mapper.dEl_8AzC)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dEl_8AzS", Mapper.dEl_8AzS, Math.Abs(c.El_8AzS - Mapper.dEl_8AzS)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dEl_ElS", Mapper.dEl_ElS, Math.Abs(c.El_ElS - Mapper.dEl_ElS)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dB_plus", Mapper.dB_plus, Math.Abs(c.B_Plus - Mapper.dB_plus)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA_plus", Mapper.dA_plus, Math.Abs(c.A_Plus - Mapper.dA_plus)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dD_Plus", Mapper.dD_plus, Math.Abs(c.D_Plus - Mapper.dD_plus)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dB_Minus", Mapper.dB_minus, Math.Abs(c.B_Minus - Mapper.dB_minus)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA_Minus", Mapper.dA_minus, Math.Abs(c.A_Minus - Mapper.dA_minus)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dC_Minus", Mapper.dC_minus, Math.Abs(c.C_Minus - Mapper.dC_minus)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dD_Minus", Mapper.dD_minus, Math.Abs(c.D_Minus - Mapper.dD_minus)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dTc", Mapper.dTc, Math.Abs(c.Tc - Mapper.dTc)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dAy_s", Mapper.dAy_s, Math.Abs(c.Ay_s - Mapper.dAy_s)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dAx_s", Mapper.dAx_s, Math.Abs(c.Ax_s - Mapper.dAx_s)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dD2_s", Mapper.dD2_s, Math.Abs(c.D2_s - Mapper.dD2_s)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dAz_AzC_s", Mapper.dAz_AzC_s, Math.Abs(c.Az_AzC_s - Mapper.dAz_AzC_s)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dAz_AzS_s", Mapper.dAz_AzS_s, Math.Abs(c.Az_AzS_s - Mapper.dAz_AzS_s)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dEl_ElC_s", Mapper.dEl_ElC_s, Math.Abs(c.El_ElC_s - Mapper.dEl_ElC_s)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dEl_ElS_s", Mapper.dEl_ElS_s, Math.Abs(c.El_ElS_s - Mapper.dEl_ElS_s)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dEl_ElC", Mapper.dEl_ElC, Math.Abs(c.El_ElC - Mapper.dEl_ElC)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA3_b2_s", Mapper.dA3_b2_s, Math.Abs(c.A3_B2_s - Mapper.dA3_b2_s)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA3_a2_s", Mapper.dA3_a2_s, Math.Abs(c.A3_A2_s - Mapper.dA3_a2_s)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dEl_2AzC_s", Mapper.dEl_2AzC_s, Math.Abs(c.El_2AzC_s - Mapper.dEl_2AzC_s)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dEl_2AzS_s", Mapper.dEl_2AzS_s, Math.Abs(c.El_2AzS_s - Mapper.dEl_2AzS_s)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA3_s", Mapper.dA3_s, Math.Abs(c.A3_s - Mapper.dA3_s)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA2_s", Mapper.dA2_s, Math.Abs(c.A2_s - Mapper.dA2_s)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA1_b2_s", Mapper.dA1_b2_s, Math.Abs(c.A1_B2_s - Mapper.dA1_b2_s)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA1_a2_s", Mapper.dA1_a2_s, Math.Abs(c.A1_A2_s - Mapper.dA1_a2_s)));
                    sw.WriteLine(String.Format("{0} {1:R} {2:R}", "dA1_s", Mapper.dA1_s, Math.Abs(c.A1_s - Mapper.dA1_s)));
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
            }
            return true;
        }

        /// <summary>
        /// Refines df.Transform so that the nominals of measurements 0..nCurMeas map onto their
        /// calibrated measured points, by repeated weighted least-squares steps on three angles and
        /// three offsets. Returns 0 on convergence, 1 when a step would raise the RMS and is
        /// rejected, 2 after 30 accepted steps without converging, and 3 when fewer than three
        /// points are available.
        /// </summary>
        public int UpdateTransform(CalDriveFile df, int nCurMeas)
        {
            // The loop below computes point images through df.Transform but derivatives and
            // updates through tmTr, so the two must refer to the same transform object.
            AsiABGTransformationMatrix tmTr = df.Transform;

            // prepare data
            int nCount = nCurMeas + 1;
            int nIter = 0, i, j;
            int nIterMax = 30;
            int nRetVal = 0;
            int iMirr_Ax = -1;
            int iMirr_Ax_Tr = 0;
            int iMirr_Ay = -1;
            double[,] fT = new double[6, 6];
            double[] fA = new double[6];
            double[] fB = new double[6];

            double dMaxD = 10000;
            double dMaxD2 = 10000;

            const double fdTol = 0.000001;
            const double fdAlphaTol = 0.000001;

            double dRmsOld, dRmsNew;
            double dMinDist = 1000;
            double dTmpDist;
            double aDx = 0.0, aDy = 0.0, aDz = 0.0, a8, a9, a10, a11, a12;
            AsiABGTransformationMatrix tmTmp = new AsiABGTransformationMatrix();
            nCount = nCurMeas + 1;
            // The first origin target within the used measurements reserves an extra slot straight
            // after it (iMirr_Ax_Tr) for a constructed point, which raises nCount by one. With
            // nCurMeas 4 and the origin target at index 1, nCount becomes 6 and the extra slot is
            // index 2.
            for (i = 0; i < nCount; ++i)
            {
                if (df.Measurements[i].TargetType == TargetType.OriginTarget)
                {
                    iMirr_Ax = i;
                    iMirr_Ax_Tr = i + 1;
                    nCount++;
                    break;
                }
            }
            // One measurement plus its extra slot still counts as only two points, which is too
            // few for the fit.
            if (nCount < 3)
                return 3;

            double[] dDiffX = new double[nCount];
            double[] dDiffY = new double[nCount];
            double[] dDiffZ = new double[nCount];
            double[] dXdAlpha = new double[nCount];
            double[] dXdBeta = new double[nCount];
            double[] dXdGamma = new double[nCount];
            double[] dYdAlpha = new double[nCount];
            double[] dYdBeta = new double[nCount];
            double[] dYdGamma = new double[nCount];
            double[] dZdAlpha = new double[nCount];
            double[] dZdBeta = new double[nCount];
            double[] dZdGamma = new double[nCount];
            AsiPoint3D[] pVecNiwm = new AsiPoint3D[nCount];
            AsiPoint3D[] pVecNi = new AsiPoint3D[nCount];
            AsiPoint3D[] pVecMeas = new AsiPoint3D[nCount];
            double[] pWeight = new double[nCount];

            for (i = 0; i < nCount; i++)
                pWeight[i] = 1.0;

            // 1 when an extra slot was reserved, else 0. It is the shift between a slot index
            // after the extra slot and the measurement that fills it.
            int nTrms_end = nCount - (nCurMeas + 1);

            // Every slot before the extra slot is filled from the measurement with the same index.
            for (i = 0; i < iMirr_Ax_Tr; i++)  // measured nominals
            {
                pVecNi[i] = new AsiPoint3D(df.Measurements[i].PointNom);
                pVecMeas[i] = new AsiPoint3D(df.Measurements[i].Point);
                pVecMeas[i] = CalibratePoint(pVecMeas[i], true, Mapper, df.Measurements[i].Temperature);
            }
            // Slots after the extra slot come from the measurement one index lower. Without an
            // origin target, iMirr_Ax_Tr is 0, so this loop alone fills every slot from the same
            // index. In the nCurMeas 4 example, slots 3, 4 and 5 take measurements 2, 3 and 4.
            for (i = iMirr_Ax_Tr + nTrms_end; i < nCount; i++) // measured nominals
            {
                pVecNi[i] = new AsiPoint3D(df.Measurements[i - nTrms_end].PointNom);
                pVecMeas[i] = new AsiPoint3D(df.Measurements[i - nTrms_end].Point);
                pVecMeas[i] = CalibratePoint(pVecMeas[i], true, Mapper, df.Measurements[i - nTrms_end].Temperature);
            }

            // Builds the extra point. It finds the nominal nearest to the origin target's nominal
            // and takes a unit direction toward it. A perpendicular direction is the cross product
            // of that unit direction with the x axis, or with the z axis when the direction leans
            // more toward x than toward z. This relies on another nominal lying closer than 1000;
            // otherwise iMirr_Ay stays -1 and the lookup fails.
            if (iMirr_Ax_Tr > 0)
            {
                for (i = 0; i < nCount; i++)
                {
                    if (i != iMirr_Ax_Tr && i != iMirr_Ax)
                    {
                        dTmpDist = pVecNi[i].Distance(pVecNi[iMirr_Ax]);
                        if (dTmpDist < dMinDist)
                        {
                            dMinDist = dTmpDist;
                            iMirr_Ay = i;
                        }
                    }
                }
                aDx = pVecNi[iMirr_Ay].X - pVecNi[iMirr_Ax].X;
                aDy = pVecNi[iMirr_Ay].Y - pVecNi[iMirr_Ax].Y;
                aDz = pVecNi[iMirr_Ay].Z - pVecNi[iMirr_Ax].Z;
                aDx /= dMinDist;
                aDy /= dMinDist;
                aDz /= dMinDist;
                // With the origin nominal at (0,0,0) and the nearest at (0,2,0), the direction is
                // (0,1,0) and dMinDist is 2. The x axis is used, the cross product is (0,0,-1),
                // and the extra nominal becomes (0,0,-2).
                a8 = 1.0;
                a9 = 0.0;
                a10 = 0.0;
                if (Math.Abs(aDx) > Math.Abs(aDz))
                {
                    a8 = 0.0;
                    a10 = 1.0;
                }
                a11 = aDy * a10;
                a12 = aDz * a8 - aDx * a10;
                double a13 = -aDy * a8;
                double fMod = Math.Sqrt(Math.Abs(a11 * a11 + a12 * a12 + a13 * a13));
                a11 /= fMod;
                a12 /= fMod;
                a13 /= fMod;
                pVecNi[iMirr_Ax_Tr] = new AsiPoint3D(pVecNi[iMirr_Ax].X + a11 * dMinDist, pVecNi[iMirr_Ax].Y + a12 * dMinDist, pVecNi[iMirr_Ax].Z + a13 * dMinDist);
                // The extra point's "measured" position is its nominal mapped through the
                // transform as it stands on entry. Its residual therefore grows only as the fit
                // moves away from the starting pose at that point.
                pVecMeas[iMirr_Ax_Tr] = df.Transform.Multiply(pVecNi[iMirr_Ax_Tr]);
            }
            // The extra point's weight drops to 0 as soon as one other point lies off the
            // origin-to-nearest line by more than about 45.6 degrees, where the absolute cosine is
            // below 0.7. The extra point keeps weight 1 only when all the other points are close
            // to that line.
            if (nCount > 3 && iMirr_Ax_Tr != 0) // if decide to check for colinearity of mirror points
            {
                for (i = 0; i < nCount; i++) // for "0" target point: if the points are still collinear set to zero.
                {
                    if (i != iMirr_Ax_Tr && i != iMirr_Ay && i != iMirr_Ax)
                    {
                        a8 = pVecNi[i].X - pVecNi[iMirr_Ax].X;
                        a9 = pVecNi[i].Y - pVecNi[iMirr_Ax].Y;
                        a10 = pVecNi[i].Z - pVecNi[iMirr_Ax].Z;
                        a11 = Math.Sqrt(Math.Abs(a8 * a8 + a9 * a9 + a10 * a10));
                        a8 /= a11;
                        a9 /= a11;
                        a10 /= a11;
                        if (Math.Abs(aDx * a8 + aDy * a9 + aDz * a10) < 0.7)
                        {
                            pWeight[iMirr_Ax_Tr] = 0.0;
                            break;
                        }
                    }
                }
            }

            // When the extra point was dropped and more than four slots exist, pairs of other
            // points are compared as seen from the nearest point. Two directions differing by more
            // than about 45.6 degrees set the origin target's own weight to 0. The break leaves
            // only the inner loop.
            if (nCount > 4 && iMirr_Ax_Tr != 0 && iMirr_Ax != -1 && pWeight[iMirr_Ax_Tr] == 0.0) // if still zero
            {
                for (i = 0; i < nCount; i++) //for "3" point also. Check for colinearity between 0->3 line and 3->N.  If still collinear set to zero
                {
                    if (i != iMirr_Ax_Tr && i != iMirr_Ay && i != iMirr_Ax)
                    {
                        aDx = pVecNi[i].X - pVecNi[iMirr_Ay].X;
                        aDy = pVecNi[i].Y - pVecNi[iMirr_Ay].Y;
                        aDz = pVecNi[i].Z - pVecNi[iMirr_Ay].Z;
                        double fModu = Math.Sqrt(Math.Abs(aDx * aDx + aDy * aDy + aDz * aDz));
                        aDx /= fModu;
                        aDy /= fModu;
                        aDz /= fModu;
                        for (j = i + 1; j < nCount; j++)
                        {
                            if (j != iMirr_Ax_Tr && j != iMirr_Ay && j != iMirr_Ax)
                            {
                                a8 = pVecNi[j].X - pVecNi[iMirr_Ay].X;
                                a9 = pVecNi[j].Y - pVecNi[iMirr_Ay].Y;
                                a10 = pVecNi[j].Z - pVecNi[iMirr_Ay].Z;
                                a11 = Math.Sqrt(Math.Abs(a8 * a8 + a9 * a9 + a10 * a10));
                                a8 /= a11;
                                a9 /= a11;
                                a10 /= a11;
                                if (Math.Abs(aDx * a8 + aDy * a9 + aDz * a10) < 0.7)
                                {
                                    pWeight[iMirr_Ax] = 0.0;
                                    break;
                                }
                            }
                        }
                    }
                }
            } // check for colinearity

            // dTmpDist now holds the total weight, which is used to normalise the normal
            // equations. Six slots with the extra point weighted 0 give 5.
            dTmpDist = 0.0;
            for (i = 0; i < nCount; i++)
            {
                dTmpDist += pWeight[i];
            }

            // Iterates until the angle step and the offset step both have a length of at most
            // 1e-6, or until one of the exits below is taken.
            while (dMaxD > fdTol || dMaxD2 > fdAlphaTol)
            {
                nIter++;
                for (i = 0; i < nCount; i++)
                    pVecNiwm[i] = df.Transform.Multiply(pVecNi[i]);
                // RMS before the step; a step is accepted only if it does not raise this by more
                // than 1e-6.
                dRmsOld = RMS_Transform(pVecMeas, pVecNiwm, pWeight, nCount);

                double cosG = Math.Cos(tmTr.Matrix.Gamma);
                double sinG = Math.Sin(tmTr.Matrix.Gamma);
                double cosB = Math.Cos(tmTr.Matrix.Beta);
                double sinB = Math.Sin(tmTr.Matrix.Beta);
                double cosA = Math.Cos(tmTr.Matrix.Alpha);
                double sinA = Math.Sin(tmTr.Matrix.Alpha);

                // differences and partial derivatives of the transformed nominals
                for (i = 0; i < nCount; i++)
                {
                    AsiPoint3D ptNom = pVecNi[i];
                    dDiffX[i] = pVecNiwm[i].X - pVecMeas[i].X;
                    dDiffY[i] = pVecNiwm[i].Y - pVecMeas[i].Y;
                    dDiffZ[i] = pVecNiwm[i].Z - pVecMeas[i].Z;
                    // The x row of this rotation does not involve alpha, so its alpha derivative
                    // is zero. The derivatives with respect to the three offsets are unit vectors,
                    // so they are not stored; they appear as the plain residual sums in fA[3..5]
                    // and the derivative sums in fT[0..2, 3..5].
                    dXdAlpha[i] = 0.0;
                    dXdBeta[i] = -sinB * cosG * ptNom.X - sinB * sinG * ptNom.Y - cosB * ptNom.Z;
                    dXdGamma[i] = -cosB * sinG * ptNom.X + cosB * cosG * ptNom.Y;
                    dYdAlpha[i] = (sinA * sinG + cosA * sinB * cosG) * ptNom.X + (-sinA * cosG + cosA * sinB * sinG) * ptNom.Y + cosA * cosB * ptNom.Z;
                    dYdBeta[i] = sinA * cosB * cosG * ptNom.X + sinA * cosB * sinG * ptNom.Y - sinA * sinB * ptNom.Z;
                    dYdGamma[i] = (-cosA * cosG - sinA * sinB * sinG) * ptNom.X + (-cosA * sinG + sinA * sinB * cosG) * ptNom.Y;
                    dZdAlpha[i] = (cosA * sinG - sinA * sinB * cosG) * ptNom.X + (-cosA * cosG - sinA * sinB * sinG) * ptNom.Y - sinA * cosB * ptNom.Z;
                    dZdBeta[i] = cosA * cosB * cosG * ptNom.X + cosA * cosB * sinG * ptNom.Y - cosA * sinB * ptNom.Z;
                    dZdGamma[i] = (sinA * cosG - cosA * sinB * sinG) * ptNom.X + (sinA * sinG + cosA * sinB * cosG) * ptNom.Y;
                }

                for (i = 0; i < 6; i++)
                {
                    fA[i] = 0.0;
                    for (j = 0; j < 6; j++)
                        fT[i, j] = 0.0;
                }

                // Accumulates the weighted gradient (fA) and the upper triangle of the weighted
                // normal matrix (fT). The offset block fT[3..5, 3..5] gets no sums here because
                // the offset derivatives are orthogonal unit vectors. Its off-diagonal terms stay
                // zero.
                for (i = 0; i < nCount; i++)
                {
                    double w = pWeight[i];
                    fA[0] += (dDiffX[i] * dXdAlpha[i] + dDiffY[i] * dYdAlpha[i] + dDiffZ[i] * dZdAlpha[i]) * w;
                    fA[1] += (dDiffX[i] * dXdBeta[i] + dDiffY[i] * dYdBeta[i] + dDiffZ[i] * dZdBeta[i]) * w;
                    fA[2] += (dDiffX[i] * dXdGamma[i] + dDiffY[i] * dYdGamma[i] + dDiffZ[i] * dZdGamma[i]) * w;
                    fA[3] += dDiffX[i] * w;
                    fA[4] += dDiffY[i] * w;
                    fA[5] += dDiffZ[i] * w;

                    fT[0, 0] += (dXdAlpha[i] * dXdAlpha[i] + dYdAlpha[i] * dYdAlpha[i] + dZdAlpha[i] * dZdAlpha[i]) * w;
                    fT[0, 1] += (dXdAlpha[i] * dXdBeta[i] + dYdAlpha[i] * dYdBeta[i] + dZdAlpha[i] * dZdBeta[i]) * w;
                    fT[0, 2] += (dXdAlpha[i] * dXdGamma[i] + dYdAlpha[i] * dYdGamma[i] + dZdAlpha[i] * dZdGamma[i]) * w;
                    fT[0, 3] += dXdAlpha[i] * w;
                    fT[0, 4] += dYdAlpha[i] * w;
                    fT[0, 5] += dZdAlpha[i] * w;
                    fT[1, 1] += (dXdBeta[i] * dXdBeta[i] + dYdBeta[i] * dYdBeta[i] + dZdBeta[i] * dZdBeta[i]) * w;
                    fT[1, 2] += (dXdBeta[i] * dXdGamma[i] + dYdBeta[i] * dYdGamma[i] + dZdBeta[i] * dZdGamma[i]) * w;
                    fT[1, 3] += dXdBeta[i] * w;
                    fT[1, 4] += dYdBeta[i] * w;
                    fT[1, 5] += dZdBeta[i] * w;
                    fT[2, 2] += (dXdGamma[i] * dXdGamma[i] + dYdGamma[i] * dYdGamma[i] + dZdGamma[i] * dZdGamma[i]) * w;
                    fT[2, 3] += dXdGamma[i] * w;
                    fT[2, 4] += dYdGamma[i] * w;
                    fT[2, 5] += dZdGamma[i] * w;
                }

                // Divides each upper-triangle entry once by the total weight and mirrors it into
                // the lower triangle, so fT[1,0] equals the scaled fT[0,1].
                for (i = 0; i < 6; i++)
                {
                    fA[i] /= dTmpDist;
                    for (j = 0; j <= i; j++)
                    {
                        fT[j, i] /= dTmpDist;
                        fT[i, j] = fT[j, i];
                    }
                }
                // Each offset diagonal would be the total weight divided by the total weight,
                // which is exactly 1, so it is set directly.
                fT[3, 3] = 1.0;
                fT[4, 4] = 1.0;
                fT[5, 5] = 1.0;

                // Solves fT times fB equals fA for the step. fB[0..2] holds the angle corrections
                // and fB[3..5] the offset corrections, both subtracted below.
                CalCalc.SysLinEq(fT, fA, fB);
                dMaxD = Math.Sqrt(Math.Abs(fB[0] * fB[0] + fB[1] * fB[1] + fB[2] * fB[2]));
                dMaxD2 = Math.Sqrt(Math.Abs(fB[3] * fB[3] + fB[4] * fB[4] + fB[5] * fB[5]));

                // The candidate transform is built in tmTmp and tried before it replaces tmTr.
                tmTmp.Matrix.Set(tmTr.Matrix.Alpha - fB[0], tmTr.Matrix.Beta - fB[1], tmTr.Matrix.Gamma - fB[2]);
                tmTmp.Origin = new AsiPoint3D(tmTr.Origin.X - fB[3], tmTr.Origin.Y - fB[4], tmTr.Origin.Z - fB[5]);

                for (i = 0; i < nCount; i++)
                    pVecNiwm[i] = tmTmp.Multiply(pVecNi[i]);
                dRmsNew = RMS_Transform(pVecMeas, pVecNiwm, pWeight, nCount);
                // A step that raises the weighted RMS is rejected, and the method returns 1 with
                // tmTr left at the previous accepted values.
                if (dRmsNew > dRmsOld + 0.000001)
                {
                    nRetVal = 1;
                    break;
                }
                tmTr.SetTransform(tmTmp);
                // The 30th step is applied before returning 2, so the transform holds the last
                // accepted iterate.
                if (nIter == nIterMax)
                {
                    nRetVal = 2;
                    break;
                }
            }
            return nRetVal;
        }

        /// <summary>
        /// Corrects a single point by wrapping it in a new measurement, setting its
        /// azimuth/elevation/range from the point and its temperature, and calling Calibrate with
        /// the given flag and mapper. It returns the measurement's Point after that call.
        /// </summary>
        private AsiPoint3D CalibratePoint(AsiPoint3D pt, bool bCal, TMapper mapper, double temperature)
        {
            ICalDriveFileMeasurement meas = new CalDriveFileMeasurement();
            meas.Point = pt;
            meas.AER = AzElRange.FromPoint(pt);
            meas.Temperature = temperature;
            meas.Calibrate(bCal, mapper);
            return meas.Point;
        }

        /// <summary>
        /// Picks the pair of measurements whose distance is most sensitive to Ax and Ay, judged by
        /// the smallest pair-quality value, and stores the pair indices and value in CompOut.
        /// Returns 0 on success, 8 when no pair beats the threshold, and 9 when one does but no
        /// more than one pair qualified at all.
        /// </summary>
        public int QuickCalEvaluateAxAy(CalDriveFile df, bool bTransformNominals)
        {
            int nMinPairs = 1;
            // Only the first half of the list is used, rounded up: 9 measurements give (9 + 1) / 2
            // = 5, that is indices 0 to 4.
            int nCount = (df.MeasurementsMinusDrift.Count + 1) / 2;
            int i, j;
            int nRetVal = 8;
            int nPairs = 0;
            double dXay1, dXay2, dYay1, dYay2, dZay1, dZay2, dDerAy;
            double dXax1, dXax2, dYax1, dYax2, dZax1, dZax2, dDerAx;
            double cE1, sE1, sA1, cA1, cE2, sE2, sA2, cA2;
            double dAzDiff, dDist, dModel;
            double dBestModel = 100;
            double dAzMin, dAzMax;
            ICalDriveFileMeasurement[] meas = new CalDriveFileMeasurement[nCount];
            dAzMin = D2R * 25;
            dAzMax = D2R * 115;

            for (i = 0; i < nCount; i++)
            {
                meas[i] = new CalDriveFileMeasurement(df.MeasurementsMinusDrift[i]);
                // With bTransformNominals the measured points are replaced by the nominals mapped
                // through df.Transform, and AER is rebuilt from them.
                if (bTransformNominals)
                {
                    meas[i].Point = df.Transform.Multiply(meas[i].PointNom);
                    meas[i].AER = AzElRange.FromPoint(meas[i].Point);
                }
            }

            for (i = 0; i < nCount; i++)
            {
                for (j = i + 1; j < nCount; j++)
                {
                    // Azimuth separation wrapped to at most pi: 350 and 10 degrees give 340,
                    // folded to 20 degrees, which lies outside the 25 to 115 degree window.
                    dAzDiff = Math.Abs(meas[i].Az - meas[j].Az);
                    if (dAzDiff > Math.PI)
                        dAzDiff = Math.Abs(dAzDiff - 2 * Math.PI);

                    // Pairs involving an origin target, or whose azimuth separation is not
                    // strictly between 25 and 115 degrees, are skipped and do not count toward
                    // nPairs.
                    if (meas[i].TargetType != TargetType.OriginTarget && meas[j].TargetType != TargetType.OriginTarget && dAzDiff > dAzMin && dAzDiff < dAzMax)
                    {
                        nPairs++;
                        cE1 = Math.Cos(meas[i].El);
                        sE1 = Math.Sin(meas[i].El);
                        sA1 = Math.Sin(meas[i].Az);
                        cA1 = Math.Cos(meas[i].Az);
                        cE2 = Math.Cos(meas[j].El);
                        sE2 = Math.Sin(meas[j].El);
                        sA2 = Math.Sin(meas[j].Az);
                        cA2 = Math.Cos(meas[j].Az);

                        // Partial derivatives of each point's X, Y and Z with respect to Ax
                        // (below, Ay), built from range, elevation and azimuth.
                        dZax1 = -meas[i].Range * (sE1 * cA1 * cA1 - sA1 * sA1);
                        dZax2 = -meas[j].Range * (sE2 * cA2 * cA2 - sA2 * sA2);
                        dXax1 = meas[i].Range * (sE1 + 1) * sA1 * cA1;
                        dXax2 = meas[j].Range * (sE2 + 1) * sA2 * cA2;
                        dYax1 = meas[i].Range * cE1 * cA1;
                        dYax2 = meas[j].Range * cE2 * cA2;

                        dZay1 = -meas[i].Range * (sE1 + 1) * sA1 * cA1;
                        dZay2 = -meas[j].Range * (sE2 + 1) * sA2 * cA2;
                        dXay1 = meas[i].Range * (sE1 * sA1 * sA1 - cA1 * cA1);
                        dXay2 = meas[j].Range * (sE2 * sA2 * sA2 - cA2 * cA2);
                        dYay1 = meas[i].Range * cE1 * sA1;
                        dYay2 = meas[j].Range * cE2 * sA2;

                        // Derivatives of the squared distance between the two points: twice the
                        // coordinate difference dotted with the difference of the two points'
                        // partial derivatives.
                        dDerAx = 2 * (meas[i].X - meas[j].X) * (dXax1 - dXax2) + 2 * (meas[i].Y - meas[j].Y) * (dYax1 - dYax2) + 2 * (meas[i].Z - meas[j].Z) * (dZax1 - dZax2);
                        dDerAy = 2 * (meas[i].X - meas[j].X) * (dXay1 - dXay2) + 2 * (meas[i].Y - meas[j].Y) * (dYay1 - dYay2) + 2 * (meas[i].Z - meas[j].Z) * (dZay1 - dZay2);

                        dDist = meas[i].Point.Distance(meas[j].Point);
                        // A smaller value means a stronger combined Ax/Ay sensitivity for the
                        // pair's distance. A pair whose sensitivities are both zero gives infinity
                        // and is never chosen.
                        dModel = 14.32394487827058 * dDist * DRTH / Math.Sqrt(dDerAy * dDerAy + dDerAx * dDerAx);
                        // Strictly smaller replaces, so among equal values the first pair in i, j
                        // order is kept. CompOut is left untouched when no pair qualifies, because
                        // the start value of 100 is never beaten.
                        if (dModel < dBestModel)
                        {
                            dBestModel = dModel;
                            CompOut.m_n1_axay = i;
                            CompOut.m_n2_axay = j;
                            CompOut.m_dDaxay_model = dBestModel;
                        }
                    }
                }
            }

            // nPairs counts every pair in the azimuth window, not only those below the threshold.
            // A best value below the threshold with only one qualifying pair still returns 9.
            if (dBestModel < 0.0003747143980155584)
            {
                nRetVal = 9;
                if (nPairs > nMinPairs)
                    nRetVal = 0;
            }
            return nRetVal;
        }

        /// <summary>
        /// Weighted RMS over the first nCount points: the square root of the sum of w times the
        /// squared distance, divided by the sum of w. Distances 3 and 4 with weights 1 and 1 give
        /// sqrt(12.5), about 3.54. With the second weight 0 they give 3.
        /// </summary>
        private double RMS_Transform(AsiPoint3D[] pVecMeas, AsiPoint3D[] pVecNomTr, double[] pDWeight, int nCount)
        {
            double dSum = 0.0;
            double dx, dy, dz;
            double dWeightSum = 0.0;
            for (int i = 0; i < nCount; i++)
            {
                dWeightSum += pDWeight[i];
                dx = pVecMeas[i].X - pVecNomTr[i].X;
                dy = pVecMeas[i].Y - pVecNomTr[i].Y;
                dz = pVecMeas[i].Z - pVecNomTr[i].Z;
                dSum += (dx * dx + dy * dy + dz * dz) * pDWeight[i];
            }
            return Math.Sqrt(Math.Abs(dSum / dWeightSum));
        }

        /// <summary>
        /// Writes the version and read-only flag as attributes, then CompOut, Mapper and
        /// InputMapper as child elements in that order. XmlDeserialize reads them back in the same
        /// order.
        /// </summary>
        public override void XmlSerialize(XmlWriter xw)
        {
            xw.WriteStartElement("ClrCalCalculationData");
            xw.WriteAttributeString("Version", Version.ToString());
            xw.WriteAttributeString("IsReadOnly", IsReadOnly.ToString());

            xw.WriteStartElement("CompOut");
            CompOut.XmlSerialize(xw);
            xw.WriteEndElement();

            xw.WriteStartElement("Mapper");
            Mapper.XmlSerialize(xw);
            xw.WriteEndElement();

            xw.WriteStartElement("InputMapper");
            InputMapper.XmlSerialize(xw);
            xw.WriteEndElement();

            xw.WriteEndElement();
        }

        /// <summary>
        /// The reader must be positioned on the ClrCalCalculationData start element. Each child is
        /// read only if it appears in the expected order, so a reordered document skips the
        /// out-of-order sections.
        /// </summary>
        public override void XmlDeserialize(XmlReader xr)
        {
            if (xr.NodeType != XmlNodeType.Element || xr.Name != "ClrCalCalculationData")
                throw new Exception("Invalid XML Encountered in ClrCalCalculationData");

            xr.MoveToAttribute("Version");
            // The Version attribute is parsed, so a non-integer value throws FormatException, but
            // the number is not kept.
            int.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("IsReadOnly");
            // bool.Parse ignores case, so the "True"/"False" written by ToString reads back
            // correctly.
            IsReadOnly = bool.Parse(xr.Value);
            // Moves from the attributes to the first child node, which the element checks below
            // inspect.
            xr.Read();

            if (xr.NodeType == XmlNodeType.Element && xr.Name == "CompOut")
            {
                // Steps inside the child element before handing over to the nested deserializer.
                // ReadEndElement then consumes the child's closing tag.
                xr.Read();
                CompOut.XmlDeserialize(xr);
                xr.ReadEndElement();
            }
            if (xr.NodeType == XmlNodeType.Element && xr.Name == "Mapper")
            {
                xr.Read();
                Mapper.XmlDeserialize(xr);
                xr.ReadEndElement();
            }
            if (xr.NodeType == XmlNodeType.Element && xr.Name == "InputMapper")
            {
                xr.Read();
                InputMapper.XmlDeserialize(xr);
                xr.ReadEndElement();
            }
            // Consumes the closing ClrCalCalculationData tag, leaving the reader after this
            // section.
            xr.ReadEndElement();
        }

        /// <summary>
        /// Always 1, taken from c_nVerNum.
        /// </summary>
        public override int Version
        {
            get { return c_nVerNum; }
        }
    }
}
