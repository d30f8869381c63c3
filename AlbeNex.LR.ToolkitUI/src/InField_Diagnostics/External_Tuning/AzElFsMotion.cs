/*
 * Holds one fixed az, el and fs position together with a velocity and a motion-type enum, all
 * read-only after construction. The main constructor stores the three positions as given but
 * filters the velocity: the allowed range depends on which enum type and value is passed, and any
 * value outside it becomes 0. The copy constructor duplicates another instance or falls back to
 * all zeros.
 */
using System;
using System.Linq;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    internal class AzElFsMotion
    {
        #region Property
        private double _az;
        public double Az
        {
            get
            {
                return (_az);
            }
        }

        private double _el;
        public double El
        {
            get
            {
                return (_el);
            }
        }

        private double _fs;
        public double Fs
        {
            get
            {
                return (_fs);
            }
        }

        private double _vel;
        public double Velocity
        {
            get
            {
                return (_vel);
            }
        }

        private Enum _motionType;
        public Enum MotionType
        {
            get
            {
                return (_motionType);
            }
        }
        #endregion

        #region Constructor
        public AzElFsMotion(double az, double el, double fs, Enum motionType, double vel = 0)
        {
            _az = az;
            _el = el;
            _fs = fs;

            // Velocity accepted range is [0, 1.5707963267948966] for MeiMotionType.Az,
            // MeiMotionType.El and any NmMotionType, and [0, 1000000] for other MeiMotionType
            // values; negative, too-large, infinite or NaN input becomes 0.0. For example,
            // MeiMotionType.Az with vel 2.0 stores 0.0, while another MeiMotionType value with vel
            // 500 keeps 500. A motionType of any other enum type, or null, matches neither branch,
            // so _vel keeps its default 0.
            if (motionType is MeiMotionType)
            {
                if (((MeiMotionType)motionType) == MeiMotionType.Az || ((MeiMotionType)motionType) == MeiMotionType.El)
                {
                    _vel = vel < 0.0 || vel > 1.5707963267948966 || double.IsNaN(vel) ? 0.0 : vel;
                }
                else
                {
                    _vel = vel < 0.0 || vel > 1000000.0 || double.IsNaN(vel) ? 0.0 : vel;
                }
            }
            else if (motionType is NmMotionType)
            {
                _vel = vel < 0.0 || vel > 1.5707963267948966 || double.IsNaN(vel) ? 0.0 : vel;
            }

            _motionType = motionType;
        }

        public AzElFsMotion(AzElFsMotion from)
        {
            if (from != null)
            {
                _az = from.Az;
                _el = from.El;
                _fs = from.Fs;
                _vel = from.Velocity;
                _motionType = from.MotionType;
            }
            else
            {
                // A null source gives zero positions and velocity with NmMotionType.AzEl instead
                // of throwing.
                _az = _el = _fs = _vel = 0.0;
                _motionType = NmMotionType.AzEl;
            }
        }
        #endregion
    }
}
