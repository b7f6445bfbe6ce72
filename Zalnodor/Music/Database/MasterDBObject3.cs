/*
 * Declares state for a partial database-access class: a connection and transaction, a Thread
 * field, the current target ID with a selected flag, four target events, five DataView fields, a
 * public RecoverSync flag and a static row-comparison delegate.
 */
using System;
using System.Data;
using System.Drawing.Imaging;
using Zalnodor.Music.Types;
using Zalnodor.Music.File;
using Zalnodor.Utility;
using System.Threading;

namespace Zalnodor.Music.Database
{
	/// <summary>
	/// DBアクセスのためのオブジェクトクラス
	/// </summary>
	public partial class MasterDBObject3 : IMasterDatabase2, IUSBDatabase2, IMasterDatabaseBase, IDisposable
	{
		private const string _CurrentSchemaVersion = "3.0" ;
		/// <summary>
		/// Public and initialized to true, so every new instance starts with it set until a caller
		/// clears it.
		/// </summary>
		public bool RecoverSync = true ;	// update start type

		#region フィールド

		protected  System.Data.Common.DbConnection    _conn;

		protected  System.Data.Common.DbTransaction   _trans ;

		// Ｔｈｒｅａｄオブジェクト ＤＢにアクセスしているスレッドを表現するオブジェクト
		private Thread       __tOpenedThread;

		// 選択中のターゲットＩＤ
		protected uint       _currentTergetID ;

		protected bool       _bTargetSelected;

		// ターゲットが選択された
		public event EventHandler TargetSelected ;

		// ターゲットが選択解除された
		public event EventHandler TargetUnselected ;

        // ターゲットが追加された
        public event EventHandler TargetInserted;

        // ターゲット内容が更新された
        public event EventHandler TargetUpdated;

		#endregion

		#region ＤａｔａＶｉｅｗ

		protected  System.Data.DataView      _view_T_SONG_MASTER ;

		protected  System.Data.DataView      _view_T_SONG_TARGET ;

		protected  System.Data.DataView      _view_T_SONGATT ;

		protected  System.Data.DataView      _view_T_PLAYLISTATT ;

		protected  System.Data.DataView      _view_T_INFO ;

		#endregion

		#region ＲｏｗＣｏｍｐａｒｅＤｅｌｅｇａｔｅ
		/// <summary>
		/// A static field initializer can only bind a static method, so one delegate wrapping
		/// compareSongRow is created per type and shared by all instances.
		/// </summary>
		private static RowCompDelegate _rowCompare = new RowCompDelegate(compareSongRow);
		#endregion
	}
}
