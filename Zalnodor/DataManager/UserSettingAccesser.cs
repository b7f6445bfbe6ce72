/*
 * Reads user settings from an XML file under the roaming application data folder when constructed,
 * falling back to defaults if the file is missing or unreadable. Save writes them back. Properties
 * change only the in-memory copy, while the Save methods for file types, background analysis and
 * lookup settings replace their section and write the file at once. The Load methods return fresh
 * copies, so editing them changes nothing until they are passed to the matching Save method. The
 * default column list is filled in whenever the loaded list is empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Zalnodor.Music.File;
using Zalnodor.Win32;

namespace Zalnodor.DataManager
{
	/// <summary>
	/// ユーザー設定（アプリケーションデータフォルダのファイル）の読み書き
	/// </summary>
	public class UserSettingAccesser
	{
		/// <summary>
		/// 設定ファイルに保存する内容
		/// </summary>
		[Serializable]
		public class UserSettingData
		{
			/// <summary>
			/// The initializers serve as defaults both for a new instance and for elements missing
			/// from a saved file, because XmlSerializer builds the object first and then sets only
			/// the elements it finds.
			/// </summary>
			public int Volume = 50;
			public int WinShowCmd;
			public int WinLeft;
			public int WinTop;
			public int WinRight;
			public int WinBottom;
			/// <summary>
			/// XmlSerializer adds the saved entries to this list, so it stays empty when the file
			/// has none; the constructor checks for that.
			/// </summary>
			public List<DisplayItemInfo> Items = new List<DisplayItemInfo>();
			public string SortedColumnName = string.Empty;
			public int SortedOrder;
			/// <summary>
			/// The transfer settings are stored as ints, so the file holds enum numbers rather than
			/// names.
			/// </summary>
			public int SameNameSetting = (int)TrnasSettingSameName.StopAndDialog;
			public int NotTransferSetting = (int)TrnasSettingNotTrnas.StopAndDialog;
			public UserSettingEnableFileType FileSetting = new UserSettingEnableFileType();
			public int BackgroundAnalysisSetting = 1;
			public LookupSongSettingInfo LookupSongSetting = new LookupSongSettingInfo();
		}

		/// <summary>
		/// After the constructor this is never null, so every accessor can read it directly.
		/// </summary>
		private UserSettingData _data;

		/// <summary>
		/// 設定ファイルのパス
		/// </summary>
		public static string SettingFilePath
		{
			get
			{
				// Computed on every call; the nested two-argument Combine calls build
				// ApplicationData, then two folders, then UserSetting.xml.
				return Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Zalnodor_Corporation"), "KMEEX"), "UserSetting.xml");
			}
		}

		/// <summary>
		/// 設定ファイルを読み込む（無い・読めない場合は初期値）
		/// </summary>
		public UserSettingAccesser()
		{
			// Any exception while opening or deserializing is logged and swallowed, which leaves
			// _data null for the default below.
			try
			{
				if (File.Exists(SettingFilePath))
				{
					using (FileStream fs = new FileStream(SettingFilePath, FileMode.Open, FileAccess.Read))
					{
						_data = (UserSettingData)new XmlSerializer(typeof(UserSettingData)).Deserialize(fs);
					}
				}
			}
			catch (Exception ex)
			{
				Zalnodor.Utility.ExceptionLog.Write(ex, "UserSettingAccesser: " + ex.Message);
			}
			if (_data == null)
			{
				_data = new UserSettingData();
			}
			// This also covers a file whose list is empty; a partial list with fewer columns is
			// kept as it is.
			if (_data.Items.Count == 0)
			{
				_data.Items = CreateDefaultItems();
			}
		}

		/// <summary>
		/// 設定ファイルに書き込む
		/// </summary>
		public void Save()
		{
			// CreateDirectory creates missing folders and does nothing if they exist. Exceptions
			// from writing propagate to the caller, unlike those from loading.
			Directory.CreateDirectory(Path.GetDirectoryName(SettingFilePath));
			// FileMode.Create truncates an existing file before the new XML is written.
			using (FileStream fs = new FileStream(SettingFilePath, FileMode.Create, FileAccess.Write))
			{
				new XmlSerializer(typeof(UserSettingData)).Serialize(fs, _data);
			}
		}

		/// <summary>
		/// Builds 21 columns, of which the first eight are visible. Position is the row index, so
		/// Title is 0 and Publisher, the first hidden one, is 8. columnHeaderText is left null.
		/// </summary>
		private static List<DisplayItemInfo> CreateDefaultItems()
		{
			// 列名は一覧にバインドされるデータの列名
			object[,] defaults = new object[,] {
				{ DisplayItemId.Title, "SONG_NAME", true, 200 },
				{ DisplayItemId.ArtistName, "ARTIST_NAME", true, 150 },
				{ DisplayItemId.AlbumName, "ALBUM_NAME", true, 150 },
				{ DisplayItemId.GenreName, "GENRE_NAME", true, 100 },
				{ DisplayItemId.TrackNumber, "ALBUM_TRACK", true, 50 },
				{ DisplayItemId.Year, "YEAR", true, 50 },
				{ DisplayItemId.Duration, "DURATION", true, 60 },
				{ DisplayItemId.Rating, "USER_RATING", true, 90 },
				{ DisplayItemId.Publisher, "PUBLISHER", false, 100 },
				{ DisplayItemId.Comment, "DESCRIPTION", false, 100 },
				{ DisplayItemId.Composer, "COMPOSER_NAME", false, 100 },
				{ DisplayItemId.SongWriter, "WRITER_NAME", false, 100 },
				{ DisplayItemId.Bitrate, "BIT_RATE", false, 70 },
				{ DisplayItemId.EncodeType, "ENC_TYPE", false, 70 },
				{ DisplayItemId.SamplingRate, "SAMPLE_RATE", false, 70 },
				{ DisplayItemId.RegisterdDay, "CREATED", false, 120 },
				{ DisplayItemId.CreatedDay, "FILE_DATE", false, 120 },
				{ DisplayItemId.FileName, "FILE_NAME", false, 150 },
				{ DisplayItemId.FilePath, "TARGET_FOLDER", false, 200 },
				{ DisplayItemId.FileSize, "FILE_SIZE", false, 80 },
				{ DisplayItemId.LastSyncDate, "SYNCHRONIZED", false, 120 },
			};
			List<DisplayItemInfo> items = new List<DisplayItemInfo>();
			for (int i = 0; i < defaults.GetLength(0); i++)
			{
				DisplayItemInfo item = new DisplayItemInfo();
				// Unboxing needs the exact literal types, so each row must hold a DisplayItemId, a
				// string, a bool and an int, or an InvalidCastException is thrown.
				item.itemId = (DisplayItemId)defaults[i, 0];
				item.columnName = (string)defaults[i, 1];
				item.visible = (bool)defaults[i, 2];
				item.width = (int)defaults[i, 3];
				item.position = i;
				items.Add(item);
			}
			return items;
		}

		/// <summary>
		/// 音量
		/// </summary>
		public int Volume
		{
			// No range check is made here, and the value reaches the file only when Save is
			// called.
			get { return _data.Volume; }
			set { _data.Volume = value; }
		}

		/// <summary>
		/// 前回終了時のウィンドウ位置
		/// </summary>
		public Win32API.WINDOWPLACEMENT LastWinPos
		{
			get
			{
				// Only showCmd and the normal-position rectangle are stored; every other member
				// stays as in a newly created WINDOWPLACEMENT.
				Win32API.WINDOWPLACEMENT placement = new Win32API.WINDOWPLACEMENT();
				placement.showCmd = _data.WinShowCmd;
				placement.rcNormalPosition.left = _data.WinLeft;
				placement.rcNormalPosition.top = _data.WinTop;
				placement.rcNormalPosition.right = _data.WinRight;
				placement.rcNormalPosition.bottom = _data.WinBottom;
				return placement;
			}
			set
			{
				_data.WinShowCmd = value.showCmd;
				_data.WinLeft = value.rcNormalPosition.left;
				_data.WinTop = value.rcNormalPosition.top;
				_data.WinRight = value.rcNormalPosition.right;
				_data.WinBottom = value.rcNormalPosition.bottom;
			}
		}

		/// <summary>
		/// 一覧の表示項目
		/// </summary>
		public List<DisplayItemInfo> Items
		{
			// Returns the live list, so a caller's edits change the settings in memory directly.
			get { return _data.Items; }
			set { _data.Items = value; }
		}

		/// <summary>
		/// ソートした列名
		/// </summary>
		public string SortedColumnName
		{
			get { return _data.SortedColumnName; }
			set { _data.SortedColumnName = value; }
		}

		/// <summary>
		/// ソート順
		/// </summary>
		public int SortedOrder
		{
			get { return _data.SortedOrder; }
			set { _data.SortedOrder = value; }
		}

		/// <summary>
		/// 転送先に同じ名前のトラックが存在する場合の設定（TrnasSettingSameName）
		/// </summary>
		public int SameNameSetting
		{
			get { return _data.SameNameSetting; }
			set { _data.SameNameSetting = value; }
		}

		/// <summary>
		/// 転送データに無いトラックが存在する場合の設定（TrnasSettingNotTrnas）
		/// </summary>
		public int NotTransferSetting
		{
			get { return _data.NotTransferSetting; }
			set { _data.NotTransferSetting = value; }
		}

		/// <summary>
		/// 取り込み対象のファイル形式
		/// </summary>
		public UserSettingEnableFileType LoadFileSettingInfo()
		{
			// Copying means edits by the caller do not reach _data until SaveFileSettingInfo is
			// called.
			UserSettingEnableFileType info = new UserSettingEnableFileType();
			info.EnableMP3 = _data.FileSetting.EnableMP3;
			info.EnableWMA = _data.FileSetting.EnableWMA;
			info.EnableWAV = _data.FileSetting.EnableWAV;
			info.EnabelM4A = _data.FileSetting.EnabelM4A;
			return info;
		}

		/// <summary>
		/// 取り込み対象のファイル形式を保存する
		/// </summary>
		public void SaveFileSettingInfo(UserSettingEnableFileType info)
		{
			// Keeps the caller's object itself, so later changes to it also change the settings in
			// memory.
			_data.FileSetting = info;
			Save();
		}

		/// <summary>
		/// 取り込み対象のファイル形式を SongFinder のマスクで返す
		/// </summary>
		public FileMask LoadFileSettingFileMask()
		{
			// Yields 0 when every format is off. Example: MP3 and WAV enabled give FileMask.MP3 |
			// FileMask.WAV.
			FileMask mask = 0;
			if (_data.FileSetting.EnableMP3) mask |= FileMask.MP3;
			if (_data.FileSetting.EnableWMA) mask |= FileMask.WMA;
			if (_data.FileSetting.EnableWAV) mask |= FileMask.WAV;
			if (_data.FileSetting.EnabelM4A) mask |= FileMask.M4A;
			return mask;
		}

		/// <summary>
		/// バックグラウンド解析の設定（0:しない）
		/// </summary>
		public int LoadBackgroundAnalysisSetting()
		{
			return _data.BackgroundAnalysisSetting;
		}

		/// <summary>
		/// バックグラウンド解析の設定を保存する
		/// </summary>
		public void SaveBackgroundAnalysisSetting(int value)
		{
			_data.BackgroundAnalysisSetting = value;
			Save();
		}

		/// <summary>
		/// 楽曲情報検索の設定
		/// </summary>
		public LookupSongSettingInfo LoadLookupSongSettingInfo()
		{
			// A fresh copy, as with the file settings, so the caller cannot change _data through
			// it.
			LookupSongSettingInfo info = new LookupSongSettingInfo();
			info.MaskFlag = _data.LookupSongSetting.MaskFlag;
			info.Language = _data.LookupSongSetting.Language;
			return info;
		}

		/// <summary>
		/// 楽曲情報検索の設定を保存する
		/// </summary>
		public void SaveLookupSongSettingInfo(LookupSongSettingInfo info)
		{
			// Stores the passed object by reference before writing the file.
			_data.LookupSongSetting = info;
			Save();
		}
	}
}
