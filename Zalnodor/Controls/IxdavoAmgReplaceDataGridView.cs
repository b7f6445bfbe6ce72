using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// ルックアップ結果で曲情報を置き換える一覧
    /// </summary>
    public class IxdavoAmgReplaceDataGridView : IxdavoBasicDataGridView
    {
        public delegate string GetLookupStateStringDelegate(AmgLookupState state);

        /// <summary>
        /// 取得状態の表示文字列を得るメソッド
        /// </summary>
        public GetLookupStateStringDelegate GetLookupStateStringMethod;

        private static readonly string[] TextColumnNames = { "SongName", "AlbumName", "ArtistName", "GenreName", "TrackNo", "Year", "Publisher", "Composer" };
        private static readonly AmgReplaceDataFlags[] TextColumnFlags = { AmgReplaceDataFlags.Title, AmgReplaceDataFlags.AlbumName, AmgReplaceDataFlags.ArtistName, AmgReplaceDataFlags.GenreName,
                                                                         AmgReplaceDataFlags.AlbumTrack, AmgReplaceDataFlags.Year, AmgReplaceDataFlags.Publisher, AmgReplaceDataFlags.Composer };

        /// <summary>
        /// 置き換える項目
        /// </summary>
        public AmgReplaceDataFlags AmgReplaceDataFlags { get; set; }

        public Image ImageEqual { get; set; }
        public Image ImageCanChange { get; set; }
        public Image ImageCannotChange { get; set; }

        internal Image GetIconImage(AmgReplaceIconImageType type)
        {
            switch (type)
            {
                case AmgReplaceIconImageType.IconEqual:
                    return ImageEqual;
                case AmgReplaceIconImageType.IconCanChange:
                    return ImageCanChange;
                case AmgReplaceIconImageType.IconCannotChange:
                    return ImageCannotChange;
            }
            return null;
        }

        /// <summary>
        /// 一覧の初期設定
        /// </summary>
        public void Setup(IntPtr parentHandle)
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            RowHeadersVisible = false;
            MultiSelect = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            RowTemplate.Height = Font.Height * 2 + 6;
        }

        public void AddColumn(string name, string headerText, int width, int minWidth, AmgDataReplaceColumnType type)
        {
            DataGridViewColumn column;
            switch (type)
            {
                case AmgDataReplaceColumnType.CheckBox:
                    column = new DataGridViewCheckBoxColumn();
                    break;
                case AmgDataReplaceColumnType.TextCell:
                    column = new DataGridViewColumn(new IxdavoAmgDataGridViewTextBlockCell());
                    column.ReadOnly = true;
                    break;
                default:
                    column = new DataGridViewTextBoxColumn();
                    column.ReadOnly = true;
                    break;
            }
            column.Name = name;
            column.HeaderText = headerText;
            column.MinimumWidth = Math.Max(2, minWidth);
            column.Width = Math.Max(column.MinimumWidth, width);
            column.Visible = (type != AmgDataReplaceColumnType.None && width > 0);
            Columns.Add(column);
        }

        /// <summary>
        /// 曲を追加する（追加済みの曲は-1）
        /// </summary>
        public int AddRow(string songId, string songName, string albumName, string artistName, string genreName, string trackNo, string year, string publisher, string composer, string duration)
        {
            if (GetRow(songId) != null)
            {
                return -1;
            }
            int index = Rows.Add();
            DataGridViewRow row = Rows[index];
            row.Cells["CheckBox"].Value = false;
            row.Cells["LookupState"].Value = AmgLookupState.None;
            row.Cells["SongId"].Value = songId;
            row.Cells["GroupId"].Value = string.Empty;
            if (Columns.Contains("Daration"))
            {
                row.Cells["Daration"].Value = duration;
            }
            string[] nowTexts = { songName, albumName, artistName, genreName, trackNo, year, publisher, composer };
            for (int i = 0; i < TextColumnNames.Length; i++)
            {
                IxdavoAmgDataGridViewTextBlockCell cell = (IxdavoAmgDataGridViewTextBlockCell)row.Cells[TextColumnNames[i]];
                cell.NowText = nowTexts[i];
                cell.Value = nowTexts[i];
            }
            return index;
        }

        public DataGridViewRow GetRow(string songId)
        {
            foreach (DataGridViewRow row in Rows)
            {
                if (songId != null && songId.Equals(row.Cells["SongId"].Value))
                {
                    return row;
                }
            }
            return null;
        }

        public List<DataGridViewRow> GetRowsByGroupID(string groupId)
        {
            List<DataGridViewRow> list = new List<DataGridViewRow>();
            foreach (DataGridViewRow row in Rows)
            {
                if (groupId != null && groupId.Equals(row.Cells["GroupId"].Value))
                {
                    list.Add(row);
                }
            }
            return list;
        }

        /// <summary>
        /// 曲のグループID（無い場合は-1）
        /// </summary>
        public int GetGroupID(string songId)
        {
            DataGridViewRow row = GetRow(songId);
            int groupId;
            if (row != null && int.TryParse(row.Cells["GroupId"].Value as string, out groupId))
            {
                return groupId;
            }
            return -1;
        }

        public string GetSelectedSongID()
        {
            if (SelectedRows.Count == 0)
            {
                return null;
            }
            return SelectedRows[0].Cells["SongId"].Value as string;
        }

        /// <summary>
        /// ルックアップ結果を設定する
        /// </summary>
        /// <param name="isDefault">自動で選ばれた結果か（選択済みにする）</param>
        public void SetLookupData(string songId, string songName, string albumName, string artistName, string genreName, string trackNo, string year, string publisher, string composer, bool isDefault)
        {
            DataGridViewRow row = GetRow(songId);
            if (row == null)
            {
                return;
            }
            string[] newTexts = { songName, albumName, artistName, genreName, trackNo, year, publisher, composer };
            for (int i = 0; i < TextColumnNames.Length; i++)
            {
                ((IxdavoAmgDataGridViewTextBlockCell)row.Cells[TextColumnNames[i]]).NewText = newTexts[i] ?? string.Empty;
            }
            row.Cells["CheckBox"].Value = true;
            UpdateStateIcon(row);
            InvalidateRow(row.Index);
        }

        public void SetLookupState(string songId, AmgLookupState state)
        {
            DataGridViewRow row = GetRow(songId);
            if (row != null)
            {
                SetLookupState(row.Index, state);
            }
        }

        public void SetLookupState(int rowIndex, AmgLookupState state)
        {
            Rows[rowIndex].Cells["LookupState"].Value = state;
        }

        /// <summary>
        /// ルックアップ結果を消去する
        /// </summary>
        public void LookupDataClear(int rowIndex)
        {
            DataGridViewRow row = Rows[rowIndex];
            foreach (string name in TextColumnNames)
            {
                IxdavoAmgDataGridViewTextBlockCell cell = (IxdavoAmgDataGridViewTextBlockCell)row.Cells[name];
                cell.NewText = null;
                cell.IconType = AmgReplaceIconImageType.None;
            }
            row.Cells["CheckBox"].Value = false;
            InvalidateRow(rowIndex);
        }

        /// <summary>
        /// 置き換える項目の設定に合わせてアイコンを更新する
        /// </summary>
        public void UpdateStateIcon()
        {
            foreach (DataGridViewRow row in Rows)
            {
                UpdateStateIcon(row);
            }
            Invalidate();
        }

        private void UpdateStateIcon(DataGridViewRow row)
        {
            for (int i = 0; i < TextColumnNames.Length; i++)
            {
                IxdavoAmgDataGridViewTextBlockCell cell = (IxdavoAmgDataGridViewTextBlockCell)row.Cells[TextColumnNames[i]];
                if (cell.NewText == null)
                {
                    cell.IconType = AmgReplaceIconImageType.None;
                }
                else if (cell.NewText.Length == 0)
                {
                    cell.IconType = AmgReplaceIconImageType.IconCannotChange;
                }
                else if ((AmgReplaceDataFlags & TextColumnFlags[i]) != 0)
                {
                    cell.IconType = AmgReplaceIconImageType.IconEqual;
                }
                else
                {
                    cell.IconType = AmgReplaceIconImageType.IconCanChange;
                }
            }
        }

        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && Columns[e.ColumnIndex].Name == "LookupState" && e.Value is AmgLookupState && GetLookupStateStringMethod != null)
            {
                e.Value = GetLookupStateStringMethod((AmgLookupState)e.Value);
                e.FormattingApplied = true;
            }
            base.OnCellFormatting(e);
        }
    }
}
