/*
 * Three-way choice dialog for a pending CD-information update. Update is checked at start. Yes and
 * No set DialogResult directly, and Enter and Esc map to them through AcceptButton and
 * CancelButton.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zalnodor.Controls;

namespace Zalnodor
{
    /// <summary>
    /// プレーヤーにCD情報の更新要求があるときに、今更新する、後にする、要求を削除するを選ばせます。
    /// OK = DialogResult.Yes、選んだ操作は OperationMode
    /// </summary>
    public class ConfirmFlushUpdateForm : IxdavoForm
    {
        private PictureBox pictureBoxSysIcon;
        private Label labelMessage;
        private RadioButton radioButtonUpdate;
        private RadioButton radioButtonPending;
        private RadioButton radioButtonDelete;
        private Button buttonYes;
        private Button buttonNo;

        public ConfirmFlushUpdateForm()
        {
            InitializeComponent();
        }

        public ConfirmFlushUpdateOperationMode OperationMode
        {
            get
            {
                // Update wins if it is checked and Delete comes next. If neither is checked the
                // result falls back to Pending, so a value is always returned.
                if (radioButtonUpdate.Checked)
                {
                    return ConfirmFlushUpdateOperationMode.Update;
                }
                if (radioButtonDelete.Checked)
                {
                    return ConfirmFlushUpdateOperationMode.Delete;
                }
                return ConfirmFlushUpdateOperationMode.Pending;
            }
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ConfirmFlushUpdateForm));
            pictureBoxSysIcon = new PictureBox();
            labelMessage = new Label();
            radioButtonUpdate = new RadioButton();
            radioButtonPending = new RadioButton();
            radioButtonDelete = new RadioButton();
            buttonYes = new Button();
            buttonNo = new Button();

            pictureBoxSysIcon.Location = new Point(12, 12);
            pictureBoxSysIcon.Size = new Size(32, 32);
            pictureBoxSysIcon.Image = SystemIcons.Question.ToBitmap();
            labelMessage.Location = new Point(56, 12);
            labelMessage.Size = new Size(320, 44);
            labelMessage.Text = resources.GetString("labelMessage.Text");
            radioButtonUpdate.Location = new Point(56, 60);
            radioButtonUpdate.Size = new Size(320, 22);
            radioButtonUpdate.Text = resources.GetString("radioButtonUpdate.Text");
            radioButtonUpdate.Checked = true;
            radioButtonPending.Location = new Point(56, 84);
            radioButtonPending.Size = new Size(320, 22);
            radioButtonPending.Text = resources.GetString("radioButtonPending.Text");
            radioButtonDelete.Location = new Point(56, 108);
            radioButtonDelete.Size = new Size(320, 22);
            radioButtonDelete.Text = resources.GetString("radioButtonDelete.Text");
            buttonYes.Location = new Point(200, 142);
            buttonYes.Size = new Size(84, 26);
            buttonYes.Text = resources.GetString("buttonYes.Text");
            buttonYes.DialogResult = DialogResult.Yes;
            buttonNo.Location = new Point(292, 142);
            buttonNo.Size = new Size(84, 26);
            buttonNo.Text = resources.GetString("buttonNo.Text");
            buttonNo.DialogResult = DialogResult.No;

            ClientSize = new Size(390, 180);
            Controls.AddRange(new Control[] { pictureBoxSysIcon, labelMessage, radioButtonUpdate, radioButtonPending, radioButtonDelete, buttonYes, buttonNo });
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
