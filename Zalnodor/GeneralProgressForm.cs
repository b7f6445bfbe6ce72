/*
 * Shows a fixed-size modal progress dialog with a description label, a progress bar and a Cancel
 * button, and can run a supplied delegate on a background thread once the form is first shown. The
 * caller hands the delegate to Setup before showing the form, and OnShown starts it only when
 * autoStart was explicitly true. SetProgress and FormCloseAfterWait move the bar and end the
 * dialog with OK, while the Cancel button ends it with DialogResult.Cancel.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Zalnodor
{
    /// <summary>
    /// 汎用進捗表示フォーム。表示時に処理を別スレッドで開始し、進捗を表示する。
    /// </summary>
    public class GeneralProgressForm : Form
    {
        private Label labelDescription;
        private ProgressBar progressBar;
        private Button buttonCancel;
        /// <summary>
        /// Work delegate and start flag, written by Setup and read by OnShown.
        /// </summary>
        private MethodInvoker method;
        private bool autoStart;

        public GeneralProgressForm()
        {
            labelDescription = new Label();
            labelDescription.Location = new Point(12, 12);
            labelDescription.Size = new Size(360, 20);

            progressBar = new ProgressBar();
            progressBar.Location = new Point(12, 36);
            progressBar.Size = new Size(360, 20);

            buttonCancel = new Button();
            buttonCancel.Location = new Point(297, 64);
            buttonCancel.Size = new Size(75, 24);
            buttonCancel.Text = "キャンセル";
            buttonCancel.DialogResult = DialogResult.Cancel;

            Controls.AddRange(new Control[] { labelDescription, progressBar, buttonCancel });
            CancelButton = buttonCancel;
            ClientSize = new Size(384, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = Application.ProductName;
        }

        /// <summary>
        /// 表示する説明文
        /// </summary>
        public string Description
        {
            get { return labelDescription.Text; }
            set { labelDescription.Text = value; }
        }

        /// <summary>
        /// 表示時に実行する処理を設定する。autoStartがtrueなら表示時にスレッドで開始する。
        /// </summary>
        public void Setup(MethodInvoker method, bool? autoStart)
        {
            this.method = method;
            // A null autoStart counts as false, so only an explicit true starts the work in
            // OnShown.
            this.autoStart = autoStart == true;
        }

        public void SetProgress(int now, int max)
        {
            // Maximum is at least 1 and Value is clamped into 0..Maximum, so out-of-range input is
            // absorbed; e.g. SetProgress(15, 10) gives Maximum 10 and Value 10, and SetProgress(3,
            // 0) gives Maximum 1 and Value 1.
            progressBar.Maximum = Math.Max(1, max);
            progressBar.Value = Math.Max(0, Math.Min(progressBar.Maximum, now));
        }

        /// <summary>
        /// 指定時間待ってからOKで閉じる。
        /// </summary>
        public void FormCloseAfterWait(int ms)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            // A WinForms Timer rejects intervals below 1, hence the floor; the timer fires once,
            // then stops and disposes itself before closing the form with OK.
            timer.Interval = Math.Max(1, ms);
            timer.Tick += delegate
            {
                timer.Stop();
                timer.Dispose();
                DialogResult = DialogResult.OK;
                Close();
            };
            timer.Start();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Work starts only after the form is on screen, and the thread is a background thread,
            // so it does not keep the process alive once the foreground threads end.
            if (autoStart && method != null)
            {
                Thread th = new Thread(new ThreadStart(method));
                th.IsBackground = true;
                th.Start();
            }
        }
    }
}
