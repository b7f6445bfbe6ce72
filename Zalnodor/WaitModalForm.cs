using System;
using System.Drawing;
using System.Windows.Forms;
using Zalnodor.Controls;

namespace Zalnodor
{
	/// <summary>
	/// 時間のかかる処理の間に表示するモーダルな待機フォーム
	/// </summary>
	/// <remarks>
	/// 表示後に PrepareMethod、DoWorkMethod の順に実行します。
	/// どちらかが false を返すと DialogResult.Abort で閉じます。
	/// </remarks>
	public class WaitModalForm : IxdavoForm
	{
		public delegate bool PrepareMethodDelegate();
		public delegate bool DoWorkMethodDelegate();

		private Label label;
		private ProgressBar progressBar;

		public WaitModalForm()
		{
			this.label = new Label();
			this.progressBar = new ProgressBar();
			this.SuspendLayout();
			this.label.SetBounds(12, 12, 296, 20);
			this.progressBar.SetBounds(12, 40, 296, 20);
			this.progressBar.Style = ProgressBarStyle.Marquee;
			this.ClientSize = new Size(320, 72);
			this.Controls.Add(this.label);
			this.Controls.Add(this.progressBar);
			this.ControlBox = false;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}

		public Label Label
		{
			get { return this.label; }
		}

		public ProgressBar ProgressBar
		{
			get { return this.progressBar; }
		}

		public PrepareMethodDelegate PrepareMethod { get; set; }

		public DoWorkMethodDelegate DoWorkMethod { get; set; }

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (this.PrepareMethod == null && this.DoWorkMethod == null)
			{
				return;
			}
			this.Refresh();
			if ((this.PrepareMethod != null && !this.PrepareMethod()) ||
				(this.DoWorkMethod != null && !this.DoWorkMethod()))
			{
				this.DialogResult = DialogResult.Abort;
			}
			else if (this.DialogResult == DialogResult.None)
			{
				this.DialogResult = DialogResult.OK;
			}
			this.Close();
		}
	}
}
