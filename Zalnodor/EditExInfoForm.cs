/*
 * Lets the user pick one AMG artist ID and one album ID and write them to a set of songs.
 * ShowDialog first calls setupForm, which fills both combo boxes from the info table and
 * preselects the IDs that all target songs share. It also binds the grid to a copy of the song
 * master table. Each combo change restarts a timer whose tick filters the grid to the chosen IDs.
 * After OK, UpdateHandler (StandardUpdateHandler by default) writes the chosen IDs into the songs'
 * attribute rows inside a transaction, then refreshes the database view.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;

using Zalnodor.Music.Database;
using Zalnodor.Utility;

namespace Zalnodor {
	public partial class EditExInfoForm: Controls.IxdavoForm {
		#region EditExInfoForm.ListItem
		/// <summary>
		/// ComboBox用リスト項目。
		/// idとNameを持つ。
		/// </summary>
		public class ListItem: ToStringableInstantObject<string[]> {
			/// <summary>
			/// ID and Name read positions 0 and 1 of Object, in the order the constructor receives
			/// id and name.
			/// </summary>
			public ListItem(string id, string name): base(id, name) {}
			public string ID {
				get { return this.Object[0]; }
			}
			public string Name {
				get { return this.Object[1]; }
			}
			/// <summary>
			/// Returns the name element of the pair.
			/// </summary>
			private static new string ToStringDelegateBody(string[] o) {
				return o[1];
			}
		}
		#endregion EditExInfoForm.ListItem

		// delegates
		#region UpdateDelegate
		/// <summary>
		/// Form内で作成されたリストから選択された要素でDBの更新を行うdelegate。
		/// <param name="db">DB。</param>
		/// <param name="targetSongs">SONG_ID。</param>
		/// <param name="amgArtistID">AMG Artist ID。</param>
		/// <param name="amgAlbumID">AMG Album ID。</param>
		/// </summary>
		public delegate void UpdateDelegate(IMasterDatabase2 db, IList<string> targetSongs, string amgArtistID, string amgAlbumID);
		/// <summary>
		/// Standard update handler。
		/// </summary>
		public UpdateDelegate UpdateHandler = new UpdateDelegate(StandardUpdateHandler);
		#endregion UpdateDelegate

		// functions
		#region Constructor
		////////////////////////////////////////////////////////////
		// コンストラクタ
		////////////////////////////////////////////////////////////
		public EditExInfoForm() {
			// Replaces the designer's Fixed3D border with FixedSingle and takes the three visible
			// column headers from resources.
			this.InitializeComponent();
			this.gridSongs.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.gridSongs.Columns["Column_SongName"].HeaderText = Properties.Resources.String_FileListColumn_SongName;
			this.gridSongs.Columns["Column_ArtistName"].HeaderText = Properties.Resources.String_FileListColumn_ArtistName;
			this.gridSongs.Columns["Column_AlbumName"].HeaderText = Properties.Resources.String_FileListColumn_AlbumName;
		}
		#endregion Constructor
		#region ShowDialog
		/// <summary>
		/// ダイアログ表示。
		/// <param name="db">対象となるDB。</param>
		/// <param name="targetSongs">編集対象曲リスト（SONG_ID）。</param>
		/// </summary>
		public DialogResult ShowDialog(IMasterDatabase2 db, IList<string> targetSongs) {
			// The combos must be filled before the dialog opens. Index 0 is always a blank item,
			// so SelectedArtist and SelectedAlbum are non-null after OK, but their IDs may be
			// empty strings.
			this.setupForm(db, targetSongs);

			DialogResult r = this.ShowDialog();
			if (r == DialogResult.OK && this.UpdateHandler != null) {
				string amgArtistID = this.SelectedArtist.ID;
				string amgAlbumID = this.SelectedAlbum.ID;
				this.UpdateHandler(db, targetSongs, amgArtistID, amgAlbumID);
			}

			return r;
		}
		/// <summary>
		/// targetSongsに属さないレコードを除去。
		/// </summary>
		/// <param name="table">T_SONG_MASTER。</param>
		/// <param name="targetSongs">選択曲リスト。</param>
		/// <returns>targetSongs曲の行リスト。</returns>
		private IEnumerable<DataRow> selectSongs(DataTable table, IList<string> targetSongs) {
			// The song set is built lazily, on first enumeration. A duplicate ID in targetSongs
			// makes Add throw.
			var dictSong = new Dictionary<string, object>();
			foreach (string songId in targetSongs) {
				dictSong.Add(songId, null);
			}

			foreach (DataRow row in table.Rows) {
				string songID = (string) row["SONG_ID"];
				if (dictSong.ContainsKey(songID)) {
					yield return row;
				}
			}
		}
		/// <summary>
		/// フォーム内のコンポーネントを設定。
		/// </summary>
		/// <param name="db"></param>
		/// <param name="targetSongs"></param>
		private void setupForm(IMasterDatabase2 db, IList<string> targetSongs) {
			// The filter becomes "ATT_ID=1004 and (ATT_SUB_ID=1 or ATT_SUB_ID=2)".
			const int AMG_ARTIST_ID = 1004;
			const int AMG_ID_SONG_SPECIFIC = 1;
			const int USE_STR_VALUE_FLAG = 2;

			string filter = string.Format("{0}={1} and ({2}={3} or {2}={4})",
					"ATT_ID", AMG_ARTIST_ID, "ATT_SUB_ID", AMG_ID_SONG_SPECIFIC, USE_STR_VALUE_FLAG);

			DataTable table = db.GetInfoTable();

			// collect list items
			DataTable masterTable = _MasterDatabaseAccessor2.GetTable(db, "T_SONG_MASTER");
			// null means no target song has been seen yet, and string.Empty means the songs
			// disagree. For artists A, A, B the value goes null, then A, A, and finally empty.
			string cArtistId = null;
			string cAlbumId = null;
			foreach (DataRow row in this.selectSongs(masterTable, targetSongs)) {
				string rArtistId = (string) row["_AMG_ART_ID"];
				string rAlbumId = (string) row["_AMG_ALB_ID"];
				if (cArtistId == null) {
					cArtistId = rArtistId;
				} else if (cArtistId != rArtistId) {
					cArtistId = string.Empty;
				}
				if (cAlbumId == null) {
					cAlbumId = rAlbumId;
				} else if (cAlbumId != rAlbumId) {
					cAlbumId = string.Empty;
				}

				// 一部一致でもだめ。
				if (cArtistId == string.Empty && cAlbumId == string.Empty) {
					break;
				}
			}
			// With no matching target rows the value stays null. It is turned into empty so that
			// it selects the blank item.
			if (cArtistId == null) {
				cArtistId = string.Empty;
			}
			if (cAlbumId == null) {
				cAlbumId = string.Empty;
			}

			var lstArtist = new List<ListItem>();
			var lstAlbum = new List<ListItem>();
			int artistSelect = 0;
			int albumSelect = 0;

			// The blank item sits at index 0. artistSelect and albumSelect stay 0 unless a key
			// equals the common ID, so disagreement selects blank.
			lstArtist.Add(new ListItem(String.Empty, String.Empty));
			lstAlbum.Add(new ListItem(String.Empty, String.Empty));
			// Rows come sorted by display name. Count taken before Add is the index the new item
			// will get.
			foreach (DataRow row in table.Select(filter, "STR_VALUE2")) {
				int attSubId = (int) row["ATT_SUB_ID"];
				string key = (string) row["KEY"];
				string v = (string) row["STR_VALUE2"];
				switch (attSubId) {
				case (int) InfoTableUtility.SubIdAMG.Artist:
					if (cArtistId == key) {
						artistSelect = lstArtist.Count;
					}
					lstArtist.Add(new ListItem(key, v));
					break;
				case (int) InfoTableUtility.SubIdAMG.Album:
					if (cAlbumId == key) {
						albumSelect = lstAlbum.Count;
					}
					lstAlbum.Add(new ListItem(key, v));
					break;
				}
			}

			// update dlg
			this.cmbArtist.BeginUpdate();
			this.cmbAlbum.BeginUpdate();
			this.cmbArtist.Items.Clear();
			this.cmbAlbum.Items.Clear();
			this.cmbArtist.Items.AddRange(lstArtist.ToArray());
			this.cmbAlbum.Items.AddRange(lstAlbum.ToArray());
			this.cmbArtist.SelectedIndex = artistSelect;
			this.cmbAlbum.SelectedIndex = albumSelect;
			this.cmbArtist.EndUpdate();
			this.cmbAlbum.EndUpdate();

			// update grid

			// create instant table
			DataTable useTable = new InstantDataTable("SongWork",
				new StrColumn("SONG_ID", ColumnKindType.PK),
				new StrColumn("SONG_NAME"),
				new StrColumn("_AMG_ART_ID"),
				new StrColumn("_AMG_INF_ART_NAM", ColumnKindType.InformationTag),
				new StrColumn("_AMG_ALB_ID"),
				new StrColumn("_AMG_INF_ALB_NAM", ColumnKindType.InformationTag),
				new IntColumn("ALBUM_TRACK"));
			{ // Fill with sorted data.
			// Rows are ordered by album name, then track, then song name.
			string sortOrder = string.Format("{0},{1},{2}", "_AMG_INF_ALB_NAM", "ALBUM_TRACK", "SONG_NAME");
			foreach (DataRow srcRow in masterTable.Select(string.Empty, sortOrder)) {
				DataRow newRow = useTable.NewRow();
				foreach (DataColumn col in useTable.Columns) {
					newRow[col] = srcRow[col.ColumnName];
				}
				useTable.Rows.Add(newRow);
			}
			// Marks the copied rows unchanged.
			useTable.AcceptChanges();
			}
			{ // Make each results to view.
			DataView view = new DataView();
			view.Table = useTable;

			this.Column_SongName.DataPropertyName = "SONG_NAME";
			this.Column_ArtistName.DataPropertyName = "_AMG_INF_ART_NAM";
			this.Column_AlbumName.DataPropertyName = "_AMG_INF_ALB_NAM";
			this.Column_SongID.DataPropertyName = "SONG_ID";
			this.Column_AlbumTrack.DataPropertyName = "ALBUM_TRACK";
			this.Column_ArtistID.DataPropertyName = "_AMG_ART_ID";
			this.Column_AlbumID.DataPropertyName = "_AMG_ALB_ID";
			// With auto-generation off, only these seven bound columns appear.
			this.gridSongs.AutoGenerateColumns = false;
			this.gridSongs.DataSource = view;

			this.gridSongs.Sort(this.Column_AlbumName, System.ComponentModel.ListSortDirection.Ascending);
			}
		}
		#endregion ShowDialog
		#region StandardUpdateHandler
		/// <summary>
		/// Update to all songs。
		/// </summary>
		/// <param name="db"></param>
		/// <param name="targetSongs"></param>
		/// <param name="amgArtistID"></param>
		/// <param name="amgAlbumID"></param>
		private static void StandardUpdateHandler(IMasterDatabase2 db, IList<string> targetSongs, string amgArtistID, string amgAlbumID) {
			// An empty ID gives flag 0 and a chosen ID gives 2. These flags are compared with and
			// written to INT_VALUE3 and INT_VALUE2.
			int flagArtist = (amgArtistID == String.Empty) ? 0 : 2;
			int flagAlbum = (amgAlbumID == String.Empty) ? 0 : 2;

			DbDataAdapter adapter = _MasterDatabaseAccessor2.GetAdapter(db, "T_SONGATT");
			DataTable songAttTable = db.GetSongAttTable();

			// Selects each song's attribute row with ATT_ID=1004 and ATT_SUB_ID=1.
			string selStr = string.Format("{0}={1} and {2}={3}", "ATT_ID", 1004, "ATT_SUB_ID", 1);
			// extract AMG artist attribute and correct values.
			Dictionary<string, DataRow> dictSongRowMap = new Dictionary<string, DataRow>();
			// In this map a null value means the song has no row yet, a row value means it must be
			// updated, and a removed key means it is left alone.
			foreach (string songId in targetSongs) {
				dictSongRowMap.Add(songId, null);
			}
			foreach (DataRow row in songAttTable.Select(selStr)) {
				string songId = (string) row["SONG_ID"];
				if (dictSongRowMap.ContainsKey(songId)) {
					int flagArtist2 = (int) row["INT_VALUE1"];
					int wFlagArtist = (int) row["INT_VALUE3"];
					int wFlagAlbum = (int) row["INT_VALUE2"];
					string wArtistId = (string) row["STR_VALUE2"];
					string wAlbumId = (string) row["STR_VALUE4"];
					// Example: the chosen artist X (flag 2) and a blank album (flag 0) against a
					// stored row holding 2, X, 0 and "" is unchanged.
					bool unchanged = wFlagArtist == flagArtist && wArtistId == amgArtistID
						&& wFlagAlbum == flagAlbum && wAlbumId == amgAlbumID;
					if (unchanged && (flagArtist2 == (int) InfoTableUtility.ModeAMG.NoCheck || flagArtist2 == (int) InfoTableUtility.ModeAMG.Specified)) {
						// do not modify.
						dictSongRowMap.Remove(songId);
					} else {
						dictSongRowMap[songId] = row;
					}
				}
			}
			// AMG属性の行がない曲は、取り込み時と同じ初期値で行を作ってから書き換える
			List<string> noRowSongs = new List<string>();
			foreach (KeyValuePair<string, DataRow> pair in dictSongRowMap) {
				if (pair.Value == null) {
					noRowSongs.Add(pair.Key);
				}
			}
			foreach (string songId in noRowSongs) {
				db.SetSongAtt(songId, 1004, 1, new int[] { 0, 0, 0, 0, 0 }, new string[] { "", "", "", "", "" });
			}
			if (noRowSongs.Count > 0) {
				foreach (DataRow row in songAttTable.Select(selStr)) {
					string songId = (string) row["SONG_ID"];
					if (noRowSongs.Contains(songId)) {
						dictSongRowMap[songId] = row;
					}
				}
			}

			// With a MasterDBObject3 and 10 or more rows, BeginTrans2 is used; every other case
			// uses BeginTrans.
			FunctionDelegate<IDbTransaction> beginTran = delegate() {
				var db3 = db as MasterDBObject3;
				if (db3 == null || dictSongRowMap.Count < 10) {
					return db.BeginTrans();
				} else {
					return db3.BeginTrans2();
				}
			};
			using (IDbTransaction tran = beginTran()) {
				foreach(DataRow row in dictSongRowMap.Values) {
					row.BeginEdit();
					string wAlbumId = (string) row["STR_VALUE4"];
					int flagArtist2 = (int) row["INT_VALUE1"];
					// The state in INT_VALUE1 is reset to NoCheck and STR_VALUE1 is cleared when
					// the album changes or the state is anything besides NoCheck or Specified.
					bool updateCorrect = (flagArtist2 != (int) InfoTableUtility.ModeAMG.NoCheck) && (flagArtist2 != (int) InfoTableUtility.ModeAMG.Specified);
					if (wAlbumId != amgAlbumID || updateCorrect) {
						row["INT_VALUE1"] = (int) InfoTableUtility.ModeAMG.NoCheck;
						row["STR_VALUE1"] = string.Empty;
					}
					row["INT_VALUE3"] = flagArtist;
					row["STR_VALUE2"] = amgArtistID;
					row["INT_VALUE2"] = flagAlbum;
					row["STR_VALUE4"] = amgAlbumID;
					row["MODIFIED"] = TableUtilitiy.DateTimeStr(DateTime.UtcNow);
					row.EndEdit();
				}
				// Pushes the edited rows through the T_SONGATT adapter before commit. RefreshView
				// runs only after the transaction is disposed.
				adapter.Update(songAttTable);

				tran.Commit();
			}
			db.RefreshView();
		}
		#endregion
		#region Events of widgets
		private void btnClear_Click(object sender, EventArgs e) {
			// Index 0 is the blank item. The index change restarts the timer, so the grid
			// refilters.
			this.cmbArtist.SelectedIndex = 0;
			this.cmbAlbum.SelectedIndex = 0;
		}
		public ListItem SelectedArtist {
			get { return (ListItem) this.cmbArtist.SelectedItem; }
		}
		public ListItem SelectedAlbum {
			get { return (ListItem) this.cmbAlbum.SelectedItem; }
		}
		#endregion
		#region events for input delay
		private void tmrInputDelay_Tick(object sender, EventArgs e) {
			this.tmrInputDelay.Stop();

			DataView view = (DataView) this.gridSongs.DataSource;
			if (view == null) {
				return;
			}

			string artistId = ((ListItem) this.cmbArtist.SelectedItem).ID;
			string albumId = ((ListItem) this.cmbAlbum.SelectedItem).ID;

			// The default "SONG_ID<>SONG_ID" matches no row, so with both combos blank the grid is
			// empty.
			string filter = string.Format("{0}<>{0}", this.Column_SongID.DataPropertyName);
			if (!string.IsNullOrEmpty(artistId)) {
				if (!string.IsNullOrEmpty(albumId)) {
					// Single quotes are doubled for DataView expression literals. For example,
					// artist x'y becomes _AMG_ART_ID='x''y'.
					filter = string.Format("{0}='{1}' and {2}='{3}'",
							this.Column_ArtistID.DataPropertyName, artistId.Replace("'", "''"), this.Column_AlbumID.DataPropertyName, albumId.Replace("'", "''"));
				} else {
					filter = string.Format("{0}='{1}'", this.Column_ArtistID.DataPropertyName, artistId.Replace("'", "''"));
				}
			} else if (!string.IsNullOrEmpty(albumId)) {
				filter = string.Format("{0}='{1}'", this.Column_AlbumID.DataPropertyName, albumId.Replace("'", "''"));
			}

			// The filter is assigned only when it differs, which avoids rebuilding an unchanged
			// view.
			if (view.RowFilter != filter) {
				view.RowFilter = filter;
			}
		}

		/// <summary>
		/// Restarting the timer merges several changes made in one pass, such as setting both
		/// combos, into one filter run on the next tick.
		/// </summary>
		private void cmbArtist_cmbAlbum_SelectedIndexChanged(object sender, EventArgs e) {
			this.tmrInputDelay.Stop();
			this.tmrInputDelay.Start();
		}
		#endregion events for input delay
	}
}
