using System.Drawing;
using System.Windows.Forms;

namespace Zalnodor.Utility
{
    /// <summary>
    /// A modal progress dialog: a message, a progress bar, the remaining time and a cancel
    /// button. The owner drives it through the public controls.
    /// </summary>
    public class ProgressForm : Form
    {
        public Label filePathLabel;
        public ProgressBar fileImportProgressBar;
        public Label remainingTimeLabel;
        public Button cancelButton;

        public ProgressForm()
        {
            filePathLabel = new Label();
            filePathLabel.Location = new Point(12, 12);
            filePathLabel.Size = new Size(360, 20);

            fileImportProgressBar = new ProgressBar();
            fileImportProgressBar.Location = new Point(12, 36);
            fileImportProgressBar.Size = new Size(360, 20);

            remainingTimeLabel = new Label();
            remainingTimeLabel.Location = new Point(12, 64);
            remainingTimeLabel.Size = new Size(260, 20);

            cancelButton = new Button();
            cancelButton.Location = new Point(297, 62);
            cancelButton.Size = new Size(75, 24);
            cancelButton.Text = "キャンセル";

            Controls.AddRange(new Control[] { filePathLabel, fileImportProgressBar, remainingTimeLabel, cancelButton });
            ClientSize = new Size(384, 96);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// Shows the remaining time; called through Invoke from the worker thread.
        /// </summary>
        public void UpdateProgress(string hh, string mm, string ss)
        {
            remainingTimeLabel.Text = string.Format("{0}:{1}:{2}", hh, mm, ss);
        }
    }
}
