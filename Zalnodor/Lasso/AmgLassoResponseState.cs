namespace Zalnodor.Lasso
{
	/// <summary>
	/// Result of one lookup request; None is the default value before any result is set.
	/// </summary>
	public enum AmgLassoResponseState
	{
		None,
		/// <summary>
		/// 2 and 3 are also the "found" / "not found" codes stored in the lookup attributes.
		/// </summary>
		Completed = 2,
		/// <summary>
		/// Distinct from Failed: the lookup finished but found nothing.
		/// </summary>
		NoData = 4,
		Failed = 3,
	}
}
