/*
 * Pairs one uncompensated drive-file measurement, taken in a given view, with its known true 3D
 * point. A calibration parameter set can then be scored by how far its compensated point lands
 * from that truth.
 */
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Core5 {
	internal class CalibrationControlPt : ICalibrationControlPt {
		private int _view;
		private CalDriveFileMeasurement _unCompData;
		private AsiPoint3D _controlPoint;

		public CalibrationControlPt(int view, CalDriveFileMeasurement unCompensated, AsiPoint3D controlPoint) {
			_view = view;
			_unCompData = unCompensated;
			_controlPoint = controlPoint;
		}

		/// <summary>
		/// Each error is the compensated value minus the truth value on that axis, so a compensated
		/// X of 10.02 against a truth X of 10.00 gives an xError of 0.02. The return value is
		/// always true.
		/// </summary>
		internal bool CalculateErrorValues(CalibrationParameters parameters, out double xError, out double yError, out double zError) {
			AsiPoint3D compPt = parameters.CompensatedPoint(_view, _unCompData);
			xError = compPt.X - _controlPoint.X;
			yError = compPt.Y - _controlPoint.Y;
			zError = compPt.Z - _controlPoint.Z;

			return true;
		}

		public AsiPoint3D ViewOrigin(ICalibrationParameters parameters) {
			return parameters.ViewOrigin(_view);
		}

		#region ICalibrationControlPt Members

		public ICalDriveFileMeasurement UnComp {
			get { return _unCompData; }
		}

		public AsiPoint3D TruthPt {
			get { return _controlPoint; }
		}

		#endregion

	}
}
