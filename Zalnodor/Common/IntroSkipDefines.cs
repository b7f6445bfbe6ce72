namespace Zalnodor.Common
{
	/// <summary>
	/// イントロスキップ定義クラス
	/// </summary>
	public class IntroSkipDefines
	{
		/// <summary>
		/// 再生時間初期値(データベース用)
		/// </summary>
		public const int DefaultIntroSkipPlaybackTimeDataBaseValue = 0;

		/// <summary>
		/// イントロスキップ再生時間初期値
		/// </summary>
		public const int DefaultIntroSkipPlaybackTime = 30;

		/// <summary>
		/// イントロスキップ再生時間最小値
		/// </summary>
		public const int MinimumIntroSkipPlaybackTime = 5;

		/// <summary>
		/// イントロスキップ再生時間最大値
		/// </summary>
		public const int MaximumIntroSkipPlaybackTime = 60;
	}
}
