/*
 * Holds a smart-playlist target and an operator, both fixed by the constructor and only readable
 * afterwards, so a single combo box item can carry the pair together.
 */
using Zalnodor.Music.Database;

namespace Zalnodor
{
	/// <summary>
	/// 条件の第2キーのコンボボックスに持たせる、対象と演算子の組
	/// </summary>
	public class AutoplaylistThirdKeySubData
	{
		private SmartPlaylistTarget _target;
		private SmartPlaylistOperatorType _operator;

		public AutoplaylistThirdKeySubData(SmartPlaylistTarget target, SmartPlaylistOperatorType operatorType)
		{
			_target = target;
			_operator = operatorType;
		}

		public SmartPlaylistTarget Target
		{
			get { return _target; }
		}

		public SmartPlaylistOperatorType Operator
		{
			get { return _operator; }
		}
	}
}
