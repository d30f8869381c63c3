/*
 * Applies a transformation matrix to an object, with CanTransform to check support first.
 */
using AlbeNex.LR.Common;
using AlbeNex.LR.LibFel;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.GaugingEngine
{
	internal interface IObjectTransformer
	{
		void Transform(object f, AsiTransformationMatrix tfm);
		bool CanTransform(object f);
	}
}
