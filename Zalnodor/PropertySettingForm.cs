/*
 * Edits song metadata for the rows of a file-list grid one row at a time, with previous and next
 * buttons moving through the grid. The shown row lives in a PropertyInfo work copy. Leaving a row
 * copies the control values into it and parks it in a dictionary keyed by row index when any field
 * differs, and OK writes every parked copy to the database with a mask of changed columns. When
 * the AMGEnabled setting is on, a second tab lists similar albums, artists, tones, styles or
 * themes parsed from XML stored in the song's attribute and info tables. Autocomplete word lists
 * come from the host through an event and are cached per type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;

using Zalnodor.Properties;
using Zalnodor.Music.Types;
using Zalnodor.Music.Database;
using Zalnodor.Music.Database.DAP.GALDENIX;
using Zalnodor.Music.File;
using Zalnodor.Lasso;

namespace Zalnodor
{
	/// <summary>
	/// The dialog ends by setting DialogResult: OK after writing the pending edits, Cancel
	/// otherwise. IsLassoInfoEdited tells the caller whether extension data in the database was
	/// changed while it was open.
	/// </summary>
	public class PropertySettingForm : Zalnodor.Controls.IxdavoForm
	{
		/// <summary>
		/// Source of the song records behind the file path, album art and extension lists, and the
		/// target of every write this form makes.
		/// </summary>
		private IMasterDatabase2 _dbMaster = null;
		private List<string> _genreNameList = null;

		/// <summary>
		/// The grid being edited. The selected row, the row count, NowTargetID and the per-row
		/// cells all come from it, and the shown code only reads it.
		/// </summary>
		private Zalnodor.Controls.IxdavoDataGridView _fileListDataGridView = null;
		
		/// <summary>
		/// Kept within 0.._maxRowIndex by the clamping in the previous and next handlers, and used
		/// as the key for _workRowList entries.
		/// </summary>
		private int _selectedRowIndex = 0;	// 選択行のインデックス
		/// <summary>
		/// Read once in InitializeControl as the row count minus one, so a one-row grid gives 0 and
		/// both navigation buttons end up disabled.
		/// </summary>
		private int _maxRowIndex = 0;		// テーブルの最終行のインデックス

		/// <summary>
		/// Pending edits keyed by grid row index. SetFileInfo adds a row here only when something
		/// changed, and GetWorkRow takes the entry back out when that row is shown again. So the
		/// displayed row is never in the dictionary, and each index appears at most once.
		/// </summary>
		private Dictionary<int, PropertyInfo> _workRowList = new Dictionary<int,PropertyInfo>();
		
		/// <summary>
		/// The copy of the currently displayed row. It is replaced on every navigation, and the
		/// extension-tab handlers read its songId.
		/// </summary>
		private PropertyInfo _workRow = null;

		/// <summary>
		/// Captured once from the grid in InitializeControl and used for the database writes in
		/// CopyToDataGridViewRow. Other lookups read NowTargetID from the grid afresh.
		/// </summary>
		private uint _targetID = 0;

		/// <summary>
		/// Set by the extension delete and edit handlers; it is never reset during the form's life.
		/// </summary>
		private bool _IsLassoInfoEdited = false;

		/// <summary>
		/// Turns the stored FILE_DIR of a song into a real directory path for the file-path label.
		/// </summary>
		private ManagedPathContext _managedPathContext = ManagedPathContext.Create();

		/// <summary>
		/// Cache filled by AutoCompleteDataRequestEvent, one entry per requested type. A null list
		/// from the host is cached too.
		/// </summary>
		private Dictionary<Zalnodor.Common.AutoCompleteDataType, List<string>> _dictAutoCompleteDataList
			= new Dictionary<Zalnodor.Common.AutoCompleteDataType, List<string>>();

		/// <summary>
		/// 楽曲情報の編集画面を表示します。
		/// </summary>
		/// <param name="dataBase">データベース</param>
		/// <param name="fileListView">ファイルリスト表示コントロール</param>
		/// <param name="genreList">ジャンル一覧</param>
		public PropertySettingForm(IMasterDatabase2 dataBase, Zalnodor.Controls.IxdavoDataGridView fileListView, List<string> genreList )
		{
		    // 親一覧の表示コンポーネント
			_dbMaster = dataBase;
			// The fields must be set before InitializeControl, which reads the grid.
			// InitializeComponent must come first because it creates every control the later steps
			// fill.
			_fileListDataGridView = fileListView;

			InitializeComponent();

			InitializeControl();
		} // end of PropertySettingForm

		// 楽曲情報の編集画面が表示されたときの処理
		private void PropertySettingForm_Load(object sender, EventArgs e)
		{
			// Runs at Load rather than in the constructor so that a handler attached to
			// AutoCompleteDataRequested after construction is still asked for the word lists.
			InitializeAutoCompleteData();

			// 前へボタン・次へボタンの活性化の制御
			PrevNextButtonEnable();
		} // end of PropertySettingForm_Load

		/// <summary>
		/// 各種初期化処理(楽曲情報の編集画面)
		/// </summary>
		private void InitializeControl()
		{
			// The album web-search item stays hidden for the whole session.
			// contextMenuWebSearch_Opening only toggles its Enabled state.
			this.contextMenuWebSearch_Album.Visible = false;				// WEB検索項目(アルバム名指定の非表示化)

			// ジャンル
			InitializeGenreComboBox(_genreNameList);

			// Requires at least one selected row in the grid, or indexing SelectedRows throws.
			// Only the first selected row is opened.
			DataGridViewRow selectedRow = _fileListDataGridView.SelectedRows[0];

			_targetID       = _fileListDataGridView.NowTargetID;
			_selectedRowIndex = selectedRow.Index;

			// _workRowList is still empty here, so this always builds the copy from the grid
			// cells.
			_workRow = GetWorkRow(_selectedRowIndex);
			
			// 表示データの最大インデックス
			_maxRowIndex = _fileListDataGridView.Rows.Count - 1;
			// _workRow must be assigned before the extension tab is set up, because the category
			// tree's AfterSelect handler reads _workRow.songId.
			FileInfoDisplay(_workRow);

			// Either fills the category tree or removes the extension tab page, depending on the
			// AMGEnabled setting.
			InitializeExtentionInfo();
		} // end of InitializeControl

		/// <summary>
		/// Builds the built-in genre names and hands them, together with the extra list, to the
		/// combo box's own initializer.
		/// </summary>
		private void InitializeGenreComboBox(List<string> addGenreNameList)
		{
			List<string> list = new List<string>();
			// Inclusive bound: indices 0 through 125, so 126 names are requested from SongFinder.
			for (int i = 0; i <= 125; i++)
			{
				string genreName = SongFinder.GetGenreString(i);
				list.Add(genreName);
			}
			this.genreComboBox.InitializeGenreList(list, addGenreNameList);
		} // end of InitializeGenreComboBox

		/// <summary>
		/// 楽曲情報の編集画面で編集するレコード情報を取得します。
		/// </summary>
		/// <param name="index">レコードのインデックス</param>
		/// <returns>レコード情報</returns>
		private PropertyInfo GetWorkRow(int index)
		{
			// Prefers a parked edit for this row over the grid, so edits made before navigating
			// away are shown again rather than lost.
			PropertyInfo workRow = null;

			// The entry is removed inside the foreach but followed at once by break, so the
			// enumerator is never advanced after the dictionary changes and no invalid-operation
			// exception occurs.
			foreach (int ind in _workRowList.Keys)
			{
				if (ind.Equals(index))
				{
					workRow = new PropertyInfo();
					workRow.index         = _workRowList[index].index;
					workRow.songId        = _workRowList[index].songId;
					workRow.songName      = _workRowList[index].songName;
					workRow.albumName     = _workRowList[index].albumName;
					workRow.artsitName    = _workRowList[index].artsitName;
					workRow.albumTrack    = _workRowList[index].albumTrack;
					workRow.genreName     = _workRowList[index].genreName;
					workRow.year          = _workRowList[index].year;
					workRow.userRating    = _workRowList[index].userRating;
					workRow.albumArtInfo  = _workRowList[index].albumArtInfo;
                    workRow.composer =      _workRowList[index].composer;
					workRow.row           = _workRowList[index].row;

					// A parked copy comes back marked modified, so SetFileInfo re-parks it even if
					// the user changes nothing further. Otherwise the earlier edit would vanish,
					// since the entry has just been removed.
					workRow.modified = true;

					// Taking the entry out keeps the displayed row out of the dictionary, which
					// lets SetFileInfo call Add later without hitting a duplicate key.
					_workRowList.Remove(index);

					break;
				}
			}

			if (workRow == null)
			{
				// No parked edit exists, so the values come from the grid row's named cells. Each
				// cell must exist under these column names.
				DataGridViewRow row = _fileListDataGridView.Rows[index];

				workRow = new PropertyInfo();
				workRow.index    = index;
				workRow.songId        = row.Cells["SONG_ID"].Value.ToString();
				workRow.songName      = row.Cells["SONG_NAME"].Value.ToString();
				workRow.albumName     = row.Cells["ALBUM_NAME"].Value.ToString();
				workRow.artsitName    = row.Cells["ARTIST_NAME"].Value.ToString();
				// Convert.ToInt32 returns 0 for a null cell value and converts other numeric cell
				// types.
				workRow.albumTrack    = Convert.ToInt32(row.Cells["ALBUM_TRACK"].Value);
				workRow.genreName     = row.Cells["GENRE_NAME"].Value.ToString();
				workRow.year          = row.Cells["YEAR"].Value.ToString();
				workRow.userRating    = Convert.ToInt32(row.Cells["USER_RATING"].Value);
                workRow.composer = row.Cells["COMPOSER_NAME"].Value.ToString();

				string songId    = row.Cells["SONG_ID"].Value.ToString();
				uint targetID    = _fileListDataGridView.NowTargetID;
				// Album art is not in the grid, so it is read from the database record for this
				// song ID and target.
				ISongInfo songInfo = _dbMaster.FindSongByID( targetID, songId );
				// With no record or no picture, albumArtInfo keeps whatever a fresh PropertyInfo
				// holds.
				if (songInfo != null && songInfo.PICT_ID != null)
				{
					workRow.albumArtInfo.image = songInfo.PICT_ID.CreateBitmap();
					// A picture loaded from the database is not a change, so CopyToDataGridViewRow
					// will not rewrite PICT_ID for it.
					workRow.albumArtInfo.IsChange = false;
				}
				workRow.row           = row;

				// A fresh copy starts unmodified, so SetFileInfo parks it only if some control
				// differs from these values.
				workRow.modified = false;
			}

			return workRow;
		} // end of GetWorkRow

		/// <summary>
		/// 保存ボタンクリック(楽曲情報の編集画面)
		/// </summary>
		/// <param name="sender">送信元コントロール</param>
		/// <param name="e">イベント引数</param>
		private void okButton_Click(object sender, EventArgs e)
		{
			// The displayed row is folded into _workRowList first, because it is not in the
			// dictionary while shown and its edits would otherwise be skipped by the loop below.
			SetFileInfo(this._workRow);

            Cursor = Cursors.WaitCursor;

            foreach (PropertyInfo row in _workRowList.Values)
			{
				// Each parked row is written on its own and in its own transaction, so rows
				// written before a failure stay written.
				CopyToDataGridViewRow(row);
			}

            Cursor = Cursors.Default;

			// The designer gives okButton DialogResult Cancel, which the button applies before
			// raising Click. Setting OK here is what decides the result for a saved close.
			DialogResult = DialogResult.OK;
		} // end of okButton_Click

		/// <summary>
		/// 破棄ボタンクリック(楽曲情報の編集画面)
		/// </summary>
		/// <param name="sender">送信元コントロール</param>
		/// <param name="e">イベント引数</param>
		private void cancelButton_Click(object sender, EventArgs e)
		{
			// Parked edits are simply dropped. Extension-info deletions already made by
			// buttonDeleteExtensionInfo_Click were written straight to the database and are not
			// undone.
			DialogResult = DialogResult.Cancel;
		} // end of cancelButton_Click

		/// <summary>
		/// テーブル前行へ移動（前へボタンクリック、楽曲情報の編集画面）
		/// </summary>
		/// <param name="sender">送信元コントロール</param>
		/// <param name="e">イベント引数</param>
		private void prevButton_Click(object sender, EventArgs e)
		{
			// The current row's edits are parked before _workRow is replaced.
			SetFileInfo(this._workRow);

			// At row 0 the index stays put, so the same row is reloaded: GetWorkRow pulls back the
			// copy just parked and shows it again.
			if (_selectedRowIndex > 0)
				--_selectedRowIndex;
			
			PrevNextButtonEnable();

			// May return a parked copy (modified) or a fresh one from the grid.
			_workRow = GetWorkRow(_selectedRowIndex);

			FileInfoDisplay(_workRow);
			// Resets the extension tab to its first category for the newly shown song.
			UpdateExtentionSongInfo(_workRow.songId);
		} // end of prevButton_Click

		/// <summary>
		/// テーブル次行へ移動（次へボタンクリック、楽曲情報の編集画面）
		/// </summary>
		/// <param name="sender">送信元コントロール</param>
		/// <param name="e">イベント引数</param>
		private void nextButton_Click(object sender, EventArgs e)
		{
			// Same order as prevButton_Click: park the current row, move, refresh the buttons,
			// then load and show the new row.
			SetFileInfo(this._workRow);

			// At the last row the index stays, so that row is parked and reloaded unchanged.
			if (_selectedRowIndex < _maxRowIndex)
				++_selectedRowIndex;
			
			PrevNextButtonEnable();

			_workRow = GetWorkRow(_selectedRowIndex);

			FileInfoDisplay(_workRow);
			UpdateExtentionSongInfo(_workRow.songId);
		} // end of nextButton_Click

		// 参照ボタンクリック（楽曲情報の編集画面）
		private void referenceImageButton_Click(object sender, EventArgs e)
		{
			// The picture box runs the file dialog and reports unsupported files with the given
			// message. The form only learns of a new picture through IsAlbumArtChanged in
			// SetFileInfo.
			this.albumArtPictureBox.OpenAlbumArtFileDialog(
				global::Zalnodor.Properties.Resources.String_Property_ImportImageDialogTitle,
				global::Zalnodor.Properties.Resources.String_Property_ImportImageFilter,
				global::Zalnodor.Properties.Resources.String_MsgBox_NotSupportedFile);
		} // end of referenceImageButton_Click

		// 削除ボタンクリック（楽曲情報の編集画面）
		private void deleteImageButton_Click(object sender, EventArgs e)
		{
			// Clears the picture in the box. SetFileInfo records this as a removal only if the box
			// then reports IsAlbumArtChanged.
			this.albumArtPictureBox.SetAlbumArt(null);
		} // end of deleteImageButton_Click

		/// <summary>
		/// 画面表示
		/// </summary>
		/// <param name="info">レコード情報</param>
		private void FileInfoDisplay(PropertyInfo info)
		{
			// Fills every control from the work copy, then the read-only file details from the
			// row's grid cells and the database.
			songNameTextBox.Text      = info.songName;
			artistNameTextBox.Text    = info.artsitName;
			albumNameTextBox.Text     = info.albumName;

			// ジャンル一覧を検索し、あればそれを選択状態に、無ければ追加して選択状態にする
			string genre = info.genreName;
			// A genre that is not yet in the list, for example a custom name typed earlier, is
			// appended and selected. Appended items stay in the list for later rows.
			int index = this.genreComboBox.Items.IndexOf(genre);
			if (index >= 0)
			{
				this.genreComboBox.SelectedIndex = index;
			}
			else
			{
				this.genreComboBox.Items.Add(genre);
				this.genreComboBox.SelectedItem = genre;
			}

			trackNumberTextBox.Text = info.albumTrack.ToString();
			yaerTextBox.Text        = info.year.ToString();

			// The rating control shows a fixed number of stars, set to five in
			// InitializeComponent.
			ratingStarButton.SelectedStars = info.userRating;

			this.albumArtPictureBox.SetAlbumArt(info.albumArtInfo.image);
			// SetAlbumArt may mark the box as changed. The flag is cleared afterwards so that
			// merely showing a row's picture does not count as an edit in SetFileInfo.
			this.albumArtPictureBox.IsAlbumArtChanged = false;

            this.textBoxComposer.Text = info.composer;

			// 情報以上
            int durValue = (int)info.row.Cells["DURATION"].Value;
            durationValue.Text = MusicFileInfoUtility.ToDurationDisplayString(durValue);

            int brValue = (int)info.row.Cells["BIT_RATE"].Value;
            bitrateValue.Text = MusicFileInfoUtility.ToBitrateDisplayString(brValue);

            int srValue = (int)info.row.Cells["SAMPLE_RATE"].Value;
            sanplingRateValue.Text = MusicFileInfoUtility.ToSamplingRateDisplayString(srValue);
 
            channelValue.Text = info.row.Cells["SAMPLE_CH"].Value.ToString();

            string cDate = info.row.Cells["CREATED"].Value.ToString();
            resisteredDayValue.Text = MusicFileInfoUtility.ToDateTimeDiplayString(cDate);
			// Only a cell holding boolean true selects the valid text. false, DBNull and any other
			// value show the invalid text.
			if (info.row.Cells["IS_PROTECTED"].Value.Equals(true))
			{
				protecedValue.Text = Resources.String_DRM_Valid;
			}
			else
			{
				protecedValue.Text = Resources.String_DRM_Invalid;
			}

            // Convert.ToInt64 accepts any numeric cell type, so the file size cell need not be a
            // long.
            long fileSize = Convert.ToInt64(info.row.Cells["FILE_SIZE"].Value);
            fileSizeValue.Text = Zalnodor.Utility.MemorySizeUtility.ToDisplayString(fileSize);

			// Codec names are upper-cased so that, for example, "mp3" and "MP3" display the same.
			codecValue.Text = info.row.Cells["ENC_TYPE"].Value.ToString().ToUpper();	// 大文字で統一

			string songId = info.row.Cells["SONG_ID"].Value.ToString();
			uint targetID = _fileListDataGridView.NowTargetID;
			if (songId == null)
			{
				return;
			}
			// The file path needs FILE_DIR and FILE_NAME from the database record, which the grid
			// does not carry.
			ISongInfo songInfo = _dbMaster.FindSongByID(targetID, songId);
			if (songInfo == null )
			{
				return;
			}
			string fileDir = _managedPathContext.GetRealPath(songInfo.FILE_DIR);
			// A path is shown only when the directory resolves to a non-empty string and the
			// combined file exists on disk. Every other case shows the not-available text.
			if ((fileDir != "") & (fileDir != null))
			{
				fileDir = System.IO.Path.Combine(fileDir, songInfo.FILE_NAME);
				if( System.IO.File.Exists(fileDir) )
				{
					filePathValue.Text = fileDir;
				}
				else
				{
					filePathValue.Text = Resources.String_Propertye_NotAvailable;
				}
			}
			else
			{
				filePathValue.Text = Resources.String_Propertye_NotAvailable;
			}
		} // end of FileInfoDisplay

		/// <summary>
		/// ファイルの各種情報をセットします。
		/// </summary>
		/// <param name="info">ファイル情報</param>
		private void SetFileInfo(PropertyInfo info)
		{
			// オートコンプリート用データに変更後のデータを追加
			this.UpdateAutoCompleteData(info);

			// 曲名（1行表示　UNICODE,512バイト以内）
			if (this.songNameTextBox.Text != info.songName)
			{
				// Each field is compared with the value the row was shown with. Only a difference
				// sets modified, so opening and leaving a row unchanged parks nothing.
				info.songName = this.songNameTextBox.Text;
				info.modified = true;
			}
			
			// アーティスト名（1行表示　UNICODE,512バイト以内）
			if (this.artistNameTextBox.Text != info.artsitName)
			{
				info.artsitName = this.artistNameTextBox.Text;
				info.modified = true;
			}

			// アルバム名（1行表示　UNICODE,512バイト以内）
			if (this.albumNameTextBox.Text != info.albumName)
			{
				info.albumName = this.albumNameTextBox.Text;
				info.modified = true;
			}

			// アルバム曲番
			int tmp = this.trackNumberTextBox.ToInteger();
			// A number replaces the stored track only when it differs. For example, text "7" over
			// stored 5 stores 7 and marks the row modified.
			if (tmp != -1)
			{
				if (tmp != info.albumTrack)
				{
					info.albumTrack = tmp;
					info.modified = true;
				}
			}
			else if (string.IsNullOrEmpty(this.trackNumberTextBox.Text) && info.albumTrack != 0)
			{
				info.albumTrack = 0;
				info.modified = true;
			}

			// 年号（1行表示　UNICODE,9バイト以内）
			tmp = this.yaerTextBox.ToInteger();
			// The year is compared as text but stored as the parsed number's text. For example,
			// typing "0812" over "1999" stores "812", and an unchanged "1999" matches and is
			// skipped.
			if (tmp != -1)
			{
				if (this.yaerTextBox.Text != info.year)
				{
					info.year = tmp.ToString();
					info.modified = true;
				}
			}
			else if (string.IsNullOrEmpty(this.yaerTextBox.Text) && !string.IsNullOrEmpty(info.year))
			{
				info.year = string.Empty;
				info.modified = true;
			}

			// ジャンル（1行表示　UNICODE,512バイト以内）
			if (this.genreComboBox.Text != info.genreName)
			{
				// The combo's Text is used rather than its selected item, so a genre typed but not
				// in the list is accepted as is.
				info.genreName = this.genreComboBox.Text;
				info.modified = true;
			}

			// レーティング
			if (this.ratingStarButton.SelectedStars != info.userRating)
			{
				info.userRating = this.ratingStarButton.SelectedStars;
				info.modified = true;
			}

			// アルバムアート
			if (this.albumArtPictureBox.IsAlbumArtChanged)
			{
				// IsChange tells CopyToDataGridViewRow to write PICT_ID. A null AlbumArt there
				// clears the stored picture.
				info.albumArtInfo.image = this.albumArtPictureBox.AlbumArt;
				info.albumArtInfo.IsChange = true;
				info.modified = true;
			}

            if (this.textBoxComposer.Text != info.composer)
            {
                info.composer = this.textBoxComposer.Text;
                info.modified = true;
            }

			// 更新
			if (info.modified)
			{
				// Dictionary.Add throws on a duplicate key. It relies on GetWorkRow having removed
				// this row's entry when the row was shown.
				this._workRowList.Add(info.index, info);
			}
		} // end of SetFileInfo

		/// <summary>
		/// 編集を行った楽曲情報を保存します。
		/// </summary>
		/// <param name="srcRow">編集情報</param>
		private void CopyToDataGridViewRow(PropertyInfo srcRow)
		{
			// Writes one parked copy to the database record, not to the grid. If the song is no
			// longer found under _targetID, that row is skipped silently.
			ISongInfo song = _dbMaster.FindSongByID(this._targetID, srcRow.songId );
			if (song == null)
			{
				return;
			}

			// Collects one UpdateSongsMask flag per changed column. For example, changing only the
			// name and the rating yields SONG_NAME | USER_RATING.
			ulong mask = 0;

			// The comparisons are against the database record, so a parked row whose values match
			// the stored ones adds no flag for that column.
			if (!song.SONG_NAME.Equals(srcRow.songName))
			{
				song.SONG_NAME = srcRow.songName;
				mask |= (ulong)Zalnodor.Music.Types.UpdateSongsMask.SONG_NAME;
			}
			
			if (!song.ARTIST_NAME.Equals(srcRow.artsitName))
			{
				song.ARTIST_NAME = srcRow.artsitName;
				mask |= (ulong)Zalnodor.Music.Types.UpdateSongsMask.ARTIST_NAME;
			}
			
			if (!song.ALBUM_NAME.Equals(srcRow.albumName))
			{
				song.ALBUM_NAME = srcRow.albumName;
				mask |= (ulong)Zalnodor.Music.Types.UpdateSongsMask.ALBUM_NAME;
			}

			if (!song.GENRE_NAME.Equals(srcRow.genreName))
			{
				song.GENRE_NAME = srcRow.genreName;
				mask |= (ulong)UpdateSongsMask.GENRE_NAME;
			}

			// Copying the track into a local int lets Equals compare it against the int field.
			int ab = song.ALBUM_TRACK;
			if (!ab.Equals(srcRow.albumTrack))
			{
				song.ALBUM_TRACK = srcRow.albumTrack;

				mask |= (ulong)UpdateSongsMask.ALBUM_TRACK;
			}

			if (!song.YEAR.Equals(srcRow.year))
			{
				song.YEAR = srcRow.year;
				mask |= (ulong)UpdateSongsMask.YEAR;
			}

			if (!song.USER_RATING.Equals(srcRow.userRating))
			{
				song.USER_RATING = srcRow.userRating;
				mask |= (ulong)UpdateSongsMask.USER_RATING;
			}

			// Art is written only when the picture box reported a change. A null image clears
			// PICT_ID, anything else is converted through PictureContents.
			if (srcRow.albumArtInfo.IsChange.Equals(true))
			{
				// Imageで更新
				if (srcRow.albumArtInfo.image != null)
				{
					song.PICT_ID = PictureContents.FromImage(srcRow.albumArtInfo.image);
				}
				else
				{
					song.PICT_ID = null;
				}

				mask |= (ulong)Zalnodor.Music.Types.UpdateSongsMask.PICT_ID;
			}

            if (song.COMPOSER_NAME != srcRow.composer)
            {
                song.COMPOSER_NAME = srcRow.composer;
                mask |= (ulong)Zalnodor.Music.Types.UpdateSongsMask.COMPOSER_NAME;
            }

            // update
            using (IDbTransaction trans = _dbMaster.BeginTrans())
            {
                // The mask passed with the record names the columns collected above. The commit
                // happens only if UpdateSong returns normally.
                _dbMaster.UpdateSong(_targetID, song, (UpdateSongsMask)mask);
                trans.Commit();
            }
		} // end of CopyToDataGridViewRow

		/// <summary>
		/// 前へボタン、次へボタンの活性・非活性を制御
		/// </summary>
		private void PrevNextButtonEnable()
		{
			// Row 0 disables previous and the last row disables next. In a one-row grid both
			// checks hit, so both buttons are disabled.
			if (this._selectedRowIndex.Equals(0))
			{
				this.prevButton.Enabled = false;
			}
			else if(!this.prevButton.Enabled)
			{
				this.prevButton.Enabled = true;
			}

			if (this._selectedRowIndex.Equals(this._maxRowIndex))
			{
				this.nextButton.Enabled = false;
			}
			else if(!this.nextButton.Enabled)
			{
				this.nextButton.Enabled = true;
			}
		} // end of PrevNextButtonEnable

		/// <summary>
		/// 曲名表示エリアのテキストが変わったら、アルバムアートの下に表示させるテキストも変える
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void songNameTextBox_TextChanged(object sender, EventArgs e)
		{
			// Keeps the caption under the album art in step with the song name as it is typed.
			this.albumArtPictureBox.Caption = this.songNameTextBox.Text;
		} // end of songNameTextBox_TextChanged

		// アルバムアートのドロップ
		private void PropertySettingForm_DragDrop(object sender, DragEventArgs e)
		{
			// The whole form accepts drops (AllowDrop is set in InitializeComponent), and the
			// picture box decides whether the dropped data is an image.
			this.albumArtPictureBox.AlbumArtDragDrop(e, Resources.String_MsgBox_NotSupportedFile);
		} // end of PropertySettingForm_DragDrop

		// アルバムアートのドラッグ開始
		private void PropertySettingForm_DragEnter(object sender, DragEventArgs e)
		{
			// The picture box returns the drag effect to show, which decides whether a drop is
			// allowed at all.
			e.Effect = this.albumArtPictureBox.AlbumArtDragEnter(e);
		} // end of PropertySettingForm_DragEnter

		/// <summary>
		/// オートコンプリート用データのセット
		/// </summary>
		private void InitializeAutoCompleteData()
		{
			// アーティスト名
			this.SetAutoCompleteData(Zalnodor.Common.AutoCompleteDataType.AritstName);

			// アルバム名
			this.SetAutoCompleteData(Zalnodor.Common.AutoCompleteDataType.AlbumName);

			// ジャンル
			this.SetAutoCompleteData(Zalnodor.Common.AutoCompleteDataType.GenreName);

            // The composer box is filled from the combined artist-and-composer list.
            this.SetAutoCompleteData(Zalnodor.Common.AutoCompleteDataType.ArtistAndComposer);
		} // end of InitializeAutoCompleteData

		/// <summary>
		/// オートコンプリート用データのセット
		/// </summary>
		/// <param name="type">データの種別</param>
		private void SetAutoCompleteData(Zalnodor.Common.AutoCompleteDataType type)
		{
			// A null list, from having no subscriber or from a handler that set none, leaves the
			// control's autocomplete unchanged.
			List<string> list = this.AutoCompleteDataRequestEvent(type);
			if (list == null)
			{
				return;
			}

			switch (type)
			{
				case Zalnodor.Common.AutoCompleteDataType.SongName:
					{
						// A new collection replaces any earlier one, so the box suggests exactly
						// this list. The same pattern is used for the album, artist and composer
						// boxes.
						AutoCompleteStringCollection autoWord
							= new AutoCompleteStringCollection();
						autoWord.AddRange(list.ToArray());
						this.songNameTextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
						this.songNameTextBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
						this.songNameTextBox.AutoCompleteCustomSource = autoWord;
					}
					break;
					
				case Zalnodor.Common.AutoCompleteDataType.AritstName:
					{
						AutoCompleteStringCollection autoWord
							= new AutoCompleteStringCollection();
						autoWord.AddRange(list.ToArray());
						this.artistNameTextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
						this.artistNameTextBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
						this.artistNameTextBox.AutoCompleteCustomSource = autoWord;
					}
					break;

				case Zalnodor.Common.AutoCompleteDataType.AlbumName:
					{
						AutoCompleteStringCollection autoWord
							= new AutoCompleteStringCollection();
						autoWord.AddRange(list.ToArray());
						this.albumNameTextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
						this.albumNameTextBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
						this.albumNameTextBox.AutoCompleteCustomSource = autoWord;
					}
					break;

				case Zalnodor.Common.AutoCompleteDataType.GenreName:
					{
						// 空欄を表示できるように最初の一行を挿入しておく
						this.genreComboBox.Items.Add("");
						// The blank entry lets an empty genre be chosen, and Contains stops
						// duplicates of names already in the built-in list or added by
						// FileInfoDisplay.
						foreach (string genre in list)
						{
							if (!this.genreComboBox.Items.Contains(genre))
							{
								this.genreComboBox.Items.Add(genre);
							}
						}

						this.genreComboBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
						// ListItems makes the combo suggest from its own items, so the genres just
						// added are offered while typing.
						this.genreComboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
					}
					break;

                case Zalnodor.Common.AutoCompleteDataType.ArtistAndComposer:
                    {
                        AutoCompleteStringCollection autoWord
                            = new AutoCompleteStringCollection();
                        autoWord.AddRange(list.ToArray());
                        this.textBoxComposer.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
                        this.textBoxComposer.AutoCompleteSource = AutoCompleteSource.CustomSource;
                        this.textBoxComposer.AutoCompleteCustomSource = autoWord;
                     }
                    break;

				default:
					break;
			}
		} // end of SetAutoCompleteData

		/// <summary>
		/// オートコンプリート用データの更新
		/// </summary>
		/// <param name="info">レコード情報</param>
		private void UpdateAutoCompleteData(PropertyInfo info)
		{
			// Adds any value of the row not yet in a box's custom list, so later rows can be
			// completed from it. Because SetFileInfo calls this before copying the controls in,
			// the added values are the ones the row had when it was shown.
			if (this.songNameTextBox.AutoCompleteCustomSource != null
				&& !this.songNameTextBox.AutoCompleteCustomSource.Contains(info.songName))
			{
				this.songNameTextBox.AutoCompleteCustomSource.Add(info.songName);
			}

			if (this.artistNameTextBox.AutoCompleteCustomSource != null
				&& !this.artistNameTextBox.AutoCompleteCustomSource.Contains(info.artsitName))
			{
				this.artistNameTextBox.AutoCompleteCustomSource.Add(info.artsitName);
			}

			if (this.albumNameTextBox.AutoCompleteCustomSource != null
				&& !this.albumNameTextBox.AutoCompleteCustomSource.Contains(info.albumName))
			{
				this.albumNameTextBox.AutoCompleteCustomSource.Add(info.albumName);
			}

			if (this.genreComboBox.AutoCompleteCustomSource != null
				&& !this.genreComboBox.AutoCompleteCustomSource.Contains(info.genreName))
			{
				this.genreComboBox.AutoCompleteCustomSource.Add(info.genreName);
			}
		} // end of UpdateAutoCompleteData

		/// <summary>
		/// オートコンプリート用データ取得要求のイベント。
		/// 一度要求したデータは保持しておく。
		/// </summary>
		/// <param name="type">データの種別</param>
		/// <returns>オートコンプリート用のデータ。</returns>
		private List<string> AutoCompleteDataRequestEvent(Zalnodor.Common.AutoCompleteDataType type)
		{
			// Stays null when nobody handles AutoCompleteDataRequested.
			List<string> list = null;
			if (this.AutoCompleteDataRequested != null)
			{
				// The first request for a type raises the event and caches whatever list the
				// handler left in args, even null. Later requests for that type return the cache
				// without raising the event.
				if (!_dictAutoCompleteDataList.ContainsKey(type))
				{
					PropertyAutoCompleteDataRequestArgs args = new PropertyAutoCompleteDataRequestArgs(type);
					this.AutoCompleteDataRequested(this, args);
					_dictAutoCompleteDataList.Add(type, args.AutoCompleteDataList);
					list = args.AutoCompleteDataList;
				}
				else
				{
					list = _dictAutoCompleteDataList[type];
				}
			}

			return list;
		} // end of AutoCompleteDataRequestEvent

		/// <summary>
		/// オートコンプリート用データ取得要求のイベント。
		/// 一度要求したデータは保持しておく。
		/// </summary>
		public event PropertyAutoCompleteDataRequestEventHandler AutoCompleteDataRequested;

		/// <summary>
		/// クリックされたまま移動した場合もノードを選択状態にします。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void treeViewExtentionCategory_MouseDown(object sender, MouseEventArgs e)
		{
			// Selects the node under the pointer on mouse-down, so the selection, and the list it
			// drives, follow a press even before the click completes.
			TreeViewHitTestInfo info = treeViewExtentionCategory.HitTest(e.Location);
			if (info != null && info.Node != null && treeViewExtentionCategory.SelectedNode != info.Node)
			{
				treeViewExtentionCategory.SelectedNode = info.Node;
			}
		} // end of treeViewExtentionCategory_MouseDown

		/// <summary>
		/// ノード選択が変わったときは、情報もそのカテゴリのものに切りかえます。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void treeViewExtentionCategory_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (e.Node != null)
			{
				// The node's Tag holds the category set by CreateTreeNode, and the list is built
				// for the song currently shown.
				this.DisplayExtentionSongInfo(_workRow.songId, (ExtentionSongInfoCategory)e.Node.Tag);
			}
		} // end of treeViewExtentionCategory_AfterSelect

		/// <summary>
		/// 拡張情報削除ボタンクリック。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonDeleteExtensionInfo_Click(object sender, EventArgs e)
		{
			// Anything but OK in the confirmation leaves the database untouched.
			if (MessageBox.Show(Resources.String_Message_ExtentionInfomationOfThisSongWillBeDeleted,
									this.ProductName,
									MessageBoxButtons.OKCancel,
									MessageBoxIcon.Question) != DialogResult.OK)
			{
				return;
			}
			
			int[] values = null;
			string[] strs = null;
			// まず、選択でているトラックの情報をクリア
			if (GetSongAtt(this._workRow.songId, out values, out strs))
			{
				// バックアップを残しておく
				string artistProfileId = strs[0];
				// The linked ids are saved before the strings are cleared, because they are needed
				// afterwards to find the info rows that may have to go.
				string artistToneId = strs[1];
				string albumStyleId = strs[3];

				// The first three integers are reset to 0, and all five strings are emptied.
				for (int i = 0; i < 3; i++)
				{
					values[i] = 0;
				}

				for (int i = 0; i < 5; i++)
				{
					strs[i] = string.Empty;
				}

				// Written straight to the database, not parked with the other edits, so OK or
				// Cancel on the form does not affect it.
				this._dbMaster.SetSongAtt(this._workRow.songId, (int)LassoAttId.AMG, (int)AMGAttSubId.ExInfoSongLevel,
											values, strs);
				
				// 他にトラックで使用されていないかどうかチェックをして情報テーブルからデータを削除
				if (!string.IsNullOrEmpty(artistProfileId) && !IsReferecedLassoInfo("STR_VALUE1", artistProfileId))
				{
					// Pairs as written: the STR_VALUE1 id is removed under AlbumToneStyle, the
					// STR_VALUE2 id under ArtistProfile, and the STR_VALUE4 id under AlbumProfile.
					this.DeleteLassoInfo((int)AMGAttSubId.AlbumToneStyle, artistProfileId);
				}

				if (!string.IsNullOrEmpty(artistToneId)
					&& !this.IsReferecedLassoInfo("STR_VALUE2", artistToneId))
				{
					this.DeleteLassoInfo((int)AMGAttSubId.ArtistProfile, artistToneId);
				}

				if (!string.IsNullOrEmpty(albumStyleId)
					&& !this.IsReferecedLassoInfo("STR_VALUE4", albumStyleId))
				{
					this.DeleteLassoInfo((int)AMGAttSubId.AlbumProfile, albumStyleId);
				}

				// 表示の更新
				this.UpdateExtentionSongInfo(this._workRow.songId);

				this._IsLassoInfoEdited = true;	
			}
		} // end of buttonDeleteExtensionInfo_Click

		// 削除対象の拡張情報が他のトラックで使用されているかどうか
		private bool IsReferecedLassoInfo(string searchColumnName, string searchId)
		{
			// True when any AMG attribute row holds searchId in the given column. For example,
			// ("STR_VALUE2", "X") is true if some AMG row's STR_VALUE2 is "X".
			DataTable songAttTableClone = _dbMaster.GetSongAttTable();

			DataView view = new DataView();
			view.Table = songAttTableClone;
			view.RowFilter = string.Format("{0}={1}",
													"ATT_ID",
													(int)LassoAttId.AMG);
			// DataView.Find searches on the sort key, so the column to search must be set as the
			// sort first.
			view.Sort = searchColumnName;

			if (view.Find(searchId) < 0)
			{
				return false;
			}

			return true;
		} // end of IsRefereceLassoInfo

		private void DeleteLassoInfo(int attSubId, string keyId)
		{
			// Passes null in place of both value arrays for the AMG info row identified by sub id
			// and key.
			this._dbMaster.SetInfoTableValue((int)LassoAttId.AMG, attSubId, keyId, null, null);
		} // end of DeleteLassoInfo

		/// <summary>
		/// カテゴリ用リストを右クリックされたときは、先にそこを選択状態にします。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void treeViewExtention_MouseDown(object sender, MouseEventArgs e)
		{
			// Right-clicking selects the entry first, so the context menu and the Selected*
			// properties refer to the entry under the pointer.
			TreeViewHitTestInfo info = treeViewExtention.HitTest(e.Location);
			if (info.Node != null && treeViewExtention.SelectedNode != info.Node)
			{
				treeViewExtention.SelectedNode = info.Node;
			}
		} // end of treeViewExtention_MouseDown

		/// <summary>
		/// WEB検索のコンテキストメニューのオープン。
		/// 現在のカテゴリで項目を制御。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void contextMenuWebSearch_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			TreeNode categoryNode = treeViewExtentionCategory.SelectedNode;
			// Tag is true only when SetExtentionSongInfo loaded real entries. With only the
			// no-information placeholder, or before any load, the menu is cancelled.
			if (categoryNode != null && (bool)treeViewExtention.Tag )
			{
				switch ((ExtentionSongInfoCategory)categoryNode.Tag )
				{
					// Similar albums carry both a title and an artist, so both items are enabled.
					// The artist-only categories enable just the artist item, and every other
					// category cancels the menu.
					case ExtentionSongInfoCategory.SimilarAlbum:
						contextMenuWebSearch_Album.Enabled = true;
						contextMenuWebSearch_Artist.Enabled = true;
						break;
					case ExtentionSongInfoCategory.SimilarArtist:
					case ExtentionSongInfoCategory.InfluencesArtist:
					case ExtentionSongInfoCategory.FollowersArtist:
						contextMenuWebSearch_Album.Enabled = false;
						contextMenuWebSearch_Artist.Enabled = true;
						break;
					default:
						e.Cancel = true;
						break;
				}
			}
			else
			{
				e.Cancel = true;
			}
		} // end of contextMenuWebSearch_Opening

		// アルバム名
		public string SelectedAlbumName
		{
			get
			{
				// Every node in treeViewExtention is tagged with an item by SetExtentionSongInfo,
				// so this cast holds for any selected node.
				ExtentionInfoArtistAlbumItemData item = null;
				TreeNode node = treeViewExtention.SelectedNode;
				if (node != null)
				{
					item = (ExtentionInfoArtistAlbumItemData)node.Tag;
				}

				if (item != null)
				{
					// Returns the second constructor argument. For similar-album entries that is
					// the title text, and for single-value entries it is empty.
					return item.AlbumAlbum;
				}

				return string.Empty;
			}
		} // end of SelectedAlbumName

		// アーティスト名
		public string SelectedArtsitName
		{
			get
			{
				ExtentionInfoArtistAlbumItemData item = null;
				TreeNode node = treeViewExtention.SelectedNode;
				if (node != null)
				{
					item = (ExtentionInfoArtistAlbumItemData)node.Tag;
				}

				if (item != null)
				{
					// Returns the first constructor argument: the artist-name text for similar
					// albums, or the single value for the other categories.
					return item.ArtistName;
				}

				return string.Empty;
			}
		} // end of SelectedArtsitName

		/// <summary>
		/// 拡張編集起動
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonEditExtensionInfo_Click(object sender, EventArgs e)
		{
			// The song ID comes from the grid row at the current index, the same row _workRow was
			// built from.
			string[] songIds = { _fileListDataGridView.Rows[_selectedRowIndex].Cells["SONG_ID"].Value.ToString() };

			EditExInfoForm editForm = new EditExInfoForm();
			if (editForm.ShowDialog( _dbMaster, songIds ) == DialogResult.OK )
			{
				// Replacement is optional per field, and empty names are never copied. The new
				// text is only placed in the boxes, so SetFileInfo parks it like a manual edit and
				// it reaches the database only on OK.
				LassoPropertyReplaceSettingsChecker checker = new LassoPropertyReplaceSettingsChecker();
				if (checker.IsReplaceArtistName && !string.IsNullOrEmpty(editForm.SelectedArtist.Name))
				{
					this.artistNameTextBox.Text = editForm.SelectedArtist.Name;
				}
				if (checker.IsReplaceAlbumName && !string.IsNullOrEmpty(editForm.SelectedAlbum.Name))
				{
					this.albumNameTextBox.Text = editForm.SelectedAlbum.Name;
				}
				this._IsLassoInfoEdited = true;
				// The edit dialog may have changed the song's extension data, so the tab is
				// reloaded from its first category.
				UpdateExtentionSongInfo(this._workRow.songId);
			}
		}

		/// <summary>
		/// 拡張情報（LASSO情報）の編集が行われたかどうか
		/// </summary>
		public bool IsLassoInfoEdited
		{
			get
			{
				return _IsLassoInfoEdited;
			}
		}

		// 情報タブの初期値
		private void InitializeExtentionInfo()
		{
			// AMG設定が有効のときは編集タブを表示
			if (Settings.Default.AMGEnabled)
			{
				// Eight categories in a fixed order. UpdateExtentionSongInfo relies on AlbumArtist
				// being at index 0.
				treeViewExtentionCategory.Nodes.Add(CreateTreeNode(ExtentionSongInfoCategory.AlbumArtist, Resources.String_ExtentionInfo_AlbumArtist));
				treeViewExtentionCategory.Nodes.Add(CreateTreeNode(ExtentionSongInfoCategory.SimilarAlbum, Resources.String_ExtentionInfo_SimilarAlbum));
				treeViewExtentionCategory.Nodes.Add(CreateTreeNode(ExtentionSongInfoCategory.SimilarArtist, Resources.String_ExtentionInfo_SimilarArtist));
				treeViewExtentionCategory.Nodes.Add(CreateTreeNode(ExtentionSongInfoCategory.InfluencesArtist, Resources.String_ExtentionInfo_Infuluences));
				treeViewExtentionCategory.Nodes.Add(CreateTreeNode(ExtentionSongInfoCategory.FollowersArtist, Resources.String_ExtentionInfo_Followers));
				treeViewExtentionCategory.Nodes.Add(CreateTreeNode(ExtentionSongInfoCategory.Tones, Resources.String_ExtentionInfo_Tones));
				treeViewExtentionCategory.Nodes.Add(CreateTreeNode(ExtentionSongInfoCategory.Sytles, Resources.String_ExtentionInfo_Styles));
				treeViewExtentionCategory.Nodes.Add(CreateTreeNode(ExtentionSongInfoCategory.Themes, Resources.String_ExtentionInfo_Themes));

				treeViewExtentionCategory.SelectedNode = treeViewExtentionCategory.Nodes[0];

				// The context menu checks this bool to decide whether to open, so it must be set
				// before any menu can open.
				this.treeViewExtention.Tag = false;

				this.buttonEditExtensionInfo.Visible = true;
				// The edit button takes the delete button's place, and the delete button is
				// hidden.
				this.buttonEditExtensionInfo.Bounds = this.buttonDeleteExtensionInfo.Bounds;
				this.buttonDeleteExtensionInfo.Visible = false;
			}
			// AMG設定が無効時はテキストボックスのみ
			else
			{
				// Without AMG the page is removed, and UpdateExtentionSongInfo skips its work on
				// the same setting.
				tabControlExtensionInfo.Controls.Remove(tabPageExtentionInfo);
			}
		} // end of InitializeExtentionInfo

		/// <summary>
		/// ツリーノード作成処理
		/// </summary>
		/// <param name="category"></param>
		/// <param name="text"></param>
		/// <returns></returns>
		private TreeNode CreateTreeNode(ExtentionSongInfoCategory category, string text)
		{
			TreeNode node = new TreeNode();

			node.Name = category.ToString();
			node.Text = text;
			// The category in Tag is what the AfterSelect handler and contextMenuWebSearch_Opening
			// cast back to ExtentionSongInfoCategory.
			node.Tag = category;

			return node;
		} // end of CreateTreeNode

		/// <summary>
		/// DBの編集可能な拡張情報を取得する。
		/// </summary>
		/// <param name="songId"></param>
		private void UpdateExtentionSongInfo(string songId)
		{
			// 設定が必要
			if (Settings.Default.AMGEnabled)
			{
				// Each row change resets the tab to the first category rather than keeping the one
				// the user had chosen.
				TreeNode categoryNode = treeViewExtentionCategory.Nodes[0];
				ExtentionSongInfoCategory category = (ExtentionSongInfoCategory)(categoryNode.Tag);
				treeViewExtentionCategory.SelectedNode = categoryNode;
				
				DisplayExtentionSongInfo(songId, category);
			}
		} // end of UpdateExtentionSongInfo

		private void DisplayExtentionSongInfo(string songId, ExtentionSongInfoCategory category)
		{
			// Thin wrapper; all the work is in SetExtentionSongInfo.
			SetExtentionSongInfo(songId, category);
		} // end of DisplayExtentionSongInfo

		/// <summary>
		/// Finds the song's AMG attribute row, reads the info row its ids point to, turns the
		/// stored XML into entries for the category, and rebuilds the entry tree. A song with no
		/// data gets a single no-information entry.
		/// </summary>
		private void SetExtentionSongInfo(string songId, ExtentionSongInfoCategory category)
		{
			// テーブルデータのクローン
			DataTable dataTableClone = this._dbMaster.GetSongAttTable();

			DataView view = new DataView();
			view.Table = dataTableClone;
			view.RowFilter = string.Format("{0}={1}",
									"ATT_ID",
									(int)LassoAttId.AMG);
			view.Sort = "SONG_ID";
			// Find returns -1 when the song has no AMG row, which skips straight to the
			// placeholder entry.
			int ind = view.Find(songId);
			List<ExtentionInfoArtistAlbumItemData> extentionInfoList = null;
			// 曲に対するデータあり
			string xmlData = string.Empty;
			if (ind >= 0)
			{
				DataRowView row = view[ind];
				int subId1 = (int)row["INT_VALUE1"];		// 拡張情報フラグ
				int subId3 = (int)row["INT_VALUE2"];		// props アルバム情報
				int subId4 = (int)row["INT_VALUE3"];		// ジャンル情報用
				switch (category)
				{
					case ExtentionSongInfoCategory.AlbumArtist:
						{
							// This category needs either flag. The artist text comes from the
							// album profile and the vocal text from the artist profile, each
							// falling back to the no-information text.
							if (subId3 == (int)KeyValuteStatus.HasValue
								|| subId4 == (int)KeyValuteStatus.HasValue)
							{
								string textArtist = Resources.String_ExtentionInfo_NoInfomation;
								string textVocal = Resources.String_ExtentionInfo_NoInfomation;

								string albumProfileId = (string)row["STR_VALUE4"];
								int[] status = new int[5];
								string[] strData = new string[5];
								// アルバム情報からアーティスト名を取得
								this.GetInfoTableValue((int)AMGAttSubId.AlbumProfile, albumProfileId, out status, out strData);

								if (status[0] == (int)KeyValuteStatus.HasValue)
								{
									textArtist = strData[1];
								}

								// アーティスト情報からボーカル情報を取得
								if (subId4 == (int)KeyValuteStatus.HasValue)
								{
									string artistProfileId = (string)row["STR_VALUE2"];
									this.GetInfoTableValue((int)AMGAttSubId.ArtistProfile, artistProfileId, out status, out strData);
									if (status[0] == (int)KeyValuteStatus.HasValue)
									{
										textVocal = strData[1];
									}
								}

								if (!string.IsNullOrEmpty(textArtist) || !string.IsNullOrEmpty(textVocal))
								{
									extentionInfoList = new List<ExtentionInfoArtistAlbumItemData>();
									// Built as (vocal, artist), so ToString shows "artist /
									// vocal", for example "X / Y" when the artist text is X and
									// the vocal text is Y.
									extentionInfoList.Add(new ExtentionInfoArtistAlbumItemData(textVocal, textArtist));
								}
							}
						}
						break;
					case ExtentionSongInfoCategory.SimilarAlbum:
						if (subId3 == (int)KeyValuteStatus.HasValue)
						{
							string albumProfileId = (string)row["STR_VALUE4"];
							int[] status = new int[5];
							string[] strData = new string[5];
							this.GetInfoTableValue((int)AMGAttSubId.AlbumProfile, albumProfileId, out status, out strData);

							if (status[0] == (int)KeyValuteStatus.HasValue)
							{
								// strData[0] must hold well-formed XML; an empty string there
								// makes LoadXml throw an XmlException.
								xmlData = strData[0];

								XmlDocument doc = new XmlDocument();
								doc.LoadXml(xmlData);
								extentionInfoList = GetSimilarAlbum(doc, albumProfileId);
							}
						}
						break;
					case ExtentionSongInfoCategory.SimilarArtist:
						if (subId4 == (int)KeyValuteStatus.HasValue)
						{
							string artistProfileId = (string)row["STR_VALUE2"];
							int[] status = new int[5];
							string[] strData = new string[5];
							this.GetInfoTableValue((int)AMGAttSubId.ArtistProfile, artistProfileId, out status, out strData);

							if (status[0] == (int)KeyValuteStatus.HasValue)
							{
								xmlData = strData[0];

								XmlDocument doc = new XmlDocument();
								doc.LoadXml(xmlData);
								extentionInfoList = GetSimilarArtist(doc, artistProfileId);
							}
						}
						break;
					case ExtentionSongInfoCategory.InfluencesArtist:
						if (subId4 == (int)KeyValuteStatus.HasValue)
						{
							string artistProfileId = (string)row["STR_VALUE2"];
							int[] status = new int[5];
							string[] strData = new string[5];
							this.GetInfoTableValue((int)AMGAttSubId.ArtistProfile, artistProfileId, out status, out strData);

							if (status[0] == (int)KeyValuteStatus.HasValue)
							{
								xmlData = strData[0];

								XmlDocument doc = new XmlDocument();
								doc.LoadXml(xmlData);
								extentionInfoList = GetInfluencesArtist(doc, artistProfileId);
							}
						}
						break;
					case ExtentionSongInfoCategory.FollowersArtist:
						if (subId4 == (int)KeyValuteStatus.HasValue)
						{
							string artistProfileId = (string)row["STR_VALUE2"];
							int[] status = new int[5];
							string[] strData = new string[5];
							this.GetInfoTableValue((int)AMGAttSubId.ArtistProfile, artistProfileId, out status, out strData);

							if (status[0] == (int)KeyValuteStatus.HasValue)
							{
								xmlData = strData[0];

								XmlDocument doc = new XmlDocument();
								doc.LoadXml(xmlData);
								extentionInfoList = GetFollowersArtist(doc, artistProfileId);
							}
						}
						break;
					case ExtentionSongInfoCategory.Tones:
						if (subId4 == (int)KeyValuteStatus.HasValue)
						{
							string artistProfileId = (string)row["STR_VALUE2"];
							int[] status = new int[5];
							string[] strData = new string[5];
							this.GetInfoTableValue((int)AMGAttSubId.ArtistProfile, artistProfileId, out status, out strData);

							if (status[0] == (int)KeyValuteStatus.HasValue)
							{
								xmlData = strData[0];

								XmlDocument doc = new XmlDocument();
								doc.LoadXml(xmlData);
								extentionInfoList = GetArtsitTones(doc, artistProfileId);
							}
						}
						break;
					case ExtentionSongInfoCategory.Sytles:
						if (subId3 == (int)KeyValuteStatus.HasValue)
						{
							string albumProfileId = (string)row["STR_VALUE4"];
							int[] status = new int[5];
							string[] strData = new string[5];
							this.GetInfoTableValue((int)AMGAttSubId.AlbumProfile, albumProfileId, out status, out strData);

							if (status[0] == (int)KeyValuteStatus.HasValue)
							{
								xmlData = strData[0];

								XmlDocument doc = new XmlDocument();
								doc.LoadXml(xmlData);
								extentionInfoList = GetAlbumStyles(doc, albumProfileId);
							}
						}
						break;
					case ExtentionSongInfoCategory.Themes:
						if (subId3 == (int)KeyValuteStatus.HasValue)
						{
							string albumProfileId = (string)row["STR_VALUE4"];
							int[] status = new int[5];
							string[] strData = new string[5];
							this.GetInfoTableValue((int)AMGAttSubId.AlbumProfile, albumProfileId, out status, out strData);

							if (status[0] == (int)KeyValuteStatus.HasValue)
							{
								xmlData = strData[0];

								XmlDocument doc = new XmlDocument();
								doc.LoadXml(xmlData);
								extentionInfoList = GetAlbumThemes(doc, albumProfileId);
							}
						}
						break;
					default:
						break;
				}
			}

			// An empty result gets one placeholder entry and Tag false, which keeps the web-search
			// menu from opening.
			if (extentionInfoList == null || extentionInfoList.Count == 0)
			{
				if (extentionInfoList == null)
				{
					extentionInfoList = new List<ExtentionInfoArtistAlbumItemData>();
				}
				extentionInfoList.Add(new ExtentionInfoArtistAlbumItemData(Resources.String_ExtentionInfo_NoInfomation));
				this.treeViewExtention.Tag = false;
			}
			else
			{
				this.treeViewExtention.Tag = true;
			}

			// BeginUpdate and EndUpdate suppress repainting while the nodes are replaced.
			this.treeViewExtention.BeginUpdate();
			this.treeViewExtention.Nodes.Clear();

			// Sorting uses CompareTo on each entry's display text, so the list appears
			// alphabetically by what is shown.
			extentionInfoList.Sort();

			TreeNode temp = null;
			foreach (ExtentionInfoArtistAlbumItemData info in extentionInfoList)
			{
				temp = new TreeNode();
				temp.Text = info.ToString();
				temp.Tag = info;
				this.treeViewExtention.Nodes.Add(temp );
			}
			if (this.treeViewExtention.Nodes.Count > 0)
            {
				// Selecting the first entry keeps SelectedAlbumName and SelectedArtsitName
				// meaningful right after a reload.
				this.treeViewExtention.SelectedNode = this.treeViewExtention.Nodes[0];
            }
			this.treeViewExtention.EndUpdate();
		}

		/// <summary>
		/// Returns an empty list for a null document or an empty id, and the same when the album or
		/// its similarAlbums node is absent.
		/// </summary>
		private List<ExtentionInfoArtistAlbumItemData> GetSimilarAlbum(XmlDocument xml, string amgAlbumId)
		{
			List<ExtentionInfoArtistAlbumItemData> infoList = new List<ExtentionInfoArtistAlbumItemData>();
			if (xml == null
				|| string.IsNullOrEmpty(amgAlbumId))
			{
				return infoList;
			}

			// Only the first album element whose albumID equals the id is read.
			string xPath = string.Format("/dmrResponse/album[albumID='{0}']", amgAlbumId);			
			XmlNodeList profileNodes = xml.SelectNodes(xPath);

			if (profileNodes.Count > 0)
			{
				XmlNode sibilarAlbumsNode = profileNodes[0].SelectSingleNode("similarAlbums");

				if (sibilarAlbumsNode != null)
				{
					XmlNodeList shortAlbumNodes = sibilarAlbumsNode.SelectNodes("shortAlbum");
					if (shortAlbumNodes.Count > 0)
					{
						string songName;
						string albumName;
						foreach (XmlNode shortAlbumNode in shortAlbumNodes)
						{
							// Entries without a title are skipped. The artist text may be null, in
							// which case ToString shows the title alone.
							songName = GetTextNode(shortAlbumNode.SelectSingleNode("title/text()"));
							if (!string.IsNullOrEmpty(songName))
							{
								albumName = GetTextNode(shortAlbumNode.SelectSingleNode("artistName/text()"));
								infoList.Add(new ExtentionInfoArtistAlbumItemData(albumName, songName));
							}
						}
					}
				}
			}
			
			return infoList;
		}

		/// <summary>
		/// Reads name under similarArtists/shortPerformer of the first performer whose performerID
		/// matches, and skips empty names.
		/// </summary>
		private List<ExtentionInfoArtistAlbumItemData> GetSimilarArtist(XmlDocument xml, string amgArtsitId)
		{
			List<ExtentionInfoArtistAlbumItemData> infoList = new List<ExtentionInfoArtistAlbumItemData>();
			if (xml == null
				|| string.IsNullOrEmpty(amgArtsitId))
			{
				return infoList;
			}

			string xPath = string.Format("/dmrResponse/performer[performerID='{0}']", amgArtsitId);
			XmlNodeList profileNodes = xml.SelectNodes(xPath);

			if (profileNodes.Count > 0)
			{
				XmlNode sibilarArtistsNode = profileNodes[0].SelectSingleNode("similarArtists");

				if (sibilarArtistsNode != null)
				{
					XmlNodeList shortPerformerNodes = sibilarArtistsNode.SelectNodes("shortPerformer");
					string artistName;
					foreach (XmlNode shortPerformerNode in shortPerformerNodes)
					{
						artistName = GetTextNode(shortPerformerNode.SelectSingleNode("name/text()"));
						if (!string.IsNullOrEmpty(artistName))
						{
							infoList.Add(new ExtentionInfoArtistAlbumItemData(artistName ));
						}
					}
				}
			}

			return infoList;
		}

		/// <summary>
		/// Same shape as GetSimilarArtist, reading influences/influence/name instead.
		/// </summary>
		private List<ExtentionInfoArtistAlbumItemData> GetInfluencesArtist(XmlDocument xml, string amgArtsitId)
		{
			List<ExtentionInfoArtistAlbumItemData> infoList = new List<ExtentionInfoArtistAlbumItemData>();
			if (xml == null
				|| string.IsNullOrEmpty(amgArtsitId))
			{
				return infoList;
			}

			string xPath = string.Format("/dmrResponse/performer[performerID='{0}']", amgArtsitId);
			XmlNodeList profileNodes = xml.SelectNodes(xPath);

			if (profileNodes.Count > 0)
			{
				XmlNode influencesNode = profileNodes[0].SelectSingleNode("influences");

				if (influencesNode != null)
				{
					XmlNodeList influenceNodes = influencesNode.SelectNodes("influence");
					string artistName;
					foreach (XmlNode influenceNode in influenceNodes)
					{
						artistName = GetTextNode(influenceNode.SelectSingleNode("name/text()"));
						if (!string.IsNullOrEmpty(artistName))
						{
							infoList.Add(new ExtentionInfoArtistAlbumItemData(artistName));
						}
					}
				}
			}

			return infoList;
		}

		/// <summary>
		/// Same shape as GetSimilarArtist, reading followers/follower/name instead.
		/// </summary>
		private List<ExtentionInfoArtistAlbumItemData> GetFollowersArtist(XmlDocument xml, string amgArtsitId)
		{
			List<ExtentionInfoArtistAlbumItemData> infoList = new List<ExtentionInfoArtistAlbumItemData>();
			if (xml == null
				|| string.IsNullOrEmpty(amgArtsitId))
			{
				return infoList;
			}

			string xPath = string.Format("/dmrResponse/performer[performerID='{0}']", amgArtsitId);
			XmlNodeList profileNodes = xml.SelectNodes(xPath);

			if (profileNodes.Count > 0)
			{
				XmlNode followersNode = profileNodes[0].SelectSingleNode("followers");

				if (followersNode != null)
				{
					XmlNodeList followerNodes = followersNode.SelectNodes("follower");
					string artistName;
					foreach (XmlNode follwerNode in followerNodes)
					{
						artistName = GetTextNode(follwerNode.SelectSingleNode("name/text()"));
						if (!string.IsNullOrEmpty(artistName))
						{
							infoList.Add(new ExtentionInfoArtistAlbumItemData(artistName));
						}
					}
				}
			}

			return infoList;
		}

		/// <summary>
		/// Maps each tone's ID through GALDENIXMetaDesc rather than using the tone's own name text.
		/// </summary>
		private List<ExtentionInfoArtistAlbumItemData> GetArtsitTones(XmlDocument xml, string amgArtsitId)
		{
			List<ExtentionInfoArtistAlbumItemData> infoList = new List<ExtentionInfoArtistAlbumItemData>();
			if (xml == null
				|| string.IsNullOrEmpty(amgArtsitId))
			{
				return infoList;
			}

			// METAのカテゴリ名単位にまとめる
			XmlNodeList toneNodes = xml.SelectNodes("/dmrResponse/performer/tones/tone");
			if (toneNodes.Count > 0)
			{
				string metaId;
				string lassoId;
				GALDENIXMetaDesc galdenixMeta = new GALDENIXMetaDesc();
				GALDENIXMetaDesc.Info info;

				foreach (XmlNode toneNode in toneNodes)
				{
					// LASSOのメタ情報を取得
					metaId = GetTextNode(toneNode.SelectSingleNode("ID/text()"));

					lassoId = GetTextNode(toneNode.SelectSingleNode("name/text()"));

					// Tones with no entry in GALDENIXMetaDesc are skipped. Mapped names are added once
					// each, even when several ids map to the same name.
					info = galdenixMeta.FindMetaTone(metaId);
					if (info != GALDENIXMetaDesc.NotFound)
					{
						lassoId = info.Name;
						// 未登録なら追加
						if (!IsCategoryContains(infoList, lassoId))
						{
							infoList.Add(new ExtentionInfoArtistAlbumItemData(lassoId));
						}
					}
				}
			}

			return infoList;
		}

		/// <summary>
		/// Linear, case-sensitive match on ArtistName, which for single-value entries is the
		/// displayed name.
		/// </summary>
		private bool IsCategoryContains(List<ExtentionInfoArtistAlbumItemData> list, string name)
		{
			int count = list.Count;
			// 同じ名前があるかどうか
			for (int i = 0; i < count; i++)
			{
				if (list[i].ArtistName == name )
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Collects the non-empty style names under every performer element, with no id mapping and
		/// no de-duplication.
		/// </summary>
		private List<ExtentionInfoArtistAlbumItemData> GetArtsitStyles(XmlDocument xml, string amgArtsitId)
		{
			List<ExtentionInfoArtistAlbumItemData> infoList = new List<ExtentionInfoArtistAlbumItemData>();
			if (xml == null
				|| string.IsNullOrEmpty(amgArtsitId))
			{
				return infoList;
			}

			XmlNodeList styleNodes = xml.SelectNodes("/dmrResponse/performer/styles/style");
			if (styleNodes.Count > 0)
			{
				string categoryName;
				foreach (XmlNode styleNode in styleNodes)
				{
					categoryName = GetTextNode(styleNode.SelectSingleNode("name/text()"));
					if (!string.IsNullOrEmpty(categoryName))
					{
						infoList.Add(new ExtentionInfoArtistAlbumItemData(categoryName));
					}
				}
			}

			return infoList;
		}

		/// <summary>
		/// Collects non-empty tone names from the first album matching the id, without mapping or
		/// de-duplication.
		/// </summary>
		private List<ExtentionInfoArtistAlbumItemData> GetAlbumTones(XmlDocument xml, string amgAlbumId)
		{
			List<ExtentionInfoArtistAlbumItemData> infoList = new List<ExtentionInfoArtistAlbumItemData>();
			if (xml == null
				|| string.IsNullOrEmpty(amgAlbumId))
			{
				return infoList;
			}

			string xPath = string.Format("/dmrResponse/album[albumID='{0}']", amgAlbumId);
			XmlNodeList profileNodes = xml.SelectNodes(xPath);

			if (profileNodes.Count > 0)
			{
				XmlNode tonesNode = profileNodes[0].SelectSingleNode("tones");

				if (tonesNode != null)
				{
					XmlNodeList toneNodes = tonesNode.SelectNodes("tone");

					if (toneNodes.Count > 0)
					{
						string toneName;
						foreach (XmlNode toneNode in toneNodes)
						{
							toneName = GetTextNode(toneNode.SelectSingleNode("name/text()"));
							if (!string.IsNullOrEmpty(toneName))
							{
								infoList.Add(new ExtentionInfoArtistAlbumItemData(toneName));
							}
						}
					}
				}
			}

			return infoList;
		}

		/// <summary>
		/// Like GetArtsitTones, but for the matching album's styles, mapped through FindMetaGenre.
		/// IDs without a mapping are skipped, and each mapped name is added once.
		/// </summary>
		private List<ExtentionInfoArtistAlbumItemData> GetAlbumStyles(XmlDocument xml, string amgAlbumId)
		{
			List<ExtentionInfoArtistAlbumItemData> infoList = new List<ExtentionInfoArtistAlbumItemData>();
			if (xml == null
				|| string.IsNullOrEmpty(amgAlbumId))
			{
				return infoList;
			}

			string xPath = string.Format("/dmrResponse/album[albumID='{0}']", amgAlbumId);
			XmlNodeList profileNodes = xml.SelectNodes(xPath);

			if (profileNodes.Count > 0)
			{
				XmlNode stylesNode = profileNodes[0].SelectSingleNode("styles");

				if (stylesNode != null)
				{
					XmlNodeList styleNodes = stylesNode.SelectNodes("style");
					if (styleNodes.Count > 0)
					{
						string metaId;
						string lassoId;
						GALDENIXMetaDesc galdenixMeta = new GALDENIXMetaDesc();
						GALDENIXMetaDesc.Info info;

						foreach (XmlNode styleNode in styleNodes)
						{
							// LASSOのメタ情報を取得
							metaId = GetTextNode(styleNode.SelectSingleNode("ID/text()"));

							info = galdenixMeta.FindMetaGenre(metaId);
							if (info != GALDENIXMetaDesc.NotFound)
							{
								lassoId = info.Name;
								// 未登録なら追加
								if (!IsCategoryContains(infoList, lassoId))
								{
									infoList.Add(new ExtentionInfoArtistAlbumItemData(lassoId));
								}
							}
						}
					}
				}
			}

			return infoList;
		}

		/// <summary>
		/// Collects the non-empty theme names of the first album matching the id, as written in the
		/// XML.
		/// </summary>
		private List<ExtentionInfoArtistAlbumItemData> GetAlbumThemes(XmlDocument xml, string amgAlbumId)
		{
			List<ExtentionInfoArtistAlbumItemData> infoList = new List<ExtentionInfoArtistAlbumItemData>();
			if (xml == null
				|| string.IsNullOrEmpty(amgAlbumId))
			{
				return infoList;
			}

			string xPath = string.Format("/dmrResponse/album[albumID='{0}']", amgAlbumId);
			XmlNodeList profileNodes = xml.SelectNodes(xPath);

			if (profileNodes.Count > 0)
			{
				XmlNode themesNode = profileNodes[0].SelectSingleNode("themes");

				if (themesNode != null)
				{
					XmlNodeList themeNodes = themesNode.SelectNodes("theme");
					if (themeNodes.Count > 0)
					{
						string themeName;
						foreach (XmlNode themeNode in themeNodes)
						{
							themeName = GetTextNode(themeNode.SelectSingleNode("name/text()"));
							if (!string.IsNullOrEmpty(themeName))
							{
								infoList.Add(new ExtentionInfoArtistAlbumItemData(themeName));
							}
						}
					}
				}
			}

			return infoList;
		}

		// infoテーブルの値を取得
		private void GetInfoTableValue(int subID, string key, out int[] intValues, out string[] strValues)
		{
			DataTable dataTableClone = _dbMaster.GetInfoTable();
			// Apostrophes in the key are doubled for the DataTable expression literal, so O'Neil
			// becomes 'O''Neil'. A null key formats as an empty string and matches KEY=''.
			string filter = string.Format("{0}={1} and {2}={3} and {4}='{5}'",
											"ATT_ID", (int)LassoAttId.AMG,
											"ATT_SUB_ID", subID,
											"KEY", key == null ? null : key.Replace("'", "''"));
			DataRow[] rows = dataTableClone.Select(filter);
			// Both outputs are always five-element arrays, zeros and empty strings when no row
			// matches, so callers can read status[0] without a null check.
			int[] ret1 = { 0, 0, 0, 0, 0 };
			intValues = ret1;
			string[] ret2 = { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
			strValues = ret2;

			if (0 < rows.Length)
			{
				DataRow row = rows[0];
				// Only the first matching row is used. These direct casts require non-null column
				// values.
				ret1[0] = (int)row["INT_VALUE1"];		// 拡張情報フラグ
				ret1[1] = (int)row["INT_VALUE2"];		// props アルバム情報
				ret1[2] = (int)row["INT_VALUE3"];		// ジャンル情報用
				ret1[3] = (int)row["INT_VALUE4"];		// 未使用
				ret1[4] = (int)row["INT_VALUE5"];		// 未使用
				ret2[0] = (string)row["STR_VALUE1"];		// Overview XML ID
				ret2[1] = (string)row["STR_VALUE2"];		// Tone XML ID
				ret2[2] = (string)row["STR_VALUE3"];	// 未使用
				ret2[3] = (string)row["STR_VALUE4"];		// Album XML ID
				ret2[4] = (string)row["STR_VALUE5"];		// 未使用
			}
		} // end of GetInfoTableValue

		/// <summary>
		/// 拡張情報情報の値を取得
		/// </summary>
		/// <param name="songId">楽曲ID</param>
		/// <param name="intValues">整数値格納場所（戻り値）</param>
		/// <param name="strValues">文字列値格納場所（戻り値）</param>
		/// <returns></returns>
		private bool GetSongAtt(string songId, out int[] intValues, out string[] strValues)
		{
			// Unlike GetInfoTableValue, this leaves both outputs null and returns false when the
			// song has no AMG row.
			intValues = null;
			strValues = null;

			// テーブルデータのクローン
			DataTable dataTableClone = _dbMaster.GetSongAttTable();

			DataView view = new DataView();
			view.Table = dataTableClone;
			view.RowFilter = string.Format("{0}={1}",
									"ATT_ID",
									(int)LassoAttId.AMG);
			view.Sort = "SONG_ID";
			int ind = view.Find(songId);
			// View indices start at 0, and Find returns -1 on a miss.
			if (-1 < ind)
			{
				intValues = new int[5];
				strValues = new string[5];

				DataRowView row = view[ind];
				
				intValues[0] = (int)row["INT_VALUE1"];		// 拡張情報フラグ
				intValues[1] = (int)row["INT_VALUE2"];		// props アルバム情報
				intValues[2] = (int)row["INT_VALUE3"];		// ジャンル情報用
				intValues[3] = (int)row["INT_VALUE4"];		// 未使用
				intValues[4] = (int)row["INT_VALUE5"];		// 未使用
				strValues[0] = (string)row["STR_VALUE1"];		// Overview XML ID
				strValues[1] = (string)row["STR_VALUE2"];		// Tone XML ID
				strValues[2] = (string)row["STR_VALUE3"];	// 未使用
				strValues[3] = (string)row["STR_VALUE4"];		// Album XML ID
				strValues[4] = (string)row["STR_VALUE5"];		// 未使用
				
				return true;
			}

			return false;
		} // end of GetSongAtt

		// ノードからデータ取得
		private string GetTextNode(XmlNode node)
		{
			// Returns null for a missing node. Callers test with IsNullOrEmpty, so a missing node
			// and an empty text node are treated alike.
			string data = null;
			if (node != null)
			{
				data = node.Value;
			}
			return data;
		} // end of GetTextNode

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container holding the context menu, then lets the base form
			// release the controls.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the controls and subscribes every event handler in this class. It also sets the
		/// input bounds used by SetFileInfo: year 0 to 9999 and track 0 to 999.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertySettingForm));
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.prevButton = new System.Windows.Forms.Button();
			this.nextButton = new System.Windows.Forms.Button();
			this.propertyGroupBox = new System.Windows.Forms.GroupBox();
			this.textBoxComposer = new System.Windows.Forms.TextBox();
			this.labelComposer = new System.Windows.Forms.Label();
			this.tabControlExtensionInfo = new System.Windows.Forms.TabControl();
			this.tabPageSongInfo = new System.Windows.Forms.TabPage();
			this.codecValue = new System.Windows.Forms.Label();
			this.codecLabel = new System.Windows.Forms.Label();
			this.fileSizeValue = new System.Windows.Forms.Label();
			this.sizeLabel = new System.Windows.Forms.Label();
			this.filePathGroupBox = new System.Windows.Forms.GroupBox();
			this.filePathValue = new System.Windows.Forms.Label();
			this.protecedValue = new System.Windows.Forms.Label();
			this.label17 = new System.Windows.Forms.Label();
			this.resisteredDayValue = new System.Windows.Forms.Label();
			this.channelValue = new System.Windows.Forms.Label();
			this.sanplingRateValue = new System.Windows.Forms.Label();
			this.bitrateValue = new System.Windows.Forms.Label();
			this.durationValue = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.labelChannel = new System.Windows.Forms.Label();
			this.labelSamplingRate = new System.Windows.Forms.Label();
			this.labelBitrate = new System.Windows.Forms.Label();
			this.labelDuration = new System.Windows.Forms.Label();
			this.tabPageExtentionInfo = new System.Windows.Forms.TabPage();
			this.treeViewExtention = new System.Windows.Forms.TreeView();
			this.contextMenuWebSearch = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.contextMenuWebSearch_Album = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuWebSearch_Artist = new System.Windows.Forms.ToolStripMenuItem();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.labelDetail = new System.Windows.Forms.Label();
			this.labelCategoryList = new System.Windows.Forms.Label();
			this.treeViewExtentionCategory = new System.Windows.Forms.TreeView();
			this.buttonDeleteExtensionInfo = new System.Windows.Forms.Button();
			this.genreComboBox = new Zalnodor.Controls.IxdavoGenreComboBox();
			this.ratingStarButton = new Zalnodor.Controls.IxdavoStarRatingButton();
			this.groupBoxAlbumArt = new System.Windows.Forms.GroupBox();
			this.albumArtPictureBox = new Zalnodor.Controls.IxdavoAlbumArtPictureBox();
			this.referenceImageButton = new System.Windows.Forms.Button();
			this.deleteImageButton = new System.Windows.Forms.Button();
			this.ratingLabel = new System.Windows.Forms.Label();
			this.yaerTextBox = new Zalnodor.Controls.IxdavoNumericTextBox();
			this.yearLabel = new System.Windows.Forms.Label();
			this.trackNumberTextBox = new Zalnodor.Controls.IxdavoNumericTextBox();
			this.trackNoLabel = new System.Windows.Forms.Label();
			this.albumNameTextBox = new System.Windows.Forms.TextBox();
			this.artistNameTextBox = new System.Windows.Forms.TextBox();
			this.genreNameLabel = new System.Windows.Forms.Label();
			this.albumNameLabel = new System.Windows.Forms.Label();
			this.artistNameLabel = new System.Windows.Forms.Label();
			this.songNameTextBox = new System.Windows.Forms.TextBox();
			this.songNameLabel = new System.Windows.Forms.Label();
			this.buttonEditExtensionInfo = new System.Windows.Forms.Button();
			this.propertyGroupBox.SuspendLayout();
			this.tabControlExtensionInfo.SuspendLayout();
			this.tabPageSongInfo.SuspendLayout();
			this.filePathGroupBox.SuspendLayout();
			this.tabPageExtentionInfo.SuspendLayout();
			this.contextMenuWebSearch.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.groupBoxAlbumArt.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.albumArtPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// okButton
			// 
			resources.ApplyResources(this.okButton, "okButton");
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.okButton.Name = "okButton";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// prevButton
			// 
			resources.ApplyResources(this.prevButton, "prevButton");
			this.prevButton.Name = "prevButton";
			this.prevButton.UseVisualStyleBackColor = true;
			this.prevButton.Click += new System.EventHandler(this.prevButton_Click);
			// 
			// nextButton
			// 
			resources.ApplyResources(this.nextButton, "nextButton");
			this.nextButton.Name = "nextButton";
			this.nextButton.UseVisualStyleBackColor = true;
			this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
			// 
			// propertyGroupBox
			// 
			resources.ApplyResources(this.propertyGroupBox, "propertyGroupBox");
			this.propertyGroupBox.Controls.Add(this.textBoxComposer);
			this.propertyGroupBox.Controls.Add(this.labelComposer);
			this.propertyGroupBox.Controls.Add(this.tabControlExtensionInfo);
			this.propertyGroupBox.Controls.Add(this.genreComboBox);
			this.propertyGroupBox.Controls.Add(this.ratingStarButton);
			this.propertyGroupBox.Controls.Add(this.groupBoxAlbumArt);
			this.propertyGroupBox.Controls.Add(this.ratingLabel);
			this.propertyGroupBox.Controls.Add(this.yaerTextBox);
			this.propertyGroupBox.Controls.Add(this.yearLabel);
			this.propertyGroupBox.Controls.Add(this.trackNumberTextBox);
			this.propertyGroupBox.Controls.Add(this.trackNoLabel);
			this.propertyGroupBox.Controls.Add(this.albumNameTextBox);
			this.propertyGroupBox.Controls.Add(this.artistNameTextBox);
			this.propertyGroupBox.Controls.Add(this.genreNameLabel);
			this.propertyGroupBox.Controls.Add(this.albumNameLabel);
			this.propertyGroupBox.Controls.Add(this.artistNameLabel);
			this.propertyGroupBox.Controls.Add(this.songNameTextBox);
			this.propertyGroupBox.Controls.Add(this.songNameLabel);
			this.propertyGroupBox.Name = "propertyGroupBox";
			this.propertyGroupBox.TabStop = false;
			// 
			// textBoxComposer
			// 
			resources.ApplyResources(this.textBoxComposer, "textBoxComposer");
			this.textBoxComposer.Name = "textBoxComposer";
			// 
			// labelComposer
			// 
			resources.ApplyResources(this.labelComposer, "labelComposer");
			this.labelComposer.Name = "labelComposer";
			// 
			// tabControlExtensionInfo
			// 
			this.tabControlExtensionInfo.Controls.Add(this.tabPageSongInfo);
			this.tabControlExtensionInfo.Controls.Add(this.tabPageExtentionInfo);
			resources.ApplyResources(this.tabControlExtensionInfo, "tabControlExtensionInfo");
			this.tabControlExtensionInfo.Name = "tabControlExtensionInfo";
			this.tabControlExtensionInfo.SelectedIndex = 0;
			// 
			// tabPageSongInfo
			// 
			this.tabPageSongInfo.Controls.Add(this.codecValue);
			this.tabPageSongInfo.Controls.Add(this.codecLabel);
			this.tabPageSongInfo.Controls.Add(this.fileSizeValue);
			this.tabPageSongInfo.Controls.Add(this.sizeLabel);
			this.tabPageSongInfo.Controls.Add(this.filePathGroupBox);
			this.tabPageSongInfo.Controls.Add(this.protecedValue);
			this.tabPageSongInfo.Controls.Add(this.label17);
			this.tabPageSongInfo.Controls.Add(this.resisteredDayValue);
			this.tabPageSongInfo.Controls.Add(this.channelValue);
			this.tabPageSongInfo.Controls.Add(this.sanplingRateValue);
			this.tabPageSongInfo.Controls.Add(this.bitrateValue);
			this.tabPageSongInfo.Controls.Add(this.durationValue);
			this.tabPageSongInfo.Controls.Add(this.label10);
			this.tabPageSongInfo.Controls.Add(this.labelChannel);
			this.tabPageSongInfo.Controls.Add(this.labelSamplingRate);
			this.tabPageSongInfo.Controls.Add(this.labelBitrate);
			this.tabPageSongInfo.Controls.Add(this.labelDuration);
			resources.ApplyResources(this.tabPageSongInfo, "tabPageSongInfo");
			this.tabPageSongInfo.Name = "tabPageSongInfo";
			this.tabPageSongInfo.UseVisualStyleBackColor = true;
			// 
			// codecValue
			// 
			resources.ApplyResources(this.codecValue, "codecValue");
			this.codecValue.Name = "codecValue";
			// 
			// codecLabel
			// 
			resources.ApplyResources(this.codecLabel, "codecLabel");
			this.codecLabel.Name = "codecLabel";
			// 
			// fileSizeValue
			// 
			resources.ApplyResources(this.fileSizeValue, "fileSizeValue");
			this.fileSizeValue.Name = "fileSizeValue";
			// 
			// sizeLabel
			// 
			resources.ApplyResources(this.sizeLabel, "sizeLabel");
			this.sizeLabel.Name = "sizeLabel";
			// 
			// filePathGroupBox
			// 
			this.filePathGroupBox.Controls.Add(this.filePathValue);
			resources.ApplyResources(this.filePathGroupBox, "filePathGroupBox");
			this.filePathGroupBox.Name = "filePathGroupBox";
			this.filePathGroupBox.TabStop = false;
			// 
			// filePathValue
			// 
			resources.ApplyResources(this.filePathValue, "filePathValue");
			this.filePathValue.MaximumSize = new System.Drawing.Size(562, 0);
			this.filePathValue.Name = "filePathValue";
			// 
			// protecedValue
			// 
			resources.ApplyResources(this.protecedValue, "protecedValue");
			this.protecedValue.Name = "protecedValue";
			// 
			// label17
			// 
			resources.ApplyResources(this.label17, "label17");
			this.label17.Name = "label17";
			// 
			// resisteredDayValue
			// 
			resources.ApplyResources(this.resisteredDayValue, "resisteredDayValue");
			this.resisteredDayValue.Name = "resisteredDayValue";
			// 
			// channelValue
			// 
			resources.ApplyResources(this.channelValue, "channelValue");
			this.channelValue.Name = "channelValue";
			// 
			// sanplingRateValue
			// 
			resources.ApplyResources(this.sanplingRateValue, "sanplingRateValue");
			this.sanplingRateValue.Name = "sanplingRateValue";
			// 
			// bitrateValue
			// 
			resources.ApplyResources(this.bitrateValue, "bitrateValue");
			this.bitrateValue.Name = "bitrateValue";
			// 
			// durationValue
			// 
			resources.ApplyResources(this.durationValue, "durationValue");
			this.durationValue.Name = "durationValue";
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// labelChannel
			// 
			resources.ApplyResources(this.labelChannel, "labelChannel");
			this.labelChannel.Name = "labelChannel";
			// 
			// labelSamplingRate
			// 
			resources.ApplyResources(this.labelSamplingRate, "labelSamplingRate");
			this.labelSamplingRate.Name = "labelSamplingRate";
			// 
			// labelBitrate
			// 
			resources.ApplyResources(this.labelBitrate, "labelBitrate");
			this.labelBitrate.Name = "labelBitrate";
			// 
			// labelDuration
			// 
			resources.ApplyResources(this.labelDuration, "labelDuration");
			this.labelDuration.Name = "labelDuration";
			// 
			// tabPageExtentionInfo
			// 
			this.tabPageExtentionInfo.Controls.Add(this.buttonEditExtensionInfo);
			this.tabPageExtentionInfo.Controls.Add(this.treeViewExtention);
			this.tabPageExtentionInfo.Controls.Add(this.pictureBox1);
			this.tabPageExtentionInfo.Controls.Add(this.labelDetail);
			this.tabPageExtentionInfo.Controls.Add(this.labelCategoryList);
			this.tabPageExtentionInfo.Controls.Add(this.treeViewExtentionCategory);
			this.tabPageExtentionInfo.Controls.Add(this.buttonDeleteExtensionInfo);
			resources.ApplyResources(this.tabPageExtentionInfo, "tabPageExtentionInfo");
			this.tabPageExtentionInfo.Name = "tabPageExtentionInfo";
			this.tabPageExtentionInfo.UseVisualStyleBackColor = true;
			// 
			// treeViewExtention
			// 
			this.treeViewExtention.ContextMenuStrip = this.contextMenuWebSearch;
			this.treeViewExtention.FullRowSelect = true;
			this.treeViewExtention.HideSelection = false;
			this.treeViewExtention.ItemHeight = 13;
			resources.ApplyResources(this.treeViewExtention, "treeViewExtention");
			this.treeViewExtention.Name = "treeViewExtention";
			this.treeViewExtention.ShowLines = false;
			this.treeViewExtention.ShowPlusMinus = false;
			this.treeViewExtention.ShowRootLines = false;
			this.treeViewExtention.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeViewExtention_MouseDown);
			// 
			// contextMenuWebSearch
			// 
			this.contextMenuWebSearch.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.contextMenuWebSearch_Album,
			this.contextMenuWebSearch_Artist});
			this.contextMenuWebSearch.Name = "contextMenuWebSearch";
			resources.ApplyResources(this.contextMenuWebSearch, "contextMenuWebSearch");
			this.contextMenuWebSearch.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuWebSearch_Opening);
			// 
			// contextMenuWebSearch_Album
			// 
			this.contextMenuWebSearch_Album.Name = "contextMenuWebSearch_Album";
			resources.ApplyResources(this.contextMenuWebSearch_Album, "contextMenuWebSearch_Album");
			// 
			// contextMenuWebSearch_Artist
			// 
			this.contextMenuWebSearch_Artist.Name = "contextMenuWebSearch_Artist";
			resources.ApplyResources(this.contextMenuWebSearch_Artist, "contextMenuWebSearch_Artist");
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// labelDetail
			// 
			resources.ApplyResources(this.labelDetail, "labelDetail");
			this.labelDetail.Name = "labelDetail";
			// 
			// labelCategoryList
			// 
			resources.ApplyResources(this.labelCategoryList, "labelCategoryList");
			this.labelCategoryList.Name = "labelCategoryList";
			// 
			// treeViewExtentionCategory
			// 
			this.treeViewExtentionCategory.FullRowSelect = true;
			this.treeViewExtentionCategory.HideSelection = false;
			this.treeViewExtentionCategory.ItemHeight = 13;
			resources.ApplyResources(this.treeViewExtentionCategory, "treeViewExtentionCategory");
			this.treeViewExtentionCategory.Name = "treeViewExtentionCategory";
			this.treeViewExtentionCategory.ShowLines = false;
			this.treeViewExtentionCategory.ShowPlusMinus = false;
			this.treeViewExtentionCategory.ShowRootLines = false;
			this.treeViewExtentionCategory.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewExtentionCategory_AfterSelect);
			this.treeViewExtentionCategory.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeViewExtentionCategory_MouseDown);
			// 
			// buttonDeleteExtensionInfo
			// 
			resources.ApplyResources(this.buttonDeleteExtensionInfo, "buttonDeleteExtensionInfo");
			this.buttonDeleteExtensionInfo.Name = "buttonDeleteExtensionInfo";
			this.buttonDeleteExtensionInfo.UseVisualStyleBackColor = true;
			this.buttonDeleteExtensionInfo.Click += new System.EventHandler(this.buttonDeleteExtensionInfo_Click);
			// 
			// genreComboBox
			// 
			this.genreComboBox.FormattingEnabled = true;
			resources.ApplyResources(this.genreComboBox, "genreComboBox");
			this.genreComboBox.Name = "genreComboBox";
			// 
			// ratingStarButton
			// 
			this.ratingStarButton.DrawClearButton = true;
			resources.ApplyResources(this.ratingStarButton, "ratingStarButton");
			this.ratingStarButton.Name = "ratingStarButton";
			this.ratingStarButton.NumberOfStars = 5;
			this.ratingStarButton.SelectedStars = 0;
			this.ratingStarButton.TabStop = false;
			// 
			// groupBoxAlbumArt
			// 
			this.groupBoxAlbumArt.Controls.Add(this.albumArtPictureBox);
			this.groupBoxAlbumArt.Controls.Add(this.referenceImageButton);
			this.groupBoxAlbumArt.Controls.Add(this.deleteImageButton);
			resources.ApplyResources(this.groupBoxAlbumArt, "groupBoxAlbumArt");
			this.groupBoxAlbumArt.Name = "groupBoxAlbumArt";
			this.groupBoxAlbumArt.TabStop = false;
			// 
			// albumArtPictureBox
			// 
			this.albumArtPictureBox.AlbumArt = null;
			this.albumArtPictureBox.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.albumArtPictureBox, "albumArtPictureBox");
			this.albumArtPictureBox.Caption = null;
			this.albumArtPictureBox.Cursor = System.Windows.Forms.Cursors.Default;
			this.albumArtPictureBox.IsAlbumArtChanged = false;
			this.albumArtPictureBox.Name = "albumArtPictureBox";
			this.albumArtPictureBox.TabStop = false;
			// 
			// referenceImageButton
			// 
			resources.ApplyResources(this.referenceImageButton, "referenceImageButton");
			this.referenceImageButton.Name = "referenceImageButton";
			this.referenceImageButton.UseVisualStyleBackColor = true;
			this.referenceImageButton.Click += new System.EventHandler(this.referenceImageButton_Click);
			// 
			// deleteImageButton
			// 
			resources.ApplyResources(this.deleteImageButton, "deleteImageButton");
			this.deleteImageButton.Name = "deleteImageButton";
			this.deleteImageButton.UseVisualStyleBackColor = true;
			this.deleteImageButton.Click += new System.EventHandler(this.deleteImageButton_Click);
			// 
			// ratingLabel
			// 
			resources.ApplyResources(this.ratingLabel, "ratingLabel");
			this.ratingLabel.Name = "ratingLabel";
			// 
			// yaerTextBox
			// 
			resources.ApplyResources(this.yaerTextBox, "yaerTextBox");
			this.yaerTextBox.MaxValue = 9999;
			this.yaerTextBox.MinValue = 0;
			this.yaerTextBox.Name = "yaerTextBox";
			// 
			// yearLabel
			// 
			resources.ApplyResources(this.yearLabel, "yearLabel");
			this.yearLabel.Name = "yearLabel";
			// 
			// trackNumberTextBox
			// 
			resources.ApplyResources(this.trackNumberTextBox, "trackNumberTextBox");
			this.trackNumberTextBox.MaxValue = 999;
			this.trackNumberTextBox.MinValue = 0;
			this.trackNumberTextBox.Name = "trackNumberTextBox";
			// 
			// trackNoLabel
			// 
			resources.ApplyResources(this.trackNoLabel, "trackNoLabel");
			this.trackNoLabel.Name = "trackNoLabel";
			// 
			// albumNameTextBox
			// 
			resources.ApplyResources(this.albumNameTextBox, "albumNameTextBox");
			this.albumNameTextBox.Name = "albumNameTextBox";
			// 
			// artistNameTextBox
			// 
			resources.ApplyResources(this.artistNameTextBox, "artistNameTextBox");
			this.artistNameTextBox.Name = "artistNameTextBox";
			// 
			// genreNameLabel
			// 
			resources.ApplyResources(this.genreNameLabel, "genreNameLabel");
			this.genreNameLabel.Name = "genreNameLabel";
			// 
			// albumNameLabel
			// 
			resources.ApplyResources(this.albumNameLabel, "albumNameLabel");
			this.albumNameLabel.Name = "albumNameLabel";
			// 
			// artistNameLabel
			// 
			resources.ApplyResources(this.artistNameLabel, "artistNameLabel");
			this.artistNameLabel.Name = "artistNameLabel";
			// 
			// songNameTextBox
			// 
			resources.ApplyResources(this.songNameTextBox, "songNameTextBox");
			this.songNameTextBox.Name = "songNameTextBox";
			this.songNameTextBox.TextChanged += new System.EventHandler(this.songNameTextBox_TextChanged);
			// 
			// songNameLabel
			// 
			resources.ApplyResources(this.songNameLabel, "songNameLabel");
			this.songNameLabel.Name = "songNameLabel";
			// 
			// buttonEditExtensionInfo
			// 
			resources.ApplyResources(this.buttonEditExtensionInfo, "buttonEditExtensionInfo");
			this.buttonEditExtensionInfo.Name = "buttonEditExtensionInfo";
			this.buttonEditExtensionInfo.UseVisualStyleBackColor = true;
			this.buttonEditExtensionInfo.Click += new System.EventHandler(this.buttonEditExtensionInfo_Click);
			// 
			// PropertySettingForm
			// 
			this.AcceptButton = this.okButton;
			this.AllowDrop = true;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.CancelButton = this.cancelButton;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.propertyGroupBox);
			this.Controls.Add(this.nextButton);
			this.Controls.Add(this.prevButton);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PropertySettingForm";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.PropertySettingForm_Load);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.PropertySettingForm_DragDrop);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.PropertySettingForm_DragEnter);
			this.propertyGroupBox.ResumeLayout(false);
			this.propertyGroupBox.PerformLayout();
			this.tabControlExtensionInfo.ResumeLayout(false);
			this.tabPageSongInfo.ResumeLayout(false);
			this.tabPageSongInfo.PerformLayout();
			this.filePathGroupBox.ResumeLayout(false);
			this.filePathGroupBox.PerformLayout();
			this.tabPageExtentionInfo.ResumeLayout(false);
			this.tabPageExtentionInfo.PerformLayout();
			this.contextMenuWebSearch.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.groupBoxAlbumArt.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.albumArtPictureBox)).EndInit();
			this.ResumeLayout(false);
		}

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button prevButton;
		private System.Windows.Forms.Button nextButton;
		private System.Windows.Forms.GroupBox propertyGroupBox;
		private System.Windows.Forms.Label ratingLabel;
		private Zalnodor.Controls.IxdavoNumericTextBox yaerTextBox;
		private System.Windows.Forms.Label yearLabel;
		private Zalnodor.Controls.IxdavoNumericTextBox trackNumberTextBox;
		private System.Windows.Forms.Label trackNoLabel;
		private System.Windows.Forms.TextBox albumNameTextBox;
		private System.Windows.Forms.TextBox artistNameTextBox;
		private System.Windows.Forms.Label genreNameLabel;
		private System.Windows.Forms.Label albumNameLabel;
		private System.Windows.Forms.Label artistNameLabel;
		private System.Windows.Forms.TextBox songNameTextBox;
		private System.Windows.Forms.Label songNameLabel;
		private System.Windows.Forms.GroupBox groupBoxAlbumArt;
		private System.Windows.Forms.Button referenceImageButton;
		private System.Windows.Forms.Button deleteImageButton;
		private Zalnodor.Controls.IxdavoStarRatingButton ratingStarButton;
		private Zalnodor.Controls.IxdavoGenreComboBox genreComboBox;
		private Zalnodor.Controls.IxdavoAlbumArtPictureBox albumArtPictureBox;
		private System.Windows.Forms.TabControl tabControlExtensionInfo;
		private System.Windows.Forms.TabPage tabPageSongInfo;
		private System.Windows.Forms.TabPage tabPageExtentionInfo;
		private System.Windows.Forms.Button buttonDeleteExtensionInfo;
		private System.Windows.Forms.TreeView treeViewExtentionCategory;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label labelDetail;
		private System.Windows.Forms.Label labelCategoryList;
		private System.Windows.Forms.Label codecValue;
		private System.Windows.Forms.Label codecLabel;
		private System.Windows.Forms.Label fileSizeValue;
		private System.Windows.Forms.Label sizeLabel;
		private System.Windows.Forms.GroupBox filePathGroupBox;
		private System.Windows.Forms.Label filePathValue;
		private System.Windows.Forms.Label protecedValue;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label resisteredDayValue;
		private System.Windows.Forms.Label channelValue;
		private System.Windows.Forms.Label sanplingRateValue;
		private System.Windows.Forms.Label bitrateValue;
		private System.Windows.Forms.Label durationValue;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label labelChannel;
		private System.Windows.Forms.Label labelSamplingRate;
		private System.Windows.Forms.Label labelBitrate;
		private System.Windows.Forms.Label labelDuration;
		private System.Windows.Forms.ContextMenuStrip contextMenuWebSearch;
		/// <summary>
		/// Public, unlike the other controls, so code outside the form can reach the two web-search
		/// menu items. This form only sets their Visible and Enabled state.
		/// </summary>
		public System.Windows.Forms.ToolStripMenuItem contextMenuWebSearch_Album;
		public System.Windows.Forms.ToolStripMenuItem contextMenuWebSearch_Artist;
		private System.Windows.Forms.TextBox textBoxComposer;
		private System.Windows.Forms.Label labelComposer;
		private System.Windows.Forms.TreeView treeViewExtention;
		private System.Windows.Forms.Button buttonEditExtensionInfo;

		// 拡張情報編集支援の右クリック用コンテキストメニューの結果反映処理。
		// 選択したアルバム名、アーティスト名を取得。
		public class ExtentionInfoArtistAlbumItemData : IComparable
		{
			/// <summary>
			/// A single-value entry: the second part is empty, so ToString shows just this value.
			/// </summary>
			public ExtentionInfoArtistAlbumItemData(string artistName) : this(artistName, string.Empty)
			{
			}

			public ExtentionInfoArtistAlbumItemData(string artistName, string albumName)
			{
				_artistName = artistName;
				_albumName = albumName;
			}

			public int CompareTo(object other)
			{
				// Orders by display text, so List.Sort in SetExtentionSongInfo sorts on what the
				// user sees.
				return this.ToString().CompareTo(other.ToString());
			}

			public string ArtistName
			{
				get
				{
					return _artistName;
				}
			}

			public string AlbumAlbum
			{
				get
				{
					return _albumName;
				}
			}

			public override string ToString()
			{
				// An empty or null second part shows the first value alone. Otherwise the form is
				// "second / first", for example ("B", "A") shows "A / B".
				if (string.IsNullOrEmpty(_albumName))
				{
					return _artistName;
				}

				return _albumName + " / " + _artistName;
			}

			string _artistName;
			string _albumName;
		} // end of ExtentionInfoArtistAlbumItemData

	} // end of PropertySettingForm
} // end of Zalnodor
