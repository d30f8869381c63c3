#region

using System;
using System.Collections.Generic;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

#endregion

#if CORE6
namespace AlbeNex.LR.Core6
#else
namespace AlbeNex.LR.Core5
#endif
{
    /// <summary>
    /// This class represents the initial / final position of the tracker (all the 118 parameters).
    /// All the rows order in the parameters is the same as the one in the cal file.
    /// Please make sure when you update the code. OpCalibration is using the order too
    /// </summary> 
    internal class CalibrationParameters : ICalibrationParameters
    {
        /// <summary>
        /// Holds 6 entries per view followed by 82 instrument coefficients, in one fixed order.
        /// With 6 views that is 6 * 6 + 82 = 118 entries. Every method below walks the entries in
        /// this same order.
        /// </summary>
        SolvingParameterCollection _parameters = new SolvingParameterCollection();
        /// <summary>
        /// One entry per view. Its count sets the number of views, so the number of view parameters
        /// is 6 times this count.
        /// </summary>
        List<CalDriveFile> _compensation;
        /// <summary>
        /// Starting coefficients. Every computed or modified value is this value plus a delta, so
        /// this object is only read here.
        /// </summary>
        TMapper _originalConfig = null;
        /// <summary>
        /// Working copy that LoadConfigWithDeltas overwrites. CompensatedPoint and ViewOrigin share
        /// it, so each call replaces what the previous call wrote.
        /// </summary>
        TMapper _modifiedConfig = null;
        /// <summary>
        /// Packed solver vector that holds only the entries marked ToBeSolved, in parameter order.
        /// It stays null until SetDeltas is called, and LoadConfigWithDeltas reads it.
        /// </summary>
        AsiVectorN _deltas = null;
        /// <summary>
        /// Starting pose of each view, with exactly one entry per view. View deltas are added to X,
        /// Y, Z and Rx, Ry, Rz taken from here.
        /// </summary>
        List<AsiTransformationMatrix> _startingLocations;

        /// <summary>
        /// The number of views comes from env, not from viewLocations. Every entry is created with
        /// its default ToBeSolved state; callers set the flags later.
        /// </summary>
        public CalibrationParameters(TMapper cfg, List<CalDriveFile> env,
            List<AsiTransformationMatrix> viewLocations)
        {
            _originalConfig = cfg;
            // A separate copy, so that applying deltas never changes the starting coefficients.
            _modifiedConfig = new TMapper(_originalConfig);
            _compensation = env;
            _startingLocations = new List<AsiTransformationMatrix>();
            // The view count is fixed here. Later methods use _startingLocations.Count, which this
            // loop keeps equal to env.Count.
            int nbViews = env.Count; // number of views
            for (int i = 0; i < nbViews; i++)
            {
                // Missing view locations are filled with a default matrix, and extra ones are
                // ignored. For example, 3 views with 1 location give [loc0, default, default].
                if (i < viewLocations.Count)
                    _startingLocations.Add(viewLocations[i]);
                else
                    _startingLocations.Add(new AsiTransformationMatrix());
            }

            // The order has to be identical to the one in GetMeasurementData
            // This order comes from the calibration .cal file
            for (int i = 0; i < nbViews; i++)
            {
                // The names are 1-based, so view 0 gets Solve_X1 to Solve_Rz1. The other methods
                // rebuild these names with view + 1.
                _parameters.Add(new SolvingParameter(string.Format("Solve_X{0}", i + 1)));
                _parameters.Add(new SolvingParameter(string.Format("Solve_Y{0}", i + 1)));
                _parameters.Add(new SolvingParameter(string.Format("Solve_Z{0}", i + 1)));
                _parameters.Add(new SolvingParameter(string.Format("Solve_Rx{0}", i + 1)));
                _parameters.Add(new SolvingParameter(string.Format("Solve_Ry{0}", i + 1)));
                _parameters.Add(new SolvingParameter(string.Format("Solve_Rz{0}", i + 1)));
            }

            // The non-view coefficients start at index nbViews * 6. NonViewSolvingParameters
            // relies on this offset.
            _parameters.Add(new SolvingParameter("Solve_A1"));
            _parameters.Add(new SolvingParameter("Solve_A2"));
            _parameters.Add(new SolvingParameter("Solve_A3"));
            _parameters.Add(new SolvingParameter("Solve_Ax"));
            _parameters.Add(new SolvingParameter("Solve_Ay"));

            _parameters.Add(new SolvingParameter("Solve_A1_s"));
            _parameters.Add(new SolvingParameter("Solve_A2_s"));
            _parameters.Add(new SolvingParameter("Solve_A3_s"));
            _parameters.Add(new SolvingParameter("Solve_Ax_s"));
            _parameters.Add(new SolvingParameter("Solve_Ay_s"));

            _parameters.Add(new SolvingParameter("Solve_D1"));
            _parameters.Add(new SolvingParameter("Solve_D2"));
            _parameters.Add(new SolvingParameter("Solve_D2_s"));
            _parameters.Add(new SolvingParameter("Solve_X0"));
            _parameters.Add(new SolvingParameter("Solve_Y0"));

            // The order inside this group is the order SetMetrics, SetComputedValues,
            // LoadConfigWithDeltas and NbSolves consume. Reordering any one of them shifts every
            // later entry of the packed vectors.
            _parameters.Add(new SolvingParameter("Solve_A1_A1"));
            _parameters.Add(new SolvingParameter("Solve_A1_B1"));
            _parameters.Add(new SolvingParameter("Solve_A1_A2"));
            _parameters.Add(new SolvingParameter("Solve_A1_B2"));
            _parameters.Add(new SolvingParameter("Solve_A1_A2_s"));
            _parameters.Add(new SolvingParameter("Solve_A1_B2_s"));
            _parameters.Add(new SolvingParameter("Solve_A1_A3"));
            _parameters.Add(new SolvingParameter("Solve_A1_B3"));
            _parameters.Add(new SolvingParameter("Solve_A1_A4"));
            _parameters.Add(new SolvingParameter("Solve_A1_B4"));
            _parameters.Add(new SolvingParameter("Solve_A1_A5"));
            _parameters.Add(new SolvingParameter("Solve_A1_B5"));
            _parameters.Add(new SolvingParameter("Solve_A1_A6"));
            _parameters.Add(new SolvingParameter("Solve_A1_B6"));

            _parameters.Add(new SolvingParameter("Solve_A2_A3"));
            _parameters.Add(new SolvingParameter("Solve_A2_B3"));
            _parameters.Add(new SolvingParameter("Solve_A2_A5"));
            _parameters.Add(new SolvingParameter("Solve_A2_B5"));

            _parameters.Add(new SolvingParameter("Solve_A3_A1"));
            _parameters.Add(new SolvingParameter("Solve_A3_B1"));
            _parameters.Add(new SolvingParameter("Solve_A3_A2"));
            _parameters.Add(new SolvingParameter("Solve_A3_B2"));
            _parameters.Add(new SolvingParameter("Solve_A3_A2_s"));
            _parameters.Add(new SolvingParameter("Solve_A3_B2_s"));
            _parameters.Add(new SolvingParameter("Solve_A3_A3"));
            _parameters.Add(new SolvingParameter("Solve_A3_B3"));
            _parameters.Add(new SolvingParameter("Solve_A3_A4"));
            _parameters.Add(new SolvingParameter("Solve_A3_B4"));
            _parameters.Add(new SolvingParameter("Solve_A3_A5"));
            _parameters.Add(new SolvingParameter("Solve_A3_B5"));
            _parameters.Add(new SolvingParameter("Solve_A3_A6"));
            _parameters.Add(new SolvingParameter("Solve_A3_B6"));

            _parameters.Add(new SolvingParameter("Solve_D2_A1"));
            _parameters.Add(new SolvingParameter("Solve_D2_B1"));

            _parameters.Add(new SolvingParameter("Solve_Az_AzC"));
            _parameters.Add(new SolvingParameter("Solve_Az_AzS"));
            _parameters.Add(new SolvingParameter("Solve_Az_AzC_s"));
            _parameters.Add(new SolvingParameter("Solve_Az_AzS_s"));
            _parameters.Add(new SolvingParameter("Solve_Az_2AzC"));
            _parameters.Add(new SolvingParameter("Solve_Az_2AzS"));
            // S comes before C for orders 3 to 6, but after C for orders 1 and 2. The other
            // methods repeat exactly this order.
            _parameters.Add(new SolvingParameter("Solve_Az_3AzS"));
            _parameters.Add(new SolvingParameter("Solve_Az_3AzC"));
            _parameters.Add(new SolvingParameter("Solve_Az_4AzS"));
            _parameters.Add(new SolvingParameter("Solve_Az_4AzC"));
            _parameters.Add(new SolvingParameter("Solve_Az_5AzS"));
            _parameters.Add(new SolvingParameter("Solve_Az_5AzC"));
            _parameters.Add(new SolvingParameter("Solve_Az_6AzS"));
            _parameters.Add(new SolvingParameter("Solve_Az_6AzC"));

            _parameters.Add(new SolvingParameter("Solve_El_2AzC"));
            _parameters.Add(new SolvingParameter("Solve_El_2AzS"));
            _parameters.Add(new SolvingParameter("Solve_El_2AzC_s"));
            _parameters.Add(new SolvingParameter("Solve_El_2AzS_s"));
            _parameters.Add(new SolvingParameter("Solve_El_4AzC"));
            _parameters.Add(new SolvingParameter("Solve_El_4AzS"));
            _parameters.Add(new SolvingParameter("Solve_El_6AzC"));
            _parameters.Add(new SolvingParameter("Solve_El_6AzS"));
            _parameters.Add(new SolvingParameter("Solve_El_ElS"));
            _parameters.Add(new SolvingParameter("Solve_El_ElC"));
            _parameters.Add(new SolvingParameter("Solve_El_ElS_s"));
            _parameters.Add(new SolvingParameter("Solve_El_ElC_s"));

            _parameters.Add(new SolvingParameter("Solve_A_Plus"));
            _parameters.Add(new SolvingParameter("Solve_B_Plus"));
            _parameters.Add(new SolvingParameter("Solve_D_Plus"));
            _parameters.Add(new SolvingParameter("Solve_A_Minus"));
            _parameters.Add(new SolvingParameter("Solve_B_Minus"));
            _parameters.Add(new SolvingParameter("Solve_C_Minus"));
            _parameters.Add(new SolvingParameter("Solve_D_Minus"));
        }

        /// <summary>
        /// Builds the working copy from the source's starting coefficients. Each view matrix and
        /// each parameter is copied one by one, so changing the copy does not touch the source
        /// lists.
        /// </summary>
        public CalibrationParameters(CalibrationParameters source)
        {
            _compensation = source._compensation;
            _originalConfig = source._originalConfig;
            _modifiedConfig = new TMapper(source._originalConfig);
            this._compensation = source._compensation;
            _startingLocations = new List<AsiTransformationMatrix>();
            foreach (AsiTransformationMatrix cur in source._startingLocations)
                _startingLocations.Add(new AsiTransformationMatrix(cur));

            foreach (SolvingParameter cur in source._parameters)
                _parameters.Add(new SolvingParameter(cur));
        }

        #region ICalibrationParameters Members

        public SolvingParameterCollection SolvingParameters
        {
            get { return _parameters; }
        }

        /// <summary>
        /// return all parameters to be solved, except view locations
        /// </summary>
        public SolvingParameterCollection NonViewSolvingParameters()
        {
            SolvingParameterCollection result = new SolvingParameterCollection();
            int nbViews = _compensation.Count;

            // Skips the 6 view entries per view. With 2 views the scan starts at index 12. The
            // result keeps parameter order and holds only entries marked ToBeSolved.
            for (int i = (nbViews * 6); i < _parameters.Count; i++)
            {
                if (_parameters[i].ToBeSolved)
                    result.Add(_parameters[i]);
            }

            return result;
        }

        /// <summary>
        /// Calculate compensated point
        /// </summary>
        /// <param name="view">view index</param>
        /// <param name="unCompensated">uncompensated measurement</param>
        /// <returns>compensated point</returns>
        public AsiPoint3D CompensatedPoint(int view, ICalDriveFileMeasurement unCompensated)
        {
            // LoadConfigWithDeltas fills both the shared working config and this matrix from the
            // current deltas. SetDeltas must therefore have been called first.
            AsiTransformationMatrix matrix = new AsiTransformationMatrix();
            LoadConfigWithDeltas(view, _modifiedConfig, matrix);
            // Works on a copy, so the caller's measurement is not changed by Calibrate.
            CalDriveFileMeasurement lUnC = new CalDriveFileMeasurement(unCompensated as CalDriveFileMeasurement);
            lUnC.Calibrate(_modifiedConfig);
            // Applies the corrected view pose, which maps the calibrated point out
            // of that view's frame.
            return matrix.Multiply(lUnC.Point);
        }

        /// <summary>
        /// Calculate view origin
        /// </summary>
        /// <param name="view">view index</param>
        /// <returns>view origin</returns>
        public AsiPoint3D ViewOrigin(int view)
        {
            AsiTransformationMatrix matrix = new AsiTransformationMatrix();
            LoadConfigWithDeltas(view, _modifiedConfig, matrix);
            // Returns a clone, so the caller cannot change the local matrix through it.
            return matrix.Origin.Clone() as AsiPoint3D;
        }

        public int ViewCount
        {
            get { return _startingLocations.Count; }
        }

        #endregion

        /// <summary>
        /// metrics is packed like the solver vector, with one value per entry marked ToBeSolved, in
        /// parameter order. Entries not being solved get a metric of 0. For example, if only
        /// Solve_Y1 and Solve_D1 are solved, metrics[0] goes to Solve_Y1 and metrics[1] to
        /// Solve_D1.
        /// </summary>
        internal void SetMetrics(AsiVectorN metrics)
        {
            int metricIndex = 0;
            int paramIndex = 0;
            int nbViews = _startingLocations.Count;
            for (int view = 0; view < nbViews; view++)
            {

                // The left-hand indexer is evaluated before the right-hand one, so both use the
                // same paramIndex. Only the second use increments it.
                _parameters[paramIndex, string.Format("Solve_X{0}", view + 1)].Metric =
                    _parameters[paramIndex++, string.Format("Solve_X{0}", view + 1)].ToBeSolved
                        ? metrics[metricIndex++]
                        : 0;
                _parameters[paramIndex, string.Format("Solve_Y{0}", view + 1)].Metric =
                    _parameters[paramIndex++, string.Format("Solve_Y{0}", view + 1)].ToBeSolved
                        ? metrics[metricIndex++]
                        : 0;
                _parameters[paramIndex, string.Format("Solve_Z{0}", view + 1)].Metric =
                    _parameters[paramIndex++, string.Format("Solve_Z{0}", view + 1)].ToBeSolved
                        ? metrics[metricIndex++]
                        : 0;
                _parameters[paramIndex, string.Format("Solve_Rx{0}", view + 1)].Metric =
                    _parameters[paramIndex++, string.Format("Solve_Rx{0}", view + 1)].ToBeSolved
                        ? metrics[metricIndex++]
                        : 0;
                _parameters[paramIndex, string.Format("Solve_Ry{0}", view + 1)].Metric =
                    _parameters[paramIndex++, string.Format("Solve_Ry{0}", view + 1)].ToBeSolved
                        ? metrics[metricIndex++]
                        : 0;
                _parameters[paramIndex, string.Format("Solve_Rz{0}", view + 1)].Metric =
                    _parameters[paramIndex++, string.Format("Solve_Rz{0}", view + 1)].ToBeSolved
                        ? metrics[metricIndex++]
                        : 0;
            }

            // paramIndex now equals nbViews * 6, the first coefficient.
            _parameters[paramIndex, "Solve_A1"].Metric = _parameters[paramIndex++, "Solve_A1"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A2"].Metric = _parameters[paramIndex++, "Solve_A2"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A3"].Metric = _parameters[paramIndex++, "Solve_A3"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_Ax"].Metric = _parameters[paramIndex++, "Solve_Ax"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_Ay"].Metric = _parameters[paramIndex++, "Solve_Ay"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;

            _parameters[paramIndex, "Solve_A1_s"].Metric = _parameters[paramIndex++, "Solve_A1_s"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A2_s"].Metric = _parameters[paramIndex++, "Solve_A2_s"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A3_s"].Metric = _parameters[paramIndex++, "Solve_A3_s"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_Ax_s"].Metric = _parameters[paramIndex++, "Solve_Ax_s"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_Ay_s"].Metric = _parameters[paramIndex++, "Solve_Ay_s"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;

            _parameters[paramIndex, "Solve_D1"].Metric = _parameters[paramIndex++, "Solve_D1"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_D2"].Metric = _parameters[paramIndex++, "Solve_D2"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_D2_s"].Metric = _parameters[paramIndex++, "Solve_D2_s"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_X0"].Metric = _parameters[paramIndex++, "Solve_X0"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_Y0"].Metric = _parameters[paramIndex++, "Solve_Y0"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;

            _parameters[paramIndex, "Solve_A1_A1"].Metric = _parameters[paramIndex++, "Solve_A1_A1"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A1_B1"].Metric = _parameters[paramIndex++, "Solve_A1_B1"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A1_A2"].Metric = _parameters[paramIndex++, "Solve_A1_A2"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A1_B2"].Metric = _parameters[paramIndex++, "Solve_A1_B2"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A1_A2_s"].Metric =
                _parameters[paramIndex++, "Solve_A1_A2_s"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_A1_B2_s"].Metric =
                _parameters[paramIndex++, "Solve_A1_B2_s"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_A1_A3"].Metric = _parameters[paramIndex++, "Solve_A1_A3"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A1_B3"].Metric = _parameters[paramIndex++, "Solve_A1_B3"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A1_A4"].Metric = _parameters[paramIndex++, "Solve_A1_A4"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A1_B4"].Metric = _parameters[paramIndex++, "Solve_A1_B4"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A1_A5"].Metric = _parameters[paramIndex++, "Solve_A1_A5"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A1_B5"].Metric = _parameters[paramIndex++, "Solve_A1_B5"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A1_A6"].Metric = _parameters[paramIndex++, "Solve_A1_A6"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A1_B6"].Metric = _parameters[paramIndex++, "Solve_A1_B6"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A2_A3"].Metric = _parameters[paramIndex++, "Solve_A2_A3"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A2_B3"].Metric = _parameters[paramIndex++, "Solve_A2_B3"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A2_A5"].Metric = _parameters[paramIndex++, "Solve_A2_A5"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A2_B5"].Metric = _parameters[paramIndex++, "Solve_A2_B5"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A3_A1"].Metric = _parameters[paramIndex++, "Solve_A3_A1"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A3_B1"].Metric = _parameters[paramIndex++, "Solve_A3_B1"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A3_A2"].Metric = _parameters[paramIndex++, "Solve_A3_A2"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A3_B2"].Metric = _parameters[paramIndex++, "Solve_A3_B2"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A3_A2_s"].Metric =
                _parameters[paramIndex++, "Solve_A3_A2_s"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_A3_B2_s"].Metric =
                _parameters[paramIndex++, "Solve_A3_B2_s"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_A3_A3"].Metric = _parameters[paramIndex++, "Solve_A3_A3"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A3_B3"].Metric = _parameters[paramIndex++, "Solve_A3_B3"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A3_A4"].Metric = _parameters[paramIndex++, "Solve_A3_A4"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A3_B4"].Metric = _parameters[paramIndex++, "Solve_A3_B4"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A3_A5"].Metric = _parameters[paramIndex++, "Solve_A3_A5"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A3_B5"].Metric = _parameters[paramIndex++, "Solve_A3_B5"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A3_A6"].Metric = _parameters[paramIndex++, "Solve_A3_A6"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_A3_B6"].Metric = _parameters[paramIndex++, "Solve_A3_B6"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_D2_A1"].Metric = _parameters[paramIndex++, "Solve_D2_A1"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_D2_B1"].Metric = _parameters[paramIndex++, "Solve_D2_B1"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_Az_AzC"].Metric = _parameters[paramIndex++, "Solve_Az_AzC"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_Az_AzS"].Metric = _parameters[paramIndex++, "Solve_Az_AzS"].ToBeSolved
                ? metrics[metricIndex++]
                : 0;
            _parameters[paramIndex, "Solve_Az_AzC_s"].Metric =
                _parameters[paramIndex++, "Solve_Az_AzC_s"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_Az_AzS_s"].Metric =
                _parameters[paramIndex++, "Solve_Az_AzS_s"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_Az_2AzC"].Metric =
                _parameters[paramIndex++, "Solve_Az_2AzC"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_Az_2AzS"].Metric =
                _parameters[paramIndex++, "Solve_Az_2AzS"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_Az_3AzS"].Metric =
                _parameters[paramIndex++, "Solve_Az_3AzS"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_Az_3AzC"].Metric =
                _parameters[paramIndex++, "Solve_Az_3AzC"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_Az_4AzS"].Metric =
                _parameters[paramIndex++, "Solve_Az_4AzS"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_Az_4AzC"].Metric =
                _parameters[paramIndex++, "Solve_Az_4AzC"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_Az_5AzS"].Metric =
                _parameters[paramIndex++, "Solve_Az_5AzS"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_Az_5AzC"].Metric =
                _parameters[paramIndex++, "Solve_Az_5AzC"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_Az_6AzS"].Metric =
                _parameters[paramIndex++, "Solve_Az_6AzS"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_Az_6AzC"].Metric =
                _parameters[paramIndex++, "Solve_Az_6AzC"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_El_2AzC"].Metric =
                _parameters[paramIndex++, "Solve_El_2AzC"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_El_2AzS"].Metric =
                _parameters[paramIndex++, "Solve_El_2AzS"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_El_2AzC_s"].Metric =
                _parameters[paramIndex++, "Solve_El_2AzC_s"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_El_2AzS_s"].Metric =
                _parameters[paramIndex++, "Solve_El_2AzS_s"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_El_4AzC"].Metric =
                _parameters[paramIndex++, "Solve_El_4AzC"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_El_4AzS"].Metric =
                _parameters[paramIndex++, "Solve_El_4AzS"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_El_6AzC"].Metric =
                _parameters[paramIndex++, "Solve_El_6AzC"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_El_6AzS"].Metric =
                _parameters[paramIndex++, "Solve_El_6AzS"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_El_ElS"].Metric =
                _parameters[paramIndex++, "Solve_El_ElS"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_El_ElC"].Metric =
                _parameters[paramIndex++, "Solve_El_ElC"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_El_ElS_s"].Metric =
                _parameters[paramIndex++, "Solve_El_ElS_s"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_El_ElC_s"].Metric =
                _parameters[paramIndex++, "Solve_El_ElC_s"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_A_Plus"].Metric =
                _parameters[paramIndex++, "Solve_A_Plus"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_B_Plus"].Metric =
                _parameters[paramIndex++, "Solve_B_Plus"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_D_Plus"].Metric =
                _parameters[paramIndex++, "Solve_D_Plus"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_A_Minus"].Metric =
                _parameters[paramIndex++, "Solve_A_Minus"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_B_Minus"].Metric =
                _parameters[paramIndex++, "Solve_B_Minus"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_C_Minus"].Metric =
                _parameters[paramIndex++, "Solve_C_Minus"].ToBeSolved ? metrics[metricIndex++] : 0;
            _parameters[paramIndex, "Solve_D_Minus"].Metric =
                _parameters[paramIndex++, "Solve_D_Minus"].ToBeSolved ? metrics[metricIndex++] : 0;
        }

        /// <summary>
        /// Each computed value is its starting value plus its solver entry, or just the starting
        /// value if it is not solved. The solution is packed the same way as metrics. For example,
        /// a starting dA1 of 0.5 with a solution entry of 0.02 gives 0.52.
        /// </summary>
        internal void SetComputedValues(AsiVectorN solution)
        {
            int solutionIndex = 0;
            int paramIndex = 0;
            int nbViews = _startingLocations.Count;
            for (int view = 0; view < nbViews; view++)
            {

                // View values are measured from the starting pose, not from the working config, so
                // a view's computed value matches what LoadConfigWithDeltas would build for it.
                _parameters[paramIndex, string.Format("Solve_X{0}", view + 1)].ComputedValue =
                       _startingLocations[view].Origin.X +
                       (_parameters[paramIndex++, string.Format("Solve_X{0}", view + 1)].ToBeSolved
                           ? solution[solutionIndex++]
                           : 0);
                _parameters[paramIndex, string.Format("Solve_Y{0}", view + 1)].ComputedValue =
                    _startingLocations[view].Origin.Y +
                    (_parameters[paramIndex++, string.Format("Solve_Y{0}", view + 1)].ToBeSolved
                        ? solution[solutionIndex++]
                        : 0);
                _parameters[paramIndex, string.Format("Solve_Z{0}", view + 1)].ComputedValue =
                    _startingLocations[view].Origin.Z +
                    (_parameters[paramIndex++, string.Format("Solve_Z{0}", view + 1)].ToBeSolved
                        ? solution[solutionIndex++]
                        : 0);
                _parameters[paramIndex, string.Format("Solve_Rx{0}", view + 1)].ComputedValue =
                    _startingLocations[view].Matrix.Rx +
                    (_parameters[paramIndex++, string.Format("Solve_Rx{0}", view + 1)].ToBeSolved
                        ? solution[solutionIndex++]
                        : 0);
                _parameters[paramIndex, string.Format("Solve_Ry{0}", view + 1)].ComputedValue =
                    _startingLocations[view].Matrix.Ry +
                    (_parameters[paramIndex++, string.Format("Solve_Ry{0}", view + 1)].ToBeSolved
                        ? solution[solutionIndex++]
                        : 0);
                _parameters[paramIndex, string.Format("Solve_Rz{0}", view + 1)].ComputedValue =
                    _startingLocations[view].Matrix.Rz +
                    (_parameters[paramIndex++, string.Format("Solve_Rz{0}", view + 1)].ToBeSolved
                        ? solution[solutionIndex++]
                        : 0);
            }

            // Coefficients start from _originalConfig. Any earlier changes to _modifiedConfig
            // never carry over into computed values.
            _parameters[paramIndex, "Solve_A1"].ComputedValue = _originalConfig.dA1 +
                                                                (_parameters[paramIndex++, "Solve_A1"].ToBeSolved
                                                                     ? solution[solutionIndex++]
                                                                     : 0);
            _parameters[paramIndex, "Solve_A2"].ComputedValue = _originalConfig.dA2 +
                                                                (_parameters[paramIndex++, "Solve_A2"].ToBeSolved
                                                                     ? solution[solutionIndex++]
                                                                     : 0);
            _parameters[paramIndex, "Solve_A3"].ComputedValue = _originalConfig.dA3 +
                                                                (_parameters[paramIndex++, "Solve_A3"].ToBeSolved
                                                                     ? solution[solutionIndex++]
                                                                     : 0);
            _parameters[paramIndex, "Solve_Ax"].ComputedValue = _originalConfig.dAx +
                                                                (_parameters[paramIndex++, "Solve_Ax"].ToBeSolved
                                                                     ? solution[solutionIndex++]
                                                                     : 0);
            _parameters[paramIndex, "Solve_Ay"].ComputedValue = _originalConfig.dAy +
                                                                (_parameters[paramIndex++, "Solve_Ay"].ToBeSolved
                                                                     ? solution[solutionIndex++]
                                                                     : 0);

            _parameters[paramIndex, "Solve_A1_s"].ComputedValue = _originalConfig.dA1_s +
                                                                  (_parameters[paramIndex++, "Solve_A1_s"].ToBeSolved
                                                                       ? solution[solutionIndex++]
                                                                       : 0);
            _parameters[paramIndex, "Solve_A2_s"].ComputedValue = _originalConfig.dA2_s +
                                                                  (_parameters[paramIndex++, "Solve_A2_s"].ToBeSolved
                                                                       ? solution[solutionIndex++]
                                                                       : 0);
            _parameters[paramIndex, "Solve_A3_s"].ComputedValue = _originalConfig.dA3_s +
                                                                  (_parameters[paramIndex++, "Solve_A3_s"].ToBeSolved
                                                                       ? solution[solutionIndex++]
                                                                       : 0);
            _parameters[paramIndex, "Solve_Ax_s"].ComputedValue = _originalConfig.dAx_s +
                                                                  (_parameters[paramIndex++, "Solve_Ax_s"].ToBeSolved
                                                                       ? solution[solutionIndex++]
                                                                       : 0);
            _parameters[paramIndex, "Solve_Ay_s"].ComputedValue = _originalConfig.dAy_s +
                                                                  (_parameters[paramIndex++, "Solve_Ay_s"].ToBeSolved
                                                                       ? solution[solutionIndex++]
                                                                       : 0);

            _parameters[paramIndex, "Solve_D1"].ComputedValue = _originalConfig.dD1 +
                                                                (_parameters[paramIndex++, "Solve_D1"].ToBeSolved
                                                                     ? solution[solutionIndex++]
                                                                     : 0);
            _parameters[paramIndex, "Solve_D2"].ComputedValue = _originalConfig.dD2 +
                                                                (_parameters[paramIndex++, "Solve_D2"].ToBeSolved
                                                                     ? solution[solutionIndex++]
                                                                     : 0);
            _parameters[paramIndex, "Solve_D2_s"].ComputedValue = _originalConfig.dD2_s +
                                                                  (_parameters[paramIndex++, "Solve_D2_s"].ToBeSolved
                                                                       ? solution[solutionIndex++]
                                                                       : 0);
            _parameters[paramIndex, "Solve_X0"].ComputedValue = _originalConfig.dX0 +
                                                                (_parameters[paramIndex++, "Solve_X0"].ToBeSolved
                                                                     ? solution[solutionIndex++]
                                                                     : 0);
            _parameters[paramIndex, "Solve_Y0"].ComputedValue = _originalConfig.dY0 +
                                                                (_parameters[paramIndex++, "Solve_Y0"].ToBeSolved
                                                                     ? solution[solutionIndex++]
                                                                     : 0);

            _parameters[paramIndex, "Solve_A1_A1"].ComputedValue = _originalConfig.dA1_a1 +
                                                                   (_parameters[paramIndex++, "Solve_A1_A1"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A1_B1"].ComputedValue = _originalConfig.dA1_b1 +
                                                                   (_parameters[paramIndex++, "Solve_A1_B1"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A1_A2"].ComputedValue = _originalConfig.dA1_a2 +
                                                                   (_parameters[paramIndex++, "Solve_A1_A2"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A1_B2"].ComputedValue = _originalConfig.dA1_b2 +
                                                                   (_parameters[paramIndex++, "Solve_A1_B2"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A1_A2_s"].ComputedValue = _originalConfig.dA1_a2_s +
                                                                     (_parameters[paramIndex++, "Solve_A1_A2_s"]
                                                                          .ToBeSolved
                                                                          ? solution[solutionIndex++]
                                                                          : 0);
            _parameters[paramIndex, "Solve_A1_B2_s"].ComputedValue = _originalConfig.dA1_b2_s +
                                                                     (_parameters[paramIndex++, "Solve_A1_B2_s"]
                                                                          .ToBeSolved
                                                                          ? solution[solutionIndex++]
                                                                          : 0);
            _parameters[paramIndex, "Solve_A1_A3"].ComputedValue = _originalConfig.dA1_a3 +
                                                                   (_parameters[paramIndex++, "Solve_A1_A3"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A1_B3"].ComputedValue = _originalConfig.dA1_b3 +
                                                                   (_parameters[paramIndex++, "Solve_A1_B3"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A1_A4"].ComputedValue = _originalConfig.dA1_a4 +
                                                                   (_parameters[paramIndex++, "Solve_A1_A4"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A1_B4"].ComputedValue = _originalConfig.dA1_b4 +
                                                                   (_parameters[paramIndex++, "Solve_A1_B4"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A1_A5"].ComputedValue = _originalConfig.dA1_a5 +
                                                                   (_parameters[paramIndex++, "Solve_A1_A5"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A1_B5"].ComputedValue = _originalConfig.dA1_b5 +
                                                                   (_parameters[paramIndex++, "Solve_A1_B5"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A1_A6"].ComputedValue = _originalConfig.dA1_a6 +
                                                                   (_parameters[paramIndex++, "Solve_A1_A6"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A1_B6"].ComputedValue = _originalConfig.dA1_b6 +
                                                                   (_parameters[paramIndex++, "Solve_A1_B6"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A2_A3"].ComputedValue = _originalConfig.dA2_a3 +
                                                                   (_parameters[paramIndex++, "Solve_A2_A3"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A2_B3"].ComputedValue = _originalConfig.dA2_b3 +
                                                                   (_parameters[paramIndex++, "Solve_A2_B3"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A2_A5"].ComputedValue = _originalConfig.dA2_a5 +
                                                                   (_parameters[paramIndex++, "Solve_A2_A5"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A2_B5"].ComputedValue = _originalConfig.dA2_b5 +
                                                                   (_parameters[paramIndex++, "Solve_A2_B5"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A3_A1"].ComputedValue = _originalConfig.dA3_a1 +
                                                                   (_parameters[paramIndex++, "Solve_A3_A1"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A3_B1"].ComputedValue = _originalConfig.dA3_b1 +
                                                                   (_parameters[paramIndex++, "Solve_A3_B1"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A3_A2"].ComputedValue = _originalConfig.dA3_a2 +
                                                                   (_parameters[paramIndex++, "Solve_A3_A2"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A3_B2"].ComputedValue = _originalConfig.dA3_b2 +
                                                                   (_parameters[paramIndex++, "Solve_A3_B2"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A3_A2_s"].ComputedValue = _originalConfig.dA3_a2_s +
                                                                     (_parameters[paramIndex++, "Solve_A3_A2_s"]
                                                                          .ToBeSolved
                                                                          ? solution[solutionIndex++]
                                                                          : 0);
            _parameters[paramIndex, "Solve_A3_B2_s"].ComputedValue = _originalConfig.dA3_b2_s +
                                                                     (_parameters[paramIndex++, "Solve_A3_B2_s"]
                                                                          .ToBeSolved
                                                                          ? solution[solutionIndex++]
                                                                          : 0);
            _parameters[paramIndex, "Solve_A3_A3"].ComputedValue = _originalConfig.dA3_a3 +
                                                                   (_parameters[paramIndex++, "Solve_A3_A3"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A3_B3"].ComputedValue = _originalConfig.dA3_b3 +
                                                                   (_parameters[paramIndex++, "Solve_A3_B3"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A3_A4"].ComputedValue = _originalConfig.dA3_a4 +
                                                                   (_parameters[paramIndex++, "Solve_A3_A4"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A3_B4"].ComputedValue = _originalConfig.dA3_b4 +
                                                                   (_parameters[paramIndex++, "Solve_A3_B4"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A3_A5"].ComputedValue = _originalConfig.dA3_a5 +
                                                                   (_parameters[paramIndex++, "Solve_A3_A5"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A3_B5"].ComputedValue = _originalConfig.dA3_b5 +
                                                                   (_parameters[paramIndex++, "Solve_A3_B5"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A3_A6"].ComputedValue = _originalConfig.dA3_a6 +
                                                                   (_parameters[paramIndex++, "Solve_A3_A6"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A3_B6"].ComputedValue = _originalConfig.dA3_b6 +
                                                                   (_parameters[paramIndex++, "Solve_A3_B6"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_D2_A1"].ComputedValue = _originalConfig.dD2_a1 +
                                                                   (_parameters[paramIndex++, "Solve_D2_A1"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_D2_B1"].ComputedValue = _originalConfig.dD2_b1 +
                                                                   (_parameters[paramIndex++, "Solve_D2_B1"]
                                                                        .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_Az_AzC"].ComputedValue = _originalConfig.dAz_AzC +
                                                                    (_parameters[paramIndex++, "Solve_Az_AzC"]
                                                                         .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_Az_AzS"].ComputedValue = _originalConfig.dAz_AzS +
                                                                    (_parameters[paramIndex++, "Solve_Az_AzS"]
                                                                         .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_Az_AzC_s"].ComputedValue = _originalConfig.dAz_AzC_s +
                                                                      (_parameters[paramIndex++, "Solve_Az_AzC_s"]
                                                                           .ToBeSolved
                                                                           ? solution[solutionIndex++]
                                                                           : 0);
            _parameters[paramIndex, "Solve_Az_AzS_s"].ComputedValue = _originalConfig.dAz_AzS_s +
                                                                      (_parameters[paramIndex++, "Solve_Az_AzS_s"]
                                                                           .ToBeSolved
                                                                           ? solution[solutionIndex++]
                                                                           : 0);
            _parameters[paramIndex, "Solve_Az_2AzC"].ComputedValue = _originalConfig.dAz_2AzC +
                                                                     (_parameters[paramIndex++, "Solve_Az_2AzC"]
                                                                          .ToBeSolved
                                                                          ? solution[solutionIndex++]
                                                                          : 0);
            _parameters[paramIndex, "Solve_Az_2AzS"].ComputedValue = _originalConfig.dAz_2AzS +
                                                                     (_parameters[paramIndex++, "Solve_Az_2AzS"]
                                                                          .ToBeSolved
                                                                          ? solution[solutionIndex++]
                                                                          : 0);
            _parameters[paramIndex, "Solve_Az_3AzS"].ComputedValue = _originalConfig.dAz_3AzS +
                                                                     (_parameters[paramIndex++, "Solve_Az_3AzS"]
                                                                          .ToBeSolved
                                                                          ? solution[solutionIndex++]
                                                                          : 0);
            _parameters[paramIndex, "Solve_Az_3AzC"].ComputedValue = _originalConfig.dAz_3AzC +
                                                                     (_parameters[paramIndex++, "Solve_Az_3AzC"]
                                                                          .ToBeSolved
                                                                          ? solution[solutionIndex++]
                                                                          : 0);
            _parameters[paramIndex, "Solve_Az_4AzS"].ComputedValue = _originalConfig.dAz_4AzS +
                                                                     (_parameters[paramIndex++, "Solve_Az_4AzS"]
                                                                          .ToBeSolved
                                                                          ? solution[solutionIndex++]
                                                                          : 0);
            _parameters[paramIndex, "Solve_Az_4AzC"].ComputedValue = _originalConfig.dAz_4AzC +
                                                                     (_parameters[paramIndex++, "Solve_Az_4AzC"]
                                                                          .ToBeSolved
                                                                          ? solution[solutionIndex++]
                                                                          : 0);
            _parameters[paramIndex, "Solve_Az_5AzS"].ComputedValue = _originalConfig.dAz_5AzS +
                                                                     (_parameters[paramIndex++, "Solve_Az_5AzS"]
                                                                          .ToBeSolved
                                                                          ? solution[solutionIndex++]
                                                                          : 0);
            _parameters[paramIndex, "Solve_Az_5AzC"].ComputedValue = _originalConfig.dAz_5AzC +
                                                                     (_parameters[paramIndex++, "Solve_Az_5AzC"]
                                                                          .ToBeSolved
                                                                          ? solution[solutionIndex++]
                                                                          : 0);
            _parameters[paramIndex, "Solve_Az_6AzS"].ComputedValue = _originalConfig.dAz_6AzS +
                                                                     (_parameters[paramIndex++, "Solve_Az_6AzS"]
                                                                          .ToBeSolved
                                                                          ? solution[solutionIndex++]
                                                                          : 0);
            _parameters[paramIndex, "Solve_Az_6AzC"].ComputedValue = _originalConfig.dAz_6AzC +
                                                                     (_parameters[paramIndex++, "Solve_Az_6AzC"]
                                                                          .ToBeSolved
                                                                          ? solution[solutionIndex++]
                                                                          : 0);
            _parameters[paramIndex, "Solve_El_2AzC"].ComputedValue = _originalConfig.dEl_2AzC +
                                                                     (_parameters[paramIndex++, "Solve_El_2AzC"]
                                                                          .ToBeSolved
                                                                          ? solution[solutionIndex++]
                                                                          : 0);
            _parameters[paramIndex, "Solve_El_2AzS"].ComputedValue = _originalConfig.dEl_2AzS +
                                                                     (_parameters[paramIndex++, "Solve_El_2AzS"]
                                                                          .ToBeSolved
                                                                          ? solution[solutionIndex++]
                                                                          : 0);
            _parameters[paramIndex, "Solve_El_2AzC_s"].ComputedValue = _originalConfig.dEl_2AzC_s +
                                                                       (_parameters[paramIndex++, "Solve_El_2AzC_s"]
                                                                            .ToBeSolved
                                                                            ? solution[solutionIndex++]
                                                                            : 0);
            _parameters[paramIndex, "Solve_El_2AzS_s"].ComputedValue = _originalConfig.dEl_2AzS_s +
                                                                       (_parameters[paramIndex++, "Solve_El_2AzS_s"]
                                                                            .ToBeSolved
                                                                            ? solution[solutionIndex++]
                                                                            : 0);
            _parameters[paramIndex, "Solve_El_4AzC"].ComputedValue = _originalConfig.dEl_4AzC +
                                                                     (_parameters[paramIndex++, "Solve_El_4AzC"]
                                                                          .ToBeSolved
                                                                          ? solution[solutionIndex++]
                                                                          : 0);
            _parameters[paramIndex, "Solve_El_4AzS"].ComputedValue = _originalConfig.dEl_4AzS +
                                                                     (_parameters[paramIndex++, "Solve_El_4AzS"]
                                                                          .ToBeSolved
                                                                          ? solution[solutionIndex++]
                                                                          : 0);
            _parameters[paramIndex, "Solve_El_6AzC"].ComputedValue = _originalConfig.dEl_6AzC +
                                                                     (_parameters[paramIndex++, "Solve_El_6AzC"]
                                                                          .ToBeSolved
                                                                          ? solution[solutionIndex++]
                                                                          : 0);
            _parameters[paramIndex, "Solve_El_6AzS"].ComputedValue = _originalConfig.dEl_6AzS +
                                                                     (_parameters[paramIndex++, "Solve_El_6AzS"]
                                                                          .ToBeSolved
                                                                          ? solution[solutionIndex++]
                                                                          : 0);
            _parameters[paramIndex, "Solve_El_ElS"].ComputedValue = _originalConfig.dEl_ElS +
                                                                    (_parameters[paramIndex++, "Solve_El_ElS"]
                                                                         .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_El_ElC"].ComputedValue = _originalConfig.dEl_ElC +
                                                                    (_parameters[paramIndex++, "Solve_El_ElC"]
                                                                         .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_El_ElS_s"].ComputedValue = _originalConfig.dEl_ElS_s +
                                                                      (_parameters[paramIndex++, "Solve_El_ElS_s"]
                                                                           .ToBeSolved
                                                                           ? solution[solutionIndex++]
                                                                           : 0);
            _parameters[paramIndex, "Solve_El_ElC_s"].ComputedValue = _originalConfig.dEl_ElC_s +
                                                                      (_parameters[paramIndex++, "Solve_El_ElC_s"]
                                                                           .ToBeSolved
                                                                           ? solution[solutionIndex++]
                                                                           : 0);
            _parameters[paramIndex, "Solve_A_Plus"].ComputedValue = _originalConfig.dA_plus +
                                                                    (_parameters[paramIndex++, "Solve_A_Plus"]
                                                                         .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_B_Plus"].ComputedValue = _originalConfig.dB_plus +
                                                                    (_parameters[paramIndex++, "Solve_B_Plus"]
                                                                         .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_D_Plus"].ComputedValue = _originalConfig.dD_plus +
                                                                    (_parameters[paramIndex++, "Solve_D_Plus"]
                                                                         .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_A_Minus"].ComputedValue = _originalConfig.dA_minus +
                                                                     (_parameters[paramIndex++, "Solve_A_Minus"]
                                                                          .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_B_Minus"].ComputedValue = _originalConfig.dB_minus +
                                                                     (_parameters[paramIndex++, "Solve_B_Minus"]
                                                                          .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_C_Minus"].ComputedValue = _originalConfig.dC_minus +
                                                                     (_parameters[paramIndex++, "Solve_C_Minus"]
                                                                          .ToBeSolved ? solution[solutionIndex++] : 0);
            _parameters[paramIndex, "Solve_D_Minus"].ComputedValue = _originalConfig.dD_minus +
                                                                     (_parameters[paramIndex++, "Solve_D_Minus"]
                                                                          .ToBeSolved ? solution[solutionIndex++] : 0);

            // Second pass with paramIndex reset to 0. It records the starting values in the same
            // order, and no solver entries are read here.
            paramIndex = 0;
            for (int view = 0; view < nbViews; view++)
            {
                _parameters[paramIndex++, string.Format("Solve_X{0}", view + 1)].BeginningValue =
                    _startingLocations[view].Origin.X;
                _parameters[paramIndex++, string.Format("Solve_Y{0}", view + 1)].BeginningValue =
                    _startingLocations[view].Origin.Y;
                _parameters[paramIndex++, string.Format("Solve_Z{0}", view + 1)].BeginningValue =
                    _startingLocations[view].Origin.Z;
                _parameters[paramIndex++, string.Format("Solve_Rx{0}", view + 1)].BeginningValue =
                    _startingLocations[view].Matrix.Rx;
                _parameters[paramIndex++, string.Format("Solve_Ry{0}", view + 1)].BeginningValue =
                    _startingLocations[view].Matrix.Ry;
                _parameters[paramIndex++, string.Format("Solve_Rz{0}", view + 1)].BeginningValue =
                    _startingLocations[view].Matrix.Rz;
            }

            _parameters[paramIndex++, "Solve_A1"].BeginningValue = _originalConfig.dA1;
            _parameters[paramIndex++, "Solve_A2"].BeginningValue = _originalConfig.dA2;
            _parameters[paramIndex++, "Solve_A3"].BeginningValue = _originalConfig.dA3;
            _parameters[paramIndex++, "Solve_Ax"].BeginningValue = _originalConfig.dAx;
            _parameters[paramIndex++, "Solve_Ay"].BeginningValue = _originalConfig.dAy;

            _parameters[paramIndex++, "Solve_A1_s"].BeginningValue = _originalConfig.dA1_s;
            _parameters[paramIndex++, "Solve_A2_s"].BeginningValue = _originalConfig.dA2_s;
            _parameters[paramIndex++, "Solve_A3_s"].BeginningValue = _originalConfig.dA3_s;
            _parameters[paramIndex++, "Solve_Ax_s"].BeginningValue = _originalConfig.dAx_s;
            _parameters[paramIndex++, "Solve_Ay_s"].BeginningValue = _originalConfig.dAy_s;

            _parameters[paramIndex++, "Solve_D1"].BeginningValue = _originalConfig.dD1;
            _parameters[paramIndex++, "Solve_D2"].BeginningValue = _originalConfig.dD2;
            _parameters[paramIndex++, "Solve_D2_s"].BeginningValue = _originalConfig.dD2_s;
            _parameters[paramIndex++, "Solve_X0"].BeginningValue = _originalConfig.dX0;
            _parameters[paramIndex++, "Solve_Y0"].BeginningValue = _originalConfig.dY0;

            _parameters[paramIndex++, "Solve_A1_A1"].BeginningValue = _originalConfig.dA1_a1;
            _parameters[paramIndex++, "Solve_A1_B1"].BeginningValue = _originalConfig.dA1_b1;
            _parameters[paramIndex++, "Solve_A1_A2"].BeginningValue = _originalConfig.dA1_a2;
            _parameters[paramIndex++, "Solve_A1_B2"].BeginningValue = _originalConfig.dA1_b2;
            _parameters[paramIndex++, "Solve_A1_A2_s"].BeginningValue = _originalConfig.dA1_a2_s;
            _parameters[paramIndex++, "Solve_A1_B2_s"].BeginningValue = _originalConfig.dA1_b2_s;
            _parameters[paramIndex++, "Solve_A1_A3"].BeginningValue = _originalConfig.dA1_a3;
            _parameters[paramIndex++, "Solve_A1_B3"].BeginningValue = _originalConfig.dA1_b3;
            _parameters[paramIndex++, "Solve_A1_A4"].BeginningValue = _originalConfig.dA1_a4;
            _parameters[paramIndex++, "Solve_A1_B4"].BeginningValue = _originalConfig.dA1_b4;
            _parameters[paramIndex++, "Solve_A1_A5"].BeginningValue = _originalConfig.dA1_a5;
            _parameters[paramIndex++, "Solve_A1_B5"].BeginningValue = _originalConfig.dA1_b5;
            _parameters[paramIndex++, "Solve_A1_A6"].BeginningValue = _originalConfig.dA1_a6;
            _parameters[paramIndex++, "Solve_A1_B6"].BeginningValue = _originalConfig.dA1_b6;

            _parameters[paramIndex++, "Solve_A2_A3"].BeginningValue = _originalConfig.dA2_a3;
            _parameters[paramIndex++, "Solve_A2_B3"].BeginningValue = _originalConfig.dA2_b3;
            _parameters[paramIndex++, "Solve_A2_A5"].BeginningValue = _originalConfig.dA2_a5;
            _parameters[paramIndex++, "Solve_A2_B5"].BeginningValue = _originalConfig.dA2_b5;

            _parameters[paramIndex++, "Solve_A3_A1"].BeginningValue = _originalConfig.dA3_a1;
            _parameters[paramIndex++, "Solve_A3_B1"].BeginningValue = _originalConfig.dA3_b1;
            _parameters[paramIndex++, "Solve_A3_A2"].BeginningValue = _originalConfig.dA3_a2;
            _parameters[paramIndex++, "Solve_A3_B2"].BeginningValue = _originalConfig.dA3_b2;
            _parameters[paramIndex++, "Solve_A3_A2_s"].BeginningValue = _originalConfig.dA3_a2_s;
            _parameters[paramIndex++, "Solve_A3_B2_s"].BeginningValue = _originalConfig.dA3_b2_s;
            _parameters[paramIndex++, "Solve_A3_A3"].BeginningValue = _originalConfig.dA3_a3;
            _parameters[paramIndex++, "Solve_A3_B3"].BeginningValue = _originalConfig.dA3_b3;
            _parameters[paramIndex++, "Solve_A3_A4"].BeginningValue = _originalConfig.dA3_a4;
            _parameters[paramIndex++, "Solve_A3_B4"].BeginningValue = _originalConfig.dA3_b4;
            _parameters[paramIndex++, "Solve_A3_A5"].BeginningValue = _originalConfig.dA3_a5;
            _parameters[paramIndex++, "Solve_A3_B5"].BeginningValue = _originalConfig.dA3_b5;
            _parameters[paramIndex++, "Solve_A3_A6"].BeginningValue = _originalConfig.dA3_a6;
            _parameters[paramIndex++, "Solve_A3_B6"].BeginningValue = _originalConfig.dA3_b6;

            _parameters[paramIndex++, "Solve_D2_A1"].BeginningValue = _originalConfig.dD2_a1;
            _parameters[paramIndex++, "Solve_D2_B1"].BeginningValue = _originalConfig.dD2_b1;

            _parameters[paramIndex++, "Solve_Az_AzC"].BeginningValue = _originalConfig.dAz_AzC;
            _parameters[paramIndex++, "Solve_Az_AzS"].BeginningValue = _originalConfig.dAz_AzS;
            _parameters[paramIndex++, "Solve_Az_AzC_s"].BeginningValue = _originalConfig.dAz_AzC_s;
            _parameters[paramIndex++, "Solve_Az_AzS_s"].BeginningValue = _originalConfig.dAz_AzS_s;
            _parameters[paramIndex++, "Solve_Az_2AzC"].BeginningValue = _originalConfig.dAz_2AzC;
            _parameters[paramIndex++, "Solve_Az_2AzS"].BeginningValue = _originalConfig.dAz_2AzS;
            _parameters[paramIndex++, "Solve_Az_3AzS"].BeginningValue = _originalConfig.dAz_3AzS;
            _parameters[paramIndex++, "Solve_Az_3AzC"].BeginningValue = _originalConfig.dAz_3AzC;
            _parameters[paramIndex++, "Solve_Az_4AzS"].BeginningValue = _originalConfig.dAz_4AzS;
            _parameters[paramIndex++, "Solve_Az_4AzC"].BeginningValue = _originalConfig.dAz_4AzC;
            _parameters[paramIndex++, "Solve_Az_5AzS"].BeginningValue = _originalConfig.dAz_5AzS;
            _parameters[paramIndex++, "Solve_Az_5AzC"].BeginningValue = _originalConfig.dAz_5AzC;
            _parameters[paramIndex++, "Solve_Az_6AzS"].BeginningValue = _originalConfig.dAz_6AzS;
            _parameters[paramIndex++, "Solve_Az_6AzC"].BeginningValue = _originalConfig.dAz_6AzC;

            _parameters[paramIndex++, "Solve_El_2AzC"].BeginningValue = _originalConfig.dEl_2AzC;
            _parameters[paramIndex++, "Solve_El_2AzS"].BeginningValue = _originalConfig.dEl_2AzS;
            _parameters[paramIndex++, "Solve_El_2AzC_s"].BeginningValue = _originalConfig.dEl_2AzC_s;
            _parameters[paramIndex++, "Solve_El_2AzS_s"].BeginningValue = _originalConfig.dEl_2AzS_s;
            _parameters[paramIndex++, "Solve_El_4AzC"].BeginningValue = _originalConfig.dEl_4AzC;
            _parameters[paramIndex++, "Solve_El_4AzS"].BeginningValue = _originalConfig.dEl_4AzS;
            _parameters[paramIndex++, "Solve_El_6AzC"].BeginningValue = _originalConfig.dEl_6AzC;
            _parameters[paramIndex++, "Solve_El_6AzS"].BeginningValue = _originalConfig.dEl_6AzS;
            _parameters[paramIndex++, "Solve_El_ElS"].BeginningValue = _originalConfig.dEl_ElS;
            _parameters[paramIndex++, "Solve_El_ElC"].BeginningValue = _originalConfig.dEl_ElC;
            _parameters[paramIndex++, "Solve_El_ElS_s"].BeginningValue = _originalConfig.dEl_ElS_s;
            _parameters[paramIndex++, "Solve_El_ElC_s"].BeginningValue = _originalConfig.dEl_ElC_s;

            _parameters[paramIndex++, "Solve_A_Plus"].BeginningValue = _originalConfig.dA_plus;
            _parameters[paramIndex++, "Solve_B_Plus"].BeginningValue = _originalConfig.dB_plus;
            _parameters[paramIndex++, "Solve_D_Plus"].BeginningValue = _originalConfig.dD_plus;
            _parameters[paramIndex++, "Solve_A_Minus"].BeginningValue = _originalConfig.dA_minus;
            _parameters[paramIndex++, "Solve_B_Minus"].BeginningValue = _originalConfig.dB_minus;
            _parameters[paramIndex++, "Solve_C_Minus"].BeginningValue = _originalConfig.dC_minus;
            _parameters[paramIndex++, "Solve_D_Minus"].BeginningValue = _originalConfig.dD_minus;
        }

        /// <summary>
        /// Writes every coefficient into config and the pose of one view into matrix. This applies
        /// the current deltas to the starting values. _deltas must hold at least NbSolves()
        /// entries.
        /// </summary>
        internal void LoadConfigWithDeltas(int view, TMapper config, AsiTransformationMatrix matrix)
        {
            int deltaIndex = 0;
            int paramIndex = 0;
            double x = _startingLocations[view].Origin.X;
            double y = _startingLocations[view].Origin.Y;
            double z = _startingLocations[view].Origin.Z;
            double rx = _startingLocations[view].Matrix.Rx;
            double ry = _startingLocations[view].Matrix.Ry;
            double rz = _startingLocations[view].Matrix.Rz;
            int nbViews = _startingLocations.Count;
            // Every view is walked, not only the requested one, because deltaIndex has to pass
            // over the solved entries of the other views. For example, with views 0 and 1 both
            // solving only X, view 1 reads _deltas[1].
            for (int i = 0; i < nbViews; i++)
            {
                if (_parameters[paramIndex++, string.Format("Solve_X{0}", i + 1)].ToBeSolved)
                {
                    if (view == i)
                        x += _deltas[deltaIndex];
                    deltaIndex++;
                }
                if (_parameters[paramIndex++, string.Format("Solve_Y{0}", i + 1)].ToBeSolved)
                {
                    if (view == i)
                        y += _deltas[deltaIndex];
                    deltaIndex++;
                }
                if (_parameters[paramIndex++, string.Format("Solve_Z{0}", i + 1)].ToBeSolved)
                {
                    if (view == i)
                        z += _deltas[deltaIndex];
                    deltaIndex++;
                }
                if (_parameters[paramIndex++, string.Format("Solve_Rx{0}", i + 1)].ToBeSolved)
                {
                    if (view == i)
                        rx += _deltas[deltaIndex];
                    deltaIndex++;
                }
                if (_parameters[paramIndex++, string.Format("Solve_Ry{0}", i + 1)].ToBeSolved)
                {
                    if (view == i)
                        ry += _deltas[deltaIndex];
                    deltaIndex++;
                }
                if (_parameters[paramIndex++, string.Format("Solve_Rz{0}", i + 1)].ToBeSolved)
                {
                    if (view == i)
                        rz += _deltas[deltaIndex];
                    deltaIndex++;
                }
            }

            // Sets the pose before the coefficients. Coefficient deltas begin at the deltaIndex
            // reached after all the view entries.
            matrix.SetTransform(x, y, z, rx, ry, rz);

            // Each value is the original plus its delta, never the previous config value plus a
            // delta. Repeated calls therefore do not accumulate.
            config.dA1 = _originalConfig.dA1 +
                         (_parameters[paramIndex++, "Solve_A1"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA2 = _originalConfig.dA2 +
                         (_parameters[paramIndex++, "Solve_A2"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA3 = _originalConfig.dA3 +
                         (_parameters[paramIndex++, "Solve_A3"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dAx = _originalConfig.dAx +
                         (_parameters[paramIndex++, "Solve_Ax"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dAy = _originalConfig.dAy +
                         (_parameters[paramIndex++, "Solve_Ay"].ToBeSolved ? _deltas[deltaIndex++] : 0);

            config.dA1_s = _originalConfig.dA1_s +
                           (_parameters[paramIndex++, "Solve_A1_s"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA2_s = _originalConfig.dA2_s +
                           (_parameters[paramIndex++, "Solve_A2_s"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA3_s = _originalConfig.dA3_s +
                           (_parameters[paramIndex++, "Solve_A3_s"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dAx_s = _originalConfig.dAx_s +
                           (_parameters[paramIndex++, "Solve_Ax_s"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dAy_s = _originalConfig.dAy_s +
                           (_parameters[paramIndex++, "Solve_Ay_s"].ToBeSolved ? _deltas[deltaIndex++] : 0);

            config.dD1 = _originalConfig.dD1 +
                         (_parameters[paramIndex++, "Solve_D1"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dD2 = _originalConfig.dD2 +
                         (_parameters[paramIndex++, "Solve_D2"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dD2_s = _originalConfig.dD2_s +
                           (_parameters[paramIndex++, "Solve_D2_s"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dX0 = _originalConfig.dX0 +
                         (_parameters[paramIndex++, "Solve_X0"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dY0 = _originalConfig.dY0 +
                         (_parameters[paramIndex++, "Solve_Y0"].ToBeSolved ? _deltas[deltaIndex++] : 0);

            config.dA1_a1 = _originalConfig.dA1_a1 +
                            (_parameters[paramIndex++, "Solve_A1_A1"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA1_b1 = _originalConfig.dA1_b1 +
                            (_parameters[paramIndex++, "Solve_A1_B1"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA1_a2 = _originalConfig.dA1_a2 +
                            (_parameters[paramIndex++, "Solve_A1_A2"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA1_b2 = _originalConfig.dA1_b2 +
                            (_parameters[paramIndex++, "Solve_A1_B2"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA1_a2_s = _originalConfig.dA1_a2_s +
                              (_parameters[paramIndex++, "Solve_A1_A2_s"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA1_b2_s = _originalConfig.dA1_b2_s +
                              (_parameters[paramIndex++, "Solve_A1_B2_s"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA1_a3 = _originalConfig.dA1_a3 +
                            (_parameters[paramIndex++, "Solve_A1_A3"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA1_b3 = _originalConfig.dA1_b3 +
                            (_parameters[paramIndex++, "Solve_A1_B3"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA1_a4 = _originalConfig.dA1_a4 +
                            (_parameters[paramIndex++, "Solve_A1_A4"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA1_b4 = _originalConfig.dA1_b4 +
                            (_parameters[paramIndex++, "Solve_A1_B4"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA1_a5 = _originalConfig.dA1_a5 +
                            (_parameters[paramIndex++, "Solve_A1_A5"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA1_b5 = _originalConfig.dA1_b5 +
                            (_parameters[paramIndex++, "Solve_A1_B5"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA1_a6 = _originalConfig.dA1_a6 +
                            (_parameters[paramIndex++, "Solve_A1_A6"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA1_b6 = _originalConfig.dA1_b6 +
                            (_parameters[paramIndex++, "Solve_A1_B6"].ToBeSolved ? _deltas[deltaIndex++] : 0);

            // These coefficients are not solving parameters. They are copied unchanged, so the
            // config keeps the original values for them, and deltaIndex does not move.
            config.dA1_a7 = _originalConfig.dA1_a7;
            config.dA1_b7 = _originalConfig.dA1_b7;
            config.dA1_a8 = _originalConfig.dA1_a8;
            config.dA1_b8 = _originalConfig.dA1_b8;
            config.dA1_a9 = _originalConfig.dA1_a9;
            config.dA1_b9 = _originalConfig.dA1_b9;

            config.dA2_a3 = _originalConfig.dA2_a3 +
                            (_parameters[paramIndex++, "Solve_A2_A3"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA2_b3 = _originalConfig.dA2_b3 +
                            (_parameters[paramIndex++, "Solve_A2_B3"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA2_a5 = _originalConfig.dA2_a5 +
                            (_parameters[paramIndex++, "Solve_A2_A5"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA2_b5 = _originalConfig.dA2_b5 +
                            (_parameters[paramIndex++, "Solve_A2_B5"].ToBeSolved ? _deltas[deltaIndex++] : 0);

            config.dA2_a7 = _originalConfig.dA2_a7;
            config.dA2_b7 = _originalConfig.dA2_b7;
            config.dA2_a9 = _originalConfig.dA2_a9;
            config.dA2_b9 = _originalConfig.dA2_b9;

            config.dA3_a1 = _originalConfig.dA3_a1 +
                            (_parameters[paramIndex++, "Solve_A3_A1"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA3_b1 = _originalConfig.dA3_b1 +
                            (_parameters[paramIndex++, "Solve_A3_B1"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA3_a2 = _originalConfig.dA3_a2 +
                            (_parameters[paramIndex++, "Solve_A3_A2"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA3_b2 = _originalConfig.dA3_b2 +
                            (_parameters[paramIndex++, "Solve_A3_B2"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA3_a2_s = _originalConfig.dA3_a2_s +
                              (_parameters[paramIndex++, "Solve_A3_A2_s"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA3_b2_s = _originalConfig.dA3_b2_s +
                              (_parameters[paramIndex++, "Solve_A3_B2_s"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA3_a3 = _originalConfig.dA3_a3 +
                            (_parameters[paramIndex++, "Solve_A3_A3"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA3_b3 = _originalConfig.dA3_b3 +
                            (_parameters[paramIndex++, "Solve_A3_B3"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA3_a4 = _originalConfig.dA3_a4 +
                            (_parameters[paramIndex++, "Solve_A3_A4"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA3_b4 = _originalConfig.dA3_b4 +
                            (_parameters[paramIndex++, "Solve_A3_B4"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA3_a5 = _originalConfig.dA3_a5 +
                            (_parameters[paramIndex++, "Solve_A3_A5"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA3_b5 = _originalConfig.dA3_b5 +
                            (_parameters[paramIndex++, "Solve_A3_B5"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA3_a6 = _originalConfig.dA3_a6 +
                            (_parameters[paramIndex++, "Solve_A3_A6"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dA3_b6 = _originalConfig.dA3_b6 +
                            (_parameters[paramIndex++, "Solve_A3_B6"].ToBeSolved ? _deltas[deltaIndex++] : 0);

            config.dA3_a7 = _originalConfig.dA3_a7;
            config.dA3_b7 = _originalConfig.dA3_b7;
            config.dA3_a8 = _originalConfig.dA3_a8;
            config.dA3_b8 = _originalConfig.dA3_b8;
            config.dA3_a9 = _originalConfig.dA3_a9;
            config.dA3_b9 = _originalConfig.dA3_b9;

            config.dD2_a1 = _originalConfig.dD2_a1 +
                            (_parameters[paramIndex++, "Solve_D2_A1"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dD2_b1 = _originalConfig.dD2_b1 +
                            (_parameters[paramIndex++, "Solve_D2_B1"].ToBeSolved ? _deltas[deltaIndex++] : 0);

            config.dAz_AzC = _originalConfig.dAz_AzC +
                             (_parameters[paramIndex++, "Solve_Az_AzC"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dAz_AzS = _originalConfig.dAz_AzS +
                             (_parameters[paramIndex++, "Solve_Az_AzS"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dAz_AzC_s = _originalConfig.dAz_AzC_s +
                               (_parameters[paramIndex++, "Solve_Az_AzC_s"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dAz_AzS_s = _originalConfig.dAz_AzS_s +
                               (_parameters[paramIndex++, "Solve_Az_AzS_s"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dAz_2AzC = _originalConfig.dAz_2AzC +
                              (_parameters[paramIndex++, "Solve_Az_2AzC"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dAz_2AzS = _originalConfig.dAz_2AzS +
                              (_parameters[paramIndex++, "Solve_Az_2AzS"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dAz_3AzS = _originalConfig.dAz_3AzS +
                              (_parameters[paramIndex++, "Solve_Az_3AzS"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dAz_3AzC = _originalConfig.dAz_3AzC +
                              (_parameters[paramIndex++, "Solve_Az_3AzC"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dAz_4AzS = _originalConfig.dAz_4AzS +
                              (_parameters[paramIndex++, "Solve_Az_4AzS"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dAz_4AzC = _originalConfig.dAz_4AzC +
                              (_parameters[paramIndex++, "Solve_Az_4AzC"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dAz_5AzS = _originalConfig.dAz_5AzS +
                              (_parameters[paramIndex++, "Solve_Az_5AzS"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dAz_5AzC = _originalConfig.dAz_5AzC +
                              (_parameters[paramIndex++, "Solve_Az_5AzC"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dAz_6AzS = _originalConfig.dAz_6AzS +
                              (_parameters[paramIndex++, "Solve_Az_6AzS"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dAz_6AzC = _originalConfig.dAz_6AzC +
                              (_parameters[paramIndex++, "Solve_Az_6AzC"].ToBeSolved ? _deltas[deltaIndex++] : 0);

            config.dAz_7AzS = _originalConfig.dAz_7AzS;
            config.dAz_7AzC = _originalConfig.dAz_7AzC;
            config.dAz_8AzS = _originalConfig.dAz_8AzS;
            config.dAz_8AzC = _originalConfig.dAz_8AzC;
            config.dAz_9AzS = _originalConfig.dAz_9AzS;
            config.dAz_9AzC = _originalConfig.dAz_9AzC;

            config.dEl_2AzC = _originalConfig.dEl_2AzC +
                              (_parameters[paramIndex++, "Solve_El_2AzC"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dEl_2AzS = _originalConfig.dEl_2AzS +
                              (_parameters[paramIndex++, "Solve_El_2AzS"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dEl_2AzC_s = _originalConfig.dEl_2AzC_s +
                                (_parameters[paramIndex++, "Solve_El_2AzC_s"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dEl_2AzS_s = _originalConfig.dEl_2AzS_s +
                                (_parameters[paramIndex++, "Solve_El_2AzS_s"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dEl_4AzC = _originalConfig.dEl_4AzC +
                              (_parameters[paramIndex++, "Solve_El_4AzC"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dEl_4AzS = _originalConfig.dEl_4AzS +
                              (_parameters[paramIndex++, "Solve_El_4AzS"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dEl_6AzC = _originalConfig.dEl_6AzC +
                              (_parameters[paramIndex++, "Solve_El_6AzC"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dEl_6AzS = _originalConfig.dEl_6AzS +
                              (_parameters[paramIndex++, "Solve_El_6AzS"].ToBeSolved ? _deltas[deltaIndex++] : 0);

            config.dEl_8AzC = _originalConfig.dEl_8AzC;
            config.dEl_8AzS = _originalConfig.dEl_8AzS;

            config.dEl_ElS = _originalConfig.dEl_ElS +
                             (_parameters[paramIndex++, "Solve_El_ElS"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dEl_ElC = _originalConfig.dEl_ElC +
                             (_parameters[paramIndex++, "Solve_El_ElC"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dEl_ElS_s = _originalConfig.dEl_ElS_s +
                               (_parameters[paramIndex++, "Solve_El_ElS_s"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dEl_ElC_s = _originalConfig.dEl_ElC_s +
                               (_parameters[paramIndex++, "Solve_El_ElC_s"].ToBeSolved ? _deltas[deltaIndex++] : 0);

            config.dA_plus = _originalConfig.dA_plus +
                             (_parameters[paramIndex++, "Solve_A_Plus"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dB_plus = _originalConfig.dB_plus +
                             (_parameters[paramIndex++, "Solve_B_Plus"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dD_plus = _originalConfig.dD_plus +
                             (_parameters[paramIndex++, "Solve_D_Plus"].ToBeSolved ? _deltas[deltaIndex++] : 0);

            config.dA_minus = _originalConfig.dA_minus +
                              (_parameters[paramIndex++, "Solve_A_Minus"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dB_minus = _originalConfig.dB_minus +
                              (_parameters[paramIndex++, "Solve_B_Minus"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dC_minus = _originalConfig.dC_minus +
                              (_parameters[paramIndex++, "Solve_C_Minus"].ToBeSolved ? _deltas[deltaIndex++] : 0);
            config.dD_minus = _originalConfig.dD_minus +
                              (_parameters[paramIndex++, "Solve_D_Minus"].ToBeSolved ? _deltas[deltaIndex++] : 0);

            // Copied unchanged, and no delta is applied to it.
            config.dTc = _originalConfig.dTc;
        }

        /// <summary>
        /// Stores a clone, so later changes to the caller's vector do not affect the values applied
        /// here.
        /// </summary>
        internal void SetDeltas(AsiVectorN deltas)
        {
            _deltas = deltas.Clone() as AsiVectorN;
        }

        /// <summary>
        /// Returns the number of solving entries. This is the length that the deltas, solution and
        /// metrics vectors must have. It looks entries up by name only, so it does not depend on
        /// their position.
        /// </summary>
        internal int NbSolves()
        {
            int count = 0;
            for (int i = 0; i < _startingLocations.Count; i++)
            {
                if (_parameters[string.Format("Solve_X{0}", i + 1)].ToBeSolved)
                    count++;
                if (_parameters[string.Format("Solve_Y{0}", i + 1)].ToBeSolved)
                    count++;
                if (_parameters[string.Format("Solve_Z{0}", i + 1)].ToBeSolved)
                    count++;
                if (_parameters[string.Format("Solve_Rx{0}", i + 1)].ToBeSolved)
                    count++;
                if (_parameters[string.Format("Solve_Ry{0}", i + 1)].ToBeSolved)
                    count++;
                if (_parameters[string.Format("Solve_Rz{0}", i + 1)].ToBeSolved)
                    count++;
            }
            if (_parameters[("Solve_A1")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A2")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A3")].ToBeSolved)
                count++;
            if (_parameters[("Solve_Ax")].ToBeSolved)
                count++;
            if (_parameters[("Solve_Ay")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A1_s")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A2_s")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A3_s")].ToBeSolved)
                count++;
            if (_parameters[("Solve_Ax_s")].ToBeSolved)
                count++;
            if (_parameters[("Solve_Ay_s")].ToBeSolved)
                count++;
            if (_parameters[("Solve_D1")].ToBeSolved)
                count++;
            if (_parameters[("Solve_D2")].ToBeSolved)
                count++;
            if (_parameters[("Solve_D2_s")].ToBeSolved)
                count++;
            if (_parameters[("Solve_X0")].ToBeSolved)
                count++;
            if (_parameters[("Solve_Y0")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A1_A1")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A1_B1")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A1_A2")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A1_B2")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A1_A2_s")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A1_B2_s")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A1_A3")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A1_B3")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A1_A4")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A1_B4")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A1_A5")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A1_B5")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A1_A6")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A1_B6")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A2_A3")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A2_B3")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A2_A5")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A2_B5")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A3_A1")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A3_B1")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A3_A2")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A3_B2")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A3_A2_s")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A3_B2_s")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A3_A3")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A3_B3")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A3_A4")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A3_B4")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A3_A5")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A3_B5")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A3_A6")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A3_B6")].ToBeSolved)
                count++;
            if (_parameters[("Solve_D2_A1")].ToBeSolved)
                count++;
            if (_parameters[("Solve_D2_B1")].ToBeSolved)
                count++;
            if (_parameters[("Solve_Az_AzC")].ToBeSolved)
                count++;
            if (_parameters[("Solve_Az_AzS")].ToBeSolved)
                count++;
            if (_parameters[("Solve_Az_AzC_s")].ToBeSolved)
                count++;
            if (_parameters[("Solve_Az_AzS_s")].ToBeSolved)
                count++;
            if (_parameters[("Solve_Az_2AzC")].ToBeSolved)
                count++;
            if (_parameters[("Solve_Az_2AzS")].ToBeSolved)
                count++;
            if (_parameters[("Solve_Az_3AzS")].ToBeSolved)
                count++;
            if (_parameters[("Solve_Az_3AzC")].ToBeSolved)
                count++;
            if (_parameters[("Solve_Az_4AzS")].ToBeSolved)
                count++;
            if (_parameters[("Solve_Az_4AzC")].ToBeSolved)
                count++;
            if (_parameters[("Solve_Az_5AzS")].ToBeSolved)
                count++;
            if (_parameters[("Solve_Az_5AzC")].ToBeSolved)
                count++;
            if (_parameters[("Solve_Az_6AzS")].ToBeSolved)
                count++;
            if (_parameters[("Solve_Az_6AzC")].ToBeSolved)
                count++;
            if (_parameters[("Solve_El_2AzC")].ToBeSolved)
                count++;
            if (_parameters[("Solve_El_2AzS")].ToBeSolved)
                count++;
            if (_parameters[("Solve_El_2AzC_s")].ToBeSolved)
                count++;
            if (_parameters[("Solve_El_2AzS_s")].ToBeSolved)
                count++;
            if (_parameters[("Solve_El_4AzC")].ToBeSolved)
                count++;
            if (_parameters[("Solve_El_4AzS")].ToBeSolved)
                count++;
            if (_parameters[("Solve_El_6AzC")].ToBeSolved)
                count++;
            if (_parameters[("Solve_El_6AzS")].ToBeSolved)
                count++;
            if (_parameters[("Solve_El_ElS")].ToBeSolved)
                count++;
            if (_parameters[("Solve_El_ElC")].ToBeSolved)
                count++;
            if (_parameters[("Solve_El_ElS_s")].ToBeSolved)
                count++;
            if (_parameters[("Solve_El_ElC_s")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A_Plus")].ToBeSolved)
                count++;
            if (_parameters[("Solve_B_Plus")].ToBeSolved)
                count++;
            if (_parameters[("Solve_D_Plus")].ToBeSolved)
                count++;
            if (_parameters[("Solve_A_Minus")].ToBeSolved)
                count++;
            if (_parameters[("Solve_B_Minus")].ToBeSolved)
                count++;
            if (_parameters[("Solve_C_Minus")].ToBeSolved)
                count++;
            if (_parameters[("Solve_D_Minus")].ToBeSolved)
                count++;

            return count;
        }
    }
}
