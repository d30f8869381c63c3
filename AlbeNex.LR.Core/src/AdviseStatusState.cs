namespace AlbeNex.LR.Core
{
	/// <summary>
	/// State of advise status ie. OK, Warning or Serious
	/// </summary>
	internal enum AdviseStatusState
	{
		/// <summary>
		/// This test is not applicable
		/// </summary>
		TestNotApplicable = -1,
		
		/// <summary>
		/// State is unknown
		/// </summary>
		Unknown = 0,
		
		/// <summary>
		/// Test passed OK
		/// </summary>
		OK,

		/// <summary>
		/// Test passed but warning is issued
		/// </summary>
		Warning,

		/// <summary>
		/// There is serious issue with the test
		/// </summary>
		Serious,

		// Spellings the other parts use for these values: each name either names one of the
		// values above (same meaning) or a value of its own.
		Disconnect = 4,
		Error = Serious,
		Normal = OK,
		NotApplicable = TestNotApplicable,
		Severe = Serious,
	}
}
