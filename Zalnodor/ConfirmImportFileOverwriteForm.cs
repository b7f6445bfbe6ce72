/*
 * Builds a four-button overwrite prompt entirely in the constructor. Each button ends the modal
 * dialog with its own DialogResult, and the caller reads that value to decide what to do. Before
 * the form is shown, the caller fills in the message and the path through the write-only
 * Description and FilePath properties.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zalnodor.Controls;

namespace Zalnodor
{
	/// <summary>
	/// 取り込み済みのファイルを上書きするかどうかの確認ダイアログ
	/// </summary>
	/// <remarks>
	/// OK: すべて上書き、Yes: 上書き、No: スキップ、Cancel: すべてスキップ
	/// </remarks>
	public class ConfirmImportFileOverwriteForm : IxdavoForm
	{
		private PictureBox pictureBoxSysIcon;
		private Label labelDescription;
		private Label labelFilePath;
		private Button buttonAllYes;
		private Button buttonYes;
		private Button buttonNo;
		private Button buttonAllNo;

		public ConfirmImportFileOverwriteForm()
		{
			this.pictureBoxSysIcon = new PictureBox();
			this.labelDescription = new Label();
			this.labelFilePath = new Label();
			this.buttonAllYes = new Button();
			this.buttonYes = new Button();
			this.buttonNo = new Button();
			this.buttonAllNo = new Button();
			// Suspends layout while controls are created and placed, so layout runs once at
			// ResumeLayout instead of after every change.
			this.SuspendLayout();

			this.pictureBoxSysIcon.SetBounds(12, 12, 32, 32);
			this.pictureBoxSysIcon.Image = SystemIcons.Question.ToBitmap();
			this.labelDescription.SetBounds(56, 12, 420, 36);
			this.labelFilePath.SetBounds(56, 52, 420, 36);
			// Long paths are cut off with an ellipsis so they stay inside the 420x36 area.
			this.labelFilePath.AutoEllipsis = true;

			this.buttonAllYes.SetBounds(12, 100, 110, 28);
			this.buttonAllYes.Text = "すべて上書き";
			this.buttonAllYes.DialogResult = DialogResult.OK;
			this.buttonYes.SetBounds(128, 100, 80, 28);
			this.buttonYes.Text = "上書き";
			this.buttonYes.DialogResult = DialogResult.Yes;
			this.buttonNo.SetBounds(214, 100, 80, 28);
			this.buttonNo.Text = "スキップ";
			this.buttonNo.DialogResult = DialogResult.No;
			this.buttonAllNo.SetBounds(300, 100, 110, 28);
			this.buttonAllNo.Text = "すべてスキップ";
			this.buttonAllNo.DialogResult = DialogResult.Cancel;

			this.ClientSize = new Size(488, 140);
			this.Controls.AddRange(new Control[] { this.pictureBoxSysIcon, this.labelDescription, this.labelFilePath,
				this.buttonAllYes, this.buttonYes, this.buttonNo, this.buttonAllNo });
			// Enter overwrites only this file and Esc skips only this file, so the keyboard never
			// chooses an "all" option. Closing with the title bar gives DialogResult.Cancel, the
			// same value as the all-skip button.
			this.AcceptButton = this.buttonYes;
			this.CancelButton = this.buttonNo;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			// The title is the application's product name rather than a resource string.
			this.Text = this.ProductName;
			this.ResumeLayout(false);
		}

		/// <summary>
		/// 確認メッセージ
		/// </summary>
		public string Description
		{
			// The setters only pass text to the labels. There are no getters, and nothing is
			// stored apart from the label text.
			set { this.labelDescription.Text = value; }
		}

		/// <summary>
		/// 対象ファイルのパス
		/// </summary>
		public string FilePath
		{
			set { this.labelFilePath.Text = value; }
		}
	}
}
