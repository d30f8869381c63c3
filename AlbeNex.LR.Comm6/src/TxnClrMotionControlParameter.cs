using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Comm6
{
    /// <summary> 
    /// Implements the command to commit the motion control parameters to permanent memory.
    /// </summary> 
    internal class TxnClrMotionControlParameter :
        Txn,
        ITxnClrMotionControlParameter
    {
        bool _commitParameters;

        /// <summary> 
        /// Constructor. 
        /// </summary> 
        public TxnClrMotionControlParameter()
        {
            ClrCode = ClrCode.MOTION_CONTROL_PARAMETERS_SAVE;
        }

        /// <summary> 
        /// Constructor. 
        /// </summary> 
        public TxnClrMotionControlParameter(bool commitParameters)
        {
            ClrCode = ClrCode.MOTION_CONTROL_PARAMETERS_SAVE;
            CommitParameters = commitParameters;
        }

        /// <summary> 
        /// Tells whether the parameter serer should commit the parameters to permanent memory.
        /// </summary> 
        public bool CommitParameters
        {
            get { return _commitParameters; }
            set { _commitParameters = value; }
        }

        /// <summary>
        /// The reply carries no main data, so UnpackMainData reads nothing.
        /// </summary>
        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackBool(CommitParameters);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
        }
    }
}
