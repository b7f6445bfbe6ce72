/*
 * Per-format import switches, all true by default, so formats missing from a saved file stay
 * enabled.
 */
using System;

namespace Zalnodor.DataManager
{
	/// <summary>
	/// 取り込み対象とするファイル形式の設定
	/// </summary>
	[Serializable]
	public class UserSettingEnableFileType
	{
		public bool EnableMP3 = true;
		public bool EnableWMA = true;
		public bool EnableWAV = true;
		public bool EnabelM4A = true;
	}
}
