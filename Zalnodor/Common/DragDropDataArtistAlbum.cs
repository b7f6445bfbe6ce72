using System;

namespace Zalnodor.Common
{
	/// <summary>
	/// ドラッグ＆ドロップ情報格納データ構造（アーティストアルバム共通）
	/// </summary>
	[Serializable]
	public class DragDropDataArtistAlbum
	{
		/// <summary>
		/// ドロップ先（TV）ID
		/// </summary>
		public uint		TaregetID;
		/// <summary>
		/// ドロップ先（プレイリスト）名称
		/// </summary>
		public string	PlaylistName	= string.Empty;
		/// <summary>
		/// ドラッグ＆ドロップ元アーティスト名
		/// </summary>
		public string[]	ArtistName;	// TV用
		/// <summary>
		/// ドラッグ＆ドロップ元アルバム名
		/// </summary>
		public string[]	AlbumName;	// (LV or TV)用
		
		// コンストラクタ
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="targetID">ドロップ先（TV）ID</param>
		/// <param name="playlistName">ドロップ先（プレイリスト）名称</param>
		public DragDropDataArtistAlbum( uint targetID, string playlistName )
		{
			// ArtistName and AlbumName are not set here, so they stay null until the caller fills
			// them.
			this.TaregetID		= targetID;
			// A null argument overwrites the string.Empty default, so PlaylistName can be null.
			this.PlaylistName	= playlistName;
		}
	}
}
