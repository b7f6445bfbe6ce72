namespace Zalnodor.Lasso
{
	/// <summary>
	/// Result of one lookup request; None is the default value before any result is set.
	/// </summary>
	public enum AmgLassoResponseState
	{
		None,
		Completed,
		/// <summary>
		/// Distinct from Failed: the lookup finished but found nothing.
		/// </summary>
		NoData,
		Failed,
	}
}
