/*
 * Pairs one raw, uncompensated measurement taken in a given view with its known true 3D position.
 * Given a set of calibration parameters, it reports how far the compensated point lands from that
 * truth.
 */
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Core6
{
    class CalibrationControlPt : ICalibrationControlPt
    {
        /// <summary>
        /// Index of the view the measurement belongs to; it selects the compensation and the origin
        /// inside the calibration parameters.
        /// </summary>
        int _view;
        ICalDriveFileMeasurement _unCompData;
        AsiPoint3D _controlPoint;

        public CalibrationControlPt(int view, ICalDriveFileMeasurement unCompensated, AsiPoint3D controlPoint)
        {
            _view = view;
            _unCompData = unCompensated;
            _controlPoint = controlPoint;
        }
        /// <summary>
        /// Compensates the stored measurement for its view and returns the per-axis residual as
        /// compensated minus truth. For example, compensated (1.02, 2.00, 2.99) against truth (1,
        /// 2, 3) gives 0.02, 0 and -0.01. Always returns true.
        /// </summary>
        internal bool CalculateErrorValues(CalibrationParameters parameters, out double xError, out double yError, out double zError)
        {
            AsiPoint3D compensated = (parameters.CompensatedPoint(_view, _unCompData));
            xError = compensated.X - _controlPoint.X;
            yError = compensated.Y - _controlPoint.Y;
            zError = compensated.Z - _controlPoint.Z;
            return true;
        }
        public AsiPoint3D ViewOrigin(ICalibrationParameters parameters)
        {
            return parameters.ViewOrigin(_view);
        }

        #region ICalibrationControlPt Members

        public ICalDriveFileMeasurement UnComp
        {
            get { return _unCompData; }
        }

        public AsiPoint3D TruthPt
        {
            get { return _controlPoint; }
        }

        #endregion
    }
}
