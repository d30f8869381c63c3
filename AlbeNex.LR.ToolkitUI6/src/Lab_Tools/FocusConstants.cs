/*
 * Fits the constants of a focus model, stage = A / (B + range) + C, to paired range and stage
 * samples. Fit first solves a linear least-squares form of the model by SVD. When
 * UseEnhancedSolver is set, it then refines that result with Gauss-Newton iterations in
 * EnhancedSolve. GetResiduals supplies the error measure for both steps. The fitted constants and
 * error statistics stay NaN until a fit succeeds.
 */
#pragma warning disable 1591
namespace AlbeNex.LR.ToolkitUI6.Lab_Tools {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using AlbeNex.LR.MathLib;
	using AlbeNex.LR.Common;

	internal class FocusConstants {
		public double A { get; private set; } = double.NaN;
		public double B { get; private set; } = double.NaN;
		public double C { get; private set; } = double.NaN;
		public double RMS { get; private set; } = double.NaN;
		/// <summary>
		/// Only set on the enhanced path; the plain fit leaves it NaN.
		/// </summary>
		public double MaxAbsErr { get; private set; } = double.NaN;
		public bool UseEnhancedSolver { get; }

		public FocusConstants(bool useEnhancedSolver) {
			UseEnhancedSolver = useEnhancedSolver;
		}

		/// <summary>
		/// Constants built this way have UseEnhancedSolver false, so residuals are measured in
		/// range.
		/// </summary>
		public FocusConstants(double a, double b, double c) {
			A = a;
			B = b;
			C = c;
		}

		public void Fit(double[] ranges, double[] stages) {
			if (ranges.Length < 2) MError.Throw(nameof(ToolkitUI6Resources.NotEnoughData));
			try {
				// Multiplying out the model gives r·s = −B·s + C·r + (A + B·C), which is linear in
				// three unknowns; each row holds s, r and 1.
				AsiMatrix L = new AsiMatrix(ranges.Length, 3);
				AsiVectorN Cfoc = new AsiVectorN(3);
				AsiVectorN responses = new AsiVectorN(ranges.Length);
				for (int i = 0; i < ranges.Length; i++) {
					L[i, 0] = stages[i];
					L[i, 1] = ranges[i];
					L[i, 2] = 1;
					responses[i] = ranges[i] * stages[i];
				}
				double dev = 0;
				L.SvdSolve(responses, Cfoc, ref dev);
				// Maps the solution back to the model, for example x = (−2, 5, 20) gives B = 2, C
				// = 5, A = 20 + (−2)(5) = 10.
				A = Cfoc[2] + Cfoc[0] * Cfoc[1];
				B = -Cfoc[0];
				C = Cfoc[1];
				RMS = GetResiduals(ranges, stages, new List<double>() {A, B, C}).RootMeanSquare();
				if (!UseEnhancedSolver) {
					LogManager.GetLogger().Info($"Focus Constants A: {A}; B: {B}; C: {C}; RMS: {RMS}");
				} else {
					LogManager.GetLogger().Info($"Focus Constants Initial Guess A: {A}; B: {B}; C: {C}; RMS: {RMS}; MaxAbsErr: {MaxAbsErr}");
					EnhancedSolve(ranges, stages);
					var residuals = GetResiduals(ranges, stages, new List<double>() {A, B, C});
					RMS = residuals.RootMeanSquare();
					MaxAbsErr = residuals.Max(v => Math.Abs(v));
					LogManager.GetLogger().Info($"Focus Constants Fit A: {A}; B: {B}; C: {C}; RMS: {RMS}; MaxAbsErr: {MaxAbsErr}");
				}
			} catch (Exception err) {
				// Any failure leaves the constants NaN before the error is passed on.
				A = B = C = RMS = double.NaN;
				MError.Cascade(nameof(ToolkitUI6Resources.UnableToFitFocusConstants), err);
			}
		}

		private void EnhancedSolve(double[] ranges, double[] stages) {
			if (double.IsNaN(A) || double.IsNaN(B) || double.IsNaN(C)) {
				MError.Throw("No Initial Guess Provided for Enhanced Solver.");
			}
			var constants = new List<double>() { A, B, C };
			var residuals = GetResiduals(ranges, stages, constants);
			var rms = residuals.RootMeanSquare();
			var prevRms = rms;
			int iterations = 0;
			bool converged = false;
			// Stops after ten steps, or earlier once the RMS stops changing.
			while (iterations < 10 && !converged) {
				iterations += 1;
				// Construct the Jacobian Matrix
				var J = new AsiMatrix(ranges.Length, 3);
				// Partial derivatives of the residual s − (A/(B+r) + C) with respect to A, B and
				// C.
				J.AssignCol(0, new AsiVectorN(ranges.Select(r => -1d / (constants[1] + r)).ToArray()));
				J.AssignCol(1, new AsiVectorN(ranges.Select(r => constants[0] / Math.Pow(constants[1] + r, 2)).ToArray()));
				J.AssignCol(2, new AsiVectorN(ranges.Select(r => -1d).ToArray()));
				// Gauss-Newton step, delta = −(JᵀJ)⁻¹Jᵀe.
				var deltas = J.Transpose().Multiply(J).Inverse().ScalarMultiply(-1d).Multiply(J.Transpose()).Multiply(new AsiVectorN(residuals.ToArray()));
				for (int i = 0; i < deltas.Dimension; i++) {
					constants[i] += deltas[i];
				}
				residuals = GetResiduals(ranges, stages, constants);
				var newRms = residuals.RootMeanSquare();
				converged = Math.Abs(newRms - prevRms) < 1e-9;
				prevRms = newRms;
			}
			// A result that did not converge, or is no better than the linear guess, is discarded
			// and the guess is kept.
			if (converged && prevRms < rms) {
				LogManager.GetLogger().Info($"Enhanced solver converged. Iterations: {iterations}; Old RMS: {rms}; New RMS: {prevRms}");
				A = constants[0];
				B = constants[1];
				C = constants[2];
			} else {
				LogManager.GetLogger().Info($"Enhanced solver failed to converged or reduce RMS. Iterations: {iterations}; Old RMS: {rms}; New RMS: {prevRms}");
			}
		}

		private List<double> GetResiduals(double[] ranges, double[] stages, List<double> constants) {
			if (!UseEnhancedSolver) {
				// The plain fit measures error in range, r − (A/(s − C) − B), while the enhanced
				// fit measures it in stage.
				return ranges.Zip(stages, (r, s) => r - (constants[0] / (s - constants[2]) - constants[1])).ToList();
			} else {
				return ranges.Zip(stages, (r, s) => s - (constants[0] / (constants[1] + r) + constants[2])).ToList();
			}
		}
	}
}
#pragma warning restore 1591
