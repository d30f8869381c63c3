using AlbeNex.LR.MathLib;
using System.Collections.Generic;

namespace AlbeNex.LR.GaugingEngine
{

	/// <summary>
	/// A class for transforming all the relevant contents of an object from one
	/// CartesianSystem to another.
	/// </summary>
	internal class ObjectTransformer
	{
		/// <summary>
		/// Checked in list order; the first one whose CanTransform is true handles the object
		/// alone.
		/// </summary>
		public List<IObjectTransformer> CustomTransformers = new List<IObjectTransformer>();

		private DefaultObjectTransformer _defaultTransformer = new DefaultObjectTransformer();

		public void Transform(object obj, AsiTransformationMatrix tfm)
		{
			foreach (IObjectTransformer trans in CustomTransformers)
			{
				if (trans.CanTransform(obj))
				{
					trans.Transform(obj, tfm);
					// A custom transformer wins outright; the default pass does not also run.
					return;
				}
			}

			// Default
			_defaultTransformer.Transform(obj, tfm);
		}
	}

}
