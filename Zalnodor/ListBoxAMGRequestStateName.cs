namespace Zalnodor
{
	/// <summary>
	/// AMGデータ取得状態表示文字列世用定義クラス
	/// </summary>
	public class ListBoxAMGRequestStateName
	{
		/// <summary>
		/// 未取得
		/// </summary>
		public const string NotYet = "StateNotYet";

		/// <summary>
		/// 取得中
		/// </summary>
		public const string LookingUp = "StateLookingUp";

		/// <summary>
		/// 取得完了
		/// </summary>
		public const string Finished = "StateFinished";

		/// <summary>
		/// データなし
		/// </summary>
		public const string NoData = "StateNoData";

		/// <summary>
		/// 取得完了出来ず
		/// </summary>
		public const string NoFinished = "StateNoFinished";
	}
}
