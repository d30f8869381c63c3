/*
 * Feature that owns a ScanPath instead of LibFel input geometry. The path is never null. The copy
 * constructor and CopyFrom each give the new feature its own ScanPath built from the source's
 * path.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace AlbeNex.LR.GaugingEngine
{
	/// <summary>
	/// A geometric feature of a part representing a path to use when scanning.
	/// </summary>
	internal class ScanPathFeature : Feature
	{
		private ScanPath _path;

		public ScanPathFeature()
			: this((string)null)
		{
		}

		public ScanPathFeature(string name = null)
			: base(name)
		{
			Path = new ScanPath();
		}

		public ScanPathFeature(ScanPathFeature other)
			: base(other.Name)
		{
			Path = new ScanPath(other.Path);
		}

		[LinearValue]
		public ScanPath Path
		{
			get { return _path; }
			set
			{
				// Null is checked before the frozen flag, so a null value throws
				// ArgumentNullException even when the feature is frozen.
				if (value == null)
				{
					throw new System.ArgumentNullException();
				}
				ThrowIfFrozen();
				_path = value;
			}
		}

		protected override void CopyFrom(Feature other)
		{
			ThrowIfFrozen();

			base.CopyFrom(other);

			ScanPathFeature sp = other as ScanPathFeature;
			if (sp != null)
			{
				Path = new ScanPath(sp.Path);
			}
		}
	}
}
