namespace Zalnodor.Common
{
	/// <summary>
	/// 同期中の上書き確認の状態
	/// </summary>
	public enum ConfirmOverwriteState
	{
		/// <summary>
		/// 停止してダイアログ表示
		/// </summary>
		StopAndDialog,
		AlwaysOverwrite,
		LatestOverwrite,
		AlwaysSkip,
		Cancel
	}
}
