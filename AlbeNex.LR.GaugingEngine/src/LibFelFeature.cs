using System.Collections.Generic;

using LibFel = AlbeNex.LR.LibFel;


namespace AlbeNex.LR.GaugingEngine
{
	/// <summary>
	/// The base class for features which compute their intrinsic parameters by
	/// fitting to a ScanData object.
	/// </summary>
	internal class LibFelFeature : LibFelFeatureBase
	{
		/// <summary>
		/// A null feature type leaves the input geometry empty.
		/// </summary>
		public LibFelFeature()
			: base(null, null)
		{
		}

		public LibFelFeature(string name = null, string featureType = null)
			: base(name, featureType)
		{
		}

		/// <summary>
		/// Exposes the mutable dictionary, bypassing the type and key checks of
		/// SetInputGeometryValue.
		/// </summary>
		public Dictionary<string, object> InputGeometry
		{
			get { return _InputGeometry; }
		}

		/// <summary>
		/// Empty override: the base constructor's call clears nothing here, so the dictionary
		/// starts as constructed.
		/// </summary>
		protected override void InitFromLibFel()
		{

		}
	}
}
