// Zalnodor.Music.COM
//  Backgroundでの解析処理を行なうクラス群
#region using

using System;
using System.Security.Permissions;

using Zalnodor.Utility;
using Zalnodor.Music.File;
using Zalnodor.Music.Types;
using Zalnodor.Music.Database;

#endregion

namespace Zalnodor.Music.COM
{
	//---------------------------------
	// 新規解析楽曲のステータスレベル
	//---------------------------------
	#region BackAnalyisResult

	/// <summary>
	/// 新規解析楽曲のステータスレベルを表す定数。
	/// </summary>
	public enum BackAnalyisResult {
		/// <summary>
		/// 解析・登録処理に成功
		/// </summary>
		Successed = 1,
		/// <summary>
		/// 解析・登録処理に失敗したが、処理は続行可能。
		/// </summary>
		Failed    = 2,
		/// <summary>
		/// 解析・登録処理がキャンセルされた
		/// </summary>
		Canceled  = 3,
		/// <summary>
		/// 新規楽曲解析処理は致命的なエラーが発生したため、処理を続行不可能な状態。
		/// </summary>
		FatalError = -1
	}

	#endregion

	//------------------------------------
	// Backgroundでの楽曲解析処理の設定
	//------------------------------------
	#region BackgroundAnalysisSettings

	/// <summary>
	/// Backgroundでの楽曲解析処理の設定を行なうクラス。
	/// </summary>
	public class BackgroundAnalysisSettings {
		/// <summary>
		/// 通常優先度で解析実行する場合に指定します。
		/// </summary>
		public const int Normal = 1;
		/// <summary>
		/// 高優先度（バックグラウンド処理中に最優先で解析する場合）を指定します。
		/// </summary>
		public const int Highest = 2;
		/// <summary>
		/// 解析処理を中断する場合に指定します。
		/// </summary>
		public const int Stop = 0;

		/// <summary>
		/// The class holds only constants and no instance state, so an instance made here carries
		/// nothing; the constants are read through the type name without creating one.
		/// </summary>
		public BackgroundAnalysisSettings () {}
	}

	#endregion

	#region AnalyzeStartNotifyEventArgs
	/// <summary>
	/// Event data for the start of one song's analysis; every field is readonly, so the values
	/// given to the constructor stay fixed and no handler can change what later handlers see.
	/// </summary>
	public class AnalyzeStartNotifyEventArgs : System.EventArgs {
		public readonly string SongID;
		public readonly string FileName;
		public readonly int    ProgressNow;
		public readonly int    ProgressMax;
		/// <summary>
		/// Copies its arguments as given with no checks, so null strings or a now value above max
		/// reach handlers unchanged.
		/// </summary>
		public AnalyzeStartNotifyEventArgs(string songId, string fileName, int now, int max) {
			SongID = songId;
			FileName = fileName;
			ProgressNow = now;
			ProgressMax = max;
		}
	}
	#endregion
	#region StatusNotifyEventArgs
	/// <summary>
	/// Progress data for a file under analysis; as with the start event, all fields are set once in
	/// the constructor.
	/// </summary>
	public class StatusNotifyEventArgs : System.EventArgs {
		public readonly string FilePath;
		public readonly string SongId;
		public readonly int    Percentage;
		public readonly int    ProgressNow;
		public readonly int    ProgressMax;
		/// <summary>
		/// Percentage is stored without range checking, so keeping it within 0 to 100 is left to
		/// the caller.
		/// </summary>
		public StatusNotifyEventArgs(string filePath, string songId, int percentage, int now, int max) {
			FilePath = filePath;
			SongId = songId;
			Percentage = percentage;
			ProgressNow = now;
			ProgressMax = max;
		}
	}
	#endregion
	#region AnalizFinishedFileNotifyEventArgs
	public class AnalizFinishedFileNotifyEventArgs : System.EventArgs {
		/// <summary>
		/// Carries one of the four outcomes: success, a failure after which processing can go on,
		/// cancellation, or a fatal error.
		/// </summary>
		public readonly BackAnalyisResult Result;
		public readonly string SongId;
		public readonly string SongName;
		public readonly int Category;
		public readonly int ZapTime;
		public readonly string masterSongID;
		public readonly uint targetID;
		public readonly int ProgressNow;
		public readonly int ProgressMax;
		/// <summary>
		/// targetID comes before masterSongID here, the reverse of the field order; since one is
		/// uint and the other string, passing them in field order does not compile.
		/// </summary>
		public AnalizFinishedFileNotifyEventArgs(BackAnalyisResult result, string songId, string songName, int category, int zapTime,
			uint targetID, string masterSongID, int now, int max) {
			Result = result;
			SongId = songId;
			SongName = songName;
			Category = category;
			ZapTime = zapTime;
			this.targetID = targetID;
			this.masterSongID = masterSongID;
			ProgressNow = now;
			ProgressMax = max;
		}
	}
	#endregion
}
