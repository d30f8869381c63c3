/*
 * Carries four pattern-metrology settings on top of the shared measurement transaction data and
 * moves them through the byte packer and unpacker. PackMainData writes the base data first and
 * then Stacking, PointsPerSegment, ShortSegmentLength and QualityThreshold. UnpackMainData reads
 * them back in that same order, so the two methods must change together. The properties store
 * whatever value they are given, with no range check.
 */
using System;

using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Comm6
{
    internal class TxnClrMeasurePatternMetrology : TxnClrMeasure, ITxnClrMeasurePatternMetrology
    {
        #region Private Data Fields

        private Int32 _Stacking;
        private Int32 _PointsPerSegment;
        private Double _ShortSegmentLength;
        private Single _QualityThreshold;

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves all four settings at their zero defaults until they are set or filled in by
        /// UnpackMainData.
        /// </summary>
        public TxnClrMeasurePatternMetrology()
            : base()
        {
        }

        public TxnClrMeasurePatternMetrology(ClrCode code, TargetType targType)
            : base(code, targType)
        {
        }
        #endregion

        #region ITxnClrMeasurePatternMetrology Members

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

        public Int32 PointsPerSegment
        {
            get
            {
                return _PointsPerSegment;
            }
            set
            {
                _PointsPerSegment = value;
            }
        }

        public Double ShortSegmentLength
        {
            get
            {
                return _ShortSegmentLength;
            }
            set
            {
                _ShortSegmentLength = value;
            }
        }

        public Single QualityThreshold
        {
            get
            {
                return _QualityThreshold;
            }
            set
            {
                _QualityThreshold = value;
            }
        }

        #endregion

        #region Transaction parameter packaging and unpackaging

        internal override void PackMainData(IBytePacker bp)
        {
            // Base data is written first because UnpackMainData reads the base part before these
            // fields.
            base.PackMainData(bp);

            // These four calls define the wire layout as int, int, double, float. Reordering them
            // or changing a type shifts every later value for the reader.
            bp.PackInt(Stacking);
            bp.PackInt(PointsPerSegment);
            bp.PackDouble(ShortSegmentLength);
            bp.PackFloat(QualityThreshold);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            base.UnpackMainData(bu);

            // Reads each value back through its setter, using the exact order and types
            // PackMainData wrote.
            Stacking = bu.UnpackInt();
            PointsPerSegment = bu.UnpackInt();
            ShortSegmentLength = bu.UnpackDouble();
            QualityThreshold = bu.UnpackFloat();
        }

        #endregion
    }
}
