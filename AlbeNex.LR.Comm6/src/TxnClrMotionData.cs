/*
 * Builds a jog-motion request: the constructor tags it JOG_MOTION_CREATE, and PackMainData writes
 * axis, step, speed and dwell time into the main-data block. Nothing is read back from a reply,
 * and ClrTransaction.FromBytes pads past the unread block so the auxiliary fields still line up.
 */
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Comm6
{
    /// <summary> 
    /// Implements the process jog motion.
    /// </summary> 
    internal class TxnClrMotionData :
        Txn,
        ITxnClrMotionData
    {
        AxisType _axis;
        double _step;
        double _speed;
        int _time;

        /// <summary> 
        /// Constructor. 
        /// </summary> 
        public TxnClrMotionData()
        {
            // The wrapping ClrTransaction copies this code into the low 16 bits of its HR word.
            ClrCode = ClrCode.JOG_MOTION_CREATE;
        }

        /// <summary> 
        /// Jogging axis.
        /// </summary> 
        public AxisType Axis
        {
            get { return _axis; }
            set { _axis = value; }
        }

        /// <summary> 
        /// Jogging step.
        /// </summary> 
        public double Step
        {
            get { return _step; }
            set { _step = value; }
        }

        /// <summary> 
        /// Jogging speed.
        /// </summary> 
        public double Speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        /// <summary> 
        /// Jogging dwell time.
        /// </summary> 
        public int Time
        {
            get { return _time; }
            set { _time = value; }
        }

        internal override void PackMainData(IBytePacker bp)
        {
            // Field order fixes the byte layout: axis as an int enum, step and speed as doubles,
            // then dwell time as an int.
            bp.PackEnum((int)Axis);
            bp.PackDouble(Step);
            bp.PackDouble(Speed);
            bp.PackInt(Time);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
        }
    }
}
