/*
 * Fits calibration parameters with Newton-Raphson, using a residual vector built from control
 * points. Each control point contributes three residuals: its X, Y and Z errors between the
 * compensated measurement and the truth point. The base solver is given the equation count and the
 * unknown count from NbSolves. FillFunc pushes each trial vector into the shared
 * CalibrationParameters through SetDeltas before computing errors, so that object holds whichever
 * trial was evaluated last. RMS reports the fit for that current state.
 */
using System.Collections.Generic;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Core5 {
	internal class CalibrationNewtonRaphson : AsiNewtonRaphsonSolver {

		private const double CALIBRATION_STOP_CONDITION = 0.0000001;
		private const int CALIBRATION_MAX_NEWTON_LOOPS = 200;

		private List<CalibrationControlPt> _controlPtList;
		private CalibrationParameters _parameters;

		/// <summary>
		/// FillFunc writes three entries per control point into a vector of NumberOfEquations
		/// entries, so numEqns is expected to be three times the control point count.
		/// </summary>
		public CalibrationNewtonRaphson(int numEqns, CalibrationParameters parameters, List<CalibrationControlPt> controlPtList)
			: base(numEqns, parameters.NbSolves(), CALIBRATION_STOP_CONDITION, CALIBRATION_MAX_NEWTON_LOOPS, true, new AsiJacobianAndFCol()) {
			_controlPtList = controlPtList;
			_parameters = parameters;
		}

		/// <summary>
		/// Pools every X, Y and Z error into one statistic rather than one per axis. Two control
		/// points, for example, feed it six values.
		/// </summary>
		public double RMS() {
			AsiStat stat = new AsiStat();
			AsiVectorN errors = new AsiVectorN(_parameters.NbSolves());

			for (int i = 0; i < _controlPtList.Count; i++) {
				double xError = 0.0, yError = 0.0, zError = 0.0;

				_controlPtList[i].CalculateErrorValues(_parameters, out xError, out yError, out zError);
				stat.AddValue(xError);
				stat.AddValue(yError);
				stat.AddValue(zError);
			}
			return stat.RMS;
		}

		public List<CalibrationControlPt> ControlPtList {
			get {
				return _controlPtList;
			}
		}

		public override AsiVectorN FillFunc(AsiVectorN x) {
			AsiVectorN F = new AsiVectorN(NumberOfEquations);

			// SetDeltas has to run before the loop because CalculateErrorValues reads the
			// compensated point from _parameters, which then reflects trial vector x.
			_parameters.SetDeltas(x);

			int count = 0;
			for (int i = 0; i < _controlPtList.Count; i++) {
				double dx = 0.0, dy = 0.0, dz = 0.0;
				_controlPtList[i].CalculateErrorValues(_parameters, out dx, out dy, out dz);

				// Residuals are ordered point 0 X, Y, Z, then point 1 X, Y, Z, so point i fills
				// F[3i] through F[3i+2].
				F[count] = dx;
				count++;

				F[count] = dy;
				count++;

				F[count] = dz;
				count++;
			}
			return F;
		}

	}
}
