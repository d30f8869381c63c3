/*
 * Carries user-measurement settings (tolerance, search radius, stacking and an iteration cap) on
 * top of the shared measurement transaction data, and moves them through the byte packer and
 * unpacker. PackMainData writes the base data first and then these four values. UnpackMainData
 * reads them back in the same order, so a change to one needs a matching change to the other.
 * Values are stored as given, without checks.
 */
using System;

using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Comm6
{
    internal class TxnClrMeasureUser : TxnClrMeasure, ITxnClrMeasureUser
    {
        #region Private Data Fields

        private double _Tolerance;
        private double _SearchRadius;
        private Int32 _Stacking;
        private Int32 _MaxIter;

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves every setting at zero until it is set or filled in by UnpackMainData.
        /// </summary>
        public TxnClrMeasureUser()
            : base()
        {
        }

        public TxnClrMeasureUser(ClrCode code, TargetType targType)
            : base(code, targType)
        {
        }
        #endregion

        #region ITxnClrMeasureUser Members

        public double Tolerance
        {
            get
            {
                return _Tolerance;
            }
            set
            {
                _Tolerance = value;
            }
        }

        public double SearchRadius
        {
            get
            {
                return _SearchRadius;
            }
            set
            {
                _SearchRadius = value;
            }
        }

        public Int32 Stacking
        {
            get
            {
                return _Stacking;
            }
            set
            {
                _Stacking = value;
            }
        }

        public Int32 MaxIter
        {
            get
            {
                return _MaxIter;
            }
            set
            {
                _MaxIter = value;
            }
        }
        #endregion

        #region Transaction parameter packaging and unpackaging

        internal override void PackMainData(IBytePacker bp)
        {
            base.PackMainData(bp);

            // Both doubles come before both ints here, the reverse of the pattern-metrology
            // layout, so the two transaction types cannot be read with the same field sequence.
            bp.PackDouble(Tolerance);
            bp.PackDouble(SearchRadius);
            bp.PackInt(Stacking);
            bp.PackInt(MaxIter);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            base.UnpackMainData(bu);

            // Reads must follow the exact order and types of PackMainData, or every later value is
            // misread.
            Tolerance = bu.UnpackDouble();
            SearchRadius = bu.UnpackDouble();
            Stacking = bu.UnpackInt();
            MaxIter = bu.UnpackInt();
        }
        #endregion
    }
}
