/*
 * Runs a modal progress dialog that imports music files into the master database on a background
 * worker, then closes itself when the work ends. Loading the form starts the worker with the
 * chosen paths. The worker walks the enumerated files, skips unchanged or declined ones, reads
 * tags, can analyze audio, and writes songs in transactions of up to 100 files. It reports
 * progress, which handlers on the form's thread turn into label, bar and title updates. Questions
 * for the user are shown on the form's thread while the worker blocks on an auto-reset event, and
 * the form stays open until the worker completes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.IO;

using Zalnodor.Properties;

using Zalnodor.Controls;
using Zalnodor.Music.Database;
using Zalnodor.Music.Types;
using Zalnodor.Music.File;
using Zalnodor.Music.COM;
using Zalnodor.Utility;


namespace Zalnodor
{
	public class MusicFileImportForm : IxdavoForm
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label filePathLabel;
		private System.Windows.Forms.ProgressBar fileImportProgressBar;
		private System.Windows.Forms.Label fileNumberLabel;
		private System.Windows.Forms.Button cancelButton;
		private System.ComponentModel.BackgroundWorker fileAccessBackgroundWorker;

		// 非同期処理クラス
		private STABackgroundWorker _staBackgroundWorker = new STABackgroundWorker();

		// 同期処理
		private IMasterDatabase2 _dbMaster;			// マスターデータベース
		private string _fileCheckingTitleString;	// ファイルチェック中タイトル文字列
		private string _fileCheckingString;			// ファイルチェック中文字列
		private string _processingTitleString;		// 処理中タイトル文字列
		private string _completedFileNumberString;	// 取り込み済みファイル数文字列
		private string[] _filePaths;				// 取り込み対象のファイルのパス
		private int _importedFileCount;				// 取り込み済みファイル数
		private bool _IsAnalyzeImpressionData;		// 印象データを解析するフラグ
		private bool _IsLibraryUpdate;				// ライブラリ更新フラグ
		private bool _IsDragDrop;					// ドラッグアンドドロップフラグ
		private bool _IsUserCloseRequest;			// ユーザー操作で終了
		private string _playlistName;				// プレイリスト名
		private int _importedFileWithoutAnalysisCount; // 解析無しで取り込んだ件数

		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Builds the controls from the form's resources. The Cancel button is also the form's
		/// CancelButton, so Esc triggers it, and ControlBox is off, so the title bar has no close
		/// box.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( MusicFileImportForm ) );
			this.filePathLabel = new System.Windows.Forms.Label();
			this.fileImportProgressBar = new System.Windows.Forms.ProgressBar();
			this.fileNumberLabel = new System.Windows.Forms.Label();
			this.cancelButton = new System.Windows.Forms.Button();
			this.fileAccessBackgroundWorker = new System.ComponentModel.BackgroundWorker();
			this.SuspendLayout();
			// 
			// filePathLabel
			// 
			resources.ApplyResources( this.filePathLabel, "filePathLabel" );
			this.filePathLabel.BackColor = System.Drawing.Color.Transparent;
			this.filePathLabel.MaximumSize = new System.Drawing.Size( 400, 0 );
			this.filePathLabel.Name = "filePathLabel";
			// 
			// fileImportProgressBar
			// 
			resources.ApplyResources( this.fileImportProgressBar, "fileImportProgressBar" );
			this.fileImportProgressBar.MarqueeAnimationSpeed = 50;
			this.fileImportProgressBar.Name = "fileImportProgressBar";
			this.fileImportProgressBar.Step = 1;
			// 
			// fileNumberLabel
			// 
			resources.ApplyResources( this.fileNumberLabel, "fileNumberLabel" );
			this.fileNumberLabel.BackColor = System.Drawing.Color.Transparent;
			this.fileNumberLabel.Name = "fileNumberLabel";
			// 
			// cancelButton
			// 
			resources.ApplyResources( this.cancelButton, "cancelButton" );
			this.cancelButton.BackColor = System.Drawing.Color.Transparent;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.UseVisualStyleBackColor = false;
			this.cancelButton.Click += new System.EventHandler( this.cancelButton_Click );
			// 
			// fileAccessBackgroundWorker
			// 
			this.fileAccessBackgroundWorker.WorkerReportsProgress = true;
			this.fileAccessBackgroundWorker.WorkerSupportsCancellation = true;
			// 
			// MusicFileImportForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.CancelButton = this.cancelButton;
			resources.ApplyResources( this, "$this" );
			this.ControlBox = false;
			this.Controls.Add( this.fileNumberLabel );
			this.Controls.Add( this.cancelButton );
			this.Controls.Add( this.fileImportProgressBar );
			this.Controls.Add( this.filePathLabel );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MusicFileImportForm";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler( this.MusicFileImportForm_Load );
			this.ResumeLayout( false );
			this.PerformLayout();
		}

		#region 再インポートの確認
		private delegate void ConfirmOverwriteAlreadyRegisteredDelegate( string overwriteFile );
		private event ConfirmOverwriteAlreadyRegisteredDelegate OnConfirmOverwriteShowDialog;
		/// <summary>
		/// Runs on the form's thread. It stores the dialog result in _overWriteState before setting
		/// the event, so the waiting caller reads the value for this dialog.
		/// </summary>
		private void ConfirmOverwriteAlreadyRegisteredShowDialog( string overwriteFile )
		{
			using ( ConfirmImportFileOverwriteForm confirmFileOverwrite = new ConfirmImportFileOverwriteForm() )
			{
				confirmFileOverwrite.Description = Resources.String_AlreadyImpotedOverwiteSongInfo;
				confirmFileOverwrite.FilePath = overwriteFile;
				_overWriteState = confirmFileOverwrite.ShowDialog();
			}
			_syncConfirmOverwriteWaitHandle.Set();
		}
		/// <summary>
		/// Called from DoWork. It returns true only for OK or Yes, and false for any other result
		/// or when no handler is attached.
		/// </summary>
		private bool ConfirmOverwriteAlreadyRegistered( string overwriteFile )
		{
			bool result = false;

			if ( this.OnConfirmOverwriteShowDialog != null )
			{
				ISynchronizeInvoke syncObj = this.OnConfirmOverwriteShowDialog.Target as ISynchronizeInvoke;
				if ( syncObj != null && syncObj.InvokeRequired )
				{
					// Invoke is synchronous, so the dialog has closed and the event is set before
					// this returns. WaitOne then consumes that signal at once.
					syncObj.Invoke( this.OnConfirmOverwriteShowDialog, new object[] { overwriteFile } );
				}
				else
				{
					this.OnConfirmOverwriteShowDialog( overwriteFile );
				}

				// The handle is AutoReset, so each Set releases exactly one WaitOne. This also
				// covers the direct call on the form's own thread, where Set happens before the
				// wait.
				_syncConfirmOverwriteWaitHandle.WaitOne();

				switch ( _overWriteState )
				{
				case DialogResult.OK:
				case DialogResult.Yes:
					result = true;
					break;

				case DialogResult.No:
				case DialogResult.Cancel:
					result = false;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Persists across files and is read directly by DoWork. Once OK is chosen, later changed
		/// files are updated without asking, and once Cancel is chosen they are skipped without
		/// asking. Yes or No only settle the current file.
		/// </summary>
		private DialogResult _overWriteState;
		#endregion

		#region 著作権で保護された音楽ファイルの取り込みに関する確認
		private delegate void ConfirmDRMErrorDelegate( string overwriteFile );
		private event ConfirmDRMErrorDelegate OnConfirmDRMErrorShowDialog;
		/// <summary>
		/// Shows the warning and signals the worker's wait handle once the message box is
		/// dismissed.
		/// </summary>
		private void ConfirmDRMErrorShowDialog( string overwriteFile )
		{
			string message = Resources.String_FileImport_NotImportMusicFileWithDRM + "\r\n\r\n" + overwriteFile;
			MessageBox.Show( this, message, ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning );
			_syncConfirmDRMErrorWaitHandle.Set();
		}

		private void ConfirmMusicFileWithDRM( string overwriteFile )
		{
			if ( this.OnConfirmDRMErrorShowDialog != null )
			{
				ISynchronizeInvoke syncObj = this.OnConfirmDRMErrorShowDialog.Target as ISynchronizeInvoke;
				if ( syncObj != null && syncObj.InvokeRequired )
				{
					// BeginInvoke returns immediately, so the WaitOne below is what keeps the
					// worker paused until the message box is closed.
					syncObj.BeginInvoke( this.OnConfirmDRMErrorShowDialog, new object[] { overwriteFile } );
				}
				else
				{
					this.OnConfirmDRMErrorShowDialog( overwriteFile );
				}

				_syncConfirmDRMErrorWaitHandle.WaitOne();
			}
		}

		/// <summary>
		/// Both handles start unsignaled and reset after releasing one waiter, which pairs each
		/// dialog with one wait.
		/// </summary>
		private EventWaitHandle _syncConfirmOverwriteWaitHandle = new EventWaitHandle( false, EventResetMode.AutoReset );
		private EventWaitHandle _syncConfirmDRMErrorWaitHandle = new EventWaitHandle( false, EventResetMode.AutoReset );
		#endregion

		/// <summary>
		/// Payload passed through ReportProgress as UserState. IsAnalyze selects whether the
		/// handler updates the window title or the labels and bar.
		/// </summary>
		internal struct ProgressNotifyData
		{
			internal string FilePath;
			internal bool IsAnalyze;
			internal int percentage;
			internal int importtedFiles;
		}

		/// <summary>
		/// The display strings come from the caller. The worker's three events are bound to this
		/// form's handlers, and the two confirmation events are bound to the dialog methods so the
		/// worker can marshal them to this form's thread.
		/// </summary>
		public MusicFileImportForm( IMasterDatabase2 dbMaster, bool dragDrop, string playlistName, bool libraryUpdate, string fileCheckTitle, string fileCheking, string processingTitle, string completeFile )
		{
			InitializeComponent();

			this._dbMaster = dbMaster;
			this._fileCheckingTitleString = fileCheckTitle;
			this._fileCheckingString = fileCheking;
			this._processingTitleString = processingTitle;
			this._completedFileNumberString = completeFile;
			this._IsLibraryUpdate = libraryUpdate;
			this._IsDragDrop = dragDrop;
			this._playlistName = playlistName;

			_staBackgroundWorker.DoWork += new DoWorkEventHandler( fileAccessBackgroundWorker_DoWork );
			_staBackgroundWorker.ProgressChanged += new ProgressChangedEventHandler( fileAccessBackgroundWorker_ProgressChanged );
			_staBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler( fileAccessBackgroundWorker_RunWorkerCompleted );

			this.OnConfirmOverwriteShowDialog = ConfirmOverwriteAlreadyRegisteredShowDialog;
			this.OnConfirmDRMErrorShowDialog = ConfirmDRMErrorShowDialog;
		}

		public string[] FilePaths
		{
			get
			{
				return this._filePaths;
			}
			set
			{
				this._filePaths = value;
				// Assigning new paths resets the imported count so ImportedFileNumber refers only
				// to this list.
				this._importedFileCount = 0;
			}
		}

		public string FilePath
		{
			get
			{
				// Returns the first path; the array must be set and non-empty.
				return this._filePaths[0];
			}
			set
			{
				this._filePaths = new string[] { value };
				this._importedFileCount = 0;
			}
		}

		public int ImportedFileNumber
		{
			get { return this._importedFileCount; }
		}

		public int ImportedFileNumberWithoutAnalysis
		{
			get { return this._importedFileWithoutAnalysisCount; }
		}

		// ローカル・ファイル・イベント メソッド
		private void MusicFileImportForm_Load( object sender, EventArgs e )
		{
			// The analysis flag is reset to false on every load, so only a later assignment would
			// enable the analysis branch in DoWork.
			this._IsAnalyzeImpressionData = false;
			this._importedFileCount = 0;

			this.filePathLabel.Text = null;
			this.fileNumberLabel.Text = null;
			this.fileImportProgressBar.Minimum = 0;
			this.fileImportProgressBar.Maximum = 0;
			this.fileImportProgressBar.Value = 0;
			this.fileImportProgressBar.Style = ProgressBarStyle.Marquee;
			this.filePathLabel.Text = _fileCheckingString;

			// The worker receives the path array as its argument, so FilePaths must be set before
			// the form is shown.
			this._staBackgroundWorker.RunWorkerAsync( _filePaths );
		}

		private void cancelButton_Click( object sender, EventArgs e )
		{
			// Only requests cancellation. DoWork checks CancellationPending between files and
			// during analysis, and the form closes when the worker reports completion.
			this._staBackgroundWorker.CancelAsync();
		}

		// オーバーライド メソッド
		protected override void OnFormClosing( FormClosingEventArgs e )
		{
			// Holds the form open, including the close triggered by the Cancel button's
			// DialogResult, until RunWorkerCompleted marks the close as allowed.
			if ( this._IsUserCloseRequest.Equals( false ) )
			{
				e.Cancel = true;
			}
			base.OnFormClosing( e );
		}

		protected override void OnFormClosed( FormClosedEventArgs e )
		{
			// Puts back the SongFinder file mask saved by SetImportFileMask whenever the dialog
			// closes.
			this.RollbackImportFileMask();
			base.OnFormClosed( e );
		}

		// ローカル・メソッド
		private void AsyncProgressReport( bool IsAnalyze, string filePath, int percentage, int importtedFiles )
		{
			ProgressNotifyData notifyData = new ProgressNotifyData();
			notifyData.IsAnalyze = IsAnalyze;
			notifyData.FilePath = filePath;
			notifyData.percentage = percentage;
			notifyData.importtedFiles = importtedFiles;
			// The percentage goes both into the event argument and into the payload. The handler
			// reads the event's value for analysis and the payload's value for the import display.
			this._staBackgroundWorker.ReportProgress( percentage, notifyData );
		}

		/// <summary>
		/// Imports files one by one on the worker. Each stage that can run out of memory is retried
		/// once after a garbage collection; a second failure is rethrown and ends the worker with
		/// an error. Other exceptions for a file are logged and the loop moves on to the next file.
		/// </summary>
		private void fileAccessBackgroundWorker_DoWork( object sender, DoWorkEventArgs e )
		{
			string[] filePaths = e.Argument as string[];
			bool confirmMusicFileWithDRM = false;
			int bach = 0;

			this._importedFileCount = 0;
			int _allFileCount = 0;
			// Counts the files asynchronously. _allFileCount stays 0 until the callback sets it,
			// so early files report progress -1 and the bar stays in marquee mode.
			SongFinder.GetFind2CountDelegate _find2Count = new SongFinder.GetFind2CountDelegate( SongFinder.GetFind2Count );
			_find2Count.BeginInvoke( filePaths,
				delegate( IAsyncResult ar ){ _allFileCount = _find2Count.EndInvoke( ar ); }, null );

			SongAnalyze _analyze = new SongAnalyze();
			SongAnalyze.AnalyzedData _analyzedData = new SongAnalyze.AnalyzedData();

			// The first report, with -1 and no path, makes the progress display switch to a 0..100
			// block bar.
			this.AsyncProgressReport( false, null, -1, this._importedFileCount );

			// Maps known file paths to their stored times. A file found here is treated as already
			// registered.
			var modifyTicks = this._dbMaster.GetFileDateTimeDictionary( null );

			IDbTransaction trans = null;

			// SQLサイズ対策でビューへのトランザクションを起動
			this._dbMaster.FilteredView.BeginInit();

			// Starts at -1 because it is incremented before use, so the first file has index 0.
			int bachIndex = -1;
			string beforeDir = "";

			// Caches the directory last searched for a cover image, together with the image found
			// there or null.
			KeyValuePair<string, IPictureContents> folderePictureCache = new KeyValuePair<string, IPictureContents>( string.Empty, null );
			List<string> importedSongIds = new List<string>();

			try
			{
				IEnumerable<string> fileses = SongFinder.enumFiles( filePaths );
				foreach ( string file in fileses )
				{
					int progress = -1;
					try
					{
						ISongFile songFile = null;
						ISongInfo songInfo = null;
						bool isAnalyzeSuccess = false;
						string song_ID_String = string.Empty;
						bool isModified = false;

						System.Threading.Thread.Sleep( 1 );

						// For example, with 250 files counted, index 125 gives 125*100/250 = 50.
						// The clamp to 100 covers enumerating more files than were counted.
						bachIndex++;
						if ( 0 < _allFileCount )
						{
							progress = bachIndex * 100 / _allFileCount;
							if ( 100 < progress )
							{
								progress = 100;
							}
						}

						// キャンセルか？
						if ( this._staBackgroundWorker.CancellationPending )
						{
							break;
						}

						// GetFile
						{
							int IsOutOfMemoryRecover = 0;
							while ( true )
							{
								try
								{
									string dirString = Path.GetDirectoryName( file );
									// Directories are compared in upper case, so one report is
									// sent each time the directory changes, ignoring letter case.
									if ( dirString.ToUpper() != beforeDir )
									{
										// 取り込み先フォルダの通知
										beforeDir = dirString.ToUpper();
										this.AsyncProgressReport( false, dirString, progress, this._importedFileCount );
                                    }

									// ファイル読込
									songFile = SongFinder.GetSongFile( file );

									// 作成日時の比較(DB上の作成日と同じか)
									if ( songFile != null && modifyTicks.ContainsKey( songFile.filePath ) )
									{
										FileInfo info = new FileInfo( songFile.filePath );
										DateTime modifyToTicks = modifyTicks[songFile.filePath];
										DateTime toticks = info.LastWriteTimeUtc;
										// Drops the sub-second part before comparing. For example,
										// 12,345,678 ticks minus 12,345,678 % 10,000,000 gives
										// 10,000,000, a whole second.
										toticks = toticks.AddTicks( -( toticks.Ticks % TimeSpan.TicksPerSecond ) );
										// An equal time means the file is unchanged since
										// registration, so it is skipped.
										if ( modifyToTicks.Equals( toticks ) )
										{
											songFile = null;
										}
										else
										{
											// A library update overwrites changed files without
											// asking. Otherwise the remembered answer decides, and
											// the user is asked only while no OK or Cancel has
											// been given.
											if ( !this._IsLibraryUpdate && this._overWriteState != DialogResult.OK )
											{
												if ( this._overWriteState == DialogResult.Cancel )
												{
													songFile = null;
												}
												else
												{
													if ( !this.ConfirmOverwriteAlreadyRegistered( file ) )
													{
														songFile = null;
                                                    }
												}
											}
                                        }

										// 更新
										if ( songFile != null )
										{
											isModified = true;
										}
									}
									break;
								}
								catch ( System.OutOfMemoryException )
								{
									if ( 0 < IsOutOfMemoryRecover )
									{
										throw;
									}
									ExceptionLog.Write( "Recover OutOfMemory@FileImport.GetFile" );
                                    System.GC.Collect();
									IsOutOfMemoryRecover++;
								}
							}
						}

						// ファイルがなかったら
						if ( songFile == null )
						{
							// Skipped files do not count toward the transaction batch or the
							// imported count.
							continue;
						}

						// ファイル取込開始の通知
						this.AsyncProgressReport( false, file, progress, this._importedFileCount );

						// 必要であれば、 music_tag からの情報を songInfo に登録する
						{
							int IsOutOfMemoryRecover = 0;
							while ( true )
							{
								try
								{
									// タグ情報読込
									songInfo = songFile.readSongInfo();
									break;
								}
								catch ( System.OutOfMemoryException )
								{
									if ( 0 < IsOutOfMemoryRecover )
									{
										throw;
									}
									ExceptionLog.Write( "Recover OutOfMemory@FileImport.ReadSongInfo" );
									System.GC.Collect();
									IsOutOfMemoryRecover++;
								}
							}
							// Files whose tags cannot be read produce no song and are skipped.
							if ( songInfo == null )
							{
								continue;
							}

							// 著作権保護されている場合
							if ( songInfo.IS_PROTECTED.Equals( true ) )
							{
								// Only the first copy-protected file raises the warning; every
								// protected file is skipped.
								if ( confirmMusicFileWithDRM.Equals( false ) )
								{
									// 確認
									ConfirmMusicFileWithDRM( file );

									confirmMusicFileWithDRM = true;
								}
								continue;
							}

							try
							{
								// When the tag carries no picture, the first existing image among
								// the listed names in the file's directory is used.
								if ( songInfo.PICT_ID == null )
								{
									// タグがなければフォルダ画像を登録
									string dirName = Path.GetDirectoryName( file );
									if ( folderePictureCache.Key != dirName )
									{
										// The directory is cached with a null image before the
										// search, so later files in a folder without images do not
										// search again.
										folderePictureCache = new KeyValuePair<string, IPictureContents>( dirName, null );
										string[] pictureFileExts = new string[] { "Folder.bmp", "Folder.jpeg", "Folder.jpg", "Folder.png", "AlbumArtSmall.bmp", "AlbumArtSmall.jpeg", "AlbumArtSmall.jpg", "AlbumArtSmall.png" };
										foreach ( string pictureFileSearch in pictureFileExts )
										{
											string pictureName = Path.Combine( dirName, pictureFileSearch );
											if ( System.IO.File.Exists( pictureName ) )
											{
												IPictureContents imageConverter = PictureContents.FromFile( pictureName );
												folderePictureCache = new KeyValuePair<string, IPictureContents>( dirName, imageConverter );
												break;
											}
										}
                                    }
									// Images that fail to load leave the picture unset, because
									// exceptions in this block are swallowed.
									if ( folderePictureCache.Key == dirName && folderePictureCache.Value != null )
									{
										songInfo.PICT_ID = folderePictureCache.Value;
									}
								}
							}
							catch ( Exception )
							{
							}
						}

						// 音楽データの解析と属性保存
						if ( !isModified && this._IsAnalyzeImpressionData )
						{
							int IsOutOfMemoryRecover = 0;
							while ( true )
							{
								try
								{
									// The callback lets the analyzer report progress and stop
									// early. Returning false on cancellation ends the analysis,
									// and the check below then leaves the file loop.
									isAnalyzeSuccess = _analyze.AnalyzeOnePath( false, file, unchecked( (uint)songInfo.FILE_SIZE ), unchecked( (uint)( songInfo.DURATION * 1000 ) ), unchecked( (uint)songInfo.SAMPLE_RATE ), unchecked( (uint)songInfo.SAMPLE_CH ), songInfo.GENRE_NAME,
										ref _analyzedData,
										delegate( int now, int max )
										{
											if ( this._staBackgroundWorker.CancellationPending )
											{
												return false;
											}
											this.AsyncProgressReport( true, null, now, this._importedFileCount );
											return true;
										} );
									break;
								}
								catch ( System.OutOfMemoryException )
								{
									if ( 0 < IsOutOfMemoryRecover )
									{
										throw;
									}
									ExceptionLog.Write( "Recover OutOfMemory@FileImport.Analyze" );
									System.GC.Collect();
									IsOutOfMemoryRecover++;
								}
								catch ( Exception )
								{
									// Any other analysis failure just marks this file as not
									// analyzed, and the import continues.
									isAnalyzeSuccess = false;
									break;
								}
							}

							// キャンセルか？
							if ( this._staBackgroundWorker.CancellationPending )
							{
								break;
							}
						}

						// トランザクションを開始
						if ( bach % 100 == 0 )
						{
							// Writes are grouped: the first file opens a transaction, and every
							// 100th written file after it commits and opens a new one. Files 1 to
							// 100 share the first transaction, and file 101 starts the second.
							if ( trans != null )
							{
								trans.Commit();
								trans.Dispose();
								bach = 1;
							}
							trans = this._dbMaster.BeginTrans();

							// From the second transaction on, memory is collected after each
							// commit.
							if ( this._importedFileCount > 0 )
							{
								// 大量のサムネイル取り込みの場合Commitまでにメモリ不足になる恐れがあるためGCをかける
								System.GC.Collect();
								System.GC.WaitForPendingFinalizers();
								System.GC.Collect();
							}

							bach = 0;
						}
						bach++;

						// 楽曲情報を登録
						{
							int IsOutOfMemoryRecover = 0;
							while ( true )
							{
								try
								{
									if ( isModified )
									{
										// 更新
										var Ignore_AcpDate_UpdateSongsMask = unchecked( (UpdateSongsMask)( -3L ) );
										// The mask is built by clearing bits from an almost-full
										// value. The extra bit is cleared only when no picture was
										// found.
										Ignore_AcpDate_UpdateSongsMask &= unchecked( (UpdateSongsMask)( ~0x20000000L ) );
										if ( songInfo.PICT_ID == null )
										{
											Ignore_AcpDate_UpdateSongsMask &= unchecked( (UpdateSongsMask)( ~0x40000000L ) );
										}
										MasterDBObject3 _dbMasterObj = (MasterDBObject3)_dbMaster;
										_dbMasterObj.updateSongsCore( new string[] { songInfo.SONG_ID }, Ignore_AcpDate_UpdateSongsMask, songInfo, false );
									}
									else
									{
										// 楽曲情報追加
										song_ID_String = this._dbMaster.AddSong_NoEvent( 0, songInfo,
												delegate( ISongInfo oldSong, ISongInfo newSong )
												{
													return true;
												} );
									}

									// The attribute write and the count of files imported without
									// analysis apply only to new songs. Updated songs leave
									// song_ID_String empty, which also skips the block below.
									if ( !isModified )
									{
										// 書き込み済みの属性
										this._dbMaster.SetSongAtt( song_ID_String, 1004, 1, new int[] { 0, 0, 0, 0, 0 }, new string[] { "", "", "", "", "" } );
										if ( !isAnalyzeSuccess )
										{
											_importedFileWithoutAnalysisCount++;
										}
									}
									break;
								}
								catch ( System.OutOfMemoryException )
								{
									if ( 0 < IsOutOfMemoryRecover )
									{
										throw;
									}
									ExceptionLog.Write( "Recover OutOfMemory@FileImport.WriteSong" );
									System.GC.Collect();
									IsOutOfMemoryRecover++;
								}
							}
						}

						// 解析情報を登録
						if ( song_ID_String != string.Empty )
						{
							int IsOutOfMemoryRecover = 0;
							while ( true )
							{
								try
								{
									// Analysis results are stored when analysis succeeded. When
									// analysis is off, a zeroed attribute is stored instead, and a
									// failed analysis writes nothing here.
									if ( isAnalyzeSuccess )
									{
										// 楽曲の解析結果を書き込み
										this._dbMaster.SetSongAtt( song_ID_String, 1001, 0, new int[]{ _analyzedData.CategoryID, 0, _analyzedData.ZapPos, 2, 0 }, null );
										this._dbMaster.SetSongAtt( song_ID_String, 1003, 1, new int[]{ _analyzedData.Nrm_Peak, _analyzedData.Nrm_Avg }, null );
										this.AsyncProgressReport( true, null, 100, this._importedFileCount );
									}
									else if ( !this._IsAnalyzeImpressionData )
									{
										// Songリリース
										this._dbMaster.SetSongAtt( song_ID_String, 1001, 0, new int[] { 0, 0, 0, 0 }, null );
									}
									break;
								}
								catch ( System.OutOfMemoryException )
								{
									if ( 0 < IsOutOfMemoryRecover )
									{
										throw;
									}
									ExceptionLog.Write( "Recover OutOfMemory@FileImport.WriteAttributes" );
									System.GC.Collect();
									IsOutOfMemoryRecover++;
								}
							}
						}

						// インポートファイルカウント
						this._importedFileCount++;
						// Updated songs keep their existing ID and new songs use the ID returned
						// by AddSong_NoEvent; either way the ID goes into the playlist list.
						importedSongIds.Add( isModified ? songInfo.SONG_ID : song_ID_String );

						// 使用したリソース開放
						songFile = null;
						( (IDisposable)songInfo ).Dispose(); songInfo = null;
					}
					catch ( MusicDatabaseException ex )
					{
						ExceptionLog.Write( ex, "dberror file=" + file + " " + ex.Message );
					}
					catch ( MusicFileException ex )
					{
						ExceptionLog.Write( ex, "fileerror file=" + file + " " + ex.Message );
					}
					catch ( System.OutOfMemoryException )
					{
						// Out-of-memory is not treated as a per-file error; it ends the whole
						// import.
						throw;
					}
					catch ( System.Exception ex )
					{
						ExceptionLog.Write( ex, "fileerror file=" + file + " " + ex.Message );
					}

					// ファイル処理完了
					this.AsyncProgressReport( false, file,
						progress, this._importedFileCount );
				}
			}
			catch ( System.OutOfMemoryException )
			{
				throw;
			}
			catch ( System.Exception err )
			{
				// Logs and rethrows, so the worker completes with this error and
				// RunWorkerCompleted rethrows it on the form's thread.
				ExceptionLog.Write( err, "MusicFileImpoertForm.cs" );
				throw;
			}
			finally
			{
				// The open batch is committed on every exit, including cancellation and errors,
				// and the view's EndInit always matches the BeginInit.
				if ( trans != null )
				{
					{
						trans.Commit();
						trans.Dispose();
					}
				}

				// 大量のサムネイル取り込みの場合Commitまでにメモリ不足になる恐れがあるためGCをかける
				System.GC.Collect();
				System.GC.WaitForPendingFinalizers();
				System.GC.Collect();

				this._dbMaster.FilteredView.EndInit();
			}

			// ドロップ先のプレイリストに取り込んだ曲を追加
			if ( this._IsDragDrop && !string.IsNullOrEmpty( this._playlistName ) && 0 < importedSongIds.Count )
			{
				// Runs only after the final commit, and only for drag-and-drop imports that have a
				// playlist name and at least one imported song.
				this._dbMaster.AddPlaylistSongs( 0, this._playlistName, 0, importedSongIds, null );
			}

			try
			{
				// Probes for 1 MB of available memory and collects garbage if the probe fails.
				using ( new System.Runtime.MemoryFailPoint(1) ) { }
			}
			catch ( System.InsufficientMemoryException )
			{
				System.GC.Collect();
			}
			catch ( System.NotImplementedException )
			{
				// Mono には MemoryFailPoint が無いので確認せずに終える
			}
		}

		private void fileAccessBackgroundWorker_ProgressChanged( object sender, ProgressChangedEventArgs e )
		{
			// 引数受取り
			ProgressNotifyData arg = (ProgressNotifyData)e.UserState;

			// Analysis reports show their percentage in the window title; other reports update the
			// path label, the bar and the count.
			if ( arg.IsAnalyze )
			{
				// 解析のみ
				this.Text = string.Format( "{0}  ({1}%)", this._processingTitleString, e.ProgressPercentage );
			}
			else
			{
				// 取り込み
				UpdateImportFileProgressDisplay( arg.FilePath, arg.percentage, arg.importtedFiles );
			}
		}

		private void fileAccessBackgroundWorker_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e )
		{
			// フォームクローズリクエストの初期化
			this._IsUserCloseRequest = true;

			// A worker error is rethrown here on the form's thread, after closing has already been
			// allowed.
			if ( e.Error != null )
			{
				throw e.Error;
			}

			// A cancelled run sets the dialog result to Cancel before closing.
			if ( e.Cancelled.Equals( true ) )
			{
				this.DialogResult = DialogResult.Cancel;
			}
			this.Close();
		}

		/// <summary>
		/// Switches the bar to blocks with the given maximum and clears both labels.
		/// </summary>
		private void InitImportFileProgressDisplay( int max )
		{
			this.fileImportProgressBar.Minimum = 0;
			this.fileImportProgressBar.Maximum = max;
			this.fileImportProgressBar.Value = 0;
			this.fileImportProgressBar.Style = ProgressBarStyle.Blocks;
			this.filePathLabel.Text = null;
			this.fileNumberLabel.Text = null;
		}

		private string GetFileNumberString( int value )
		{
			string str =
				string.Format( "{0} {1}", this._completedFileNumberString, value );
			return str;
		}

		private void UpdateImportFileProgressDisplay( string file, int value, int importedFiles )
		{
			// 0-100-0 以外はマーキー、値が小さい状態で継続されると暴れてみっともない
			if ( value == -1 && ( file == null || file == "" ) )
			{
				// Only the initial report, with -1 and no path, resets the bar, to the range
				// 0..100.
				this.InitImportFileProgressDisplay(100);
				return;
			}
			
			this.filePathLabel.Text = file;
			
			// Values inside the bar's range show as blocks. Anything else, such as -1 while the
			// total is still unknown, falls back to marquee mode.
			if ( this.fileImportProgressBar.Minimum <= value && value <= this.fileImportProgressBar.Maximum )
			{
				if ( this.fileImportProgressBar.Style != ProgressBarStyle.Blocks )
				{
					this.fileImportProgressBar.Style = ProgressBarStyle.Blocks;
				}
				this.fileImportProgressBar.Value = value;
			}
			else
			{
				if ( this.fileImportProgressBar.Style != ProgressBarStyle.Marquee )
				{
					this.fileImportProgressBar.Style = ProgressBarStyle.Marquee;
				}
			}
			this.fileNumberLabel.Text = this.GetFileNumberString( importedFiles );
		}

		// MusicFileImportFilter 保持用
		private FileMask _fileMask;

		// SongFinder のFileMask設定を上書きしそこねたら、関数でそろえるべし
		public void SetImportFileMask( FileMask userSettingFileMask )
		{
			// Saves SongFinder's current mask before applying the user's, so it can be restored
			// when the form closes.
			_fileMask = SongFinder.GetFileMask();
			SongFinder.SetFileMask( userSettingFileMask );
		}

		private void RollbackImportFileMask()
		{
			// A saved mask of 0 means nothing to restore. Zeroing it afterwards makes the restore
			// happen only once.
			if ( _fileMask != 0 )
			{
				SongFinder.SetFileMask( _fileMask );
				_fileMask = 0;
			}
		}
	}
}
