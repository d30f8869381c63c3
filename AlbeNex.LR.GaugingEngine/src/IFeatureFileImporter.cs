/*
 * Loads the features in a named file as a sequence of IFeature.
 */
using System.Collections.Generic;

namespace AlbeNex.LR.GaugingEngine
{
	internal interface IFeatureFileImporter
	{
		IEnumerable<IFeature> LoadFeatureFile(string filename);
	}
}
