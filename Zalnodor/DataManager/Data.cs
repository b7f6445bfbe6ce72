using System;
using Zalnodor.Utility;
using Zalnodor.Music.File;
using Zalnodor.Music.Database;

namespace Zalnodor.DataManager
{
	/// <summary>
	/// 曲情報表示項目に一意のIDを与えます。
	/// </summary>
	public enum DisplayItemId
	{
		/// <summary>
		/// 曲Id
		/// </summary>
		SongId,

		/// <summary>
		/// Playlist番号
		/// </summary>
		PlaylistNumber,

		/// <summary>
		/// タイトル
		/// </summary>
		Title,

		/// <summary>
		/// アーティスト名
		/// </summary>
		ArtistName,

		/// <summary>
		/// アルバム名
		/// </summary>
		AlbumName,

		/// <summary>
		/// ジャンル名
		/// </summary>
		GenreName,

		/// <summary>
		/// トラック番号
		/// </summary>
		TrackNumber,

		/// <summary>
		/// 年
		/// </summary>
		Year,

		/// <summary>
		/// 発行者
		/// </summary>
		Publisher,

		/// <summary>
		/// コメント
		/// </summary>
		Comment,

		/// <summary>
		/// 再生時間
		/// </summary>
		Duration,

		/// <summary>
		/// 作曲者
		/// </summary>
		Composer,

		/// <summary>
		/// 作詞家
		/// </summary>
		SongWriter,

		/// <summary>
		/// ビットレート
		/// </summary>
		Bitrate,

		/// <summary>
		/// エンコード形式
		/// </summary>
		EncodeType,

		/// <summary>
		/// 評価
		/// </summary>
		Rating,
		
		/// <summary>
		/// サンプリング周波数
		/// </summary>
		SamplingRate,

		/// <summary>
		/// 登録日
		/// </summary>
		RegisterdDay,

		/// <summary>
		/// 楽曲ファイル作成日
		/// </summary>
		CreatedDay,
		
		/// <summary>
		/// ファイル名
		/// </summary>
		FileName,

		/// <summary>
		/// ファイルパス
		/// </summary>
		FilePath,

		/// <summary>
		/// ファイルサイズ
		/// </summary>
		FileSize,

		/// <summary>
		/// 解析ステータス
		/// </summary>
		AnalyzeStatus,

		/// <summary>
		/// ジャケット
		/// </summary>
		AlbumArt,
		/// <summary>
		/// 最終転送日時
		/// </summary>
		LastSyncDate,
		/// <summary>
		/// 検索ステータス
		/// </summary>
		TrackLooupStatus
	};

	/// <summary>
	///   連動機能のディスプレイ項目表示用フラグ(Flags属性により、bitの組み合わせが可能です)
	/// </summary>
	/// <remarks>
	///   OnSpot Writes関数で利用
	/// </remarks>
	[Flags]
	public enum DisiplayItemFlags : byte
	{
		/// <summary>
		///   見える(bit 0 set)
		/// </summary>
		Visible = (1 << 0),

		/// <summary>
		/// Bits 1 through 7 carry no meaning here; with Visible they fill the byte, so no further
		/// flag can be added without widening the underlying type.
		/// </summary>
		ReservedBit1 = (1 << 1),

		/// <summary>
		/// Reserved, unused by the values shown; test Visible with a mask so a set reserved bit
		/// does not change the result.
		/// </summary>
		ReservedBit2 = (1 << 2),

		ReservedBit3 = (1 << 3),

		ReservedBit4 = (1 << 4),

		ReservedBit5 = (1 << 5),

		ReservedBit6 = (1 << 6),

		/// <summary>
		/// Highest bit of the byte, value 128; all eight flags together make 255.
		/// </summary>
		ReservedBit7 = (1 << 7)
	};

	/// <summary>
	///   転送先に同じ名前のトラックが存在する場合の設定
	/// </summary>
	/// <remarks>
	///   転送ステータスダイアログの表示内容に影響します。
	/// </remarks>
	public enum TrnasSettingSameName
	{
		/// <summary>
		///   常に上書き
		/// </summary>
		AlwaysOverwrite = 0,

		/// <summary>
		///   日付の新しいほう
		/// </summary>
		LatestOverwrite = 1,

		/// <summary>
		///   上書きしない
		/// </summary>
		NotOverwrite = 2,

		/// <summary>
		///   停止してダイアログ表示
		/// </summary>
		StopAndDialog = 3
	}

	/// <summary>
	///   オンスポット転送時に転送データに無いトラックが存在する場合の挙動の設定
	/// </summary>
	/// <remarks>
	///   転送ステータスダイアログの表示内容に影響します。
	/// </remarks>
	public enum TrnasSettingNotTrnas
	{
		/// <summary>
		///   停止してダイアログ表示
		/// </summary>
		StopAndDialog = 0,

		/// <summary>
		///   処理を継続
		/// </summary>
		Continue = 1,
	}
}
