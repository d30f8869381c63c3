/*
 * Represents one control point of one view, computing its calibration residuals from that view's
 * raw measurements. The stored measurements are never changed: each compensated point is
 * recomputed from the current state of the parameters object whenever a method is called.
 * CalculateErrorValues gives a distance residual and, when a partner measurement exists, the x, y
 * and z differences between the point and its partner. The centre-of-gravity helpers work the same
 * way, but average only front-site or back-site measurements as chosen.
 */
using System.Collections.Generic;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Core6
{
    internal class CalibrationRelativeMCMControlPt
    {
        private int _viewIndex;
        private int _ptIndex;
        private int _uncompIndex;
        /// <summary>
        /// A negative value means the point has no partner, so Partner returns null and
        /// CalculateErrorValues returns false.
        /// </summary>
        private int _partnerIndex;
        /// <summary>
        /// Both _uncompIndex and _partnerIndex are positions in this list.
        /// </summary>
        private List<ICalDriveFileMeasurement> _unCompData;     // uncompensated control data for this view, compensated data is created
                                                                // on demand

        public CalibrationRelativeMCMControlPt(
            int viewIndex,
            int ptIndex,
            int uncompIndex,
            int partnerIndex,
            List<ICalDriveFileMeasurement> unCompensated)
        {
            _viewIndex = viewIndex;
            _ptIndex = ptIndex;
            _uncompIndex = uncompIndex;
            _unCompData = unCompensated;
            _partnerIndex = partnerIndex;
        }

        public int ViewIndex
        {
            get { return _viewIndex; }
        }

        public int PointIndex
        {
            get { return _ptIndex; }
        }

        public ICalDriveFileMeasurement Partner
        {
            get 
            { 
                ICalDriveFileMeasurement partner = null;
                if (_partnerIndex >= 0)
                {
                    partner = _unCompData[_partnerIndex];
                }
                return partner;
            }
        }

        public AsiPoint3D GetCogNominal(bool includeFront, bool includeBack)
        {
            AsiPoint3D cog = new AsiPoint3D();
            int numInCog = 0;

            // FrontSite is either true or false, so each measurement is added at most once, even
            // when both flags are set.
            for (int i = 0; i < _unCompData.Count; ++i)
            {
                if (includeFront && _unCompData[i].FrontSite)
                {
                    cog += _unCompData[i].PointNom;
                    ++numInCog;
                }
                if (includeBack && (!_unCompData[i].FrontSite))
                {
                    cog += _unCompData[i].PointNom;
                    ++numInCog;
                }
            }
            cog /= (double)numInCog;

            return cog;
        }

        public AsiPoint3D GetCogActual(CalibrationRelativeMCMParameters parameters, bool includeFront, bool includeBack)
        {
            AsiPoint3D cog = new AsiPoint3D();
            int numInCog = 0;

            for (int i = 0; i < _unCompData.Count; ++i)
            {
                if (includeFront && _unCompData[i].FrontSite)
                {
                    // The compensation depends on the current deltas in parameters, so the result
                    // changes each time the solver sets new deltas.
                    AsiPoint3D compd = parameters.CompensatedPoint(_unCompData[i]);
                    cog += compd;
                    ++numInCog;
                }
                if (includeBack && !_unCompData[i].FrontSite)
                {
                    AsiPoint3D compd = parameters.CompensatedPoint(_unCompData[i]);
                    cog += compd;
                    ++numInCog;
                }
            }
            cog /= (double)numInCog;

            return cog;
        }

        public bool CalculateErrorValues(CalibrationRelativeMCMParameters parameters, out double distError, out double dx, out double dy, out double dz)
        {
            AsiPoint3D cogNominal = new AsiPoint3D();
            AsiPoint3D cogActual = new AsiPoint3D();

            AsiPoint3D ptCurrent = new AsiPoint3D();
            AsiPoint3D ptPartner = new AsiPoint3D();

            // One pass over every measurement, whatever its FrontSite value, sums the nominal and
            // compensated centres and picks out the compensated current and partner points.
            for (int i = 0; i < _unCompData.Count; ++i)
            {
                AsiPoint3D compd = parameters.CompensatedPoint(_unCompData[i]);

                if (i == _uncompIndex)
                {
                    ptCurrent = compd;
                }
                if (i == _partnerIndex)
                {
                    ptPartner = compd;
                }
                cogNominal += _unCompData[i].PointNom;
                cogActual += compd;
            }

            cogNominal /= (double)_unCompData.Count;
            cogActual /= (double)_unCompData.Count;

            // Compares the compensated distance from centre to point with the nominal distance;
            // for example, 10.002 compensated against 10.000 nominal gives distError 0.002.
            distError = cogActual.Distance(ptCurrent) - (cogNominal.Distance(_unCompData[_uncompIndex].PointNom));
            dx = dy = dz = 0.0;
            bool ret = false;
            // With a partner, the differences are compensated point minus compensated partner, so
            // they reach zero when both fall on the same spot; for example, z values 3.000 and
            // 2.999 give dz 0.001.
            if (_partnerIndex >= 0)
            {
                ret = true;
                dx = ptCurrent.X - ptPartner.X;
                dy = ptCurrent.Y - ptPartner.Y;
                dz = ptCurrent.Z - ptPartner.Z;
            }
            return ret;
        }

        // Used to access the UnCompensated value during the yData fill in process
        // Can't create the value again or it breaks the acquisition.
        public ICalDriveFileMeasurement UnComp
        {
            // Returns the stored measurement object from the list rather than building a new one.
            get { return _unCompData[_uncompIndex]; }
        }
    }
}
