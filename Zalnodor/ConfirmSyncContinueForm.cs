/*
 * Yes/No confirmation whose text all comes from resources. The caller reads only DialogResult: Yes
 * (also the Enter default) continues and No (also the Esc button) does not.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zalnodor.Controls;

namespace Zalnodor
{
    /// <summary>
    /// クロスフェードできないプレイリスト(総再生時間の超過、QuickTimeのないAAC)があるときに、
    /// 同期を続けるかを確認します。はい = DialogResult.Yes
    /// </summary>
    public class ConfirmSyncContinueForm : IxdavoForm
    {
        private PictureBox pictureBoxSysIcon;
        private Label labelMessage;
        private Button buttonYes;
        private Button buttonNo;

        public ConfirmSyncContinueForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ConfirmSyncContinueForm));
            pictureBoxSysIcon = new PictureBox();
            labelMessage = new Label();
            buttonYes = new Button();
            buttonNo = new Button();

            pictureBoxSysIcon.Location = new Point(12, 12);
            pictureBoxSysIcon.Size = new Size(32, 32);
            pictureBoxSysIcon.Image = SystemIcons.Question.ToBitmap();
            labelMessage.Location = new Point(56, 12);
            labelMessage.Size = new Size(320, 72);
            labelMessage.Text = resources.GetString("labelMessage.Text");
            buttonYes.Location = new Point(200, 96);
            buttonYes.Size = new Size(84, 26);
            buttonYes.Text = resources.GetString("buttonYes.Text");
            buttonYes.DialogResult = DialogResult.Yes;
            buttonNo.Location = new Point(292, 96);
            buttonNo.Size = new Size(84, 26);
            buttonNo.Text = resources.GetString("buttonNo.Text");
            buttonNo.DialogResult = DialogResult.No;

            ClientSize = new Size(390, 134);
            Controls.AddRange(new Control[] { pictureBoxSysIcon, labelMessage, buttonYes, buttonNo });
            AcceptButton = buttonYes;
            CancelButton = buttonNo;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = resources.GetString("$this.Text");
        }
    }
}
