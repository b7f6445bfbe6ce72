/*
 * Runs a modal options dialog that loads watch folders from the master database and the other
 * options from UserSettingAccesser into its controls, then writes them back when OK is pressed.
 * The constructor builds the five tab pages first and fills them afterwards, because LoadSettings
 * sets combo indexes and list items on controls that InitializeComponent creates. OK writes watch
 * folders straight to the T_WATCHFOLDER table through its data adapter. It copies the other values
 * into the user setting object and applies column visibility to the optional grid, while Cancel
 * writes nothing from this form. The update-library button hands the folder list as currently
 * shown, saved or not, to the supplied handler.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Zalnodor.Controls;
using Zalnodor.DataManager;
using Zalnodor.Music.Database;

namespace Zalnodor
{
	/// <summary>
	/// オプション設定（監視フォルダとライブラリの更新、取り込むファイルの種類、転送の設定、
	/// 一覧の表示項目、楽曲情報検索の置き換え設定）
	/// </summary>
	/// <remarks>
	/// OK で設定をユーザー設定に反映します。ファイルへの保存は呼び出し元が行います。
	/// </remarks>
	public class OptionSettingForm : IxdavoForm
	{
		/// <summary>
		/// 静的プレイリストかどうかの問い合わせ
		/// </summary>
		public delegate void StaticPlaylistType(StaticPlaylistTypeEventArgs e);

		/// <summary>
		/// ライブラリ更新の要求（監視フォルダの一覧を渡す）
		/// </summary>
		public class UpdateLibraryEventArgs : EventArgs
		{
			private IList<string> _watchFolders;

			/// <summary>
			/// Keeps the caller's list reference as is; buttonUpdateLibrary_Click passes a list
			/// freshly built from the list box, so later edits in the dialog don't change what the
			/// handler received.
			/// </summary>
			public UpdateLibraryEventArgs(IList<string> watchFolders)
			{
				_watchFolders = watchFolders;
			}

			public IList<string> WatchFolders
			{
				get { return _watchFolders; }
			}
		}

		private IMasterDatabase2 _dbMaster;
		private UserSettingAccesser _userSetting;
		private IxdavoDataGridView _fileListView;
		/// <summary>
		/// Null when the short constructor is used; InitializeComponent then disables the update
		/// button, so this delegate is never invoked through it.
		/// </summary>
		private EventHandler _updateLibrary;
		private StaticPlaylistType _staticPlaylistType;
		private bool _isDeleteArtistAlbumInfo;

		private TabControl tabControl = new TabControl();
		private ListBox listBoxWatchFolders = new ListBox();
		private CheckBox checkBoxMP3 = new CheckBox();
		private CheckBox checkBoxWMA = new CheckBox();
		private CheckBox checkBoxWAV = new CheckBox();
		private CheckBox checkBoxM4A = new CheckBox();
		private ComboBox comboBoxSameName = new ComboBox();
		private ComboBox comboBoxNotTransfer = new ComboBox();
		private CheckedListBox checkedListBoxDisplayItems = new CheckedListBox();
		private CheckedListBox checkedListBoxReplace = new CheckedListBox();
		private TextBox textBoxLanguage = new TextBox();
		private Button buttonOk = new Button();
		private Button buttonCancel = new Button();

		/// <summary>
		/// For callers with no grid or update handler: item names fall back to stored header text
		/// or ids, and OK changes no grid columns.
		/// </summary>
		public OptionSettingForm(IMasterDatabase2 dbMaster, UserSettingAccesser userSetting)
			: this(dbMaster, userSetting, null, null, null)
		{
		}

		public OptionSettingForm(IMasterDatabase2 dbMaster, UserSettingAccesser userSetting, IxdavoDataGridView fileListView, EventHandler updateLibrary, StaticPlaylistType staticPlaylistType)
		{
			_dbMaster = dbMaster;
			_userSetting = userSetting;
			_fileListView = fileListView;
			_updateLibrary = updateLibrary;
			_staticPlaylistType = staticPlaylistType;

			// Must come after the fields are set and before LoadSettings, since it reads
			// _updateLibrary to enable the update button and creates the controls LoadSettings
			// fills.
			InitializeComponent();
			LoadSettings();
		}

		/// <summary>
		/// 拡張情報（アーティスト・アルバム情報）を削除したか
		/// </summary>
		public bool IsDeleteArtistAlbumInfo
		{
			get { return _isDeleteArtistAlbumInfo; }
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.tabControl.SetBounds(8, 8, 504, 380);

			// ライブラリ
			TabPage pageLibrary = new TabPage("ライブラリ");
			Label labelWatch = new Label();
			labelWatch.SetBounds(8, 8, 480, 18);
			labelWatch.Text = "監視フォルダ:";
			this.listBoxWatchFolders.SetBounds(8, 28, 380, 250);
			Button buttonAddFolder = new Button();
			buttonAddFolder.SetBounds(396, 28, 92, 26);
			buttonAddFolder.Text = "追加...";
			buttonAddFolder.Click += buttonAddFolder_Click;
			Button buttonRemoveFolder = new Button();
			buttonRemoveFolder.SetBounds(396, 60, 92, 26);
			buttonRemoveFolder.Text = "削除";
			buttonRemoveFolder.Click += buttonRemoveFolder_Click;
			Button buttonUpdateLibrary = new Button();
			buttonUpdateLibrary.SetBounds(8, 290, 200, 28);
			buttonUpdateLibrary.Text = "ライブラリを今すぐ更新";
			buttonUpdateLibrary.Enabled = (_updateLibrary != null);
			buttonUpdateLibrary.Click += buttonUpdateLibrary_Click;
			pageLibrary.Controls.AddRange(new Control[] { labelWatch, this.listBoxWatchFolders, buttonAddFolder, buttonRemoveFolder, buttonUpdateLibrary });

			// ファイルの種類
			TabPage pageFileType = new TabPage("ファイルの種類");
			Label labelFileType = new Label();
			labelFileType.SetBounds(8, 8, 480, 18);
			labelFileType.Text = "取り込むファイルの種類:";
			CheckBox[] fileTypes = new CheckBox[] { checkBoxMP3, checkBoxWMA, checkBoxWAV, checkBoxM4A };
			string[] fileTypeNames = new string[] { "MP3", "WMA", "WAV", "M4A (AAC)" };
			for (int i = 0; i < fileTypes.Length; i++)
			{
				fileTypes[i].SetBounds(16, 32 + i * 26, 200, 22);
				fileTypes[i].Text = fileTypeNames[i];
			}
			pageFileType.Controls.Add(labelFileType);
			pageFileType.Controls.AddRange(fileTypes);

			// 転送
			TabPage pageSync = new TabPage("転送");
			Label labelSameName = new Label();
			labelSameName.SetBounds(8, 12, 480, 18);
			labelSameName.Text = "転送先に同じ名前の曲がある場合:";
			this.comboBoxSameName.SetBounds(16, 32, 300, 22);
			this.comboBoxSameName.DropDownStyle = ComboBoxStyle.DropDownList;
			// TrnasSettingSameName の値の順
			this.comboBoxSameName.Items.AddRange(new object[] { "常に上書きする", "日付の新しいほうで上書きする", "上書きしない", "確認する" });
			Label labelNotTransfer = new Label();
			labelNotTransfer.SetBounds(8, 72, 480, 18);
			labelNotTransfer.Text = "転送できない曲がある場合:";
			this.comboBoxNotTransfer.SetBounds(16, 92, 300, 22);
			this.comboBoxNotTransfer.DropDownStyle = ComboBoxStyle.DropDownList;
			// TrnasSettingNotTrnas の値の順
			this.comboBoxNotTransfer.Items.AddRange(new object[] { "停止して確認する", "転送を続ける" });
			pageSync.Controls.AddRange(new Control[] { labelSameName, this.comboBoxSameName, labelNotTransfer, this.comboBoxNotTransfer });

			// 表示項目
			TabPage pageDisplay = new TabPage("表示項目");
			this.checkedListBoxDisplayItems.SetBounds(8, 8, 480, 330);
			this.checkedListBoxDisplayItems.CheckOnClick = true;
			pageDisplay.Controls.Add(this.checkedListBoxDisplayItems);

			// 楽曲情報検索
			TabPage pageLookup = new TabPage("楽曲情報の検索");
			Label labelReplace = new Label();
			labelReplace.SetBounds(8, 8, 480, 18);
			labelReplace.Text = "取得した情報で置き換える項目:";
			this.checkedListBoxReplace.SetBounds(8, 28, 480, 250);
			this.checkedListBoxReplace.CheckOnClick = true;
			Label labelLanguage = new Label();
			labelLanguage.SetBounds(8, 292, 200, 18);
			labelLanguage.Text = "言語（空欄は表示言語）:";
			this.textBoxLanguage.SetBounds(210, 290, 100, 22);
			pageLookup.Controls.AddRange(new Control[] { labelReplace, this.checkedListBoxReplace, labelLanguage, this.textBoxLanguage });

			this.tabControl.TabPages.AddRange(new TabPage[] { pageLibrary, pageFileType, pageSync, pageDisplay, pageLookup });

			this.buttonOk.SetBounds(336, 396, 80, 28);
			this.buttonOk.Text = "OK";
			this.buttonOk.Click += buttonOk_Click;
			this.buttonCancel.SetBounds(424, 396, 80, 28);
			this.buttonCancel.Text = "キャンセル";
			this.buttonCancel.DialogResult = DialogResult.Cancel;

			this.ClientSize = new Size(520, 432);
			this.Controls.AddRange(new Control[] { this.tabControl, this.buttonOk, this.buttonCancel });
			this.AcceptButton = this.buttonOk;
			this.CancelButton = this.buttonCancel;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "オプション";
			this.ResumeLayout(false);
		}

		private void LoadSettings()
		{
			foreach (string folder in _dbMaster.ReadWatchFolders())
			{
				this.listBoxWatchFolders.Items.Add(folder);
			}

			UserSettingEnableFileType fileType = _userSetting.LoadFileSettingInfo();
			this.checkBoxMP3.Checked = fileType.EnableMP3;
			this.checkBoxWMA.Checked = fileType.EnableWMA;
			this.checkBoxWAV.Checked = fileType.EnableWAV;
			this.checkBoxM4A.Checked = fileType.EnabelM4A;

			// ComboBox.SelectedIndex throws ArgumentOutOfRangeException below -1 or past the last
			// item, so the stored value must be -1 or 0–3 here, and -1 or 0–1 on the next line.
			this.comboBoxSameName.SelectedIndex = _userSetting.SameNameSetting;
			this.comboBoxNotTransfer.SelectedIndex = _userSetting.NotTransferSetting;

			// Added in the same order as _userSetting.Items; buttonOk_Click reads the check states
			// back by index, so this order must be kept.
			foreach (DisplayItemInfo item in _userSetting.Items)
			{
				this.checkedListBoxDisplayItems.Items.Add(GetDisplayItemName(item), item.visible);
			}

			LookupSongSettingInfo lookupInfo = _userSetting.LoadLookupSongSettingInfo();
			// GetValues returns the same number more than once when enum names share a value;
			// Contains keeps one entry per value, and zero is skipped because it has no bits to
			// test. An item starts checked only when all of its bits are set: with MaskFlag 6,
			// flag 2 gives 6 & 2 = 2 and is checked, while flag 3 gives 6 & 3 = 2, not 3, and
			// stays unchecked.
			foreach (AmgReplaceDataFlags flag in Enum.GetValues(typeof(AmgReplaceDataFlags)))
			{
				if (((int)flag != 0) && !this.checkedListBoxReplace.Items.Contains(flag))
				{
					this.checkedListBoxReplace.Items.Add(flag, (lookupInfo.MaskFlag & (int)flag) == (int)flag);
				}
			}
			this.textBoxLanguage.Text = lookupInfo.Language;
		}

		/// <summary>
		/// Picks the label in this order: the matching grid column's header when a grid was given
		/// and has that column, then the stored header text if it is not null or empty, then the
		/// item id as text.
		/// </summary>
		private string GetDisplayItemName(DisplayItemInfo item)
		{
			if (_fileListView != null && _fileListView.Columns.Contains(item.columnName))
			{
				return _fileListView.Columns[item.columnName].HeaderText;
			}
			if (!string.IsNullOrEmpty(item.columnHeaderText))
			{
				return item.columnHeaderText;
			}
			return item.itemId.ToString();
		}

		private List<string> GetWatchFolders()
		{
			List<string> folders = new List<string>();
			foreach (string folder in this.listBoxWatchFolders.Items)
			{
				folders.Add(folder);
			}
			return folders;
		}

		private void buttonAddFolder_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dlg = new FolderBrowserDialog())
			{
				// A path already listed is skipped; the match is exact string equality, so the
				// same folder with different letter case is added again.
				if (dlg.ShowDialog(this) == DialogResult.OK && !this.listBoxWatchFolders.Items.Contains(dlg.SelectedPath))
				{
					this.listBoxWatchFolders.Items.Add(dlg.SelectedPath);
				}
			}
		}

		private void buttonRemoveFolder_Click(object sender, EventArgs e)
		{
			// SelectedIndex is -1 with no selection, which leaves the list unchanged.
			if (this.listBoxWatchFolders.SelectedIndex >= 0)
			{
				this.listBoxWatchFolders.Items.RemoveAt(this.listBoxWatchFolders.SelectedIndex);
			}
		}

		private void buttonUpdateLibrary_Click(object sender, EventArgs e)
		{
			// The handler must cast e to UpdateLibraryEventArgs to reach the folders, which
			// include edits not yet saved.
			_updateLibrary(this, new UpdateLibraryEventArgs(GetWatchFolders()));
		}

		private void buttonOk_Click(object sender, EventArgs e)
		{
			// Written to the database at once, while the remaining values below only go into the
			// user setting object.
			WriteWatchFolders(GetWatchFolders());

			UserSettingEnableFileType fileType = new UserSettingEnableFileType();
			fileType.EnableMP3 = this.checkBoxMP3.Checked;
			fileType.EnableWMA = this.checkBoxWMA.Checked;
			fileType.EnableWAV = this.checkBoxWAV.Checked;
			fileType.EnabelM4A = this.checkBoxM4A.Checked;
			_userSetting.SaveFileSettingInfo(fileType);

			_userSetting.SameNameSetting = this.comboBoxSameName.SelectedIndex;
			_userSetting.NotTransferSetting = this.comboBoxNotTransfer.SelectedIndex;

			// Relies on the list box holding one entry per setting item in the same order; a
			// matching grid column is shown or hidden immediately.
			for (int i = 0; i < _userSetting.Items.Count; i++)
			{
				_userSetting.Items[i].visible = this.checkedListBoxDisplayItems.GetItemChecked(i);
				if (_fileListView != null && _fileListView.Columns.Contains(_userSetting.Items[i].columnName))
				{
					_fileListView.Columns[_userSetting.Items[i].columnName].Visible = _userSetting.Items[i].visible;
				}
			}

			LookupSongSettingInfo lookupInfo = new LookupSongSettingInfo();
			// MaskFlag is built by ORing in each checked flag: checking flags 1 and 4 adds 5.
			foreach (AmgReplaceDataFlags flag in this.checkedListBoxReplace.CheckedItems)
			{
				lookupInfo.MaskFlag |= (int)flag;
			}
			// A value of only spaces is saved as an empty string.
			lookupInfo.Language = this.textBoxLanguage.Text.Trim();
			_userSetting.SaveLookupSongSettingInfo(lookupInfo);

			// Lets a ShowDialog caller tell OK from Cancel, which sets its result through
			// buttonCancel.DialogResult without running any handler.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// 監視フォルダをデータベース（T_WATCHFOLDER）に書き込む
		/// </summary>
		private void WriteWatchFolders(IList<string> folders)
		{
			// Replaces the table rather than merging: each existing row is marked deleted and one
			// new row per folder is added. The adapter's Update then sends those deletes and
			// inserts, so an unchanged folder is deleted and re-added, and an empty list leaves
			// the table empty.
			DataTable table = _MasterDatabaseAccessor2.GetTable(_dbMaster, "T_WATCHFOLDER");
			foreach (DataRow row in table.Rows)
			{
				row.Delete();
			}
			foreach (string folder in folders)
			{
				DataRow row = table.NewRow();
				row["FOLDER_PATH"] = folder;
				table.Rows.Add(row);
			}
			_MasterDatabaseAccessor2.GetAdapter(_dbMaster, "T_WATCHFOLDER").Update(table);
		}
	}
}
