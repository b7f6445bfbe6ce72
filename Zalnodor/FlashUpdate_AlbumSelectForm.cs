/*
 * Builds the album selection dialog in code. tblTocs defines ten columns and is bound to a grid
 * that, with AutoGenerateColumns off, shows five of them: the editable checkbox, art, title,
 * artist and track count. Checkbox edits write back to tblTocs through the binding. On selection,
 * cell 2 of the current row, the Title column, is copied into lblAlbumTitle. OK and Cancel close
 * the dialog with the matching DialogResult.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Zalnodor.Controls;

namespace Zalnodor
{
    /// <summary>
    /// CDのTOCごとに見つかったアルバムを一覧し、プレーヤーに書き込むものを選ばせます。
    /// 行は tblTocs に呼出し側が加えます(列順: Enabled, TocID, AlbumID, MediaNum, AlbumArt,
    /// Artist, Title, trackCount, AlbumCount, Detail)。
    /// </summary>
    public class FlashUpdate_AlbumSelectForm : IxdavoForm
    {
        public DataGridView dataGridView;
        public Label lblAlbumTitle;
        public Label lblMessage;
        public DataTable tblTocs;
        public ToolStripMenuItem webSearchAmazonToolStripMenuItem;
        public ToolStripMenuItem webSearchWikipediaToolStripMenuItem;
        private ContextMenuStrip contextMenuWebSearch;
        private Button buttonOk;
        private Button buttonCancel;

        public FlashUpdate_AlbumSelectForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FlashUpdate_AlbumSelectForm));
            tblTocs = new DataTable("Tocs");
            tblTocs.Columns.Add("Enabled", typeof(bool));
            tblTocs.Columns.Add("TocID", typeof(string));
            tblTocs.Columns.Add("AlbumID", typeof(string));
            tblTocs.Columns.Add("MediaNum", typeof(string));
            tblTocs.Columns.Add("AlbumArt", typeof(object));
            tblTocs.Columns.Add("Artist", typeof(string));
            tblTocs.Columns.Add("Title", typeof(string));
            tblTocs.Columns.Add("trackCount", typeof(int));
            tblTocs.Columns.Add("AlbumCount", typeof(int));
            tblTocs.Columns.Add("Detail", typeof(string));

            lblMessage = new Label();
            lblAlbumTitle = new Label();
            dataGridView = new DataGridView();
            contextMenuWebSearch = new ContextMenuStrip();
            webSearchAmazonToolStripMenuItem = new ToolStripMenuItem();
            webSearchWikipediaToolStripMenuItem = new ToolStripMenuItem();
            buttonOk = new Button();
            buttonCancel = new Button();

            lblMessage.Location = new Point(12, 12);
            lblMessage.Size = new Size(560, 20);

            webSearchAmazonToolStripMenuItem.Text = resources.GetString("webSearchAmazonToolStripMenuItem.Text");
            webSearchWikipediaToolStripMenuItem.Text = resources.GetString("webSearchWikipediaToolStripMenuItem.Text");
            contextMenuWebSearch.Items.AddRange(new ToolStripItem[] { webSearchAmazonToolStripMenuItem, webSearchWikipediaToolStripMenuItem });

            dataGridView.Location = new Point(12, 36);
            dataGridView.Size = new Size(560, 240);
            dataGridView.AutoGenerateColumns = false;
            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            dataGridView.RowHeadersVisible = false;
            dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView.RowTemplate.Height = 48;
            dataGridView.ContextMenuStrip = contextMenuWebSearch;
            dataGridView.Columns.Add(new DataGridViewCheckBoxColumn() { DataPropertyName = "Enabled", HeaderText = resources.GetString("columnEnabled.HeaderText"), Width = 40 });
            dataGridView.Columns.Add(new DataGridViewImageColumn() { DataPropertyName = "AlbumArt", HeaderText = resources.GetString("columnAlbumArt.HeaderText"), Width = 56, ReadOnly = true, CellTemplate = new IxdavoBasicImageButtonCell() });
            dataGridView.Columns.Add(new DataGridViewTextBoxColumn() { DataPropertyName = "Title", HeaderText = resources.GetString("columnTitle.HeaderText"), Width = 200, ReadOnly = true });
            dataGridView.Columns.Add(new DataGridViewTextBoxColumn() { DataPropertyName = "Artist", HeaderText = resources.GetString("columnArtist.HeaderText"), Width = 160, ReadOnly = true });
            dataGridView.Columns.Add(new DataGridViewTextBoxColumn() { DataPropertyName = "trackCount", HeaderText = resources.GetString("columnTrackCount.HeaderText"), Width = 60, ReadOnly = true });
            dataGridView.DataSource = tblTocs;
            dataGridView.SelectionChanged += delegate
            {
                lblAlbumTitle.Text = (dataGridView.CurrentRow != null) ? dataGridView.CurrentRow.Cells[2].Value as string : string.Empty;
            };

            lblAlbumTitle.Location = new Point(12, 284);
            lblAlbumTitle.Size = new Size(380, 20);
            buttonOk.Location = new Point(396, 282);
            buttonOk.Size = new Size(84, 26);
            buttonOk.Text = resources.GetString("buttonOk.Text");
            buttonOk.DialogResult = DialogResult.OK;
            buttonCancel.Location = new Point(488, 282);
            buttonCancel.Size = new Size(84, 26);
            buttonCancel.Text = resources.GetString("buttonCancel.Text");
            buttonCancel.DialogResult = DialogResult.Cancel;

            ClientSize = new Size(584, 320);
            Controls.AddRange(new Control[] { lblMessage, dataGridView, lblAlbumTitle, buttonOk, buttonCancel });
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = resources.GetString("$this.Text");
        }
    }
}
