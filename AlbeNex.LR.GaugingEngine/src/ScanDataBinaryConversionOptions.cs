using AlbeNex.LR.Common;
using System.Linq;


namespace AlbeNex.LR.GaugingEngine
{
	/// <summary>
	///  All parameters of the conversion
	/// </summary>
	internal class ScanDataBinaryConversionOptions
	{
		/// <summary>
		/// Defines the binary format used to convert scan data from text to binary
		/// </summary>
		public ScanDataBinaryFormat Format { get; set; } = ScanDataBinaryFormat.X8Y8Z8Q4I2F1;

		/// <summary>
		/// Actual Point padding
		/// </summary>
		public ushort RecordPadding { get; set; }

		/// <summary>
		/// If set to true, the smalles unsigned integer type needed to represent index of the sensor data 
		/// is used (e.g  X4Y4Z4Q4I2F1 instead of X4Y4Z4Q4I2F4)
		/// The index itslef is always stored in the I2 field
		/// </summary>
		public bool UseMinPossibleIndexSize { get; set; } = true;
	}
}
