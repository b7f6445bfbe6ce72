using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zalnodor
{
	/// <summary>
	/// 起動中に表示するスプラッシュ画面
	/// </summary>
	public class SplashScreenForm : Form
	{
		public SplashScreenForm(string productName, string version, string copyright)
		{
			Label labelProductName = new Label();
			Label labelVersion = new Label();
			Label labelCopyright = new Label();
			// Layout is held while the labels are added. ResumeLayout(false) then does not force
			// the pending layout at once, since every bound is already fixed.
			this.SuspendLayout();
			// Each label is 376 wide at x 12, which leaves a 12 margin on both sides of the
			// 400-wide client area (12 + 376 + 12 = 400).
			labelProductName.SetBounds(12, 20, 376, 30);
			labelProductName.Font = new Font(this.Font.FontFamily, 16F, FontStyle.Bold);
			labelProductName.Text = productName;
			labelVersion.SetBounds(12, 60, 376, 20);
			labelVersion.Text = "Version " + version;
			labelCopyright.SetBounds(12, 90, 376, 40);
			labelCopyright.Text = copyright;
			this.ClientSize = new Size(400, 150);
			this.Controls.Add(labelProductName);
			this.Controls.Add(labelVersion);
			this.Controls.Add(labelCopyright);
			this.BackColor = Color.FromArgb(48, 48, 48);
			this.ForeColor = Color.White;
			this.FormBorderStyle = FormBorderStyle.None;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.TopMost = true;
			this.ResumeLayout(false);
		}

		/// <summary>
		/// スプラッシュはメッセージループの無いスレッドで表示されるので、ラベルも直接描画する
		/// </summary>
		public override void Refresh()
		{
			base.Refresh();
			foreach (Control control in this.Controls)
			{
				control.Update();
			}
		}
	}
}
