/*
 * Extends an az/el/range point with a quality value and turns the four doubles into text or
 * binary. Pack and Unpack must keep the same order (Range, Az, El, Quality) so that a packed
 * record reads back into the same fields.
 */
using System;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Core
{
	#region Class - AzElRangeQuality
	public class AzElRangeQuality : AzElRange
	{
		/// <summary>
		/// Size of one packed record: four doubles at 8 bytes each, or 32 bytes.
		/// </summary>
		internal const int c_nBinarySize = (3 * 8) + 8; //  (4 doubles)

		#region Member data and default values
		//member data
		private double _quality = 0;  // default quality is 0
		#endregion

		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		public AzElRangeQuality(){}

		public AzElRangeQuality(AzElRange aer, double qual)
		{
			Range = aer.Range;
			Az = aer.Az;
			El = aer.El;
			Quality = qual;
		}

		public AzElRangeQuality(double range, double az, double el, double qual)
		{
			Range = range;
			Az = az;
			El = el;
			Quality = qual;
		}

		#endregion

		#region Properties to set and Get
		/// <summary>
		/// Quality setter/getter property
		/// </summary>
		public double Quality
		{
			get
			{
				return _quality;
			}
			
			set
			{
				_quality = value;
			}
		}
		#endregion

		#region For easy formatting to a string

		public override string ToString()
		{
			// The R format round-trips each double, so the text can be parsed back to the exact
			// values.
			return string.Format("{0:R},{1:R},{2:R},{3:R}", Range, Az, El, Quality);
		}
		#endregion

		internal void Pack(IBytePacker bp)
		{
			bp.PackDouble(Range);
			bp.PackDouble(Az);
			bp.PackDouble(El);
			bp.PackDouble(Quality);
		}

		internal void Unpack(IByteUnpacker bu)
		{
			Range=	bu.UnpackDouble();
			Az =	bu.UnpackDouble();
			El =	bu.UnpackDouble();
			Quality= bu.UnpackDouble();
		}
	} // End Class - AzElRangeQuality
	#endregion
}
