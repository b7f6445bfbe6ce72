/*
 * Song-list grid built on a base grid. It remembers which song is playing (by target id, song id
 * and list-song id) and which is being analyzed, and turns that state into status icons, m:ss
 * durations and star ratings while cells are formatted and painted. Looking up rows through the
 * SONG_ID and LISTSONG_ID cells is shared by playback navigation, selection save and restore, and
 * drag and drop. Mouse handlers hold back or replace the base selection behavior so several
 * selected rows can be dragged out as song ids. Drag-over records the row under the pointer for
 * playlist reordering.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Zalnodor.Music.Database;
using Zalnodor.Music.Types;

namespace Zalnodor.Controls
{
    /// <summary>
    /// ファイルリスト表示用DataGridView
    /// </summary>
    public class IxdavoDataGridView : IxdavoBasicDataGridView
    {
        /// <summary>
        /// 演奏状態
        /// </summary>
        public enum PlayStatus
        {
            None = 0,
            /// <summary>
            /// Alias with the same value as None, so either name compares equal.
            /// </summary>
            Non = None,
            Playing,
            Pause,
            Waiting,
            /// <summary>
            /// NotFound is 4, and GetPlayStatusImage compares it as an int against the PLAY_STATUS
            /// cell, so reordering these members changes which rows show the not-found icon.
            /// </summary>
            NotFound
        }

        public delegate void ColumnSortedEventHandler(object sender, EventArgs e);

        /// <summary>列でソートされた</summary>
        public event ColumnSortedEventHandler OnColumnSorted;
        /// <summary>Enterキーが押された</summary>
        public event EventHandler OnEnterKeyDown;
        /// <summary>演奏状態列のヘッダーがクリックされた</summary>
        public event EventHandler PlayStateColumnHeaderClick;

        /// <summary>
        /// Names of the columns this class adds or formats itself; OnCellFormatting and
        /// OnCellPainting dispatch on them.
        /// </summary>
        private const string PlayStatusColumnName = "PLAY_STATUS_IMAGE";
        private const string AlbumArtStatusColumnName = "ALBUMART_STATUS_IMAGE";
        private const string TrackLookupStatusColumnName = "TRACK_LOOKUP_STATUS_IMAGE";
        private const string RatingColumnName = "USER_RATING";
        /// <summary>
        /// Shared 1x1 bitmap. It is the default and null image of the added image columns, and the
        /// fallback whenever an icon property is unset.
        /// </summary>
        private static readonly Image BlankImage = new Bitmap(1, 1);

        // 演奏中の曲
        private uint _playTargetId = 0;
        /// <summary>
        /// A null _playSongId means nothing is playing; GetPlayBackSongRowIndex and
        /// GetPlayStatusImage both check it first.
        /// </summary>
        private string _playSongId = null;
        private int _playListSongId = 0;
        private PlayStatus _playStatus = PlayStatus.None;

        // 解析中の曲
        private string _analyzingSongId = null;
        /// <summary>
        /// Progress above 100 (101 marks completion) makes GetSelectedRowAnalizeStatus stop
        /// reporting Analyzing.
        /// </summary>
        private int _analyzingPercentage = 0;

        // 行選択の保存
        private bool _rowSelectionLocked = false;
        /// <summary>
        /// Song id and list-song id pairs of the rows selected at lock time. Pairs compare by
        /// value, so two copies of one song in a playlist are told apart by list-song id.
        /// </summary>
        private List<KeyValuePair<string, int>> _savedSelection = new List<KeyValuePair<string, int>>();

        // ドラッグ
        private Rectangle _dragBox = Rectangle.Empty;
        /// <summary>
        /// A press on an already selected row; it is replayed to the base class on mouse-up unless
        /// a drag starts first.
        /// </summary>
        private MouseEventArgs _deferredMouseDown = null;
        /// <summary>
        /// -1 until a drag enters; after that it holds the hovered song row, or SongRowCount when
        /// the pointer is below the last song.
        /// </summary>
        private int _dropRowIndex = -1;

        // Monoの DataGridView の表示する先頭の列（表示順）
        private static readonly System.Reflection.FieldInfo FirstColumnIndexField = typeof(DataGridView).GetField("first_col_index", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

        public IxdavoDataGridView()
        {
            // Monoのときだけ（.NET にはこの欄が無く、横スクロールも正しく動く）
            if (FirstColumnIndexField != null)
            {
                // The handler is wired only when reflection found the field, because
                // HorizontalScrollBar_Scroll writes through it without checking for null.
                HorizontalScrollBar.Scroll += HorizontalScrollBar_Scroll;
            }
        }

        public DISPLAY_MODE DisplayMode { get; set; }
        /// <summary>
        /// Id of the list being shown. Every row lookup returns -1 when the playing or requested
        /// target differs from it, and IsAcceptedDragDropFromExplore treats 0 as the library view.
        /// </summary>
        public uint NowTargetID { get; set; }
        public bool IsAutoPlaylist { get; set; }
        /// <summary>
        /// Together with IsSerchText, IsAutoPlaylist and the sort state, this decides in
        /// IsAcceptedDragDropForPlaylistNumberChange whether rows are in their stored order.
        /// </summary>
        public bool IsSelectedAllAtristAndAlbbum { get; set; }
        public bool IsSerchText { get; set; }
        public ManagedPathContext DataGridManagedPathContext { get; set; }
        public IMasterDatabase2 MasterDataBase { get; set; }
        /// <summary>
        /// Opened by OnColumnHeaderMouseClick when any column header is right-clicked.
        /// </summary>
        public ContextMenuStrip DisplayItemContextMenu { get; set; }

        /// <summary>お気に入り（星）イメージ</summary>
        public Image StartImage { get; set; }
        public Image AnalyzeStateIconAnalyzed { get; set; }
        public Image AnalyzeStateIconFailure { get; set; }
        public Image AnalyzeStateIconNotYet { get; set; }
        public Image AnalyzeStateIconSemiAnalyzed { get; set; }
        /// <summary>
        /// Play-state icons may be left null; GetPlayStatusImage returns them as they are and
        /// OnCellFormatting substitutes BlankImage.
        /// </summary>
        public Image PlayStateIconDefault { get; set; }
        public Image PlayStateIconPlay { get; set; }
        public Image PlayStateIconPause { get; set; }
        public Image PlayStateIconNotFound { get; set; }
        public Image PlayStateIconLookup { get; set; }
        public Image PlayStateIconLookupWait { get; set; }
        public Image PlayStateIconGeneratingFingerprint { get; set; }

        /// <summary>
        /// ソート可能か（データが表示されているか）
        /// </summary>
        public bool IsSortAvailable
        {
            get { return DataSource != null; }
        }

        /// <summary>
        /// ドロップ先の行インデックス（最終行より下は行数）
        /// </summary>
        public int DropRowIndex
        {
            // Updated only on drag enter and drag over, and keeps its last value after the drag
            // ends.
            get { return _dropRowIndex; }
        }

        #region 列の追加
        public void AddPlayStatusColumn()
        {
            AddImageColumn(PlayStatusColumnName);
        }

        public void AddAlbumArtStatusColumn()
        {
            AddImageColumn(AlbumArtStatusColumnName);
        }

        public void AddTrackLookupStatusColumn()
        {
            AddImageColumn(TrackLookupStatusColumnName);
        }

        /// <summary>
        /// Builds a fixed 22-pixel image column with no header text and no sorting. Its values come
        /// from OnCellFormatting rather than from bound data, and BlankImage stands in for null
        /// cells.
        /// </summary>
        private void AddImageColumn(string name)
        {
            DataGridViewImageColumn column = new DataGridViewImageColumn();
            column.Name = name;
            column.HeaderText = "";
            column.Width = 22;
            column.Resizable = DataGridViewTriState.False;
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            column.Image = BlankImage;
            column.DefaultCellStyle.NullValue = BlankImage;
            Columns.Add(column);
        }
        #endregion

        #region 演奏状態
        /// <summary>
        /// Forgets the playing song and repaints the play-status column so its icon disappears.
        /// </summary>
        public void ClearPlayBackStatus()
        {
            _playSongId = null;
            _playStatus = PlayStatus.None;
            InvalidatePlayStatusColumn();
        }

        /// <summary>
        /// Stores the song identity and status that GetPlayStatusImage matches against each row,
        /// then repaints only the play-status column.
        /// </summary>
        public void SetPlayBackStatus(uint targetId, string songId, int listSongId, int rowIndex, PlayStatus status)
        {
            _playTargetId = targetId;
            _playSongId = songId;
            _playListSongId = listSongId;
            _playStatus = status;
            InvalidatePlayStatusColumn();
        }

        private void InvalidatePlayStatusColumn()
        {
            // The column exists only after AddPlayStatusColumn; without this check the lookup
            // below would fail.
            if (Columns.Contains(PlayStatusColumnName))
            {
                InvalidateColumn(Columns[PlayStatusColumnName].Index);
            }
        }

        /// <summary>
        /// 演奏する行（演奏中の行、無ければ選択中の行）
        /// </summary>
        public int GetPlayBackSongRowIndex()
        {
            // Falls back in order: the playing row if it is still in this list, then the current
            // cell's row if it is selected, then the first entry of SelectedRows, else -1.
            if (_playSongId != null)
            {
                int index = GetRowIndexBySongId(_playTargetId, _playSongId, _playListSongId, true);
                if (index >= 0)
                {
                    return index;
                }
            }
            if (CurrentCell != null && Rows[CurrentCell.RowIndex].Selected)
            {
                return CurrentCell.RowIndex;
            }
            if (SelectedRows.Count > 0)
            {
                return SelectedRows[0].Index;
            }
            return -1;
        }

        /// <summary>
        /// Starts from the song's current row, or from rowIndex if the song is no longer found, and
        /// returns the next song row or -1 past the end. Example: with 5 song rows and the song at
        /// index 4, 4+1 is not below 5, so the result is -1.
        /// </summary>
        public int GetNextPlaybackSongRowIndex(uint targetId, string songId, int listSongId, int rowIndex)
        {
            int index = GetRowIndexBySongId(targetId, songId, listSongId, true);
            if (index < 0)
            {
                index = rowIndex;
            }
            return (index + 1 < SongRowCount) ? index + 1 : -1;
        }

        public int GetPreviousPlaybackSongRowIndex(uint targetId, string songId, int listSongId, int rowIndex)
        {
            int index = GetRowIndexBySongId(targetId, songId, listSongId, true);
            if (index < 0)
            {
                index = rowIndex;
            }
            // Example: a song at row 0 gives -1. A rowIndex of 7 with only 5 rows left gives 6,
            // which fails the count check, so the result is -1.
            return (index - 1 >= 0 && index - 1 < SongRowCount) ? index - 1 : -1;
        }

        /// <summary>
        /// 曲の行数（新規行を除く）
        /// </summary>
        private int SongRowCount
        {
            // Leaves out the trailing new-row placeholder; Math.Max keeps the count at 0 when
            // RowCount is 0.
            get { return AllowUserToAddRows ? Math.Max(0, RowCount - 1) : RowCount; }
        }

        /// <summary>
        /// 曲の行インデックスを取得する（見つからない場合は-1）
        /// </summary>
        /// <param name="matchListSongId">リスト曲IDも一致させるか</param>
        public int GetRowIndexBySongId(uint targetId, string songId, int listSongId, bool matchListSongId)
        {
            // A song playing in another list, a grid without a SONG_ID column, or a null id all
            // yield -1.
            if (songId == null || targetId != NowTargetID || !Columns.Contains("SONG_ID"))
            {
                return -1;
            }
            bool hasListSongId = Columns.Contains("LISTSONG_ID");
            foreach (DataGridViewRow row in Rows)
            {
                if (songId.Equals(row.Cells["SONG_ID"].Value))
                {
                    // int.Equals(object) is true only for a boxed int of the same value, so a
                    // LISTSONG_ID cell of another numeric type never matches. Without list
                    // matching, the first row carrying the song id wins.
                    if (!matchListSongId || !hasListSongId || listSongId.Equals(row.Cells["LISTSONG_ID"].Value))
                    {
                        return row.Index;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// 演奏中の曲を選択して表示する
        /// </summary>
        public bool ShowPlaybackSong(uint targetId, string songId, int listSongId, int rowIndex)
        {
            int index = GetRowIndexBySongId(targetId, songId, listSongId, true);
            if (index < 0)
            {
                return false;
            }
            // Selection is cleared first so the playing row ends up as the only selected row. The
            // current cell goes to the first visible column because a hidden cell cannot be made
            // current.
            ClearSelection();
            CurrentCell = Rows[index].Cells[GetFirstVisibleColumnIndex()];
            Rows[index].Selected = true;
            if (!Rows[index].Displayed)
            {
                // Scrolls only when the row is off screen; otherwise the view stays where it is.
                FirstDisplayedScrollingRowIndex = index;
            }
            return true;
        }

        private int GetFirstVisibleColumnIndex()
        {
            DataGridViewColumn column = Columns.GetFirstColumn(DataGridViewElementStates.Visible);
            // Falls back to 0 when no column is visible.
            return column != null ? column.Index : 0;
        }
        #endregion

        #region 解析状態
        /// <summary>
        /// 解析中の曲と進捗（101で完了）
        /// </summary>
        public void SetAnalyzingStatus(string songId, int percentage)
        {
            // Only stores the values. The state takes effect the next time
            // GetSelectedRowAnalizeStatus is called.
            _analyzingSongId = songId;
            _analyzingPercentage = percentage;
        }

        public AnalzeStatus GetSelectedRowAnalizeStatus()
        {
            if (SelectedRows.Count == 0)
            {
                return AnalzeStatus.None;
            }
            DataGridViewRow row = SelectedRows[0];
            // Analyzing is reported only for the first selected row, and only when it is the song
            // in progress with progress at most 100.
            if (Columns.Contains("SONG_ID") && _analyzingSongId != null && _analyzingPercentage <= 100
                && _analyzingSongId.Equals(row.Cells["SONG_ID"].Value))
            {
                return AnalzeStatus.Analyzing;
            }
            // Otherwise the _SOM_STAT cell's int is cast straight to AnalzeStatus, so the enum
            // values must match the stored numbers.
            if (Columns.Contains("_SOM_STAT") && row.Cells["_SOM_STAT"].Value is int)
            {
                return (AnalzeStatus)(int)row.Cells["_SOM_STAT"].Value;
            }
            return AnalzeStatus.None;
        }
        #endregion

        #region 選択行
        /// <summary>
        /// SelectedRows follows selection order rather than row order, so rows are sorted by index
        /// to return song ids top to bottom; a drag carries this order.
        /// </summary>
        public List<string> GetSelectedRowList()
        {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            foreach (DataGridViewRow row in SelectedRows)
            {
                rows.Add(row);
            }
            rows.Sort(delegate(DataGridViewRow a, DataGridViewRow b) { return a.Index.CompareTo(b.Index); });

            List<string> list = new List<string>();
            foreach (DataGridViewRow row in rows)
            {
                list.Add((string)row.Cells["SONG_ID"].Value);
            }
            return list;
        }

        public string[] GetSongIds()
        {
            // Covers song rows only, skipping the new-row placeholder, in the current display
            // order.
            string[] songIds = new string[SongRowCount];
            for (int i = 0; i < songIds.Length; i++)
            {
                songIds[i] = (string)Rows[i].Cells["SONG_ID"].Value;
            }
            return songIds;
        }

        public int GetStartSeletedRowIndex()
        {
            // Returns -1 when nothing is selected.
            return Rows.GetFirstRow(DataGridViewElementStates.Selected);
        }

        /// <summary>
        /// 行選択の変更通知を止め、選択中の行を保存する
        /// </summary>
        public void LockRowSelectionChangingState()
        {
            // A repeated lock keeps the first snapshot, so a nested lock cannot overwrite the
            // selection saved by the outer one.
            if (_rowSelectionLocked)
            {
                return;
            }
            _savedSelection.Clear();
            if (Columns.Contains("SONG_ID"))
            {
                bool hasListSongId = Columns.Contains("LISTSONG_ID");
                foreach (DataGridViewRow row in SelectedRows)
                {
                    // Rows without an int list-song id are saved with 0, the same default
                    // RollbackRowSelectionChangingState uses, so both sides build matching pairs.
                    int listSongId = hasListSongId && row.Cells["LISTSONG_ID"].Value is int ? (int)row.Cells["LISTSONG_ID"].Value : 0;
                    _savedSelection.Add(new KeyValuePair<string, int>(row.Cells["SONG_ID"].Value as string, listSongId));
                }
            }
            _rowSelectionLocked = true;
        }

        public void UnlockRowSelectionChangingState()
        {
            // Only re-enables notifications; no SelectionChanged is raised for changes made while
            // locked.
            _rowSelectionLocked = false;
        }

        /// <summary>
        /// 保存した行を選択し直す
        /// </summary>
        public void RollbackRowSelectionChangingState()
        {
            // Reselects every row whose pair was saved and deselects the rest. It does not check
            // the lock, so its selection changes are reported unless the grid is still locked.
            if (!Columns.Contains("SONG_ID"))
            {
                return;
            }
            bool hasListSongId = Columns.Contains("LISTSONG_ID");
            foreach (DataGridViewRow row in Rows)
            {
                string songId = row.Cells["SONG_ID"].Value as string;
                int listSongId = hasListSongId && row.Cells["LISTSONG_ID"].Value is int ? (int)row.Cells["LISTSONG_ID"].Value : 0;
                row.Selected = _savedSelection.Contains(new KeyValuePair<string, int>(songId, listSongId));
            }
        }

        public void ResetSelectedRow()
        {
            ClearSelection();
        }

        public void RemoveCurrentGridSelectionFromSaveList(string songId, int listSongId)
        {
            // Drops one saved pair so that song is not reselected on rollback; a pair that is not
            // in the list is ignored.
            _savedSelection.Remove(new KeyValuePair<string, int>(songId, listSongId));
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            // While locked, SelectionChanged subscribers are not notified at all.
            if (!_rowSelectionLocked)
            {
                base.OnSelectionChanged(e);
            }
        }
        #endregion

        #region ソート
        /// <summary>
        /// Leaves the ref arguments untouched and returns false when no column is sorted. Otherwise
        /// sortedOrder receives the SortOrder value as an int, which SetSortedColumn accepts back.
        /// </summary>
        public bool GetSortedColumn(ref string columnName, ref int sortedOrder)
        {
            if (SortedColumn == null)
            {
                return false;
            }
            columnName = SortedColumn.Name;
            sortedOrder = (int)SortOrder;
            return true;
        }

        /// <summary>
        /// 列でソートする（sortedOrderはSortOrderの値）
        /// </summary>
        public void SetSortedColumn(string columnName, int sortedOrder)
        {
            // Unknown, empty and non-sortable columns are ignored. Any order other than Ascending
            // or Descending, such as None, leaves the current sort as it is.
            if (string.IsNullOrEmpty(columnName) || !Columns.Contains(columnName))
            {
                return;
            }
            DataGridViewColumn column = Columns[columnName];
            if (column.SortMode == DataGridViewColumnSortMode.NotSortable)
            {
                return;
            }
            if ((SortOrder)sortedOrder == SortOrder.Ascending)
            {
                Sort(column, System.ComponentModel.ListSortDirection.Ascending);
            }
            else if ((SortOrder)sortedOrder == SortOrder.Descending)
            {
                Sort(column, System.ComponentModel.ListSortDirection.Descending);
            }
        }

        public string GetStartImageColumnName()
        {
            return RatingColumnName;
        }

        protected override void OnSorted(EventArgs e)
        {
            // The event fires after the base sort has finished, so handlers see the new row order.
            base.OnSorted(e);
            if (OnColumnSorted != null)
            {
                OnColumnSorted(this, e);
            }
        }

        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            // Monoの DataGridView はどのボタンでもソートするので、ソートは左クリックだけ
            if (e.Button == MouseButtons.Left)
            {
                base.OnColumnHeaderMouseClick(e);
            }
            // A left click on the play-status header raises PlayStateColumnHeaderClick; a right
            // click on any header opens the display-item menu at the pointer.
            if (e.ColumnIndex >= 0 && Columns[e.ColumnIndex].Name == PlayStatusColumnName && e.Button == MouseButtons.Left)
            {
                if (PlayStateColumnHeaderClick != null)
                {
                    PlayStateColumnHeaderClick(this, EventArgs.Empty);
                }
            }
            else if (e.Button == MouseButtons.Right && DisplayItemContextMenu != null)
            {
                // 表示項目の選択メニュー
                DisplayItemContextMenu.Show(this, PointToClient(MousePosition));
            }
        }
        #endregion

        #region 表示
        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            // Header cells, whose index is -1, are left to the base class.
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                string name = Columns[e.ColumnIndex].Name;
                if (name == PlayStatusColumnName)
                {
                    // Falls back to BlankImage because the icon properties may be null.
                    e.Value = GetPlayStatusImage(e.RowIndex) ?? BlankImage;
                    e.FormattingApplied = true;
                }
                else if (name == TrackLookupStatusColumnName)
                {
                    // ルックアップ未実施の曲
                    bool waiting = Columns.Contains("_AMG_TRK_STS") && 0.Equals(Rows[e.RowIndex].Cells["_AMG_TRK_STS"].Value);
                    // Only rows whose _AMG_TRK_STS cell holds the int 0 show the wait icon;
                    // 0.Equals needs a boxed int, so other numeric types never match.
                    e.Value = (waiting ? PlayStateIconLookupWait : null) ?? BlankImage;
                    e.FormattingApplied = true;
                }
                else if (name == AlbumArtStatusColumnName)
                {
                    // No per-row album art state is drawn, so every cell in this column is blank.
                    e.Value = BlankImage;
                    e.FormattingApplied = true;
                }
                else if (name == "DURATION" && e.Value is int)
                {
                    // 秒を m:ss で表示する（セルの値は秒のまま）
                    e.Value = Zalnodor.Music.File.MusicFileInfoUtility.ToDurationDisplayString((int)e.Value);
                    e.FormattingApplied = true;
                }
            }
            // Called last, so CellFormatting subscribers see the values set above and can still
            // override them.
            base.OnCellFormatting(e);
        }

        private Image GetPlayStatusImage(int rowIndex)
        {
            DataGridViewRow row = Rows[rowIndex];
            PlayStatus status = PlayStatus.None;
            // A row counts as the playing one only when the target, the song id and, if the column
            // exists, the list-song id all match. A playlist holding the same song twice therefore
            // marks just one row.
            if (_playSongId != null && _playTargetId == NowTargetID && Columns.Contains("SONG_ID") && _playSongId.Equals(row.Cells["SONG_ID"].Value)
                && (!Columns.Contains("LISTSONG_ID") || _playListSongId.Equals(row.Cells["LISTSONG_ID"].Value)))
            {
                status = _playStatus;
            }
            else if (Columns.Contains("PLAY_STATUS") && ((int)PlayStatus.NotFound).Equals(row.Cells["PLAY_STATUS"].Value))
            {
                // Rows marked NotFound in the data keep that icon even when they are not playing.
                status = PlayStatus.NotFound;
            }

            switch (status)
            {
                case PlayStatus.Playing:
                    return PlayStateIconPlay;
                case PlayStatus.Pause:
                    return PlayStateIconPause;
                case PlayStatus.Waiting:
                    // Waiting uses the lookup-wait icon, or the play icon when that one is unset.
                    return PlayStateIconLookupWait ?? PlayStateIconPlay;
                case PlayStatus.NotFound:
                    return PlayStateIconNotFound;
                default:
                    // None, and any other status, shows the default icon.
                    return PlayStateIconDefault;
            }
        }

        /// <summary>
        /// お気に入り列を星で描画する
        /// </summary>
        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            base.OnCellPainting(e);
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && Columns[e.ColumnIndex].Name == RatingColumnName && e.Value is int)
            {
                // Repaints everything except the cell's text and then draws stars on top, so the
                // raw number never shows.
                e.Paint(e.CellBounds, e.PaintParts & ~DataGridViewPaintParts.ContentForeground);
                // A value of 0 or less draws no stars. Example: 3 with a 16-pixel image draws
                // stars at x offsets 2, 18 and 34, each centered vertically.
                int stars = (int)e.Value;
                int x = e.CellBounds.Left + 2;
                for (int i = 0; i < stars; i++)
                {
                    if (StartImage != null)
                    {
                        e.Graphics.DrawImage(StartImage, x, e.CellBounds.Top + (e.CellBounds.Height - StartImage.Height) / 2, StartImage.Width, StartImage.Height);
                        x += StartImage.Width;
                    }
                    else
                    {
                        // Without an image, a text star is drawn and x advances a fixed 12 pixels.
                        TextRenderer.DrawText(e.Graphics, "★", e.CellStyle.Font, new Point(x, e.CellBounds.Top + 2), e.CellStyle.ForeColor);
                        x += 12;
                    }
                }
                // Marking the event handled stops the base control from painting the cell over the
                // stars.
                e.Handled = true;
            }
        }
        #endregion

        #region キー
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Enter is consumed whether or not anyone listens, so the grid's own Enter handling of
            // moving to the next row never runs.
            if (keyData == Keys.Enter)
            {
                if (OnEnterKeyDown != null)
                {
                    OnEnterKeyDown(this, EventArgs.Empty);
                }
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }
        #endregion

        #region ドラッグ＆ドロップ
        /// <summary>
        /// エクスプローラからのファイルのドロップを受け付けるか（ライブラリ表示時のみ）
        /// </summary>
        public bool IsAcceptedDragDropFromExplore(DragEventArgs e)
        {
            // File drops are accepted only when NowTargetID is 0 and the list is not an automatic
            // playlist.
            return e.Data.GetDataPresent(DataFormats.FileDrop) && NowTargetID == 0 && !IsAutoPlaylist;
        }

        /// <summary>
        /// 曲順の変更（プレイリスト表示中の自身の曲のドロップ）を受け付けるか
        /// </summary>
        public bool IsAcceptedDragDropForPlaylistNumberChange(DragEventArgs e)
        {
            // Both formats must be present because the target id is unboxed as uint below.
            if (!e.Data.GetDataPresent(DragDropDataFormats.SongID) || !e.Data.GetDataPresent(DragDropDataFormats.TargetId))
            {
                return false;
            }
            if (DisplayMode != DISPLAY_MODE.MASTER_PLAYLIST && DisplayMode != DISPLAY_MODE.TARGET_PLAYLIST)
            {
                return false;
            }
            // 全曲が元の順序で表示されているときのみ
            return (uint)e.Data.GetData(DragDropDataFormats.TargetId) == NowTargetID
                && !IsAutoPlaylist && !IsSerchText && IsSelectedAllAtristAndAlbbum && SortedColumn == null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Clears the drag state left by the previous press before deciding what this one does.
            _dragBox = Rectangle.Empty;
            _deferredMouseDown = null;
            if (e.Button == MouseButtons.Left)
            {
                // Monoはフォームにフォーカスが無いと（モーダルダイアログの後）クリックでフォーカスを移さない
                Focus();
                HitTestInfo hit = HitTest(e.X, e.Y);
                if (hit.Type == DataGridViewHitTestType.Cell)
                {
                    Size dragSize = SystemInformation.DragSize;
                    // Example: with a 4x4 drag size and a press at (100, 50), the box spans (98,
                    // 48) to (102, 52); leaving it starts the drag in OnMouseMove.
                    _dragBox = new Rectangle(e.X - dragSize.Width / 2, e.Y - dragSize.Height / 2, dragSize.Width, dragSize.Height);
                    // Monoの DataGridView はデータソースがあると Ctrl+クリックで選択を消すので、行の選択の切り替えは自分でする
                    if (ModifierKeys == Keys.Control)
                    {
                        // Returning here skips the base handler, so the base control never sees a
                        // Ctrl-click on a cell.
                        Rows[hit.RowIndex].Selected = !Rows[hit.RowIndex].Selected;
                        return;
                    }
                    // 選択中の行のクリックは複数行ドラッグのため選択の変更をマウスアップまで遅らせる
                    if (Rows[hit.RowIndex].Selected && ModifierKeys == Keys.None)
                    {
                        // The base mouse-down is replayed from OnMouseUp, so a plain click still
                        // narrows the selection to this row if no drag happens.
                        _deferredMouseDown = e;
                        return;
                    }
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // Monoの DataGridView は右クリックでも選択し直すので、選択は CellMouseDown の受け手に任せる
                HitTestInfo hit = HitTest(e.X, e.Y);
                if (hit.Type == DataGridViewHitTestType.Cell)
                {
                    // A synthesized CellMouseDown with cell-relative coordinates reaches
                    // CellMouseDown handlers, while the base mouse-down and its selection change
                    // are skipped.
                    OnCellMouseDown(new DataGridViewCellMouseEventArgs(hit.ColumnIndex, hit.RowIndex, e.X - hit.ColumnX, e.Y - hit.RowY, e));
                }
                return;
            }
            // Reached by left presses outside the Ctrl and deferred cases, and by other buttons
            // apart from the right one.
            base.OnMouseDown(e);
        }

        /// <summary>
        /// 列ヘッダーの右クリックではファイルリストのメニューを出さない（Monoは列ヘッダーで CellMouseDown を起こさない）
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // The pointer position is read when the message is handled rather than taken from the
            // message.
            if (m.Msg == 0x007B && HitTest(PointToClient(MousePosition).X, PointToClient(MousePosition).Y).Type == DataGridViewHitTestType.ColumnHeader)
            {
                return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// 横スクロールで表示する先頭の列を決める（Monoの DataGridView は非表示の列の幅も数えるので、表示される列が動かない）
        /// 右へは左端がスクロール位置以降の列から、左へはスクロール位置を含む列から表示する
        /// </summary>
        private void HorizontalScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            List<DataGridViewColumn> columns = new List<DataGridViewColumn>();
            foreach (DataGridViewColumn column in Columns)
            {
                if (column.Visible) columns.Add(column);
            }
            // 表示順に並べる（Monoの Columns.GetFirstColumn/GetNextColumn ではこの順にならず、列が動かない）
            columns.Sort((a, b) => a.DisplayIndex - b.DisplayIndex);
            // left is the scroll offset at which each visible column starts, in display order.
            int left = 0;
            foreach (DataGridViewColumn column in columns)
            {
                // Scrolling right picks the first column starting at or after the new position;
                // scrolling left picks the column spanning it. Example: with widths 100, 80 and
                // 120 and NewValue 150, going left picks the second column (100+80 > 150) and
                // NewValue becomes 100, while going right picks the third and NewValue stays 150.
                if (e.NewValue >= HorizontalScrollBar.Value ? left >= e.NewValue : left + column.Width > e.NewValue)
                {
                    FirstColumnIndexField.SetValue(this, column.DisplayIndex);
                    // If no column qualifies, neither the first column nor the scroll value
                    // changes.
                    e.NewValue = Math.Min(left, e.NewValue);
                    return;
                }
                left += column.Width;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (_deferredMouseDown != null)
            {
                // Replays the held press so the base class applies the click's selection now that
                // no drag took place.
                base.OnMouseDown(_deferredMouseDown);
                _deferredMouseDown = null;
            }
            _dragBox = Rectangle.Empty;
            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // A drag starts only from a left press that began on a cell and has left the drag box,
            // with rows selected and a SONG_ID column present.
            if (e.Button == MouseButtons.Left && _dragBox != Rectangle.Empty && !_dragBox.Contains(e.X, e.Y)
                && SelectedRows.Count > 0 && Columns.Contains("SONG_ID"))
            {
                _dragBox = Rectangle.Empty;
                // Clearing the held press keeps OnMouseUp from reducing the selection to one row
                // after the drag.
                _deferredMouseDown = null;
                DataObject data = new DataObject();
                // The payload is the selected song ids in row order plus the source list id, which
                // IsAcceptedDragDropForPlaylistNumberChange compares with the list shown by the
                // drop target.
                data.SetData(DragDropDataFormats.SongID, GetSelectedRowList().ToArray());
                data.SetData(DragDropDataFormats.TargetId, NowTargetID);
                // DoDragDrop blocks until the drop completes or is cancelled.
                DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move);
                return;
            }
            base.OnMouseMove(e);
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            // Enter and over both refresh the drop row and the allowed effect before handlers run.
            UpdateDropRowIndex(e);
            base.OnDragEnter(e);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            UpdateDropRowIndex(e);
            base.OnDragOver(e);
        }

        private void UpdateDropRowIndex(DragEventArgs e)
        {
            Point pt = PointToClient(new Point(e.X, e.Y));
            HitTestInfo hit = HitTest(pt.X, pt.Y);
            // Headers, empty space and the new-row placeholder all map to SongRowCount, meaning
            // after the last song.
            _dropRowIndex = (hit.RowIndex >= 0 && hit.RowIndex < SongRowCount) ? hit.RowIndex : SongRowCount;
            // Only playlist reordering gets an effect here; DragEnter and DragOver handlers, run
            // by the base calls, may set it again.
            e.Effect = IsAcceptedDragDropForPlaylistNumberChange(e) ? DragDropEffects.Move : DragDropEffects.None;
        }
        #endregion
    }
}
