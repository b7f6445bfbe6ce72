using System;

namespace Zalnodor.DataManager
{
	/// <summary>
	/// 楽曲情報検索（LASSO）の設定
	/// </summary>
	[Serializable]
	public class LookupSongSettingInfo
	{
		/// <summary>
		/// 検索結果で置き換える項目（AmgReplaceDataFlags の組み合わせ）
		/// </summary>
		public int MaskFlag;

		/// <summary>
		/// 取得する情報の言語（空の場合は表示言語）
		/// </summary>
		public string Language = string.Empty;
	}
}
