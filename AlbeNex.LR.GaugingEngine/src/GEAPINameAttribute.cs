/*
 * Base attribute that stores an API name, fixed once the attribute is constructed.
 */
using System;

namespace AlbeNex.LR.GaugingEngine
{
	internal abstract class GEAPINameAttribute : Attribute, IHasAPIName
	{
		public GEAPINameAttribute(string apiName)
		{
			APIName = apiName;
		}

		public string APIName { get; private set; }
	}
}
