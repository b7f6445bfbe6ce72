using System;

namespace Zalnodor.DataManager
{
	/// <summary>
	/// 曲情報一覧の表示項目（列）の設定
	/// </summary>
	[Serializable]
	public class DisplayItemInfo : IComparable<DisplayItemInfo>
	{
		/// <summary>
		/// 表示項目ID
		/// </summary>
		public DisplayItemId itemId;

		/// <summary>
		/// 列名
		/// </summary>
		public string columnName;

		/// <summary>
		/// 列ヘッダ文字列
		/// </summary>
		public string columnHeaderText;

		/// <summary>
		/// 表示位置
		/// </summary>
		public int position;

		/// <summary>
		/// 表示/非表示
		/// </summary>
		public bool visible;

		/// <summary>
		/// 列幅
		/// </summary>
		public int width;

		/// <summary>
		/// 表示位置で並べる
		/// </summary>
		public int CompareTo(DisplayItemInfo other)
		{
			return this.position.CompareTo(other.position);
		}
	}
}
