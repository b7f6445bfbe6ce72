namespace Zalnodor
{
	/// <summary>
	/// 条件の増減の種類
	/// </summary>
	public enum ConditionCountChangedTypes
	{
		/// <summary>
		/// 追加
		/// </summary>
		Add,

		/// <summary>
		/// 削除
		/// </summary>
		Delete
	}

	/// <summary>
	/// 条件の増減イベントの引数
	/// </summary>
	public class ConditionCountChangedEventArgs : System.EventArgs
	{
		private int _position;
		private ConditionCountChangedTypes _type;

		public ConditionCountChangedEventArgs(int position, ConditionCountChangedTypes type)
		{
			_position = position;
			_type = type;
		}

		/// <summary>
		/// 要求した条件の位置
		/// </summary>
		public int Position
		{
			get { return _position; }
		}

		/// <summary>
		/// 追加か削除か
		/// </summary>
		public ConditionCountChangedTypes Type
		{
			get { return _type; }
		}
	}
}
