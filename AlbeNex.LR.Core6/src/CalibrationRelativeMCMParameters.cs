using System;
using System.Collections.Generic;
using System.Reflection;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

#if CORE6
namespace AlbeNex.LR.Core6
#else
namespace AlbeNex.LR.Core5
#endif
{
    /// <summary>
    /// The compensation coefficients a relative MCM calibration may solve. Unlike the view-based
    /// CalibrationParameters of generation 5 there are no view poses: every entry is one TMapper
    /// coefficient, named "Solve_" plus the coefficient ("Solve_A1" is dA1, "Solve_Az_2AzC" is
    /// dAz_2AzC). The packed solver vectors (deltas, solution, metrics) hold one value per entry
    /// marked ToBeSolved, in entry order; every coefficient is its original value plus its delta.
    /// </summary>
    internal class CalibrationRelativeMCMParameters
    {
        private static readonly string[] s_coefficientNames =
        {
            "A1", "A2", "A3", "Ax", "Ay",
            "A1_s", "A2_s", "A3_s", "Ax_s", "Ay_s",
            "D1", "D2", "D2_s", "X0", "Y0",
            "A1_A1", "A1_B1", "A1_A2", "A1_B2", "A1_A2_s", "A1_B2_s", "A1_A3", "A1_B3",
            "A1_A4", "A1_B4", "A1_A5", "A1_B5", "A1_A6", "A1_B6",
            "A2_A3", "A2_B3", "A2_A5", "A2_B5",
            "A3_A1", "A3_B1", "A3_A2", "A3_B2", "A3_A2_s", "A3_B2_s", "A3_A3", "A3_B3",
            "A3_A4", "A3_B4", "A3_A5", "A3_B5", "A3_A6", "A3_B6",
            "D2_A1", "D2_B1",
            "Az_AzC", "Az_AzS", "Az_AzC_s", "Az_AzS_s", "Az_2AzC", "Az_2AzS",
            "Az_3AzS", "Az_3AzC", "Az_4AzS", "Az_4AzC", "Az_5AzS", "Az_5AzC", "Az_6AzS", "Az_6AzC",
            "El_2AzC", "El_2AzS", "El_2AzC_s", "El_2AzS_s", "El_4AzC", "El_4AzS", "El_6AzC", "El_6AzS",
            "El_ElS", "El_ElC", "El_ElS_s", "El_ElC_s",
            "A_Plus", "B_Plus", "D_Plus", "A_Minus", "B_Minus", "C_Minus", "D_Minus"
        };

        private readonly SolvingParameterCollection _parameters = new SolvingParameterCollection();
        private readonly List<FieldInfo> _fields = new List<FieldInfo>();
        private readonly TMapper _originalConfig;
        private readonly TMapper _modifiedConfig;
        private AsiVectorN _deltas;

        /// <summary>
        /// Every entry starts with its default ToBeSolved state and the original coefficient as
        /// its beginning value; the configuration is only read. The measurements are the ones the
        /// solver's control points are built from (CalibrationSolverRelativeMCM).
        /// </summary>
        public CalibrationRelativeMCMParameters(TMapper cfg, IEnumerable<ICalDriveFile> measurements)
        {
            _originalConfig = cfg;
            _modifiedConfig = new TMapper(cfg);

            foreach (string name in s_coefficientNames)
            {
                FieldInfo field = typeof(TMapper).GetField("d" + name,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
                SolvingParameter sp = new SolvingParameter("Solve_" + name);
                sp.BeginningValue = (double)field.GetValue(_originalConfig);
                _parameters.Add(sp);
                _fields.Add(field);
            }
        }

        public SolvingParameterCollection SolvingParameters
        {
            get { return _parameters; }
        }

        /// <summary>
        /// The entries marked ToBeSolved, in entry order; copies when copy is true, the live
        /// entries otherwise.
        /// </summary>
        public SolvingParameterCollection NonViewSolvingParameters(bool copy = false)
        {
            SolvingParameterCollection result = new SolvingParameterCollection();
            foreach (SolvingParameter sp in _parameters)
            {
                if (sp.ToBeSolved)
                    result.Add(copy ? new SolvingParameter(sp) : sp);
            }
            return result;
        }

        /// <summary>
        /// The measurement compensated with the current deltas (SetDeltas must have been called).
        /// </summary>
        public AsiPoint3D CompensatedPoint(ICalDriveFileMeasurement unCompensated)
        {
            LoadConfigWithDeltas(_modifiedConfig);
            CalDriveFileMeasurement lUnC = new CalDriveFileMeasurement(unCompensated);
            lUnC.Calibrate(true, _modifiedConfig);
            return lUnC.Point;
        }

        internal void SetDeltas(AsiVectorN deltas)
        {
            _deltas = deltas.Clone() as AsiVectorN;
        }

        /// <summary>
        /// Number of entries marked ToBeSolved: the length of the deltas, solution and metrics.
        /// </summary>
        internal int NbSolves()
        {
            int count = 0;
            foreach (SolvingParameter sp in _parameters)
            {
                if (sp.ToBeSolved)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Writes every coefficient into config as its original value plus its delta, so repeated
        /// calls do not accumulate.
        /// </summary>
        internal void LoadConfigWithDeltas(TMapper config)
        {
            config.CopyFrom(_originalConfig);
            int deltaIndex = 0;
            for (int i = 0; i < _parameters.Count; i++)
            {
                double value = (double)_fields[i].GetValue(_originalConfig);
                if (_parameters[i].ToBeSolved)
                    value += _deltas[deltaIndex++];
                _fields[i].SetValue(config, value);
            }
        }

        /// <summary>
        /// Metrics are packed like the solver vector; entries not being solved get 0.
        /// </summary>
        internal void SetMetrics(AsiVectorN metrics)
        {
            int metricIndex = 0;
            foreach (SolvingParameter sp in _parameters)
                sp.Metric = sp.ToBeSolved ? metrics[metricIndex++] : 0;
        }

        /// <summary>
        /// Computed values are the original coefficients plus the solution of the solved entries.
        /// </summary>
        internal void SetComputedValues(AsiVectorN solution)
        {
            int solutionIndex = 0;
            for (int i = 0; i < _parameters.Count; i++)
            {
                double value = (double)_fields[i].GetValue(_originalConfig);
                if (_parameters[i].ToBeSolved)
                    value += solution[solutionIndex++];
                _parameters[i].ComputedValue = value;
            }
        }
    }
}
