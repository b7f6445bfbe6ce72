/*
 * Edits shared tags for every song selected in a grid and writes only the fields whose checkbox is
 * ticked. Changing a field's control ticks its checkbox through the TextChanged, star-selection or
 * album-art-change handlers. On OK, the handler builds one SongInfo plus a bit mask of the ticked
 * fields and passes both, with the selected song IDs and the grid's NowTargetID, to a single
 * UpdateSongs call. Suggestion lists are pulled on load through the AutoCompleteDataRequested
 * event and cached per type. A second dialog can prefill artist and album and sets a flag the
 * caller reads after closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Zalnodor.Common;
using Zalnodor.Controls;
using Zalnodor.Music.Database;
using Zalnodor.Music.File;
using Zalnodor.Music.Types;
using Zalnodor.Properties;
using Zalnodor.Lasso;

namespace Zalnodor
{
	/// <summary>
	/// Modal dialog: the result is OK after the OK button whether or not any field was written, and
	/// callers read IsLassoInfoEdited separately to learn whether the extended-info dialog was
	/// accepted.
	/// </summary>
	public class MultiPropertySettingForm : IxdavoForm
	{
		#region event
		/// <summary>
		/// Raised at most once per AutoCompleteDataType, during OnLoad, so handlers must be
		/// attached before the form is shown; a handler answers by filling AutoCompleteDataList on
		/// the args.
		/// </summary>
		public event PropertyAutoCompleteDataRequestEventHandler AutoCompleteDataRequested;
		#endregion
		#region Constructors
		public MultiPropertySettingForm(Zalnodor.Music.Database.IMasterDatabase2 dataBase, IxdavoDataGridView fileListView, List<string> genreList)
		{
			_dbMaster = dataBase;
			InitializeComponent();
			// Runs after InitializeComponent because it reads and wires the designer-created
			// controls, which are null before that call.
			InitializeControl(fileListView, genreList);
		}
		#endregion

		#region Other Methods

		private void InitializeControl(IxdavoDataGridView fileListView, List<string> genreList)
		{
			_fileListView = fileListView;

			// A blank first item lets the user pick an empty value, which the OK handler treats as
			// clearing the year or track number rather than skipping it.
			comboBoxTrackNumber.Items.Add("");
			comboBoxYear.Items.Add("");
			this.InitializeGenreComboBox(genreList);
			// The star control has no text to change, so its selection event is what ticks the
			// rating checkbox.
			this.starRatingButton.OnSelectedChanged += delegate(object sender, EventArgs e)
			{
				this.checkBoxRating.Checked = true;
			};

			albumArtPictureBox.Caption = checkBoxAlbumArt.Text;

			this.buttonEditExtensionInfo.Visible = true;
		}

		private void InitializeGenreComboBox(List<string> addGenreNameList)
		{
			List<string> genreList = new List<string>();
			// Builds names for genre indices 0 through 125 inclusive, 126 entries, then the genre
			// combo merges them with the caller's extra names.
			for (int i = 0; i <= 125; i++)
			{
				string genreName = SongFinder.GetGenreString(i);
				genreList.Add(genreName);
			}
			comboBoxGenre.InitializeGenreList(genreList, addGenreNameList);
		}

		/// <summary>
		/// Skips null, empty and already-present values, so the list {"3", "3", ""} adds "3" only
		/// once.
		/// </summary>
		private void SetToDropDownList(ComboBox cb, string value)
		{
			if (value != null && value != "" && !cb.Items.Contains(value))
			{
				cb.Items.Add(value);
			}
		}
		#endregion

		#region Event Handler

		/// <summary>
		/// OKボタンが押下されたときの処理
		/// </summary>
		private void buttonOk_Click(object sender, EventArgs e)
		{
			// Returning here skips the update, but the dialog still closes as OK because the
			// designer gives buttonOk a DialogResult of OK.
			if (_fileListView.SelectedRows.Count < 1)
			{
				return;
			}

			List<string> upDateIdlist = new List<string>();
			foreach (DataGridViewRow row in _fileListView.SelectedRows)
			{
				// Each selected row needs a non-null SONG_ID cell value, or ToString throws before
				// any update is made.
				string songId = row.Cells["SONG_ID"].Value.ToString();
				upDateIdlist.Add(songId);
			}

			uint nowTargetId = _fileListView.NowTargetID;

			// Starts with no bits; each ticked field that yields a usable value ORs in its bit.
			// SongInfo members without a bit stay at their defaults.
			UpdateSongsMask updMask = (UpdateSongsMask)0L;
			ISongInfo songInfo = new SongInfo();

			if (checkBoxArtist.Checked)
			{
				string artistName = textBoxArtist.Text;
				songInfo.ARTIST_NAME = artistName;
				updMask = updMask | UpdateSongsMask.UPD_MASK_ARTIST_NAME;
			}

			if (checkBoxAlbum.Checked)
			{
				string albumName = textBoxAlbum.Text;
				songInfo.ALBUM_NAME = albumName;
				updMask = updMask | UpdateSongsMask.UPD_MASK_ALBUM_NAME;
			}

			if (checkBoxGenre.Checked)
			{
				string genreName = this.comboBoxGenre.Text;
				songInfo.GENRE_NAME = genreName;
				updMask = updMask | UpdateSongsMask.UPD_MASK_GENRE_NAME;
			}

			if (checkBoxYear.Checked)
			{
				// The code treats -1 as "no number". Text "1999" writes YEAR "1999"; empty text
				// writes an empty YEAR; any other text giving -1 leaves the year out even though
				// it is ticked.
				int year = this.comboBoxYear.ToInteger();
				if (!year.Equals(-1))
				{
					songInfo.YEAR = year.ToString();
					updMask = updMask | UpdateSongsMask.UPD_MASK_YEAR;
				}
				else if (string.IsNullOrEmpty(this.comboBoxYear.Text))
				{
					songInfo.YEAR = string.Empty;
					updMask = updMask | UpdateSongsMask.UPD_MASK_YEAR;
				}
			}

			if (checkBoxTrackNo.Checked)
			{
				// Same rule as the year, except a blank track is written as 0 because ALBUM_TRACK
				// holds an integer.
				int trackNo = this.comboBoxTrackNumber.ToInteger();
				if (!trackNo.Equals(-1))
				{
					songInfo.ALBUM_TRACK = trackNo;
					updMask = updMask | UpdateSongsMask.UPD_MASK_ALBUM_TRACK;
				}
				else if (string.IsNullOrEmpty(this.comboBoxTrackNumber.Text))
				{
					songInfo.ALBUM_TRACK = 0;
					updMask = updMask | UpdateSongsMask.UPD_MASK_ALBUM_TRACK;
				}
			}

			if (checkBoxRating.Checked)
			{
				// The value is written as the control reports it; the designer gives the control 5
				// stars and a clear button.
				int rating = starRatingButton.SelectedStars;
				songInfo.USER_RATING = rating;
				updMask = updMask | UpdateSongsMask.UPD_MASK_USER_RATING;
			}

			if (checkBoxAlbumArt.Checked)
			{
				// A ticked but empty picture box, for example after Delete, sends a null PICT_ID
				// with the bit set instead of leaving the field out.
				if (albumArtPictureBox.AlbumArt == null)
				{
					songInfo.PICT_ID = null;
				}
				else
				{
					songInfo.PICT_ID = Zalnodor.Music.Types.PictureContents.FromImage(albumArtPictureBox.AlbumArt);
				}
				updMask = updMask | UpdateSongsMask.UPD_MASK_PICT_ID;
			}

			if (checkBoxComposer.Checked)
			{
				songInfo.COMPOSER_NAME = textBoxComposer.Text;
				updMask = updMask | UpdateSongsMask.UPD_MASK_COMPOSER_NAME;
			}

			// 更新するものがあれば更新処理
			if (updMask != (UpdateSongsMask)0L)
			{
				// UpdateSongs runs synchronously on the UI thread, so the wait cursor covers the
				// whole write.
				this.Cursor = Cursors.WaitCursor;
				_dbMaster.UpdateSongs(nowTargetId, upDateIdlist, updMask, songInfo);
				this.Cursor = Cursors.Default;
			}
			// ダイアログを閉じる
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Cancelボタンが押下されたときの処理
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			// ダイアログを閉じる
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// 参照ボタンが押下されたときの処理
		/// </summary>
		private void buttonReference_Click(object sender, EventArgs e)
		{
			// Arguments are the dialog title, the file filter and the message shown for an
			// unsupported file.
			this.albumArtPictureBox.OpenAlbumArtFileDialog(Resources.String_Property_ImportImageDialogTitle
				, Resources.String_Property_ImportImageFilter, Resources.String_MsgBox_NotSupportedFile);
		}

		/// <summary>
		/// 削除ボタンが押下されたときの処理
		/// </summary>
		private void buttonDelete_Click(object sender, EventArgs e)
		{
			// Leaves AlbumArt null, which OK writes as a null PICT_ID when the album art box is
			// ticked.
			this.albumArtPictureBox.SetAlbumArt(null);
		}

		/// <summary>
		/// Also fires when code sets the text, which is why the extended-info handler clears text
		/// before unticking.
		/// </summary>
		private void textBoxArtist_TextChanged(object sender, EventArgs e)
		{
			checkBoxArtist.Checked = true;
		}

		private void textBoxAlbum_TextChanged(object sender, EventArgs e)
		{
			checkBoxAlbum.Checked = true;
		}

		private void comboBoxGenre_TextChanged(object sender, EventArgs e)
		{
			checkBoxGenre.Checked = true;
		}

		private void comboBoxYear_TextChanged(object sender, EventArgs e)
		{
			checkBoxYear.Checked = true;
		}

		private void comboBoxTrackNumber_TextChanged(object sender, EventArgs e)
		{
			checkBoxTrackNo.Checked = true;
		}

		private void albumArtPictureBox_AlbumArtChange(object sender, EventArgs e)
		{
			checkBoxAlbumArt.Checked = true;
		}

		private void textBoxComposer_TextChanged(object sender, EventArgs e)
		{
			checkBoxComposer.Checked = true;
		}

		/// <summary>
		/// The form accepts drops anywhere because AllowDrop is set, and the picture box decides
		/// how to load the dropped data.
		/// </summary>
		private void MultiPropertySettingForm_DragDrop(object sender, DragEventArgs e)
		{
			albumArtPictureBox.AlbumArtDragDrop(e, Resources.String_MsgBox_NotSupportedFile);
		}

		private void MultiPropertySettingForm_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = albumArtPictureBox.AlbumArtDragEnter(e);
		}

		#endregion

		#region Methods
		protected override void OnLoad(EventArgs e)
		{
			// Filled before base.OnLoad raises Load, so the lists are already in place for any
			// Load subscriber.
			this.InitializeAutoCompleteData();
			base.OnLoad(e);
		}

		private void InitializeAutoCompleteData()
		{
			SetAutoCompleteData(AutoCompleteDataType.SongName);
			SetAutoCompleteData(AutoCompleteDataType.AritstName);
			SetAutoCompleteData(AutoCompleteDataType.AlbumName);
			SetAutoCompleteData(AutoCompleteDataType.GenreName);
			SetAutoCompleteData(AutoCompleteDataType.TrackNo);
			SetAutoCompleteData(AutoCompleteDataType.Year);
			SetAutoCompleteData(AutoCompleteDataType.ArtistAndComposer);
		}

		private void SetAutoCompleteData(AutoCompleteDataType type)
		{
			// A null result (no subscriber, or the handler left the list null) leaves that control
			// without suggestions.
			var list = AutoCompleteDataRequestEvent(type);
			if (list != null)
			{
				switch (type)
				{
					case AutoCompleteDataType.AritstName:
						var artistList = new AutoCompleteStringCollection();
						artistList.AddRange(list.ToArray());
						this.textBoxArtist.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
						this.textBoxArtist.AutoCompleteSource = AutoCompleteSource.CustomSource;
						this.textBoxArtist.AutoCompleteCustomSource = artistList;
						break;
					case AutoCompleteDataType.AlbumName:
						var albumList = new AutoCompleteStringCollection();
						albumList.AddRange(list.ToArray());
						this.textBoxAlbum.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
						this.textBoxAlbum.AutoCompleteSource = AutoCompleteSource.CustomSource;
						this.textBoxAlbum.AutoCompleteCustomSource = albumList;
						break;
					case AutoCompleteDataType.GenreName:
						// The blank entry goes in first; SetToDropDownList then drops blanks and
						// duplicates from the list.
						comboBoxGenre.Items.Add("");
						foreach (var genre in list)
						{
							SetToDropDownList(this.comboBoxGenre, genre);
						}
						this.comboBoxGenre.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
						this.comboBoxGenre.AutoCompleteSource = AutoCompleteSource.ListItems;
						break;
					case AutoCompleteDataType.TrackNo:
						foreach (var track in list)
						{
							SetToDropDownList(this.comboBoxTrackNumber, track);
						}
						break;
					case AutoCompleteDataType.Year:
						foreach (var year in list)
						{
							SetToDropDownList(this.comboBoxYear, year);
						}
						break;
					// The composer box is given the combined artist-and-composer list.
					case AutoCompleteDataType.ArtistAndComposer:
						var composerList = new AutoCompleteStringCollection();
						composerList.AddRange(list.ToArray());
						this.textBoxComposer.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
						this.textBoxComposer.AutoCompleteSource = AutoCompleteSource.CustomSource;
						this.textBoxComposer.AutoCompleteCustomSource = composerList;
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// One list per type for the form's lifetime, keyed so repeat requests never raise the
		/// event again; a null answer is cached as well.
		/// </summary>
		private Dictionary<AutoCompleteDataType, List<string>> _dictAutoCompleteDataList = new Dictionary<AutoCompleteDataType, List<string>>();
		private List<string> AutoCompleteDataRequestEvent(AutoCompleteDataType type)
		{
			List<string> res = null;
			// With no subscribers nothing is cached, so a later request after a handler is
			// attached still raises the event.
			if (this.AutoCompleteDataRequested != null)
			{
				if (!this._dictAutoCompleteDataList.ContainsKey(type))
				{
					var e = new PropertyAutoCompleteDataRequestArgs(type);
					this.AutoCompleteDataRequested(this, e);
					this._dictAutoCompleteDataList.Add(type, e.AutoCompleteDataList);
					res = e.AutoCompleteDataList;
				}
				else
				{
					res = this._dictAutoCompleteDataList[type];
				}
			}
			return res;
		}
		#endregion

		#region フィールド
		private IMasterDatabase2 _dbMaster;
		private IxdavoDataGridView _fileListView;
		#endregion

		//--------------------------------------------
		// Lasso 情報の変更をしたかどうかのフラグ
		private bool _IsLassoInfoEdited = false;
		/// <summary>
		/// LassoInfo取得
		/// </summary>
		public bool IsLassoInfoEdited
		{
			get { return _IsLassoInfoEdited; }
		}
		/// <summary>
		/// 拡張情報編集 ボタンクリック
		/// </summary>
		private void buttonEditExtensionInfo_Click(object sender, EventArgs e)
		{
			IList<string> songIds = new List<string>();
			foreach (DataGridViewRow row in _fileListView.SelectedRows)
			{
				string songId = row.Cells["SONG_ID"].Value.ToString();
				songIds.Add(songId);
			}
			EditExInfoForm dlg = new EditExInfoForm();
			if (dlg.ShowDialog(this._dbMaster, songIds) == DialogResult.OK)
			{
				// The checker decides whether artist and album are overwritten; a false flag
				// leaves that field and its checkbox as they were.
				LassoPropertyReplaceSettingsChecker stInfo = new LassoPropertyReplaceSettingsChecker();
				// Artist
				if (stInfo.IsReplaceArtistName)
				{
					// A non-empty name fills and ticks the artist; an empty one clears and unticks
					// it, so OK will not write a blank artist.
					if (!String.IsNullOrEmpty(dlg.SelectedArtist.Name))
					{
						textBoxArtist.Text = dlg.SelectedArtist.Name;
						checkBoxArtist.Checked = true;
					}
					else
					{
						// The text must be cleared before unticking, because the TextChanged
						// handler ticks the box again; the reverse order would leave it ticked.
						textBoxArtist.Text = String.Empty;
						checkBoxArtist.Checked = false;
					}
				}
				// Album
				if (stInfo.IsReplaceAlbumName)
				{
					if (!String.IsNullOrEmpty(dlg.SelectedAlbum.Name))
					{
						textBoxAlbum.Text = dlg.SelectedAlbum.Name;
						checkBoxAlbum.Checked = true;
					}
					else
					{
						textBoxAlbum.Text = String.Empty;
						checkBoxAlbum.Checked = false;
					}
				}
				// Set after any OK from the dialog, even when neither replace flag applied.
				this._IsLassoInfoEdited = true;

			}
		}

		protected override void Dispose(bool disposing)
		{
			// Owned components are released only on an explicit Dispose, not from the finalizer
			// path.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: OK and Cancel are the Accept and Cancel buttons, the genre and year
		/// combos are sorted, and both numeric combos allow 0 to int.MaxValue.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiPropertySettingForm));
			this.checkBoxArtist = new System.Windows.Forms.CheckBox();
			this.checkBoxAlbum = new System.Windows.Forms.CheckBox();
			this.checkBoxGenre = new System.Windows.Forms.CheckBox();
			this.checkBoxYear = new System.Windows.Forms.CheckBox();
			this.checkBoxTrackNo = new System.Windows.Forms.CheckBox();
			this.checkBoxRating = new System.Windows.Forms.CheckBox();
			this.groupBoxAlbumArt = new System.Windows.Forms.GroupBox();
			this.albumArtPictureBox = new Zalnodor.Controls.IxdavoAlbumArtPictureBox();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonReference = new System.Windows.Forms.Button();
			this.checkBoxAlbumArt = new System.Windows.Forms.CheckBox();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.textBoxArtist = new System.Windows.Forms.TextBox();
			this.textBoxAlbum = new System.Windows.Forms.TextBox();
			this.comboBoxGenre = new Zalnodor.Controls.IxdavoGenreComboBox();
			this.starRatingButton = new Zalnodor.Controls.IxdavoStarRatingButton();
			this.comboBoxYear = new Zalnodor.Controls.IxdavoNumericComboBox();
			this.comboBoxTrackNumber = new Zalnodor.Controls.IxdavoNumericComboBox();
			this.checkBoxComposer = new System.Windows.Forms.CheckBox();
			this.textBoxComposer = new System.Windows.Forms.TextBox();
			this.buttonEditExtensionInfo = new System.Windows.Forms.Button();
			this.groupBoxAlbumArt.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.albumArtPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// checkBoxArtist
			// 
			resources.ApplyResources(this.checkBoxArtist, "checkBoxArtist");
			this.checkBoxArtist.Name = "checkBoxArtist";
			this.checkBoxArtist.UseVisualStyleBackColor = true;
			// 
			// checkBoxAlbum
			// 
			resources.ApplyResources(this.checkBoxAlbum, "checkBoxAlbum");
			this.checkBoxAlbum.Name = "checkBoxAlbum";
			this.checkBoxAlbum.UseVisualStyleBackColor = true;
			// 
			// checkBoxGenre
			// 
			resources.ApplyResources(this.checkBoxGenre, "checkBoxGenre");
			this.checkBoxGenre.Name = "checkBoxGenre";
			this.checkBoxGenre.UseVisualStyleBackColor = true;
			// 
			// checkBoxYear
			// 
			resources.ApplyResources(this.checkBoxYear, "checkBoxYear");
			this.checkBoxYear.Name = "checkBoxYear";
			this.checkBoxYear.UseVisualStyleBackColor = true;
			// 
			// checkBoxTrackNo
			// 
			resources.ApplyResources(this.checkBoxTrackNo, "checkBoxTrackNo");
			this.checkBoxTrackNo.Name = "checkBoxTrackNo";
			this.checkBoxTrackNo.UseVisualStyleBackColor = true;
			// 
			// checkBoxRating
			// 
			resources.ApplyResources(this.checkBoxRating, "checkBoxRating");
			this.checkBoxRating.Name = "checkBoxRating";
			this.checkBoxRating.UseVisualStyleBackColor = true;
			// 
			// groupBoxAlbumArt
			// 
			resources.ApplyResources(this.groupBoxAlbumArt, "groupBoxAlbumArt");
			this.groupBoxAlbumArt.Controls.Add(this.albumArtPictureBox);
			this.groupBoxAlbumArt.Controls.Add(this.buttonDelete);
			this.groupBoxAlbumArt.Controls.Add(this.buttonReference);
			this.groupBoxAlbumArt.Controls.Add(this.checkBoxAlbumArt);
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
			this.albumArtPictureBox.AlbumArtChange += new Zalnodor.Controls.IxdavoAlbumArtPictureBox.AlbumArtChangeEventHandler(this.albumArtPictureBox_AlbumArtChange);
			// 
			// buttonDelete
			// 
			resources.ApplyResources(this.buttonDelete, "buttonDelete");
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.UseVisualStyleBackColor = true;
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// buttonReference
			// 
			resources.ApplyResources(this.buttonReference, "buttonReference");
			this.buttonReference.Name = "buttonReference";
			this.buttonReference.UseVisualStyleBackColor = true;
			this.buttonReference.Click += new System.EventHandler(this.buttonReference_Click);
			// 
			// checkBoxAlbumArt
			// 
			resources.ApplyResources(this.checkBoxAlbumArt, "checkBoxAlbumArt");
			this.checkBoxAlbumArt.Name = "checkBoxAlbumArt";
			this.checkBoxAlbumArt.UseVisualStyleBackColor = true;
			// 
			// buttonOk
			// 
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// textBoxArtist
			// 
			resources.ApplyResources(this.textBoxArtist, "textBoxArtist");
			this.textBoxArtist.Name = "textBoxArtist";
			this.textBoxArtist.TextChanged += new System.EventHandler(this.textBoxArtist_TextChanged);
			// 
			// textBoxAlbum
			// 
			resources.ApplyResources(this.textBoxAlbum, "textBoxAlbum");
			this.textBoxAlbum.Name = "textBoxAlbum";
			this.textBoxAlbum.TextChanged += new System.EventHandler(this.textBoxAlbum_TextChanged);
			// 
			// comboBoxGenre
			// 
			resources.ApplyResources(this.comboBoxGenre, "comboBoxGenre");
			this.comboBoxGenre.Name = "comboBoxGenre";
			this.comboBoxGenre.Sorted = true;
			this.comboBoxGenre.TextChanged += new System.EventHandler(this.comboBoxGenre_TextChanged);
			// 
			// starRatingButton
			// 
			resources.ApplyResources(this.starRatingButton, "starRatingButton");
			this.starRatingButton.DrawClearButton = true;
			this.starRatingButton.Name = "starRatingButton";
			this.starRatingButton.NumberOfStars = 5;
			this.starRatingButton.SelectedStars = 0;
			this.starRatingButton.TabStop = false;
			// 
			// comboBoxYear
			// 
			this.comboBoxYear.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxYear, "comboBoxYear");
			this.comboBoxYear.MaxValue = 2147483647;
			this.comboBoxYear.MinValue = 0;
			this.comboBoxYear.Name = "comboBoxYear";
			this.comboBoxYear.Sorted = true;
			this.comboBoxYear.TextChanged += new System.EventHandler(this.comboBoxYear_TextChanged);
			// 
			// comboBoxTrackNumber
			// 
			this.comboBoxTrackNumber.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxTrackNumber, "comboBoxTrackNumber");
			this.comboBoxTrackNumber.MaxValue = 2147483647;
			this.comboBoxTrackNumber.MinValue = 0;
			this.comboBoxTrackNumber.Name = "comboBoxTrackNumber";
			this.comboBoxTrackNumber.TextChanged += new System.EventHandler(this.comboBoxTrackNumber_TextChanged);
			// 
			// checkBoxComposer
			// 
			resources.ApplyResources(this.checkBoxComposer, "checkBoxComposer");
			this.checkBoxComposer.Name = "checkBoxComposer";
			this.checkBoxComposer.UseVisualStyleBackColor = true;
			// 
			// textBoxComposer
			// 
			resources.ApplyResources(this.textBoxComposer, "textBoxComposer");
			this.textBoxComposer.Name = "textBoxComposer";
			this.textBoxComposer.TextChanged += new System.EventHandler(this.textBoxComposer_TextChanged);
			// 
			// buttonEditExtensionInfo
			// 
			resources.ApplyResources(this.buttonEditExtensionInfo, "buttonEditExtensionInfo");
			this.buttonEditExtensionInfo.Name = "buttonEditExtensionInfo";
			this.buttonEditExtensionInfo.UseVisualStyleBackColor = true;
			this.buttonEditExtensionInfo.Click += new System.EventHandler(this.buttonEditExtensionInfo_Click);
			// 
			// MultiPropertySettingForm
			// 
			this.AcceptButton = this.buttonOk;
			this.AllowDrop = true;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.CancelButton = this.buttonCancel;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.buttonEditExtensionInfo);
			this.Controls.Add(this.textBoxComposer);
			this.Controls.Add(this.checkBoxComposer);
			this.Controls.Add(this.textBoxArtist);
			this.Controls.Add(this.textBoxAlbum);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.checkBoxTrackNo);
			this.Controls.Add(this.comboBoxGenre);
			this.Controls.Add(this.checkBoxArtist);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.checkBoxAlbum);
			this.Controls.Add(this.checkBoxGenre);
			this.Controls.Add(this.checkBoxRating);
			this.Controls.Add(this.groupBoxAlbumArt);
			this.Controls.Add(this.starRatingButton);
			this.Controls.Add(this.checkBoxYear);
			this.Controls.Add(this.comboBoxYear);
			this.Controls.Add(this.comboBoxTrackNumber);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MultiPropertySettingForm";
			this.ShowInTaskbar = false;
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.MultiPropertySettingForm_DragDrop);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.MultiPropertySettingForm_DragEnter);
			this.groupBoxAlbumArt.ResumeLayout(false);
			this.groupBoxAlbumArt.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.albumArtPictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Container for designer-created components, released in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.CheckBox checkBoxArtist;
		private System.Windows.Forms.CheckBox checkBoxAlbum;
		private System.Windows.Forms.CheckBox checkBoxGenre;
		private System.Windows.Forms.CheckBox checkBoxYear;
		private System.Windows.Forms.CheckBox checkBoxTrackNo;
		private System.Windows.Forms.CheckBox checkBoxRating;
		private System.Windows.Forms.GroupBox groupBoxAlbumArt;
		private System.Windows.Forms.CheckBox checkBoxAlbumArt;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.Button buttonReference;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;
		private Zalnodor.Controls.IxdavoGenreComboBox comboBoxGenre;
		private Zalnodor.Controls.IxdavoNumericComboBox comboBoxYear;
		private Zalnodor.Controls.IxdavoNumericComboBox comboBoxTrackNumber;
		private Zalnodor.Controls.IxdavoStarRatingButton starRatingButton;
		private System.Windows.Forms.TextBox textBoxArtist;
		private System.Windows.Forms.TextBox textBoxAlbum;
		private Zalnodor.Controls.IxdavoAlbumArtPictureBox albumArtPictureBox;
		private System.Windows.Forms.CheckBox checkBoxComposer;
		private System.Windows.Forms.TextBox textBoxComposer;
		private System.Windows.Forms.Button buttonEditExtensionInfo;
	}
}
