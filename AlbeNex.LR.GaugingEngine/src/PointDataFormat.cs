/*
 * Point data layouts LR_AER and LR_XYZ, numbered from 0.
 */
namespace AlbeNex.LR.GaugingEngine
{
	internal enum PointDataFormat
	{
		LR_AER,
		LR_XYZ
	}
}
