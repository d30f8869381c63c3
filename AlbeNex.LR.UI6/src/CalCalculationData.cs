/*
 * Runs the calibration calculation stage: it loads a parameter set into Mapper, feeds copies of
 * the parent's measurements to the CalCalc solver, and writes the resulting parameters to the
 * compensation config, to delta and parameter files, and to XML. PerformCalcs snapshots Mapper
 * into InputMapper, sorts measurements into inner, outer-front, outer-back and FBB lists, and
 * fills in the temperature when it is out of range. It then takes the quick or the full solver
 * path chosen by CalibrationType. CompOut carries pair indices between calls, and a pair is
 * re-selected only while both of its indices are zero. UpdateTransform fits a drive file's
 * transform by weighted Gauss-Newton iteration, and CalcB89 writes a pass/fail log before showing
 * a results form.
 */
using System;
using System.Collections.Generic;

using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.MathLib;
using System.Windows.Forms;
using System.Xml;
using System.Globalization;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller6;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Reaches settings, measurements and the compensation config through ParentData, which the
    /// base class takes from the constructor. Reset, LoadRawData and LoadParameters each clear
    /// CompOut, so pair choices from an earlier session are not reused by PerformCalcs.
    /// </summary>
    class CalCalculationData : CalData
    {
        /// <summary>
        /// Returned by the Version property and written as the Version attribute by XmlSerialize.
        /// </summary>
        const int c_nVerNum = 1;

        /// <summary>
        /// Runs the base reset first, then swaps in a new CompOut so that pair indices chosen by an
        /// earlier PerformCalcs are discarded. Mapper and InputMapper are left as they are.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            CompOut = new CompOut();
        }

        /// <summary>
        /// Solver output shared by Evaluate_x0y0, QuickCalEvaluateAxAy, SelectPair_d2cm and
        /// FullFullComp. PerformCalcs checks each pair's two index fields and runs that pair's
        /// selection only when both are zero, so a non-zero pair is carried into the next run.
        /// </summary>
        public CompOut CompOut = new CompOut();
        /// <summary>
        /// Working parameter set. LoadParameters fills it, the solver calls in PerformCalcs update
        /// it, SetCfgValues copies it into the config, and the import and parameter files are
        /// written from it.
        /// </summary>
        public TMapper Mapper = new TMapper();
        /// <summary>
        /// Overwritten from Mapper at the start of every PerformCalcs, so it holds the parameters
        /// the last calculation started from. It is serialized next to Mapper.
        /// </summary>
        public TMapper InputMapper = new TMapper();
        /// <summary>
        /// The parent must already hold Settings, Linearization, Environment, Measurements and
        /// EndingEnvironment, because ReadyForCalcs and PerformCalcs dereference them without null
        /// checks.
        /// </summary>
        public CalCalculationData(CalibrationData dataParent) : base(dataParent)
        {
        }

        /// <summary>
        /// True only when all five listed parent sections report IsReadOnly. The loop returns false
        /// at the first section that does not, so the array order only decides which section ends
        /// the check.
        /// </summary>
        public bool ReadyForCalcs
        {
            get
            {
                CalData[] arData = {
                                       ParentData.Settings,
                                       ParentData.Linearization,
                                       ParentData.Environment,
                                       ParentData.Measurements,
                                       ParentData.EndingEnvironment
                                   };
                foreach (CalData d in arData)
                {
                    if (d.IsReadOnly == false)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// The reader and the extendedData flag are not read here. Loading raw data only clears the
        /// parameter set and the solver output, so a later PerformCalcs starts with no carried-over
        /// pair indices.
        /// </summary>
        public override void LoadRawData(System.IO.StreamReader sr, bool extendedData)
        {
            Mapper.Reset();
            CompOut.Reset();
        }
        /// <summary>
        /// Reads the stream to its end and builds a lowercase-key dictionary, then hands it to
        /// Mapper in one call. A line counts only if it has no tab and splits on ':' into exactly
        /// two parts whose second part parses as a double. For example "A1: 0.25" gives key "a1"
        /// and value 0.25, because TryParse accepts the leading space. "A1 : 0.25" gives key "a1 "
        /// with a trailing space, since the key is not trimmed.
        /// </summary>
        public override void LoadParameters(System.IO.StreamReader sr)
        {
            CompOut.Reset();
            Mapper.Reset();
            string strLine = "";
            var dictionary = new Dictionary<string, double>();
            // The object cast makes this a plain reference test against null, which ReadLine
            // returns only at the end of the stream.
            while ((object)(strLine = sr.ReadLine()) != null)
            {
                // Trimming first lets lines made only of whitespace count as empty and be skipped.
                strLine = strLine.Trim();
                if (strLine.Length == 0)
                {
                    continue;
                }
                // Any line containing a tab splits into two or more parts and is ignored entirely,
                // because only the one-part case is handled below.
                string[] valueStrArray = strLine.Split(new char[] { '\t' });
                if (valueStrArray.Length == 1)
                {
                    // Text such as "a:b:c" yields three parts and is dropped. Parsing uses the
                    // current culture, so the decimal separator follows the machine's settings.
                    valueStrArray = strLine.Split(new char[] { ':' });
                    double value = 0.0;
                    if ((valueStrArray.Length == 2)
                        &&
                        (
                        Double.TryParse(valueStrArray[1], out value)
                        )
                        )
                    {
                        // Dictionary.Add throws ArgumentException on a repeated key. Because keys
                        // are lowercased, "A1" and "a1" on separate lines count as a repeat.
                        dictionary.Add(valueStrArray[0].ToLower(), value);
                    }
                }
            }
            if (Mapper == null)
            {
                Mapper = new TMapper();
            }
            // Loaded is set only after the fill, and it is set even when no line qualified and the
            // dictionary is empty.
            Mapper.FillFromRawDataDictionary(dictionary);
            Mapper.Loaded = true;
        }

        const double DANTH = 6.54e-6;
        const double DRTH = 2.54e-5;
        /// <summary>
        /// Multiplying by this converts degrees to radians. QuickCalEvaluateAxAy uses it to build
        /// its 25 to 115 degree azimuth window, for example 25 * D2R ≈ 0.4363.
        /// </summary>
        readonly double D2R = (Math.PI / 180.0);
        /// <summary>
        /// Averages the Temperature of the measurements flagged FrontSite and stores the mean in
        /// Mapper.dTc. Measurements not flagged FrontSite do not contribute.
        /// </summary>
        public void FillMapperWithAverageTemperature(List<ICalDriveFileMeasurement> listDfm)
        {
            AsiStat statUT = new AsiStat();

            foreach (ICalDriveFileMeasurement dfm in listDfm)
            {
                if (dfm.FrontSite)
                {
                    statUT.AddValue(dfm.Temperature);
                }
            }
            
            Mapper.dTc = statUT.Mean;
        }

        /// <summary>
        /// Same as the two-argument form with suppressFile false, so on success the delta file and
        /// the new parameter file are written.
        /// </summary>
        public int PerformCalcs(bool sixHarmonicsOnly)
        {
            return PerformCalcs(sixHarmonicsOnly, false);
        }

        /// <summary>
        /// Returns 0 on success, otherwise the non-zero code left by the step that ran last. Mapper
        /// is changed in place by the solver calls. On success CompOut.m_nConf is set and, unless
        /// suppressFile is true, the import and parameter files named in Settings are written.
        /// Requires at least one inner view, a first inner view with at least nHalf + 2 drift-free
        /// measurements, and at least one inner view not flagged
        /// UnusedViewInCalibrationCalculation.
        /// </summary>
        public int PerformCalcs(bool sixHarmonicsOnly, bool suppressFile)
        {
            // Taken before anything below changes Mapper, including the temperature fill, so
            // InputMapper holds the exact starting parameters.
            InputMapper.CopyFrom(Mapper);
            List<ICalDriveFileMeasurement> almdfdInnerFront = new List<ICalDriveFileMeasurement>();
            List<ICalDriveFileMeasurement> almdfdOuterFront = new List<ICalDriveFileMeasurement>();
            List<ICalDriveFileMeasurement> almdfdOuterBack = new List<ICalDriveFileMeasurement>();
            List<ICalDriveFileMeasurement> almdfdFBB = new List<ICalDriveFileMeasurement>();

            // Measurements are indexed from 1 as pairs split into two halves. For example, a Count
            // of 9 gives nHalf 4, so the front sample is index 1 and the back sample is index 5. A
            // Count of 8 gives nHalf 3 and a back index of 4. This always reads inner view 0, even
            // when that view is flagged unused.
            int nHalf = (ParentData.Measurements.InnerViews[0].Targets.MeasurementsMinusDrift.Count - 1) / 2;
            ICalDriveFileMeasurement dfmFront = ParentData.Measurements.InnerViews[0].Targets.MeasurementsMinusDrift[1];
            ICalDriveFileMeasurement dfmBack = ParentData.Measurements.InnerViews[0].Targets.MeasurementsMinusDrift[nHalf + 1];
            // When the two sample azimuths differ by more than 1.0, every measurement not marked
            // FrontSite is replaced below by its flipped AER, and its point is rebuilt from that
            // AER.
            bool bFortyFive = Math.Abs(dfmFront.Az - dfmBack.Az) > 1.0;

            #region Data Preparation

            // Views flagged UnusedViewInCalibrationCalculation add nothing to any list here.
            foreach (CalMeasView mv in ParentData.Measurements.InnerViews)
            {
                if (mv.UnusedViewInCalibrationCalculation)
                {
                    continue;
                }
                foreach (ICalDriveFileMeasurement dfm in mv.Targets.MeasurementsMinusDrift)
                {
                    // The copy constructor lets the flip change only the copy, leaving the stored
                    // measurement untouched for later runs and for the calls below that pass the
                    // original lists.
                    ICalDriveFileMeasurement dfmFake = new CalDriveFileMeasurement(dfm);
                    if (bFortyFive && !dfmFake.FrontSite)
                    {
                        dfmFake.AER = dfmFake.AER.Flip();
                        dfmFake.Point = dfmFake.AER.ToAsiPoint3D();
                    }
                    almdfdInnerFront.Add(dfmFake);
                }
            }
            // With no outer view, both outer lists stay empty and the Angle paths receive empty
            // arrays.
            if (ParentData.Measurements.OuterView != null)
            {
                CalMeasViewOuter mv = ParentData.Measurements.OuterView;
                List<ICalDriveFileMeasurement> listDfm = mv.Targets.MeasurementsMinusDrift;
                // Measurements before LockDownCount are skipped, and the rest are taken in groups
                // of four.
                int nFirst = mv.LockDownCount;
                int nLen = (listDfm.Count - 3);
                // Stopping at Count - 3 keeps i + 3 in range and drops a trailing partial group.
                // For example, Count 14 with LockDownCount 2 gives groups starting at 2, 6 and 10.
                // In each group the first two go to the outer-front list and the last two to the
                // outer-back list.
                for (int i = nFirst; i < nLen; i += 4)
                {
                    ICalDriveFileMeasurement dfmFake = new CalDriveFileMeasurement(listDfm[i]);
                    if (bFortyFive && !dfmFake.FrontSite)
                    {
                        dfmFake.AER = dfmFake.AER.Flip();
                        dfmFake.Point = dfmFake.AER.ToAsiPoint3D();
                    }
                    almdfdOuterFront.Add(dfmFake);
                    dfmFake = new CalDriveFileMeasurement(listDfm[i + 1]);
                    if (bFortyFive && !dfmFake.FrontSite)
                    {
                        dfmFake.AER = dfmFake.AER.Flip();
                        dfmFake.Point = dfmFake.AER.ToAsiPoint3D();
                    }
                    almdfdOuterFront.Add(dfmFake);
                    dfmFake = new CalDriveFileMeasurement(listDfm[i + 2]);
                    if (bFortyFive && !dfmFake.FrontSite)
                    {
                        dfmFake.AER = dfmFake.AER.Flip();
                        dfmFake.Point = dfmFake.AER.ToAsiPoint3D();
                    }
                    almdfdOuterBack.Add(dfmFake);
                    dfmFake = new CalDriveFileMeasurement(listDfm[i + 3]);
                    if (bFortyFive && !dfmFake.FrontSite)
                    {
                        dfmFake.AER = dfmFake.AER.Flip();
                        dfmFake.Point = dfmFake.AER.ToAsiPoint3D();
                    }
                    almdfdOuterBack.Add(dfmFake);
                }
            }
            // FBB views get the same skip and flip rules as the inner views. This list feeds
            // FullFullComp and the temperature fallback.
            foreach (CalMeasView mv in ParentData.Measurements.FBBViews)
            {
                if (mv.UnusedViewInCalibrationCalculation)
                {
                    continue;
                }
                foreach (ICalDriveFileMeasurement dfm in mv.Targets.MeasurementsMinusDrift)
                {
                    ICalDriveFileMeasurement dfmFake = new CalDriveFileMeasurement(dfm);
                    if (bFortyFive && !dfmFake.FrontSite)
                    {
                        dfmFake.AER = dfmFake.AER.Flip();
                        dfmFake.Point = dfmFake.AER.ToAsiPoint3D();
                    }
                    almdfdFBB.Add(dfmFake);
                }
            }

            #endregion

            CalCalc calcObj = new CalCalc();
            // Carries the bypass setting into the solver object as well. Below, the same setting
            // also turns a non-zero code from Evaluate_x0y0 or QuickCalEvaluateAxAy into 0 after
            // logging it.
            calcObj.BypassQuickCompValidationChecks = ParentData.Settings.BypassQuickCompValidationChecks;

            // Values from 10.0 to 120.0, bounds included, are kept. Anything else, such as 0 from
            // a parameter file without that entry, is replaced by the mean front-site temperature
            // of the FBB copies. When there are no FBB copies, the inner copies are used instead.
            if ((Mapper.dTc < 10.0) || (Mapper.dTc > 120.0))
            {
                List<ICalDriveFileMeasurement> listToFeedAverageTemperature = new List<ICalDriveFileMeasurement>();
                if (almdfdFBB.Count > 0)
                {
                    foreach (ICalDriveFileMeasurement dfm in almdfdFBB)
                    {
                        listToFeedAverageTemperature.Add(dfm);
                    }
                }
                else
                {
                    foreach (ICalDriveFileMeasurement dfm in almdfdInnerFront)
                    {
                        listToFeedAverageTemperature.Add(dfm);
                    }
                }
                FillMapperWithAverageTemperature(listToFeedAverageTemperature);
            }

            int iRC = 0;
            int iMViewIndex = 0;
            // Finds the first inner view not flagged unused. The x0y0, AxAy and d2/cm selections
            // all use this view's original drift-free measurements, not the flipped copies.
            while (ParentData.Measurements.InnerViews[iMViewIndex].UnusedViewInCalibrationCalculation)
            {
                iMViewIndex++;
            }

            // Skipped when CompOut already holds an x0y0 pair from an earlier call or from
            // XmlDeserialize, and iRC then stays 0.
            if ((CompOut.m_n1_x0y0 == 0) && (CompOut.m_n2_x0y0 == 0))
            {
                // Points to the first measurement of the second half. For example, 9 measurements
                // give (9 - 1) / 2 + 1 = 5.
                int nFirst = (ParentData.Measurements.InnerViews[iMViewIndex].Targets.MeasurementsMinusDrift.ToArray().Length - 1) / 2 + 1;
                iRC = calcObj.Evaluate_x0y0(ParentData.Measurements.InnerViews[iMViewIndex].Targets.MeasurementsMinusDrift.ToArray(), nFirst, null, CompOut);
                // When bypassing, the failure is logged and the code is cleared so the later steps
                // still run. Without the bypass, a non-zero code stops the quick path and is
                // returned.
                if ((ParentData.Settings.BypassQuickCompValidationChecks) && (iRC != 0))
                {
                    LogManager.GetLogger().InfoFormat("Evaluate_x0y0 returned {0}, BypassQuickCompValidationChecks is true", iRC);
                    iRC = 0;
                }
            }
            
            // ResidualPoints fills these three collections, and ComputeConfidence reads them after
            // the switch. If no residual step runs, they stay empty.
            AsiPoint3DCollection apntFit = new AsiPoint3DCollection();
            AsiPoint3DCollection apntFCalNom = new AsiPoint3DCollection();
            AsiPoint3DCollection apntFCalMapped = new AsiPoint3DCollection();

            // Selects the solver path. A CalibrationType not listed here runs no solver, so iRC
            // keeps only the x0y0 outcome.
            switch (ParentData.Settings.CalibrationType)
            {
                case CalType.Quick:
                case CalType.DataCollection:
                    #region Compensation Parameter Computations

                    // The quick path runs three steps, each only while every earlier step has
                    // returned 0: the AxAy pair check on the selected view's drive file, insertion
                    // of the inner copies, then residuals from the inner list alone. The other
                    // three lists are passed as null.
                    if (iRC == 0)
                    {
                        // Passing false makes the pair check use measured points instead of
                        // nominals run through the drive file's transform.
                        iRC = QuickCalEvaluateAxAy(ParentData.Measurements.InnerViews[iMViewIndex].Targets, false);
                        if ((ParentData.Settings.BypassQuickCompValidationChecks) && (iRC != 0))
                        {
                            LogManager.GetLogger().InfoFormat("QuickCalEvaluateAxAy returned {0}, BypassQuickCompValidationChecks is true", iRC);
                            iRC = 0;
                        }
                    }
                    if (iRC == 0)
                    {
                        iRC = calcObj.QuickCompInsertion(almdfdInnerFront.ToArray(), Mapper, CompOut);
                    }
                    if (iRC == 0)
                    {
                        calcObj.ResidualPoints(almdfdInnerFront, null, null, null, Mapper, apntFit, apntFCalNom, apntFCalMapped);
                    }

                    #endregion
                    break;

                // Angle path. The d2 pair is chosen from the outer-front copies and the cm pair
                // from the outer-back copies, each against the selected inner view's original
                // measurements. Each choice runs only if iRC is still 0 and that pair's indices
                // are both zero.
                case CalType.Angle:

                    #region Compensation Parameter Computations

                    if ((iRC == 0)
                        &&
                        (CompOut.m_n1_d2 == 0) && (CompOut.m_n2_d2 == 0)
                        )
                    {
                        iRC = calcObj.SelectPair_d2cm(almdfdOuterFront.ToArray(), ParentData.Measurements.InnerViews[iMViewIndex].Targets.MeasurementsMinusDrift.ToArray(), CompOut, false);
                    }
                    if ((iRC == 0)
                        &&
                        (CompOut.m_n1_cm == 0) && (CompOut.m_n2_cm == 0)
                        )
                    {
                        iRC = calcObj.SelectPair_d2cm(almdfdOuterBack.ToArray(), ParentData.Measurements.InnerViews[iMViewIndex].Targets.MeasurementsMinusDrift.ToArray(), CompOut, true);
                    }
                    // FullFullComp runs whatever iRC was before, and its return value replaces
                    // iRC, so only its outcome decides residuals, confidence and files. Here the
                    // fifth argument is 0 and the eighth is 2.
                    iRC = calcObj.FullFullComp(
                        almdfdInnerFront.ToArray(),
                        almdfdOuterFront.ToArray(), almdfdOuterBack.ToArray(), almdfdFBB.ToArray(), 0,
                        Mapper, CompOut, 2, sixHarmonicsOnly);
                    if (iRC == 0)
                    {
                        calcObj.ResidualPoints(
                        almdfdInnerFront, almdfdOuterFront, almdfdOuterBack, almdfdFBB,
                        Mapper,
                        apntFit, apntFCalNom, apntFCalMapped);
                    } 
                    #endregion
                    break;

                // FactoryAngle repeats the Angle pair selection. Its FullFullComp call passes a
                // different fifth argument and 1 as the eighth argument.
                case CalType.FactoryAngle:
                    #region Compensation Parameter Computations
                    if ((iRC == 0)
                        &&
                        (CompOut.m_n1_d2 == 0) && (CompOut.m_n2_d2 == 0)
                        )
                    {
                        iRC = calcObj.SelectPair_d2cm(almdfdOuterFront.ToArray(), ParentData.Measurements.InnerViews[iMViewIndex].Targets.MeasurementsMinusDrift.ToArray(), CompOut, false);
                    }
                    if ((iRC == 0)
                        &&
                        (CompOut.m_n1_cm == 0) && (CompOut.m_n2_cm == 0)
                        )
                    {
                        iRC = calcObj.SelectPair_d2cm(almdfdOuterBack.ToArray(), ParentData.Measurements.InnerViews[iMViewIndex].Targets.MeasurementsMinusDrift.ToArray(), CompOut, true);
                    }
                    // The fifth argument is half the average number of FBB copies per FBB view,
                    // using integer division. For example, 24 copies over 2 views gives 24 / 2 / 2
                    // = 6. FBBViews.Count includes views flagged unused while the copy count does
                    // not, and zero FBB views would divide by zero.
                    iRC = calcObj.FullFullComp(
                        almdfdInnerFront.ToArray(),
                        almdfdOuterFront.ToArray(), almdfdOuterBack.ToArray(), almdfdFBB.ToArray(), (almdfdFBB.Count / ParentData.Measurements.FBBViews.Count) / 2,
                        Mapper, CompOut, 1, sixHarmonicsOnly);
                    if (iRC == 0)
                    {
                        calcObj.ResidualPoints(
                        almdfdInnerFront, almdfdOuterFront, almdfdOuterBack, almdfdFBB,
                        Mapper,
                        apntFit, apntFCalNom, apntFCalMapped);
                    }
                    #endregion
                    break;
            }

            // Confidence and files are produced only on success. Convert.ToInt32 rounds to the
            // nearest integer with ties to even, so 92.5 is stored as 92 and 93.5 as 94.
            if (iRC == 0)
            {
                double dConf = CalibrationSolver.ComputeConfidence(apntFit, apntFCalNom, apntFCalMapped);
                CompOut.m_nConf = System.Convert.ToInt32(dConf);
                // suppressFile skips both files, but the confidence is still stored in CompOut.
                if (!suppressFile)
                {
                    switch (ParentData.Settings.CalibrationType)
                    {
                        case CalType.Quick:
                        case CalType.DataCollection:
                            // The delta file compares Mapper with the config as it stands now, so
                            // SetCfgValues must not run first or every difference would read zero.
                            CreateImportFileQuick(ParentData.Settings.EmbParamDeltaFile);
                            break;
                        case CalType.Angle:
                        case CalType.FactoryAngle:
                            CreateImportFileFull(ParentData.Settings.EmbParamDeltaFile);
                            break;
                    }
                    Mapper.WriteEmbParamFile(ParentData.Settings.EmbParamNewFile);
                }
            }

            return iRC;
        }

        /// <summary>
        /// Overwrites the B89 log file, then always shows the results form. Each row holds a label,
        /// the signed error as a whole-number percentage of the MPE, and Pass when that ratio's
        /// magnitude is at most 1. For example, an error of 0.012 with an MPE of 0.02 gives the
        /// ratio 0.6 and prints "60 Pass". An MPE of zero does not throw: the ratio becomes
        /// infinite or NaN and the row reads Fail.
        /// </summary>
        public void CalcB89()
        {
            try
            {
                System.IO.StreamWriter sw = new System.IO.StreamWriter(ParentData.Settings.B89LogFile, false);
                List<ICalDriveFileMeasurement> collDFM = new List<ICalDriveFileMeasurement>();
                double dRefLength = ParentData.Settings.B89ReferenceLength;
                DisplayFormat df = DisplayFormat.TheInstance;
                // The reference length is converted to the user's units and formatted by the
                // shared DisplayFormat instance before it is written.
                sw.WriteLine("Reference Length {0}", df.FormatLinearToString(df.LinearUnitsToUserUnits(dRefLength)));
                foreach (CalMeasView mv in ParentData.Measurements.InnerViews)
                {
                    if (mv.B89Test == CalMeasView.B89TestType.B89Distance)
                    {
                        int nTestCount = 1;
                        for (int i = 1; i < mv.Targets.Measurements.Count; i += 2)
                        {
                            double d = mv.Targets.Measurements[i].B89SignedError / mv.Targets.Measurements[i].B89MPE;
                            sw.WriteLine("{0} {1:F0} {2}", mv.Name.Replace(' ', '.') + "." + nTestCount.ToString(), 100 * d, Math.Abs(d) <= 1.0 ? "Pass" : "Fail");
                            nTestCount++;
                        }
                        
                    }
                    else if (mv.B89Test == CalMeasView.B89TestType.B89TwoFace)
                    {
                        sw.WriteLine("TwoFaceTest");
                        int nTestCount = 1;
                        // Two-face tests are read in strides of six, with three passes starting at
                        // indices 1, 2 and 3. For 12 measurements that means indices 1 and 7, then
                        // 2 and 8, then 3 and 9. Each pass labels all its rows with the target
                        // name of measurement 1, 2 or 3 respectively.
                        for (int i = 1; i < mv.Targets.Measurements.Count; i += 6)
                        {
                            double d = mv.Targets.Measurements[i].B89SignedError / mv.Targets.Measurements[i].B89MPE;
                            sw.WriteLine("{0} {1:F0} {2}", 
								mv.Name.Replace(' ', '.') + "." + mv.Targets.Measurements[1].TargetName.Replace(' ', '.') + "." + nTestCount.ToString(), 
								100 * d, Math.Abs(d) <= 1.0 ? "Pass" : "Fail");
                            nTestCount++;
                        }
                        nTestCount = 1;
                        for (int i = 2; i < mv.Targets.Measurements.Count; i += 6)
                        {
                            double d = mv.Targets.Measurements[i].B89SignedError / mv.Targets.Measurements[i].B89MPE;
                            sw.WriteLine("{0} {1:F0} {2}", 
								mv.Name.Replace(' ', '.') + "." + mv.Targets.Measurements[2].TargetName.Replace(' ', '.') + "." + nTestCount.ToString(),
								100 * d, Math.Abs(d) <= 1.0 ? "Pass" : "Fail");
                            nTestCount++;
                        }
                        nTestCount = 1;
                        for (int i = 3; i < mv.Targets.Measurements.Count; i += 6)
                        {
                            double d = mv.Targets.Measurements[i].B89SignedError / mv.Targets.Measurements[i].B89MPE;
                            sw.WriteLine("{0} {1:F0} {2}", 
								mv.Name.Replace(' ', '.') + "." + mv.Targets.Measurements[3].TargetName.Replace(' ', '.') + "." + nTestCount.ToString(), 
								100 * d, Math.Abs(d) <= 1.0 ? "Pass" : "Fail");
                            nTestCount++;
                        }
                    }
                }
                // Any exception from opening or writing the log is caught and discarded, and
                // control continues to the form below.
                sw.Close();
            }
            catch (Exception ex)
            {
            }
            // Don't get too fancy here, just bring up the next form
            using (B89ResultsForm b89rf = new B89ResultsForm(this.ParentData))
            {
                // Modal, and disposed by the using block once it closes. The form gets ParentData,
                // not this object.
                b89rf.ShowDialog();
            }
            
        }

        /// <summary>
        /// Copies Mapper's parameters into the parent's compensation config. The Quick and
        /// DataCollection types copy only A1, A2, A3, Ax, Ay, D1 and El_ElS and leave the other
        /// config fields as they were. Every other type copies the full set, including X0, Y0 and
        /// Tc.
        /// </summary>
        public void SetCfgValues()
        {
            CfgCompensation cfgComp = ParentData.Measurements.CompensationCfg;

            switch (ParentData.Settings.CalibrationType)
            {
                case CalType.Quick:
                case CalType.DataCollection:
                    cfgComp.A1 = Mapper.dA1;
                    cfgComp.A2 = Mapper.dA2;
                    cfgComp.A3 = Mapper.dA3;
                    cfgComp.Ax = Mapper.dAx;
                    cfgComp.Ay = Mapper.dAy;
                    cfgComp.D1 = Mapper.dD1;
                    cfgComp.El_ElS = Mapper.dEl_ElS;
                    break;
                default:
                    cfgComp.A1 = Mapper.dA1;
                    cfgComp.A1_s = Mapper.dA1_s;
                    cfgComp.A1_A1 = Mapper.dA1_a1;
                    cfgComp.A1_B1 = Mapper.dA1_b1;
                    cfgComp.A1_A2 = Mapper.dA1_a2;
                    cfgComp.A1_B2 = Mapper.dA1_b2;
                    cfgComp.A1_A2_s = Mapper.dA1_a2_s;
                    cfgComp.A1_B2_s = Mapper.dA1_b2_s;
                    cfgComp.A1_A3 = Mapper.dA1_a3;
                    cfgComp.A1_B3 = Mapper.dA1_b3;
                    cfgComp.A1_A4 = Mapper.dA1_a4;
                    cfgComp.A1_B4 = Mapper.dA1_b4;
                    cfgComp.A1_A5 = Mapper.dA1_a5;
                    cfgComp.A1_B5 = Mapper.dA1_b5;
                    cfgComp.A1_A6 = Mapper.dA1_a6;
                    cfgComp.A1_B6 = Mapper.dA1_b6;
                    cfgComp.A1_A7 = Mapper.dA1_a7;
                    cfgComp.A1_B7 = Mapper.dA1_b7;
                    cfgComp.A1_A8 = Mapper.dA1_a8;
                    cfgComp.A1_B8 = Mapper.dA1_b8;
                    cfgComp.A1_A9 = Mapper.dA1_a9;
                    cfgComp.A1_B9 = Mapper.dA1_b9;
                    cfgComp.A2 = Mapper.dA2;
                    cfgComp.A2_s = Mapper.dA2_s;
                    cfgComp.A2_A3 = Mapper.dA2_a3;
                    cfgComp.A2_B3 = Mapper.dA2_b3;
                    cfgComp.A2_A5 = Mapper.dA2_a5;
                    cfgComp.A2_B5 = Mapper.dA2_b5;
                    cfgComp.A2_A7 = Mapper.dA2_a7;
                    cfgComp.A2_B7 = Mapper.dA2_b7;
                    cfgComp.A2_A9 = Mapper.dA2_a9;
                    cfgComp.A2_B9 = Mapper.dA2_b9;
                    cfgComp.A3 = Mapper.dA3;
                    cfgComp.A3_s = Mapper.dA3_s;
                    cfgComp.A3_A1 = Mapper.dA3_a1;
                    cfgComp.A3_B1 = Mapper.dA3_b1;
                    cfgComp.A3_A2 = Mapper.dA3_a2;
                    cfgComp.A3_B2 = Mapper.dA3_b2;
                    cfgComp.A3_A2_s = Mapper.dA3_a2_s;
                    cfgComp.A3_B2_s = Mapper.dA3_b2_s;
                    cfgComp.A3_A3 = Mapper.dA3_a3;
                    cfgComp.A3_B3 = Mapper.dA3_b3;
                    cfgComp.A3_A4 = Mapper.dA3_a4;
                    cfgComp.A3_B4 = Mapper.dA3_b4;
                    cfgComp.A3_A5 = Mapper.dA3_a5;
                    cfgComp.A3_B5 = Mapper.dA3_b5;
                    cfgComp.A3_A6 = Mapper.dA3_a6;
                    cfgComp.A3_B6 = Mapper.dA3_b6;
                    cfgComp.A3_A7 = Mapper.dA3_a7;
                    cfgComp.A3_B7 = Mapper.dA3_b7;
                    cfgComp.A3_A8 = Mapper.dA3_a8;
                    cfgComp.A3_B8 = Mapper.dA3_b8;
                    cfgComp.A3_A9 = Mapper.dA3_a9;
                    cfgComp.A3_B9 = Mapper.dA3_b9;
                    cfgComp.Ax = Mapper.dAx;
                    cfgComp.Ay = Mapper.dAy;
                    cfgComp.Ax_s = Mapper.dAx_s;
                    cfgComp.Ay_s = Mapper.dAy_s;
                    cfgComp.D1 = Mapper.dD1;
                    cfgComp.D2 = Mapper.dD2;
                    cfgComp.D2_s = Mapper.dD2_s;
                    cfgComp.D2_A1 = Mapper.dD2_a1;
                    cfgComp.D2_B1 = Mapper.dD2_b1;
                    cfgComp.X0 = Mapper.dX0;
                    cfgComp.Y0 = Mapper.dY0;
                    cfgComp.Az_AzC = Mapper.dAz_AzC;
                    cfgComp.Az_AzS = Mapper.dAz_AzS;
                    cfgComp.Az_AzC_s = Mapper.dAz_AzC_s;
                    cfgComp.Az_AzS_s = Mapper.dAz_AzS_s;
                    cfgComp.Az_2AzC = Mapper.dAz_2AzC;
                    cfgComp.Az_2AzS = Mapper.dAz_2AzS;
                    cfgComp.Az_3AzC = Mapper.dAz_3AzC;
                    cfgComp.Az_3AzS = Mapper.dAz_3AzS;
                    cfgComp.Az_4AzC = Mapper.dAz_4AzC;
                    cfgComp.Az_4AzS = Mapper.dAz_4AzS;
                    cfgComp.Az_5AzC = Mapper.dAz_5AzC;
                    cfgComp.Az_5AzS = Mapper.dAz_5AzS;
                    cfgComp.Az_6AzC = Mapper.dAz_6AzC;
                    cfgComp.Az_6AzS = Mapper.dAz_6AzS;
                    cfgComp.Az_7AzC = Mapper.dAz_7AzC;
                    cfgComp.Az_7AzS = Mapper.dAz_7AzS;
                    cfgComp.Az_8AzC = Mapper.dAz_8AzC;
                    cfgComp.Az_8AzS = Mapper.dAz_8AzS;
                    cfgComp.Az_9AzC = Mapper.dAz_9AzC;
                    cfgComp.Az_9AzS = Mapper.dAz_9AzS;
                    cfgComp.El_2AzC = Mapper.dEl_2AzC;
                    cfgComp.El_2AzS = Mapper.dEl_2AzS;
                    cfgComp.El_2AzC_s = Mapper.dEl_2AzC_s;
                    cfgComp.El_2AzS_s = Mapper.dEl_2AzS_s;
                    cfgComp.El_4AzC = Mapper.dEl_4AzC;
                    cfgComp.El_4AzS = Mapper.dEl_4AzS;
                    cfgComp.El_6AzC = Mapper.dEl_6AzC;
                    cfgComp.El_6AzS = Mapper.dEl_6AzS;
                    cfgComp.El_8AzC = Mapper.dEl_8AzC;
                    cfgComp.El_8AzS = Mapper.dEl_8AzS;
                    cfgComp.El_ElS = Mapper.dEl_ElS;
                    cfgComp.El_ElC = Mapper.dEl_ElC;
                    cfgComp.El_ElS_s = Mapper.dEl_ElS_s;
                    cfgComp.El_ElC_s = Mapper.dEl_ElC_s;
                    cfgComp.A_Plus = Mapper.dA_plus;
                    cfgComp.B_Plus = Mapper.dB_plus;
                    cfgComp.D_Plus = Mapper.dD_plus;
                    cfgComp.A_Minus = Mapper.dA_minus;
                    cfgComp.B_Minus = Mapper.dB_minus;
                    cfgComp.C_Minus = Mapper.dC_minus;
                    cfgComp.D_Minus = Mapper.dD_minus;
                    cfgComp.Tc = Mapper.dTc;
                    break;
            }
        }

        /// <summary>
        /// Writes a header, then one row per quick parameter in the form "name value difference",
        /// separated by single spaces. The value uses the round-trip "R" format, and the difference
        /// is the absolute gap between the config and Mapper. For example, a config A1 of 0.5 and a
        /// Mapper dA1 of 0.75 give "a1 0.75 0.25". It returns false only for a null or empty path
        /// and true otherwise, even when writing threw.
        /// </summary>
        bool CreateImportFileQuick(string path)
        {
            //write import file for quick calibration
            if ((path == null) || (path.Length == 0))
                return false;//invalid file path
            try
            {
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(path))
                {
                    CfgCompensation cfgComp = ParentData.Measurements.CompensationCfg;

                    sw.WriteLine("Name,Value,Difference");
                    // Row names are literal strings, not derived from the field names, so renaming
                    // a Mapper or config member leaves the file text unchanged.
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "a1", Mapper.dA1, Math.Abs(cfgComp.A1 - Mapper.dA1)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "a2", Mapper.dA2, Math.Abs(cfgComp.A2 - Mapper.dA2)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "a3", Mapper.dA3, Math.Abs(cfgComp.A3 - Mapper.dA3)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "ax", Mapper.dAx, Math.Abs(cfgComp.Ax - Mapper.dAx)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "ay", Mapper.dAy, Math.Abs(cfgComp.Ay - Mapper.dAy)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "d1", Mapper.dD1, Math.Abs(cfgComp.D1 - Mapper.dD1)));
                    // These four rows name parameters that the quick branch of SetCfgValues does
                    // not copy, so their differences are always measured against whatever the
                    // config already held.
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "Az_AzC", Mapper.dAz_AzC, Math.Abs(cfgComp.Az_AzC - Mapper.dAz_AzC)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "Az_AzS", Mapper.dAz_AzS, Math.Abs(cfgComp.Az_AzS - Mapper.dAz_AzS)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "El_2AzC", Mapper.dEl_2AzC, Math.Abs(cfgComp.El_2AzC - Mapper.dEl_2AzC)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "El_2AzS", Mapper.dEl_2AzS, Math.Abs(cfgComp.El_2AzS - Mapper.dEl_2AzS)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "El_ElS", Mapper.dEl_ElS, Math.Abs(cfgComp.El_ElS - Mapper.dEl_ElS)));

                    sw.Close();
                }
            }
            catch (Exception ex)
            {}
            return true;
        }
        /// <summary>
        /// Same row format and return rule as the quick file, but covering the full parameter set
        /// and using "d"-prefixed names. The rows come in groups for A1, A2, A3, the axis and
        /// offset terms, the azimuth and elevation harmonics, the plus and minus terms, Tc, and
        /// finally the "_s" terms.
        /// </summary>
        public bool CreateImportFileFull(string path)
        {
            if ((path == null) || (path.Length == 0))
                return false;
            try
            {
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(path))
                {
                    sw.WriteLine("Name,Value,Difference");
                    CfgCompensation cfgComp = ParentData.Measurements.CompensationCfg;

                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA1", Mapper.dA1, Math.Abs(cfgComp.A1 - Mapper.dA1)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA1_a1", Mapper.dA1_a1, Math.Abs(cfgComp.A1_A1 - Mapper.dA1_a1)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA1_b1", Mapper.dA1_b1, Math.Abs(cfgComp.A1_B1 - Mapper.dA1_b1)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA1_a2", Mapper.dA1_a2, Math.Abs(cfgComp.A1_A2 - Mapper.dA1_a2)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA1_b2", Mapper.dA1_b2, Math.Abs(cfgComp.A1_B2 - Mapper.dA1_b2)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA1_a3", Mapper.dA1_a3, Math.Abs(cfgComp.A1_A3 - Mapper.dA1_a3)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA1_b3", Mapper.dA1_b3, Math.Abs(cfgComp.A1_B3 - Mapper.dA1_b3)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA1_a4", Mapper.dA1_a4, Math.Abs(cfgComp.A1_A4 - Mapper.dA1_a4)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA1_b4", Mapper.dA1_b4, Math.Abs(cfgComp.A1_B4 - Mapper.dA1_b4)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA1_a5", Mapper.dA1_a5, Math.Abs(cfgComp.A1_A5 - Mapper.dA1_a5)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA1_b5", Mapper.dA1_b5, Math.Abs(cfgComp.A1_B5 - Mapper.dA1_b5)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA1_a6", Mapper.dA1_a6, Math.Abs(cfgComp.A1_A6 - Mapper.dA1_a6)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA1_b6", Mapper.dA1_b6, Math.Abs(cfgComp.A1_B6 - Mapper.dA1_b6)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA1_a7", Mapper.dA1_a7, Math.Abs(cfgComp.A1_A7 - Mapper.dA1_a7)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA1_b7", Mapper.dA1_b7, Math.Abs(cfgComp.A1_B7 - Mapper.dA1_b7)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA1_a8", Mapper.dA1_a8, Math.Abs(cfgComp.A1_A8 - Mapper.dA1_a8)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA1_b8", Mapper.dA1_b8, Math.Abs(cfgComp.A1_B8 - Mapper.dA1_b8)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA1_a9", Mapper.dA1_a9, Math.Abs(cfgComp.A1_A9 - Mapper.dA1_a9)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA1_b9", Mapper.dA1_b9, Math.Abs(cfgComp.A1_B9 - Mapper.dA1_b9)));

                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA2", Mapper.dA2, Math.Abs(cfgComp.A2 - Mapper.dA2)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA2_a3", Mapper.dA2_a3, Math.Abs(cfgComp.A2_A3 - Mapper.dA2_a3)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA2_b3", Mapper.dA2_b3, Math.Abs(cfgComp.A2_B3 - Mapper.dA2_b3)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA2_a5", Mapper.dA2_a5, Math.Abs(cfgComp.A2_A5 - Mapper.dA2_a5)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA2_b5", Mapper.dA2_b5, Math.Abs(cfgComp.A2_B5 - Mapper.dA2_b5)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA2_a7", Mapper.dA2_a7, Math.Abs(cfgComp.A2_A7 - Mapper.dA2_a7)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA2_b7", Mapper.dA2_b7, Math.Abs(cfgComp.A2_B7 - Mapper.dA2_b7)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA2_a9", Mapper.dA2_a9, Math.Abs(cfgComp.A2_A9 - Mapper.dA2_a9)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA2_b9", Mapper.dA2_b9, Math.Abs(cfgComp.A2_B9 - Mapper.dA2_b9)));

                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA3", Mapper.dA3, Math.Abs(cfgComp.A3 - Mapper.dA3)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA3_a1", Mapper.dA3_a1, Math.Abs(cfgComp.A3_A1 - Mapper.dA3_a1)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA3_b1", Mapper.dA3_b1, Math.Abs(cfgComp.A3_B1 - Mapper.dA3_b1)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA3_a2", Mapper.dA3_a2, Math.Abs(cfgComp.A3_A2 - Mapper.dA3_a2)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA3_b2", Mapper.dA3_b2, Math.Abs(cfgComp.A3_B2 - Mapper.dA3_b2)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA3_a3", Mapper.dA3_a3, Math.Abs(cfgComp.A3_A3 - Mapper.dA3_a3)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA3_b3", Mapper.dA3_b3, Math.Abs(cfgComp.A3_B3 - Mapper.dA3_b3)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA3_a4", Mapper.dA3_a4, Math.Abs(cfgComp.A3_A4 - Mapper.dA3_a4)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA3_b4", Mapper.dA3_b4, Math.Abs(cfgComp.A3_B4 - Mapper.dA3_b4)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA3_a5", Mapper.dA3_a5, Math.Abs(cfgComp.A3_A5 - Mapper.dA3_a5)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA3_b5", Mapper.dA3_b5, Math.Abs(cfgComp.A3_B5 - Mapper.dA3_b5)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA3_a6", Mapper.dA3_a6, Math.Abs(cfgComp.A3_A6 - Mapper.dA3_a6)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA3_b6", Mapper.dA3_b6, Math.Abs(cfgComp.A3_B6 - Mapper.dA3_b6)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA3_a7", Mapper.dA3_a7, Math.Abs(cfgComp.A3_A7 - Mapper.dA3_a7)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA3_b7", Mapper.dA3_b7, Math.Abs(cfgComp.A3_B7 - Mapper.dA3_b7)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA3_a8", Mapper.dA3_a8, Math.Abs(cfgComp.A3_A8 - Mapper.dA3_a8)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA3_b8", Mapper.dA3_b8, Math.Abs(cfgComp.A3_B8 - Mapper.dA3_b8)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA3_a9", Mapper.dA3_a9, Math.Abs(cfgComp.A3_A9 - Mapper.dA3_a9)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA3_b9", Mapper.dA3_b9, Math.Abs(cfgComp.A3_B9 - Mapper.dA3_b9)));

                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dAx", Mapper.dAx, Math.Abs(cfgComp.Ax - Mapper.dAx)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dAy", Mapper.dAy, Math.Abs(cfgComp.Ay - Mapper.dAy)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dD1", Mapper.dD1, Math.Abs(cfgComp.D1 - Mapper.dD1)));

                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dD2", Mapper.dD2, Math.Abs(cfgComp.D2 - Mapper.dD2)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dD2_a1", Mapper.dD2_a1, Math.Abs(cfgComp.D2_A1 - Mapper.dD2_a1)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dD2_b1", Mapper.dD2_b1, Math.Abs(cfgComp.D2_B1 - Mapper.dD2_b1)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dX0", Mapper.dX0, Math.Abs(cfgComp.X0 - Mapper.dX0)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dY0", Mapper.dY0, Math.Abs(cfgComp.Y0 - Mapper.dY0)));

                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dAz_AzC", Mapper.dAz_AzC, Math.Abs(cfgComp.Az_AzC - Mapper.dAz_AzC)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dAz_AzS", Mapper.dAz_AzS, Math.Abs(cfgComp.Az_AzS - Mapper.dAz_AzS)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dAz_2AzC", Mapper.dAz_2AzC, Math.Abs(cfgComp.Az_2AzC - Mapper.dAz_2AzC)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dAz_2AzS", Mapper.dAz_2AzS, Math.Abs(cfgComp.Az_2AzS - Mapper.dAz_2AzS)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dAz_3AzC", Mapper.dAz_3AzC, Math.Abs(cfgComp.Az_3AzC - Mapper.dAz_3AzC)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dAz_3AzS", Mapper.dAz_3AzS, Math.Abs(cfgComp.Az_3AzS - Mapper.dAz_3AzS)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dAz_4AzC", Mapper.dAz_4AzC, Math.Abs(cfgComp.Az_4AzC - Mapper.dAz_4AzC)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dAz_4AzS", Mapper.dAz_4AzS, Math.Abs(cfgComp.Az_4AzS - Mapper.dAz_4AzS)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dAz_5AzC", Mapper.dAz_5AzC, Math.Abs(cfgComp.Az_5AzC - Mapper.dAz_5AzC)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dAz_5AzS", Mapper.dAz_5AzS, Math.Abs(cfgComp.Az_5AzS - Mapper.dAz_5AzS)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dAz_6AzC", Mapper.dAz_6AzC, Math.Abs(cfgComp.Az_6AzC - Mapper.dAz_6AzC)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dAz_6AzS", Mapper.dAz_6AzS, Math.Abs(cfgComp.Az_6AzS - Mapper.dAz_6AzS)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dAz_7AzC", Mapper.dAz_7AzC, Math.Abs(cfgComp.Az_7AzC - Mapper.dAz_7AzC)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dAz_7AzS", Mapper.dAz_7AzS, Math.Abs(cfgComp.Az_7AzS - Mapper.dAz_7AzS)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dAz_8AzC", Mapper.dAz_8AzC, Math.Abs(cfgComp.Az_8AzC - Mapper.dAz_8AzC)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dAz_8AzS", Mapper.dAz_8AzS, Math.Abs(cfgComp.Az_8AzS - Mapper.dAz_8AzS)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dAz_9AzC", Mapper.dAz_9AzC, Math.Abs(cfgComp.Az_9AzC - Mapper.dAz_9AzC)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dAz_9AzS", Mapper.dAz_9AzS, Math.Abs(cfgComp.Az_9AzS - Mapper.dAz_9AzS)));

                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dEl_2AzC", Mapper.dEl_2AzC, Math.Abs(cfgComp.El_2AzC - Mapper.dEl_2AzC)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dEl_2AzS", Mapper.dEl_2AzS, Math.Abs(cfgComp.El_2AzS - Mapper.dEl_2AzS)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dEl_4AzC", Mapper.dEl_4AzC, Math.Abs(cfgComp.El_4AzC - Mapper.dEl_4AzC)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dEl_4AzS", Mapper.dEl_4AzS, Math.Abs(cfgComp.El_4AzS - Mapper.dEl_4AzS)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dEl_6AzC", Mapper.dEl_6AzC, Math.Abs(cfgComp.El_6AzC - Mapper.dEl_6AzC)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dEl_6AzS", Mapper.dEl_6AzS, Math.Abs(cfgComp.El_6AzS - Mapper.dEl_6AzS)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dEl_8AzC", Mapper.dEl_8AzC, Math.Abs(cfgComp.El_8AzC - Mapper.dEl_8AzC)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dEl_8AzS", Mapper.dEl_8AzS, Math.Abs(cfgComp.El_8AzS - Mapper.dEl_8AzS)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dEl_ElS", Mapper.dEl_ElS, Math.Abs(cfgComp.El_ElS - Mapper.dEl_ElS)));
                    // In this row group the B row comes before the A row, and the casing differs
                    // between names such as "dB_plus" and "dD_Plus". A reader of this file has to
                    // match these exact strings.
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dB_plus", Mapper.dB_plus, Math.Abs(cfgComp.B_Plus - Mapper.dB_plus)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA_plus", Mapper.dA_plus, Math.Abs(cfgComp.A_Plus - Mapper.dA_plus)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dD_Plus", Mapper.dD_plus, Math.Abs(cfgComp.D_Plus - Mapper.dD_plus)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dB_Minus", Mapper.dB_minus, Math.Abs(cfgComp.B_Minus - Mapper.dB_minus)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA_Minus", Mapper.dA_minus, Math.Abs(cfgComp.A_Minus - Mapper.dA_minus)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dC_Minus", Mapper.dC_minus, Math.Abs(cfgComp.C_Minus - Mapper.dC_minus)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dD_Minus", Mapper.dD_minus, Math.Abs(cfgComp.D_Minus - Mapper.dD_minus)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dTc", Mapper.dTc, Math.Abs(cfgComp.Tc - Mapper.dTc)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dAy_s", Mapper.dAy_s, Math.Abs(cfgComp.Ay_s - Mapper.dAy_s)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dAx_s", Mapper.dAx_s, Math.Abs(cfgComp.Ax_s - Mapper.dAx_s)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dD2_s", Mapper.dD2_s, Math.Abs(cfgComp.D2_s - Mapper.dD2_s)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dAz_AzC_s", Mapper.dAz_AzC_s, Math.Abs(cfgComp.Az_AzC_s - Mapper.dAz_AzC_s)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dAz_AzS_s", Mapper.dAz_AzS_s, Math.Abs(cfgComp.Az_AzS_s - Mapper.dAz_AzS_s)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dEl_ElC_s", Mapper.dEl_ElC_s, Math.Abs(cfgComp.El_ElC_s - Mapper.dEl_ElC_s)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dEl_ElS_s", Mapper.dEl_ElS_s, Math.Abs(cfgComp.El_ElS_s - Mapper.dEl_ElS_s)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dEl_ElC", Mapper.dEl_ElC, Math.Abs(cfgComp.El_ElC - Mapper.dEl_ElC)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA3_b2_s", Mapper.dA3_b2_s, Math.Abs(cfgComp.A3_B2_s - Mapper.dA3_b2_s)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA3_a2_s", Mapper.dA3_a2_s, Math.Abs(cfgComp.A3_A2_s - Mapper.dA3_a2_s)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dEl_2AzC_s", Mapper.dEl_2AzC_s, Math.Abs(cfgComp.El_2AzC_s - Mapper.dEl_2AzC_s)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dEl_2AzS_s", Mapper.dEl_2AzS_s, Math.Abs(cfgComp.El_2AzS_s - Mapper.dEl_2AzS_s)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA3_s", Mapper.dA3_s, Math.Abs(cfgComp.A3_s - Mapper.dA3_s)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA2_s", Mapper.dA2_s, Math.Abs(cfgComp.A2_s - Mapper.dA2_s)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA1_b2_s", Mapper.dA1_b2_s, Math.Abs(cfgComp.A1_B2_s - Mapper.dA1_b2_s)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA1_a2_s", Mapper.dA1_a2_s, Math.Abs(cfgComp.A1_A2_s - Mapper.dA1_a2_s)));
                    sw.WriteLine(string.Format("{0} {1:R} {2:R}", "dA1_s", Mapper.dA1_s, Math.Abs(cfgComp.A1_s - Mapper.dA1_s)));


                    sw.Close();
                }
            }
            catch (Exception ex)
            {}
            return true;
        }
        /// <summary>
        /// Writes one element with Version and IsReadOnly attributes, holding CompOut, Mapper and
        /// InputMapper wrappers in that order. Each wrapper's content comes from that object's own
        /// XmlSerialize. XmlDeserialize expects exactly this order.
        /// </summary>
        public override void XmlSerialize(XmlWriter xw)
        {
            xw.WriteStartElement("ClrCalCalculationData");
            xw.WriteAttributeString("Version", this.Version.ToString());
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
        /// The reader must be positioned on the ClrCalCalculationData start element, or this
        /// throws. Each wrapper is optional but is recognized only in the written order. For each
        /// wrapper the reader moves into the content, lets the object read it, then consumes the
        /// wrapper's end tag, so each object must leave the reader on that tag.
        /// </summary>
        public override void XmlDeserialize(XmlReader xr)
        {
            if ((xr.NodeType != System.Xml.XmlNodeType.Element) || (xr.Name != "ClrCalCalculationData"))
                throw new Exception("Invalid XML Encountered in ClrCalCalculationData");

            xr.MoveToAttribute("Version");
            // The attribute must hold an integer in invariant format, or int.Parse throws. The
            // parsed value is not used further here.
            int nVer = int.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("IsReadOnly");
            // bool.Parse accepts the "True" and "False" text that XmlSerialize writes through
            // ToString.
            IsReadOnly = bool.Parse(xr.Value);

            // Reading on from the attribute position moves to the first node inside the element,
            // where the CompOut wrapper is expected.
            xr.Read();

            if ((xr.NodeType == System.Xml.XmlNodeType.Element) && (xr.Name == "CompOut"))
            {
                xr.Read();
                CompOut.XmlDeserialize(xr);
                xr.ReadEndElement();
            }
            if ((xr.NodeType == System.Xml.XmlNodeType.Element) && (xr.Name == "Mapper"))
            {
                xr.Read();
                Mapper.XmlDeserialize(xr);
                xr.ReadEndElement();
            }
            if ((xr.NodeType == System.Xml.XmlNodeType.Element) && (xr.Name == "InputMapper"))
            {
                xr.Read();
                InputMapper.XmlDeserialize(xr);
                xr.ReadEndElement();
            }
            // Consumes the outer end tag. A wrapper left out of order stays in front of it, and
            // this call then throws.
            xr.ReadEndElement();
        }
        public override int Version
        {
            get { return c_nVerNum; }
        }

        /// <summary>
        /// Updates the transform portion of the DriveFile used to create nominal positions for the calibration calculations
        /// </summary>
        public int UpdateTransform(CalDriveFile df, int nCurMeas)
        {
            // Refines df.Transform in place so that the nominals of measurements 0 through
            // nCurMeas, after transformation, match their measured points after calibration with
            // Mapper. It returns 0 when both step sizes reach 1e-6, 1 when a step would raise the
            // weighted RMS, 2 after 30 accepted steps, and 3 when there are fewer than three
            // points. If a geometry target is present, an extra synthetic point is added beside it
            // to steady the fit, and weights can switch that point or the reference off.
            AsiABGTransformationMatrix transform = df.Transform;

            // Counts the measurements taken into the fit, from index 0 through nCurMeas inclusive.
            int nIndMeas = nCurMeas + 1;
            int nMinMeas = 3;

            int i, j;
            int iRC = 0;
            int nIter = 0; // iteration counter
            int nMaxIter = 30; //maximum number of iterations

            int nRef = -1; // index the reference point (ref point)
            int nFMeas = 0; // number of measured point + 1 
            int nSphCent = -1; // index of the nominal center of the sphere (S)
            double[,] A = new double[6, 6];
            double[] x = new double[6];
            double[] dx = new double[6];

            double dDAlfa = 10000.0; // change in rotation
            double dDGamma = 10000.0; // change in translation of origin
            double dAlfaTol = 1e-6; // increment in the rotation value in each step before iteration stops
            double dGammaTol = 1e-6; // increment in the translation value in each step before iteration stops (m)

            double dRMS; // residual rms value
            double dMinDist = 1000.0; // minium distance between ref point and its adjacent lattice points
            double dtmpdist;
            double dDirX = 0.0;
            double dDirY = 0.0;
            double dDirZ = 0.0;
            double dBeta, dGamma, dSigma;

            AsiABGTransformationMatrix transformNew = new AsiABGTransformationMatrix(); // new transform

            // Starts at one slot per measurement. A geometry target adds one more slot, for the
            // synthetic point placed right after it.
            int numPoints = nIndMeas;
            int nGmPoints = 0; // non-nominal geometry data

            // Only the first Ttgeom target counts. For example, nCurMeas 4 with a geometry target
            // at index 2 gives nIndMeas 5, nRef 2, nFMeas 3 and numPoints 6. Without one, nRef
            // stays -1 and nFMeas stays 0.
            for (i = 0; i < nIndMeas; i++)
            {
                if (df.Measurements[i].TargetType == TargetType.Ttgeom)
                {
                    nRef = i;
                    nFMeas = i + 1;
                    numPoints++;
                    break;
                }
            }

            // For example, nCurMeas 1 with no geometry target gives only two points and returns 3
            // before the transform is touched.
            if (numPoints < nMinMeas)
            {
                return 3;
            }

            double[] dX = new double[numPoints];
            double[] dY = new double[numPoints];
            double[] dZ = new double[numPoints];
            double[] dXdAlfa = new double[numPoints];
            double[] dXdBeta = new double[numPoints];
            double[] dXdGamma = new double[numPoints];
            double[] dYdAlfa = new double[numPoints];
            double[] dYdBeta = new double[numPoints];
            double[] dYdGamma = new double[numPoints];
            double[] dZdAlfa = new double[numPoints];
            double[] dZdBeta = new double[numPoints];
            double[] dZdGamma = new double[numPoints];
            double[] dWeight = new double[numPoints]; // point weights, by default all points have weight 1.0
            AsiPoint3D[] apntNomTr = new AsiPoint3D[numPoints]; // transformed nominal points
            AsiPoint3D[] apntNominal = new AsiPoint3D[numPoints]; // nominal points
            AsiPoint3D[] apntMeas = new AsiPoint3D[numPoints]; // measured points

            for (i = 0; i < numPoints; i++) // initialize weight
            {
                dWeight[i] = 1.0;
            }

            // Either 1 or 0, the slot shift applied to measurements after the synthetic point.
            nGmPoints = numPoints - nIndMeas; // number of special data included in the file
            // Every slot from 0 through nRef is filled with its own measurement, slot nRef
            // holding the reference point.
            for (i = 0; i < nFMeas; i++)
            {
                apntNominal[i] = new AsiPoint3D(df.Measurements[i].PointNom);
                apntMeas[i] = new AsiPoint3D(df.Measurements[i].Point);
                // Measured points are corrected with the current Mapper at each measurement's own
                // temperature before fitting. The nominals are used unchanged.
                apntMeas[i] = CalibratePoint(apntMeas[i], true, Mapper, df.Measurements[i].Temperature);
            }

            // Later measurements move up one slot to leave room for the synthetic point. In the
            // example above, slots 4 and 5 take measurements 3 and 4, and slot 3 is filled below.
            // With no geometry target this loop fills every slot from 0.
            for (i = nFMeas + nGmPoints; i < numPoints; i++)
            {
                apntNominal[i] = new AsiPoint3D(df.Measurements[i - nGmPoints].PointNom);
                apntMeas[i] = new AsiPoint3D(df.Measurements[i - nGmPoints].Point);
                apntMeas[i] = CalibratePoint(apntMeas[i], true, Mapper, df.Measurements[i - nGmPoints].Temperature);
            }

            //calculate nominals for non-nominal geometry based on min distance to nominal

            if (nFMeas > 0)
            {
                //find  min dist of nominal to nonnominal geometry
                for (i = 0; i < numPoints; i++)
                {
                    // The synthetic slot's nominal is still unset here and is skipped along with
                    // the reference. Only points closer than the starting limit of 1000 can become
                    // nSphCent, the nominal nearest the reference.
                    if ((i != nFMeas) && (i != nRef))
                    {
                        dtmpdist = apntNominal[i].Distance(apntNominal[nRef]);
                        if (dtmpdist < dMinDist)
                        {
                            dMinDist = dtmpdist;
                            nSphCent = i;
                        }

                    }

                }
                //create spoof nominal

                dDirX = (apntNominal[nSphCent].X - apntNominal[nRef].X) / dMinDist;
                dDirY = (apntNominal[nSphCent].Y - apntNominal[nRef].Y) / dMinDist;
                dDirZ = (apntNominal[nSphCent].Z - apntNominal[nRef].Z) / dMinDist;

                // The unit direction from the reference to its nearest nominal is crossed with the
                // X axis, or with the Z axis when the direction leans more toward X than toward Z,
                // so the cross product cannot vanish. For example, a direction of (1,0,0) selects
                // Z and gives (0,-1,0).
                dBeta = 1;
                dGamma = 0;
                dSigma = 0;
                if (Math.Abs(dDirX) > Math.Abs(dDirZ))
                {
                    dBeta = 0;
                    dSigma = 1;
                }


                x[0] = dDirY * dSigma;
                x[1] = dDirZ * dBeta - dDirX * dSigma;
                x[2] = -dDirY * dBeta;

                // Here dRMS is just the length of that cross product, used to make it a unit
                // vector.
                dRMS = Math.Sqrt(Math.Abs(Math.Pow(x[0], 2.0) + Math.Pow(x[1], 2.0) + Math.Pow(x[2], 2.0)));

                x[0] = x[0] / dRMS;
                x[1] = x[1] / dRMS;
                x[2] = x[2] / dRMS;

                // The synthetic nominal sits dMinDist from the reference, at right angles to the
                // line to its nearest neighbour. Its "measured" point is that nominal under the
                // starting transform, so while weighted it pulls the fit toward the starting
                // transform at that spot.
                apntNominal[nFMeas] = new AsiPoint3D(apntNominal[nRef].X + x[0] * dMinDist, apntNominal[nRef].Y + x[1] * dMinDist, apntNominal[nRef].Z + x[2] * dMinDist);
                apntMeas[nFMeas] = df.Transform.Multiply(apntNominal[nFMeas]);

            }

            //weight ball points relative to others
            if ((numPoints > 3) && (nFMeas != 0))
            {
                // The synthetic point keeps weight 1 only if every other point lies within about
                // 45.6 degrees of that reference-to-neighbour line, where the absolute cosine is
                // 0.7 or more, meaning the real points lie near one line. One point outside that
                // cone is enough to zero its weight.
                for (i = 0; i < numPoints; i++)
                {
                    if ((i != nFMeas) && (i != nSphCent) && (i != nRef))
                    {
                        dBeta = apntNominal[i].X - apntNominal[nRef].X;
                        dGamma = apntNominal[i].Y - apntNominal[nRef].Y;
                        dSigma = apntNominal[i].Z - apntNominal[nRef].Z;
                        dRMS = Math.Sqrt(Math.Abs(Math.Pow(dBeta, 2.0) + Math.Pow(dGamma, 2.0) + Math.Pow(dSigma, 2.0)));
                        dBeta = dBeta / dRMS;
                        dGamma = dGamma / dRMS;
                        dSigma = dSigma / dRMS;
                        if (Math.Abs(dDirX * dBeta + dDirY * dGamma + dDirZ * dSigma) < 0.7)
                        {
                            dWeight[nFMeas] = 0;
                            break;
                        }
                    }
                }
            }

            // Once the synthetic point is dropped and more than four points exist, the reference
            // measurement is zeroed as soon as any two other points make a wide angle, with
            // absolute cosine below 0.7, as seen from the nearest nominal. The break leaves only
            // the inner loop, so later pairs may set the same zero again.
            if ((numPoints > 4) && (nFMeas != 0) && (nRef != -1) && (dWeight[nFMeas] == 0))
            {


                for (i = 0; i < numPoints; i++)
                {
                    if ((i != nFMeas) && (i != nSphCent) && (i != nRef))
                    {
                        dDirX = apntNominal[i].X - apntNominal[nSphCent].X;
                        dDirY = apntNominal[i].Y - apntNominal[nSphCent].Y;
                        dDirZ = apntNominal[i].Z - apntNominal[nSphCent].Z;
                        dRMS = Math.Sqrt(Math.Abs(Math.Pow(dDirX, 2.0) + Math.Pow(dDirY, 2.0) + Math.Pow(dDirZ, 2.0)));
                        dDirX = dDirX / dRMS;
                        dDirY = dDirY / dRMS;
                        dDirZ = dDirZ / dRMS;
                        for (j = i + 1; j < numPoints; j++)
                        {
                            if ((j != nFMeas) && (j != nSphCent) && (j != nRef))
                            {
                                dBeta = apntNominal[j].X - apntNominal[nSphCent].X;
                                dGamma = apntNominal[j].Y - apntNominal[nSphCent].Y;
                                dSigma = apntNominal[j].Z - apntNominal[nSphCent].Z;
                                dRMS = Math.Sqrt(Math.Abs(Math.Pow(dBeta, 2.0) + Math.Pow(dGamma, 2.0) + Math.Pow(dSigma, 2.0)));
                                dBeta = dBeta / dRMS;
                                dGamma = dGamma / dRMS;
                                dSigma = dSigma / dRMS;
                                if (Math.Abs(dDirX * dBeta + dDirY * dGamma + dDirZ * dSigma) < 0.7)
                                {
                                    dWeight[nRef] = 0;
                                    break;
                                }

                            }
                        }
                    }
                }
            }

            // The sum of the weights normalizes the normal equations. For example, six points with
            // the synthetic point zeroed give 5.
            double dWfactor = 0; // total weight
            for (i = 0; i < numPoints; i++)
            {
                dWfactor = dWfactor + dWeight[i];
            }

            // Repeats until both the rotation step and the translation step are at or below 1e-6.
            // Each pass builds the normal equations from the current transform.
            while ((dDAlfa > dAlfaTol) || (dDGamma > dGammaTol))
            {
                nIter = nIter + 1;

                for (i = 0; i < numPoints; i++)
                {
                    // transform and df.Transform are the same object, which SetTransform updates
                    // after each accepted step.
                    apntNomTr[i] = df.Transform.Multiply(apntNominal[i]);
                }
                // The weighted RMS before the step, which the candidate transform must not exceed.
                dRMS = RMS_Transform(apntMeas, apntNomTr, dWeight, numPoints);

                // These sines and cosines of Gamma, Beta and Alpha give each transformed
                // coordinate's partial derivatives with respect to the three angles. The X
                // coordinate does not depend on Alpha, so dXdAlfa is zero.
                double dCos = Math.Cos(transform.Matrix.Gamma);
                double dSin = Math.Sin(transform.Matrix.Gamma);
                double dCos2 = Math.Cos(transform.Matrix.Beta);
                double dSin2 = Math.Sin(transform.Matrix.Beta);
                double dCos3 = Math.Cos(transform.Matrix.Alpha);
                double dSin3 = Math.Sin(transform.Matrix.Alpha);


                for (i = 0; i < numPoints; i++)
                {
                    double dE = apntNominal[i].X;
                    double dF = apntNominal[i].Y;
                    double dGG = apntNominal[i].Z;
                    // The residual is the transformed nominal minus the measured point, which is
                    // why the solved step is subtracted further on.
                    dX[i] = apntNomTr[i].X - apntMeas[i].X;
                    dY[i] = apntNomTr[i].Y - apntMeas[i].Y;
                    dZ[i] = apntNomTr[i].Z - apntMeas[i].Z;
                    dXdAlfa[i] = 0;
                    dXdBeta[i] = -dSin2 * dCos * dE - dSin2 * dSin * dF - dCos2 * dGG;
                    dXdGamma[i] = -dCos2 * dSin * dE + dCos2 * dCos * dF;
                    dYdAlfa[i] = (dSin3 * dSin + dCos3 * dSin2 * dCos) * dE + (-dSin3 * dCos + dCos3 * dSin2 * dSin) * dF + dCos3 * dCos2 * dGG;
                    dYdBeta[i] = dSin3 * dCos2 * dCos * dE + dSin3 * dCos2 * dSin * dF - dSin3 * dSin2 * dGG;
                    dYdGamma[i] = (-dCos3 * dCos - dSin3 * dSin2 * dSin) * dE + (-dCos3 * dSin + dSin3 * dSin2 * dCos) * dF;
                    dZdAlfa[i] = (dCos3 * dSin - dSin3 * dSin2 * dCos) * dE + (-dCos3 * dCos - dSin3 * dSin2 * dSin) * dF - dSin3 * dCos2 * dGG;
                    dZdBeta[i] = dCos3 * dCos2 * dCos * dE + dCos3 * dCos2 * dSin * dF - dCos3 * dSin2 * dGG;
                    dZdGamma[i] = (dSin3 * dCos - dCos3 * dSin2 * dSin) * dE + (dSin3 * dSin + dCos3 * dSin2 * dCos) * dF;
                }

                // Clears the right-hand side and the matrix, because every pass rebuilds both from
                // scratch.
                for (j = 0; j < 6; j++)
                {
                    x[j] = 0;
                    for (i = 0; i < 6; i++)
                        A[j, i] = 0;
                }

                // Accumulates the weighted gradient terms in x and the upper triangle of the angle
                // rows of the matrix. Because the translation derivatives are the identity, the
                // angle-to-translation entries reduce to weighted sums of the angle derivatives.
                for (i = 0; i < numPoints; i++)
                {
                    x[0] = x[0] + (dX[i] * dXdAlfa[i] + dY[i] * dYdAlfa[i] + dZ[i] * dZdAlfa[i]) * dWeight[i];
                    x[1] = x[1] + (dX[i] * dXdBeta[i] + dY[i] * dYdBeta[i] + dZ[i] * dZdBeta[i]) * dWeight[i];
                    x[2] = x[2] + (dX[i] * dXdGamma[i] + dY[i] * dYdGamma[i] + dZ[i] * dZdGamma[i]) * dWeight[i];
                    x[3] = x[3] + (dX[i] * dWeight[i]);
                    x[4] = x[4] + (dY[i] * dWeight[i]);
                    x[5] = x[5] + (dZ[i] * dWeight[i]);
                    A[0, 0] = A[0, 0] + (dXdAlfa[i] * dXdAlfa[i] + dYdAlfa[i] * dYdAlfa[i] + dZdAlfa[i] * dZdAlfa[i]) * dWeight[i];
                    A[0, 1] = A[0, 1] + (dXdAlfa[i] * dXdBeta[i] + dYdAlfa[i] * dYdBeta[i] + dZdAlfa[i] * dZdBeta[i]) * dWeight[i];
                    A[0, 2] = A[0, 2] + (dXdAlfa[i] * dXdGamma[i] + dYdAlfa[i] * dYdGamma[i] + dZdAlfa[i] * dZdGamma[i]) * dWeight[i];
                    A[0, 3] = A[0, 3] + (dXdAlfa[i] * dWeight[i]);
                    A[0, 4] = A[0, 4] + (dYdAlfa[i] * dWeight[i]);
                    A[0, 5] = A[0, 5] + (dZdAlfa[i] * dWeight[i]);
                    A[1, 1] = A[1, 1] + (dXdBeta[i] * dXdBeta[i] + dYdBeta[i] * dYdBeta[i] + dZdBeta[i] * dZdBeta[i]) * dWeight[i];
                    A[1, 2] = A[1, 2] + (dXdBeta[i] * dXdGamma[i] + dYdBeta[i] * dYdGamma[i] + dZdBeta[i] * dZdGamma[i]) * dWeight[i];
                    A[1, 3] = A[1, 3] + (dXdBeta[i] * dWeight[i]);
                    A[1, 4] = A[1, 4] + (dYdBeta[i] * dWeight[i]);
                    A[1, 5] = A[1, 5] + (dZdBeta[i] * dWeight[i]);
                    A[2, 2] = A[2, 2] + (dXdGamma[i] * dXdGamma[i] + dYdGamma[i] * dYdGamma[i] + dZdGamma[i] * dZdGamma[i]) * dWeight[i];
                    A[2, 3] = A[2, 3] + (dXdGamma[i] * dWeight[i]);
                    A[2, 4] = A[2, 4] + (dYdGamma[i] * dWeight[i]);
                    A[2, 5] = A[2, 5] + (dZdGamma[i] * dWeight[i]);
                }
                // Divides by the total weight and mirrors each upper-triangle entry into the lower
                // triangle.
                for (j = 0; j < 6; j++)
                {
                    x[j] = x[j] / dWfactor;

                    for (i = 0; i <= j; i++)
                    {
                        A[i, j] = A[i, j] / dWfactor;
                        A[j, i] = A[i, j];
                    }
                }
                // After normalization the translation block is the identity, since its diagonal
                // sums the weights over the total weight and its off-diagonal terms are zero. It
                // is therefore set directly.
                A[3, 3] = 1;
                A[4, 4] = 1;
                A[5, 5] = 1;


                // Solves the 6-by-6 system for dx. The first three entries are the angle
                // corrections and the last three are the origin corrections.
                CalCalc.SysLinEq(A, x, dx);

                dDAlfa = Math.Sqrt(Math.Abs(Math.Pow(dx[0], 2.0) + Math.Pow(dx[1], 2.0) + Math.Pow(dx[2], 2.0)));
                dDGamma = Math.Sqrt(Math.Abs(Math.Pow(dx[3], 2.0) + Math.Pow(dx[4], 2.0) + Math.Pow(dx[5], 2.0)));


                // The candidate is built separately so that a rejected step leaves df.Transform at
                // the last accepted values.
                transformNew.Matrix.Set(transform.Matrix.Alpha - dx[0], transform.Matrix.Beta - dx[1], transform.Matrix.Gamma - dx[2]);
                transformNew.Origin = new AsiPoint3D(transform.Origin.X - dx[3], transform.Origin.Y - dx[4], transform.Origin.Z - dx[5]);

                for (i = 0; i < numPoints; i++)
                {
                    apntNomTr[i] = transformNew.Multiply(apntNominal[i]);
                }

                // The candidate is rejected if its weighted RMS rises more than 1e-6 above the
                // value before the step.
                if (RMS_Transform(apntMeas, apntNomTr, dWeight, numPoints) > (dRMS + 0.000001))
                {
                    iRC = 1; //flag that the residual grew and iteration stopped early
                    break;
                }

                transform.SetTransform(transformNew);
                // The count is checked after the step is applied, so the 30th step is kept before
                // returning 2.
                if (nIter == nMaxIter)
                {
                    iRC = 2;
                    break;
                }



            }

            return iRC;
        }

        /// <summary>
        /// Wraps the point in a temporary measurement whose AER is derived from the point and whose
        /// Temperature is the given value. It calibrates that measurement with the given mapper,
        /// passing bCal through, and returns the resulting point. The caller's point object is
        /// reused rather than copied first.
        /// </summary>
        private AsiPoint3D CalibratePoint(AsiPoint3D pt, bool bCal, TMapper mapper, double temperature)
        {
            ICalDriveFileMeasurement dfmTmp = new CalDriveFileMeasurement();
            dfmTmp.Point = pt;
            dfmTmp.AER = AzElRange.FromPoint(pt);
            dfmTmp.Temperature = temperature;
            dfmTmp.Calibrate(bCal, mapper);
            return dfmTmp.Point;
        }

        /// <summary>
        /// Scores every pair of non-geometry measurements in the first half of the drift-free list
        /// and keeps the pair with the smallest score S in CompOut. Only pairs whose azimuths are
        /// more than 25 and less than 115 degrees apart are scored. It returns 0 when the best S is
        /// below daz_sep and more than one pair qualified, 9 when the best S is below daz_sep but
        /// only one pair qualified, and 8 otherwise.
        /// </summary>
        public int QuickCalEvaluateAxAy(CalDriveFile df, bool bTransformNominals)
        {
            int nMinSets = 1;
            // Takes the first half, rounding up. For example, 9 measurements give 5, so indices 0
            // to 4 are used.
            int nMeas = ((df.MeasurementsMinusDrift.Count + 1)/2);
            int i, j;
            // value if no solution found, for instance because there aren't two widely enough spaced points in the measurement list.
            int iResult = 8;
            int nSets = 0;
            double daz_min = D2R*25;
            double daz_max = D2R*115;
            double daz;
            double daz_sep = 0.0003747143980155584;

            double rho12, cosEli, sinEli, sinAzi, cosAzi, cosElj, sinElj, sinAzj, cosAzj, DXDAX, DYDAX, DZDAX, DXJDAX, DYJDAX, DZJDAX, DXDAY, DYDAY, DZDAY, DXJDAY, DYJDAY, DZJDAY, NUM, DEN, S;
            // Starting limit for S. A pair is stored in CompOut only once its S is below 100, and
            // the pair is stored even when the final result is non-zero.
            double pimin = 100;

            ICalDriveFileMeasurement[] almdfdNoted = new CalDriveFileMeasurement[nMeas];
            for (i = 0; i < nMeas; i++)
            {
                almdfdNoted[i] = new CalDriveFileMeasurement(df.MeasurementsMinusDrift[i]);
                // With bTransformNominals set, each copy's point is its nominal under the drive
                // file's transform and its AER is rebuilt from that point, so the pair check runs
                // on ideal positions.
                if (bTransformNominals)
                {
                    almdfdNoted[i].Point = df.Transform.Multiply(almdfdNoted[i].PointNom);
                    almdfdNoted[i].AER = AzElRange.FromPoint(almdfdNoted[i].Point);
                }
            }

            for (i = 0; i < nMeas; i++)
            {
                for (j = (i + 1); j < nMeas; j++)
                {
                    daz = Math.Abs(almdfdNoted[i].Az - almdfdNoted[j].Az);
                    // Takes the shorter way round the circle. For example, azimuths of 0.1 and 6.2
                    // differ by 6.1, which becomes |6.1 - 2π| ≈ 0.183.
                    if (daz > Math.PI)
                    {
                        daz = Math.Abs(daz - 2.0*Math.PI);
                    }

                    if ((almdfdNoted[i].TargetType != TargetType.Ttgeom) && (almdfdNoted[j].TargetType != TargetType.Ttgeom) && (daz > daz_min) && (daz < daz_max))
                    {
                        nSets++;
                        cosEli = Math.Cos(almdfdNoted[i].El);
                        sinEli = Math.Sin(almdfdNoted[i].El);
                        sinAzi = Math.Sin(almdfdNoted[i].Az);
                        cosAzi = Math.Cos(almdfdNoted[i].Az);
                        cosElj = Math.Cos(almdfdNoted[j].El);
                        sinElj = Math.Sin(almdfdNoted[j].El);
                        sinAzj = Math.Sin(almdfdNoted[j].Az);
                        cosAzj = Math.Cos(almdfdNoted[j].Az);
                        DZDAY = -almdfdNoted[i].Range * (sinEli * cosAzi * cosAzi - sinAzi * sinAzi);
                        DZJDAY = -almdfdNoted[j].Range * (sinElj * cosAzj * cosAzj - sinAzj * sinAzj);
                        DXDAY = almdfdNoted[i].Range * (sinEli + 1) * sinAzi * cosAzi;
                        DXJDAY = almdfdNoted[j].Range * (sinElj + 1) * sinAzj * cosAzj;
                        DYDAY = almdfdNoted[i].Range * cosEli * cosAzi;
                        DYJDAY = almdfdNoted[j].Range * cosElj * cosAzj;
                        DZDAX = -almdfdNoted[i].Range * (sinEli + 1) * sinAzi * cosAzi;
                        DZJDAX = -almdfdNoted[j].Range * (sinElj + 1) * sinAzj * cosAzj;
                        DXDAX = almdfdNoted[i].Range * (sinEli * sinAzi * sinAzi - cosAzi * cosAzi);
                        DXJDAX = almdfdNoted[j].Range * (sinElj * sinAzj * sinAzj - cosAzj * cosAzj);
                        DYDAX = almdfdNoted[i].Range * cosEli * sinAzi;
                        DYJDAX = almdfdNoted[j].Range * cosElj * sinAzj;
                        // DEN and NUM each have the form 2(Pi - Pj)·(dPi - dPj), the derivative of
                        // the squared distance between the two points, taken over the DAY terms
                        // and the DAX terms respectively.
                        DEN = 2 * (almdfdNoted[i].X - almdfdNoted[j].X) * (DXDAY - DXJDAY) + 2 * (almdfdNoted[i].Y - almdfdNoted[j].Y) * (DYDAY - DYJDAY) + 2 * (almdfdNoted[i].Z - almdfdNoted[j].Z) * (DZDAY - DZJDAY);
                        NUM = 2 * (almdfdNoted[i].X - almdfdNoted[j].X) * (DXDAX - DXJDAX) + 2 * (almdfdNoted[i].Y - almdfdNoted[j].Y) * (DYDAX - DYJDAX) + 2 * (almdfdNoted[i].Z - almdfdNoted[j].Z) * (DZDAX - DZJDAX);
                        rho12 = almdfdNoted[i].Point.Distance(almdfdNoted[j].Point);
                        // A pair whose distance responds more strongly to both terms gets a
                        // smaller S. If NUM and DEN are both zero, S becomes infinite and never
                        // replaces the current best.
                        S = 14.32394487827058 * rho12 * DRTH / Math.Sqrt(NUM * NUM + DEN * DEN);
                        if (S < pimin)
                        {
                            pimin = S;
                            CompOut.m_n1_axay = i;
                            CompOut.m_n2_axay = j;
                            CompOut.m_dDaxay_model = pimin;
                        }
                    }
                }
            }
            // Both codes depend on the threshold. The count nSets includes every pair that passed
            // the azimuth window, not only the chosen pair.
            if (pimin < daz_sep)
            {
                iResult = 9;
                if (nSets > nMinSets)
                {
                    iResult = 0;
                }
            }
            return iResult;
        }

        /// <summary>
        /// Returns the square root of the weighted sum of squared point distances divided by the
        /// total weight. For example, two points with weight 1 and errors of 3 and 4 give √((9 +
        /// 16) / 2) ≈ 3.536. A point with weight 0 is left out of both sums.
        /// </summary>
        private double RMS_Transform(AsiPoint3D[] pVecMeas, AsiPoint3D[] pVecNomTr, double[] pDWeight, int nCount)
        {
            double dRMS = 0;
            double dX;
            double dY;
            double dZ;
            double dWeight = 0.0;
            for (int i = 0; i < nCount; i++)
            {
                dWeight = dWeight + pDWeight[i];
                dX = pVecMeas[i].X - pVecNomTr[i].X;
                dY = pVecMeas[i].Y - pVecNomTr[i].Y;
                dZ = pVecMeas[i].Z - pVecNomTr[i].Z;
                dRMS = dRMS + (Math.Pow(dX, 2) + Math.Pow(dY, 2) + Math.Pow(dZ, 2)) * pDWeight[i];
            }

            return dRMS = Math.Sqrt(Math.Abs(dRMS / dWeight));
        }
    }
}
