/*
 * Text box for durations. Its IntegerNumber property reads the text as seconds and writes seconds
 * back as minutes and seconds, and typing is limited to digits, colons and control keys.
 */
using System;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// 時間（分:秒）の入力テキストボックス
    /// </summary>
    public class IxdavoDurationTextBox : TextBox
    {
        /// <summary>
        /// 入力された時間（秒）。"分:秒"・"時:分:秒"・秒数を受け付け、不正な入力は0
        /// </summary>
        public int IntegerNumber
        {
            get
            {
                int seconds = 0;
                foreach (string part in Text.Trim().Split(':'))
                {
                    int value;
                    if (!int.TryParse(part, out value) || value < 0)
                    {
                        return 0;
                    }
                    // Each colon-separated part shifts the running total by a factor of 60.
                    // Example: "1:02:03" gives (1*60+2)*60+3 = 3723, "90" gives 90, and an empty
                    // part as in "1:" returns 0.
                    seconds = seconds * 60 + value;
                }
                return seconds;
            }
            set
            {
                int seconds = Math.Max(0, value);
                // Example: 3723 becomes "62:03", since hours are not split out; negative values
                // become "0:00".
                Text = string.Format("{0}:{1:D2}", seconds / 60, seconds % 60);
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (!Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar) && e.KeyChar != ':')
            {
                e.Handled = true;
            }
        }
    }
}
