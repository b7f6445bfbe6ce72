/*
 * Asks what to do after a failed file write. Each button stores a ConfirmDialogResult and then
 * closes the dialog through close(). The caller must read ConfirmWriteErrorDialogResult, because
 * DialogResult is OK for all three buttons. There is no CancelButton, so Esc does not close the
 * dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zalnodor.Common;
using Zalnodor.Controls;

namespace Zalnodor
{
    /// <summary>
    /// 同期中にファイルを書き込めなかったときに、再試行、スキップ、中止を選ばせます。
    /// タイトルバーで閉じた場合は ConfirmDialogResult.None です。
    /// </summary>
    public class ConfirmSyncFileWriteErrorForm : IxdavoForm
    {
        private PictureBox pictureBoxSysIcon;
        private Label labelMessage;
        private TextBox textBoxFile;
        private Button buttonRetry;
        private Button buttonIgnore;
        private Button buttonAbort;
        /// <summary>
        /// Remains None if the dialog is closed without any button being pressed.
        /// </summary>
        private ConfirmDialogResult _result = ConfirmDialogResult.None;

        public ConfirmSyncFileWriteErrorForm(string message, string filePath)
        {
            InitializeComponent();
            labelMessage.Text = message;
            textBoxFile.Text = filePath;
        }

        public ConfirmDialogResult ConfirmWriteErrorDialogResult
        {
            get { return _result; }
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ConfirmSyncFileWriteErrorForm));
            pictureBoxSysIcon = new PictureBox();
            labelMessage = new Label();
            textBoxFile = new TextBox();
            buttonRetry = new Button();
            buttonIgnore = new Button();
            buttonAbort = new Button();

            pictureBoxSysIcon.Location = new Point(12, 12);
            pictureBoxSysIcon.Size = new Size(32, 32);
            pictureBoxSysIcon.Image = SystemIcons.Warning.ToBitmap();
            labelMessage.Location = new Point(56, 12);
            labelMessage.Size = new Size(380, 60);
            textBoxFile.Location = new Point(56, 76);
            textBoxFile.Size = new Size(380, 20);
            textBoxFile.ReadOnly = true;
            buttonRetry.Location = new Point(168, 108);
            buttonRetry.Size = new Size(84, 26);
            buttonRetry.Text = resources.GetString("buttonRetry.Text");
            buttonRetry.Click += delegate { close(ConfirmDialogResult.Retry); };
            buttonIgnore.Location = new Point(260, 108);
            buttonIgnore.Size = new Size(84, 26);
            buttonIgnore.Text = resources.GetString("buttonIgnore.Text");
            buttonIgnore.Click += delegate { close(ConfirmDialogResult.Ignore); };
            buttonAbort.Location = new Point(352, 108);
            buttonAbort.Size = new Size(84, 26);
            buttonAbort.Text = resources.GetString("buttonAbort.Text");
            buttonAbort.Click += delegate { close(ConfirmDialogResult.Abort); };

            ClientSize = new Size(450, 146);
            Controls.AddRange(new Control[] { pictureBoxSysIcon, labelMessage, textBoxFile, buttonRetry, buttonIgnore, buttonAbort });
            AcceptButton = buttonRetry;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = resources.GetString("$this.Text");
        }

        /// <summary>
        /// Stores the choice before closing the dialog. Setting DialogResult is what ends the modal
        /// loop, and it uses OK whichever button was pressed.
        /// </summary>
        private void close(ConfirmDialogResult result)
        {
            _result = result;
            DialogResult = DialogResult.OK;
        }
    }
}
