using System;
using System.IO;

namespace Zalnodor.Utility
{
	/// <summary>
	/// 特殊フォルダの表示名を取得する
	/// </summary>
	public static class ShellFolderUtility
	{
		public enum SpecialFolderType
		{
			MyMusic,
			Personal
		}

		/// <summary>
		/// 特殊フォルダの表示名（フォルダ名）。取得できない場合は空文字
		/// </summary>
		public static string GetDisplayNameOfSpecialFolder(SpecialFolderType type)
		{
			string path = Environment.GetFolderPath(type == SpecialFolderType.MyMusic ? Environment.SpecialFolder.MyMusic : Environment.SpecialFolder.Personal);
			if (string.IsNullOrEmpty(path))
			{
				return string.Empty;
			}
			return Path.GetFileName(path.TrimEnd(Path.DirectorySeparatorChar));
		}
	}
}
