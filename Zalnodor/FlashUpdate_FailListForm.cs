/*
 * Shows a fixed-size dialog listing the given album titles. The constructor builds the controls
 * first, since the list box exists only afterwards, and then fills it. AcceptButton and
 * CancelButton are both the OK button, so Enter and Esc each close the dialog with OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zalnodor.Controls;

namespace Zalnodor
{
    /// <summary>
    /// CD情報を取得できなかったアルバムの一覧を表示します。
    /// </summary>
    public class FlashUpdate_FailListForm : IxdavoForm
    {
        private Label labelMessage;
        private ListBox listBoxAlbums;
        private Button buttonOk;

        public FlashUpdate_FailListForm(List<string> albumTitles)
        {
            InitializeComponent();
            listBoxAlbums.Items.AddRange(albumTitles.ToArray());
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FlashUpdate_FailListForm));
            labelMessage = new Label();
            listBoxAlbums = new ListBox();
            buttonOk = new Button();

            labelMessage.Location = new Point(12, 12);
            labelMessage.Size = new Size(360, 32);
            labelMessage.Text = resources.GetString("labelMessage.Text");
            listBoxAlbums.Location = new Point(12, 48);
            listBoxAlbums.Size = new Size(360, 160);
            buttonOk.Location = new Point(288, 218);
            buttonOk.Size = new Size(84, 26);
            buttonOk.Text = resources.GetString("buttonOk.Text");
            buttonOk.DialogResult = DialogResult.OK;

            ClientSize = new Size(384, 256);
            Controls.AddRange(new Control[] { labelMessage, listBoxAlbums, buttonOk });
            AcceptButton = buttonOk;
            CancelButton = buttonOk;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = resources.GetString("$this.Text");
        }
    }
}
