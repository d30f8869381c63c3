using System;
using AlbeNex.LR.MathLib;
using System.Collections.Generic;

namespace AlbeNex.LR.Core5
{
    /// <summary>
    ///  For each calibration control point we store information about its index in parent
    ///  arrays. 
    /// </summary>
    class CalibrationRelativeMCMControlPt
    {
        /// <summary>
        /// Index for view that we are in. (window 1)  CALIBRATION
        /// </summary>
        private int _viewIndex;
        /// <summary>
        /// Index in each view. (window 2) CLAIBRATION
        /// </summary>
        private int _ptIndex;
        /// <summary>
        /// Index of the uncompensated point referenced. CONSTRUCTOR INPUT INDEX
        /// </summary>
        private int _uncompIndex;
        /// <summary>
        /// partner index, default is -1, meaning no pair. CONSTRUCTOR INPUT INDEX
        /// </summary>
        private int _partnerIndex;
        /// <summary>
        /// Reference to list of uncompensated data. CONSTRUCTOR INPUT LIST
        /// </summary>
        private List<CalDriveFileMeasurement> _unCompData;

        /// <summary>
        /// Constructor for CalibrationRelativemcmControlPt object
        /// </summary>
        /// <param name="viewIndex">view window index</param>
        /// <param name="ptIndex">point index</param>
        /// <param name="uncompIndex">uncompensate file measurement pt index</param>
        /// <param name="partnerIndex">Partner index or -1 if none.</param>
        /// <param name="unCompensated">The FULL uncompensated list of data being iterated over</param>
        public CalibrationRelativeMCMControlPt(int viewIndex, int ptIndex, int uncompIndex, int partnerIndex, List<CalDriveFileMeasurement> unCompensated)
        {
            _viewIndex = viewIndex;
            _ptIndex = ptIndex;
            _uncompIndex = uncompIndex;
            _unCompData = unCompensated;
            _partnerIndex = partnerIndex;
        }

        /// <summary>
        /// ViewIndex
        /// </summary>
        public int ViewIndex
        {
            get { return _viewIndex; }
        }
        /// <summary>
        /// PointIndex
        /// </summary>
        public int PointIndex
        {
            get { return _ptIndex; }
        }


        /// <summary>
        /// returns the partner point or null if there is none.
        /// </summary>
        public CalDriveFileMeasurement Partner
        {
            get
            {
                CalDriveFileMeasurement ret = null;
                // A negative index of any value means no partner, so only non-negative indexes are
                // looked up in the shared list.
                if (_partnerIndex >= 0)
                {
                    ret = _unCompData[_partnerIndex];
                }
                return ret;
            }
        }

        /// <summary>
        ///  Gets the COG nominal of all sites or just the front or just back. 
        /// </summary>
        /// <param name="includeFront">true if you want to include the front</param>
        /// <param name="includeBack">true if you want to include the back</param>
        /// <returns>COG nominal</returns>
        public AsiPoint3D GetCogNominal(bool includeFront, bool includeBack)
        {
            AsiPoint3D average = new AsiPoint3D();
            int divisor = 0;
            // Each point is counted at most once: the two tests are exclusive on FrontSite, so
            // with both flags set every point is averaged.
            for (int k = 0; k < _unCompData.Count; k++)
            {
                if (includeFront == true && _unCompData[k].FrontSite == true)
                {
                    average += _unCompData[k].PointNom;
                    divisor++;
                }
                if (includeBack == true && _unCompData[k].FrontSite == false)
                {
                    average += _unCompData[k].PointNom;
                    divisor++;
                }
            }
            // With both flags false or no matching points, divisor stays zero and the average is a
            // division by zero rather than an empty result.
            average /= (double)divisor;
            return average;
        }

        /// <summary>
        /// Gets the COG actual of all sites or just the front or just back  
        /// </summary>
        /// <param name="parameters">Calibration Parameters</param>
        /// <param name="includeFront">true if you want to include the front</param>
        /// <param name="includeBack">true if you want to include the back</param>
        /// <returns>COG actual</returns>
        public AsiPoint3D GetCogActual(CalibrationRelativeMCMParameters parameters, bool includeFront, bool includeBack)
        {
            AsiPoint3D average = new AsiPoint3D();
            int divisor = 0;
            // Same selection as GetCogNominal, but each point is first passed through the current
            // parameters, so the result moves as the solver changes them.
            for (int k = 0; k < _unCompData.Count; k++)
            {
                if (includeFront == true && _unCompData[k].FrontSite == true)
                {
                    AsiPoint3D P1 = parameters.CompensatedPoint(_unCompData[k]);
                    average += P1;
                    divisor++;
                }
                if (includeBack == true && _unCompData[k].FrontSite == false)
                {
                    AsiPoint3D P1 = parameters.CompensatedPoint(_unCompData[k]);
                    average += P1;
                    divisor++;
                }
            }
            average /= (double)divisor;
            return average;
        }

        /// <summary>
        /// Calculate the distance error of our point relative to the centre of gravity:
        /// the distance of the compensated point to the compensated COG minus the distance
        /// of the nominal point to the nominal COG. Also returns dx, dy, and dz to the partner.  
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="distError"></param>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        /// <param name="dz"></param>
        /// <returns>true if partner</returns>
        public bool CalculateErrorValues(CalibrationRelativeMCMParameters parameters, out double distError, out double dx,
            out double dy, out double dz)
        {
            AsiPoint3D nominalAverage = new AsiPoint3D();
            AsiPoint3D compensatedAverage = new AsiPoint3D();
            AsiPoint3D ptUnCompensated = new AsiPoint3D();
            AsiPoint3D ptPartnerCompensated = new AsiPoint3D();
            // One pass compensates every point once and picks out both our point and the partner,
            // instead of compensating them again afterwards.
            for (int k = 0; k < _unCompData.Count; k++)
            {
                AsiPoint3D P1 = parameters.CompensatedPoint(_unCompData[k]);
                if (k == _uncompIndex)
                {
                    ptUnCompensated = P1;
                }
                if (k == _partnerIndex)
                {
                    ptPartnerCompensated = P1;
                }

                // These averages always cover the whole list, front and back together, unlike the
                // selectable COG methods above.
                nominalAverage += _unCompData[k].PointNom;
                compensatedAverage += P1;
            }
            nominalAverage /= (double)_unCompData.Count;
            compensatedAverage /= (double)_unCompData.Count;
            // Example: compensated point 10.002 from its COG and nominal point 10.000 from its COG
            // gives a distError of 0.002; a pure shift of all points leaves it at zero.
            distError = compensatedAverage.Distance(ptUnCompensated) - nominalAverage.Distance(_unCompData[_uncompIndex].PointNom);

            dx = 0d;
            dy = 0d;
            dz = 0d;
            bool hasPartner = false;
            // When there is no partner the deltas stay zero and the false return tells callers to
            // leave them out of the equations.
            if (_partnerIndex >= 0)
            {
                hasPartner = true;
                // The sign is this point minus its partner, so each partner pair yields opposite
                // deltas when both ends hold the other as partner.
                dx = ptUnCompensated.X - ptPartnerCompensated.X;
                dy = ptUnCompensated.Y - ptPartnerCompensated.Y;
                dz = ptUnCompensated.Z - ptPartnerCompensated.Z;
            }
            return hasPartner;
        }

        /// <summary>
        /// returns the Calibration file
        /// </summary>
        public CalDriveFileMeasurement UnComp
        {
            get { return _unCompData[_uncompIndex]; }
        }
    }
}
