namespace AlbeNex.LR.Controller.DiscoverableTargets
{
	/// <summary>
	/// Base class for Target input geometry.
	/// </summary>
	internal abstract class TargetInputGeometry
	{

		#region Constructors / Destructors

		/// <summary>
		/// Set up an base <see cref="TargetInputGeometry"/> object.
		/// </summary>
		protected TargetInputGeometry()
		{
		}

		#endregion

	}
}
