namespace Zalnodor.Common
{
	/// <summary>
	/// 確認ダイアログの選択結果
	/// </summary>
	public enum ConfirmDialogResult
	{
		/// <summary>
		/// 選択なし（タイトルバーで閉じた場合）
		/// </summary>
		None,
		Yes,
		AllYes,
		Overwrite,
		No,
		AllNo,
		Cancel,
		Retry,
		Abort,
		Ignore
	}
}
